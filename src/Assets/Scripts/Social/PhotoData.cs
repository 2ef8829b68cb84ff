/*
 * Pairs a photo url with an accompanying message string.
 */
namespace Assets.Scripts.Social
{
    public class PhotoData
    {
        public string url;
        public string message;
    }
}
