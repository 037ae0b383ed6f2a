// Stand-in for SimpleJSON's JSONObject: a JSON object keeping its keys in insertion order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly List<string> m_Keys = new List<string>();
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }

        public override int Count { get { return m_Keys.Count; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (aKey != null && m_Dict.TryGetValue(aKey, out node))
                    return node;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (IsNullLike(aItem) && !(aItem is JSONNull))
                aItem = new JSONNull();
            if (aKey == null)
                aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey))
                m_Keys.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string key in m_Keys.ToArray())
            {
                JSONNode node;
                if (m_Dict.TryGetValue(key, out node))
                    yield return new KeyValuePair<string, JSONNode>(key, node);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, m_Keys[i]);
                sb.Append(':');
                m_Dict[m_Keys[i]].WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
