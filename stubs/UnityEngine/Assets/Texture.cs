// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ImageConversion: blank images that keep
// their size (PNG and JPEG sizes are read from the header).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        // Stand-in only: a blank texture (placeholders).
        public Texture()
            : this(2, 2)
        {
        }

        protected Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// Setting width or height here just stores the new size; in Unity the base Texture setters
        /// throw NotImplementedException, and only RenderTexture accepts a new size.
        /// </summary>
        public virtual int width
        {
            get => m_Width;
            set => m_Width = value;
        }

        public virtual int height
        {
            get => m_Height;
            set => m_Height = value;
        }
    }

    public class Texture2D : Texture
    {
        // Stand-in only: a blank 2x2 texture (placeholders).
        public Texture2D()
            : base(2, 2)
        {
        }

        public Texture2D(int width, int height)
            : base(width, height)
        {
        }
    }

    public class RenderTexture : Texture
    {
        // Stand-in only: a blank 256x256 render texture (placeholders).
        public RenderTexture()
            : this(256, 256, 0)
        {
        }

        /// <summary>
        /// The depth argument is ignored in this stub, whereas Unity keeps it as the render
        /// texture's depth buffer bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
            : base(width, height)
        {
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        // Reads the size of a PNG or JPEG file; anything else leaves the texture
        // an 8x8 blank and answers false, as Unity does.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            // markNonReadable is ignored in this stub; in Unity, true releases the texture's
            // CPU-side pixel copy after upload, so it can no longer be read.
            if (tex == null)
                throw new ArgumentNullException(nameof(tex));
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (TryReadPngSize(data, out int w, out int h) || TryReadJpegSize(data, out w, out h))
            {
                tex.m_Width = w;
                tex.m_Height = h;
                return true;
            }
            tex.m_Width = 8;
            tex.m_Height = 8;
            return false;
        }

        private static bool TryReadPngSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length < 24)
                return false;
            for (int i = 0; i < signature.Length; i++)
                if (d[i] != signature[i])
                    return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
                return false;
            width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return width > 0 && height > 0;
        }

        private static bool TryReadJpegSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                    return false;
                byte marker = d[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                int length = (d[i + 2] << 8) | d[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    height = (d[i + 5] << 8) | d[i + 6];
                    width = (d[i + 7] << 8) | d[i + 8];
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}
