// Stand-in for the Unity engine: WebCamTexture. The camera shows what the host or a test puts in Feed; with no Feed it shows nothing.

namespace UnityEngine
{
    public class WebCamTexture : Texture
    {
        /// <summary>The picture in front of the camera (null: no camera picture).</summary>
        public static Texture2D Feed;

        public bool isPlaying { get; private set; }
        public bool didUpdateThisFrame { get { return isPlaying && Feed != null; } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>The current frame, bottom row first as in Unity.</summary>
        public Color32[] GetPixels32()
        {
            Texture2D feed = Feed;
            if (feed == null) return new Color32[0];
            width = feed.width;
            height = feed.height;
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) pixels[y * width + x] = feed.GetPixel(x, y);
            return pixels;
        }
    }
}
