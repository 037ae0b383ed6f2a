// Stand-in for UnityEngine.WWW: a GET request (made through UnityWebRequest, as Unity's own WWW is) that a
// coroutine can wait on; its answer as bytes or a texture, or its error.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public bool isDone => m_Request.isDone;

        public string error => m_Request.error;

        public override bool keepWaiting => !m_Request.isDone;

        public byte[] bytes => m_Request.isDone && m_Request.downloadHandler != null ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];

        // The answer read as an image; a blank 8x8 texture when it is none (as Unity shows a failed image).
        public Texture2D texture
        {
            get
            {
                if (!isDone)
                    return new Texture2D(8, 8);
                if (ReferenceEquals(m_Texture, null))
                {
                    m_Texture = new Texture2D(2, 2);
                    // An image is named after its file, so that the screen names what it shows.
                    if (m_Texture.LoadImage(bytes))
                        m_Texture.name = m_Request.url.Substring(m_Request.url.LastIndexOf('/') + 1);
                }
                return m_Texture;
            }
        }

        public void Dispose()
        {
            m_Request.Dispose();
        }
    }
}
