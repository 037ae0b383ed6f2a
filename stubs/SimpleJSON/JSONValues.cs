// Stand-in for SimpleJSON's value nodes: JSONString, JSONNumber, JSONBool and JSONNull.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData) { m_Data = aData ?? ""; }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }

        public override string Value { get { return m_Data; } set { m_Data = value ?? ""; } }

        internal override void WriteTo(StringBuilder sb) { WriteString(sb, m_Data); }
    }

    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        public override string Value
        {
            get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    m_Data = v;
            }
        }

        public override double AsDouble { get { return m_Data; } }

        public override bool AsBool { get { return m_Data != 0.0; } }

        internal override void WriteTo(StringBuilder sb)
        {
            if (double.IsNaN(m_Data) || double.IsInfinity(m_Data))
                sb.Append("null");
            else
                sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

        public override string Value { get { return m_Data ? "true" : "false"; } set { bool v; if (bool.TryParse(value, out v)) m_Data = v; } }

        public override bool AsBool { get { return m_Data; } }

        public override double AsDouble { get { return m_Data ? 1.0 : 0.0; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append(Value); }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }

        public override string Value { get { return "null"; } set { } }

        public override bool AsBool { get { return false; } }

        public override double AsDouble { get { return 0.0; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }
}
