// Stand-in for UnityEngine.UI.ScrollRect: the scrolled content object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;

        // Unless set, a "Content" child made on first use, standing for the content object of the prefab.
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    var go = new GameObject("Content", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    m_Content = go.transform as RectTransform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }
    }
}
