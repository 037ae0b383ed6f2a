// Stand-in for UnityEngine.TextAsset: a data file's text and bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        // Stand-in only: a file's raw bytes (Resources.Load).
        public TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public string text
        {
            get
            {
                var reader = new System.IO.StreamReader(new System.IO.MemoryStream(m_Bytes), Encoding.UTF8, true);
                return reader.ReadToEnd();
            }
        }

        public override string ToString() => text;
    }
}
