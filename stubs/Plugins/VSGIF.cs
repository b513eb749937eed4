// Stand-in for the VSGIF recorder plug-in (AppAdvisory.VSGIF): while recording, GIFElement keeps one frame every
// 1/framePerSecond seconds of game time (a plain Texture2D of width x m_Height: nothing is drawn), the last
// BufferSeconds of them; Save writes a real GIF of those frames to EngineHost.DataFolder/<filename>; sharing is
// written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Rgba32 = SixLabors.ImageSharp.PixelFormats.Rgba32;
using GifMetadataExtensions = SixLabors.ImageSharp.MetadataExtensions;

namespace AppAdvisory.VSGIF
{
    public enum ShareType
    {
        Native
    }

    [Serializable]
    public class GifSettings
    {
        public int width = 200;
        public int framePerSecond = 10;
    }

    public class GIFElement : MonoBehaviour
    {
        /// <summary>How many seconds of the latest frames are kept while recording.</summary>
        const float BufferSeconds = 6f;

        public List<Texture2D> m_listText = new List<Texture2D>();
        public GifSettings gifSettings = new GifSettings();
        /// <summary>Frame height; 0 means the width's share of the screen's aspect, set in Awake.</summary>
        public int m_Height;

        bool recording;
        float sinceLastFrame;

        void Awake()
        {
            if (m_Height <= 0)
                m_Height = Mathf.Max(1, (int)(gifSettings.width * (float)Screen.height / Mathf.Max(1, Screen.width)));
        }

        public void Record()
        {
            foreach (var t in m_listText)
                Destroy(t);
            m_listText.Clear();
            recording = true;
            // The first frame is taken at the next Update.
            sinceLastFrame = FrameInterval;
            Debug.Log("[GIF] recording " + gifSettings.width + "x" + m_Height + " at " + gifSettings.framePerSecond + " fps");
        }

        public void Pause()
        {
            recording = false;
            Debug.Log("[GIF] recording paused (" + m_listText.Count + " frames)");
        }

        float FrameInterval { get { return 1.0f / gifSettings.framePerSecond; } }

        void Update()
        {
            if (!recording)
                return;

            sinceLastFrame += Time.deltaTime;
            if (sinceLastFrame < FrameInterval)
                return;
            sinceLastFrame -= FrameInterval;
            if (sinceLastFrame > FrameInterval)
                sinceLastFrame = 0f;

            m_listText.Add(new Texture2D(gifSettings.width, m_Height, TextureFormat.RGB24, false));
            int keep = Mathf.Max(1, (int)(BufferSeconds * gifSettings.framePerSecond));
            while (m_listText.Count > keep)
            {
                Destroy(m_listText[0]);
                m_listText.RemoveAt(0);
            }
        }

        static string PathOf(string filename)
        {
            return Path.Combine(EngineHost.DataFolder, filename);
        }

        public void Save(string filename)
        {
            string path = PathOf(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));

            int width = gifSettings.width;
            int height = m_Height;
            // GIF frame delays are in hundredths of a second.
            int delay = Math.Max(1, (int)Math.Round(100.0 / gifSettings.framePerSecond));

            using (var gif = new SixLabors.ImageSharp.Image<Rgba32>(width, height))
            {
                foreach (var texture in m_listText)
                {
                    using (var image = new SixLabors.ImageSharp.Image<Rgba32>(width, height))
                    {
                        CopyPixels(texture, image);
                        GifMetadataExtensions.GetGifMetadata(image.Frames.RootFrame.Metadata).FrameDelay = delay;
                        gif.Frames.AddFrame(image.Frames.RootFrame);
                    }
                }
                if (gif.Frames.Count > 1)
                    gif.Frames.RemoveFrame(0);
                else
                    GifMetadataExtensions.GetGifMetadata(gif.Frames.RootFrame.Metadata).FrameDelay = delay;
                GifMetadataExtensions.GetGifMetadata(gif.Metadata).RepeatCount = 0;
                SixLabors.ImageSharp.ImageExtensions.SaveAsGif(gif, path);
            }

            Debug.Log("[GIF] saved " + path + " (" + m_listText.Count + " frames)");
        }

        /// <summary>Texture rows run bottom to top, image rows top to bottom.</summary>
        static void CopyPixels(Texture2D texture, SixLabors.ImageSharp.Image<Rgba32> image)
        {
            Color32[] pixels = texture.GetPixels32();
            int w = Math.Min(texture.width, image.Width);
            int h = Math.Min(texture.height, image.Height);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * texture.width + x];
                    image[x, image.Height - 1 - y] = new Rgba32(c.r, c.g, c.b, 255);
                }
            }
        }

        public void ShareGIF(ShareType shareType, string filename, string shareText)
        {
            Debug.Log("[GIF] share " + PathOf(filename) + " '" + shareText + "'");
        }
    }
}
