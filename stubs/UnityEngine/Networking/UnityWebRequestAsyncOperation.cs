// Stands in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: the AsyncOperation
// that SendWebRequest returns; it is done when its request has finished.
namespace UnityEngine.Networking
{
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }
}
