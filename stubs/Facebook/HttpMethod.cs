// Stand-in for Facebook.Unity.HttpMethod (the Graph API request method).
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
    }
}
