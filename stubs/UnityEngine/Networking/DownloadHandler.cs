// Stand-in for UnityEngine.Networking.DownloadHandler / DownloadHandlerBuffer: the body of a response.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] m_Data;

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return m_Data;
        }

        // The body as UTF-8 (the encoding Unity falls back to when the response names none it knows).
        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            if (bytes == null)
                return null;
            return Encoding.UTF8.GetString(bytes);
        }

        // Called by UnityWebRequest when the response has been read.
        internal virtual void ReceiveData(byte[] body)
        {
            m_Data = body ?? new byte[0];
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
