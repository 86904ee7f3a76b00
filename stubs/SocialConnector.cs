// Stand-in for the SocialConnector plugin, which opens the phone's share sheet (not rebuilt here):
// it prints the text, url and image path it was handed.
namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url = null, string textureUrl = null) =>
            UnityEngine.Loop.Print("share: " + text + " " + url + " " + textureUrl);
    }
}
