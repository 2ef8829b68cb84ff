namespace Assets.Scripts.Social
{
	/// <summary>
	/// Фото для публикации в альбом соц. сети: адрес картинки и подпись к ней
	/// </summary>
	public class PhotoData
	{
		public string url;
		public string message;
	}
}
