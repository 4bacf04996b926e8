// Stands in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: the AsyncOperation
// that SendWebRequest returns; it is done when its request has finished.
namespace UnityEngine.Networking
{
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        /// <summary>Called by the request on the sender's thread once its result is set.</summary>
        internal void Finish()
        {
            SetDone();
        }
    }
}
