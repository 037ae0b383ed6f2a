// Stand-in for the Facebook SDK's result interfaces (IResult, ILoginResult, IGraphResult) and their one implementation.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    /// <summary>
    /// Unlike the SDK's ILoginResult, this one has no AccessToken; after a login the token is in
    /// AccessToken.CurrentAccessToken.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult
    {
        internal Result(IDictionary<string, object> dictionary, string error = null, bool cancelled = false)
        {
            ResultDictionary = dictionary;
            Error = error;
            Cancelled = cancelled;
            RawResult = dictionary != null ? dictionary.ToJson() : null;
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }

        public override string ToString()
        {
            return RawResult ?? Error ?? "";
        }
    }
}
