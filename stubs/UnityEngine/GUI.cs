// Stand-in for the Unity engine (immediate-mode GUI and its text editor), written for this project. Nothing is
// drawn and nobody types or clicks here, so OnGUI is not sent; the clipboard lives in this process.
namespace UnityEngine
{
	public static class GUI
	{
		public static string TextField(Rect position, string text) { return text; }
		public static bool Button(Rect position, string text) { return false; }
	}

	public class TextEditor
	{
		static string clipboard = "";
		bool allSelected;

		public string text { get; set; } = "";
		public void SelectAll() { allSelected = true; }
		public void Copy() { if (allSelected) clipboard = text; }
		// pasting replaces a selection, else goes after the text
		public void Paste() { text = allSelected ? clipboard : text + clipboard; allSelected = false; }
	}
}
