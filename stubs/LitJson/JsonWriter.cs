// Stand-in for LitJson's JsonWriter: the text buffer that JsonMapper.ToJson(obj, writer) writes into.
// The game only sets PrettyPrint and reads the result with ToString().
using System.Text;

namespace LitJson
{
	public class JsonWriter
	{
		private readonly StringBuilder builder;

		public JsonWriter()
		{
			builder = new StringBuilder();
		}

		public bool PrettyPrint { get; set; }

		internal void WriteRaw(string json)
		{
			builder.Append(json);
		}

		public override string ToString()
		{
			return builder.ToString();
		}
	}
}
