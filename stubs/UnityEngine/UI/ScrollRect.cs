// Stand-in for UnityEngine.UI.ScrollRect: the scrolled content object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;

        // Unless set, a "Content" child made on first use, standing for the content object of the prefab
        // (a placeholder like its scroll view, so it gains the layout component code asks of it).
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    var go = new GameObject("Content", typeof(RectTransform));
                    go.m_IsPlaceholder = gameObject.m_IsPlaceholder;
                    go.m_PlaceholderDepth = gameObject.m_PlaceholderDepth;
                    go.transform.SetParent(transform, false);
                    m_Content = go.transform as RectTransform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }
    }
}
