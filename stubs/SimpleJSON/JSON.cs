// Stand-in for SimpleJSON's static JSON entry point (JSON.Parse).
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
