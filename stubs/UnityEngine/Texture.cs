/*
 * Stand-in for the Unity engine: textures, sprites and the device camera. Pixels run row by row
 * from the bottom row up, as in Unity; PNG files are written and read through BigGustave. The
 * cameras are the PNG files listed in WEBCAM_IMAGES, one camera each, named by the file's name;
 * a playing camera shows its image.
 */
using System;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }
    }

    public class Texture2D : Texture
    {
        private int pixelWidth;
        private int pixelHeight;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            pixelWidth = width;
            pixelHeight = height;
            pixels = new Color[width * height];
        }

        public override int width
        {
            get { return pixelWidth; }
        }

        public override int height
        {
            get { return pixelHeight; }
        }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        /// <summary>
        /// There is no graphics card to upload to.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(pixelWidth, pixelHeight, true);
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    Color c = pixels[y * pixelWidth + x];
                    png.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, pixelHeight - 1 - y);
                }
            }
            return png.Save();
        }

        /// <summary>
        /// Takes the PNG's size and pixels; on bytes that are no PNG returns false and keeps the
        /// texture as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            pixelWidth = png.Width;
            pixelHeight = png.Height;
            pixels = new Color[pixelWidth * pixelHeight];
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    Pixel p = png.GetPixel(x, pixelHeight - 1 - y);
                    pixels[y * pixelWidth + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);
        }
    }

    public struct WebCamDevice
    {
        public string name;
        internal string path;
    }

    public class WebCamTexture : Texture
    {
        public int requestedWidth;
        public int requestedHeight;

        private readonly string path;
        private Texture2D frame;

        public WebCamTexture() : this(devices.Select(d => d.name).FirstOrDefault())
        {
        }

        public WebCamTexture(string deviceName)
        {
            path = devices.FirstOrDefault(d => d.name == deviceName).path;
        }

        public static WebCamDevice[] devices
        {
            get
            {
                string list = Environment.GetEnvironmentVariable("WEBCAM_IMAGES") ?? string.Empty;
                return list.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => new WebCamDevice { name = Path.GetFileName(p), path = p }).ToArray();
            }
        }

        /// <summary>
        /// Unity gives 16 by 16 until the camera delivers frames.
        /// </summary>
        public override int width
        {
            get { return frame != null ? frame.width : 16; }
        }

        public override int height
        {
            get { return frame != null ? frame.height : 16; }
        }

        public int videoRotationAngle
        {
            get { return 0; }
        }

        public bool videoVerticallyMirrored
        {
            get { return false; }
        }

        public void Play()
        {
            if (path != null)
            {
                frame = new Texture2D(16, 16);
                frame.LoadImage(File.ReadAllBytes(path));
            }
        }

        public void Stop()
        {
            frame = null;
        }

        public Color[] GetPixels()
        {
            return frame != null ? frame.GetPixels() : new Color[width * height];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }
}
