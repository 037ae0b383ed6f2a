// Stand-in for SimpleJSON's JSONNode: the common base of every JSON value, with its conversions and null semantics.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem) { Add(null, aItem); }

        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0.0;
            }
        }

        public virtual int AsInt { get { return (int)AsDouble; } }

        public virtual float AsFloat { get { return (float)AsDouble; } }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                    return v;
                return !string.IsNullOrEmpty(Value);
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        internal abstract void WriteTo(StringBuilder sb);

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        // A missing key (lazy creator), a JSON null and a C# null all count as null.
        internal static bool IsNullLike(object o)
        {
            return o == null || o is JSONNull || o is JSONLazyCreator;
        }

        private static bool AreEqual(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = IsNullLike(a);
            bool bNull = IsNullLike(b);
            if (aNull || bNull)
                return aNull && bNull;
            if (b is string s)
                return (a is JSONString || a is JSONNumber || a is JSONBool) && a.Value == s;
            return a.Equals(b);
        }

        public static bool operator ==(JSONNode a, string b) { return AreEqual(a, b); }

        public static bool operator !=(JSONNode a, string b) { return !AreEqual(a, b); }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }

        public static implicit operator int(JSONNode d) { return d == null ? 0 : d.AsInt; }

        public static implicit operator JSONNode(float n)
        {
            // Keeps the float's shortest decimal form (0.99f is written 0.99, not 0.9900000095...).
            return new JSONNumber(double.Parse(n.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }

        public static implicit operator float(JSONNode d) { return d == null ? 0f : d.AsFloat; }

        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }

        public static implicit operator bool(JSONNode d) { return d == null ? false : d.AsBool; }

        public static JSONNode Parse(string aJSON) { return JSONParser.Parse(aJSON); }

        public static JSONNode LoadFromFile(string aFileName)
        {
            return Parse(File.ReadAllText(aFileName, Encoding.UTF8));
        }

        public void SaveToFile(string aFileName)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(aFileName));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(aFileName, ToString(), new UTF8Encoding(false));
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
