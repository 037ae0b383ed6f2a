// Stand-in for UnityEngine.WWW: a GET through UnityWebRequest, waited on as a coroutine yield, whose body can be read as a texture.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !m_Request.isDone; }
        }

        public bool isDone
        {
            get { return m_Request.isDone; }
        }

        public string url
        {
            get { return m_Request.url; }
        }

        // Null when the download succeeded.
        public string error
        {
            get
            {
                if (!m_Request.isDone)
                    return null;
                return m_Request.result == UnityWebRequest.Result.Success ? null : m_Request.error;
            }
        }

        // The body read as an image: null when the server was not reached; an 8x8 blank when the body is no image.
        public Texture2D texture
        {
            get
            {
                if (!m_Request.isDone)
                    return new Texture2D(2, 2);
                if (m_Request.isNetworkError)
                    return null;
                var tex = new Texture2D(2, 2);
                tex.LoadImage(m_Request.downloadHandler.data ?? new byte[0]);
                return tex;
            }
        }

        public void Dispose()
        {
            m_Request.Dispose();
        }
    }
}
