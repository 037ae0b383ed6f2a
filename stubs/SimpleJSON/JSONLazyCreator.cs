// Stand-in for SimpleJSON's JSONLazyCreator: what a missing key or index returns; equals null, and adds itself to its parent once written to.
using System.Text;

namespace SimpleJSON
{
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; m_Key = null; }

        public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        private T Set<T>(T aVal) where T : JSONNode
        {
            if (m_Node != null)
            {
                if (m_Key == null)
                    m_Node.Add(aVal);
                else
                    m_Node.Add(m_Key, aVal);
                m_Node = null;
            }
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }

        public override void Add(JSONNode aItem) { Set(new JSONArray()).Add(aItem); }

        public override void Add(string aKey, JSONNode aItem) { Set(new JSONObject()).Add(aKey, aItem); }

        public override double AsDouble { get { return 0.0; } }

        public override bool AsBool { get { return false; } }

        public override JSONArray AsArray { get { return Set(new JSONArray()); } }

        public override JSONObject AsObject { get { return Set(new JSONObject()); } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }
}
