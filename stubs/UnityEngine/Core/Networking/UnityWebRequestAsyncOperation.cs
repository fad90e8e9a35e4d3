// Stand-in for UnityEngine (Unity engine): UnityWebRequestAsyncOperation, what SendWebRequest returns.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }
}
