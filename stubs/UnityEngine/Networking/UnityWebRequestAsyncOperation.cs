// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation: the yieldable operation of a sent request, done when its response has arrived.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; internal set; }

        internal void Finish()
        {
            Complete();
        }
    }
}
