// Stand-in machinery: fills a text asset loaded by Resources with a file's bytes and text.
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class TextAssets
    {
        internal static void Set(Object asset, byte[] bytes)
        {
            string text = Encoding.UTF8.GetString(bytes);
            if (text.Length > 0 && text[0] == '\uFEFF')
                text = text.Substring(1);
            foreach (FieldInfo f in SerializedState.AllFields(asset.GetType()))
            {
                if (f.FieldType == typeof(byte[]))
                    f.SetValue(asset, bytes);
                else if (f.FieldType == typeof(string))
                    f.SetValue(asset, text);
            }
        }
    }
}
