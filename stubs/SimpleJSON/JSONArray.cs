// Stand-in for SimpleJSON's JSONArray: an ordered list of JSON values.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }

        public override int Count { get { return m_List.Count; } }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    Add(value);
                else
                    m_List[aIndex] = Normalize(value);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(Normalize(aItem));
        }

        private static JSONNode Normalize(JSONNode aItem)
        {
            return IsNullLike(aItem) && !(aItem is JSONNull) ? new JSONNull() : aItem;
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            foreach (JSONNode node in m_List.ToArray())
                yield return node;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                m_List[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
