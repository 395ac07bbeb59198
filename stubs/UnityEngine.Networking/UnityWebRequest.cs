// Stand-in for Unity's UnityEngine.Networking web requests: there is no network, so every request fails a frame after it is sent.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public string url { get; }
        public bool isNetworkError { get; internal set; }
        public bool isHttpError { get; internal set; }
        public string error { get; internal set; }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequestAsyncOperation SendWebRequest() { return new UnityWebRequestAsyncOperation(this); }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        bool done;
        public UnityWebRequest webRequest { get; }
        public override bool isDone { get { return done; } }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            StandIn.OnFrame += Finish;
            StandIn.OnReset += Drop;
        }

        void Drop() { StandIn.OnFrame -= Finish; StandIn.OnReset -= Drop; }

        void Finish()
        {
            Drop();
            done = true;
            webRequest.isNetworkError = true;
            webRequest.error = "Cannot resolve destination host";
            InvokeCompleted();
        }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audio type is ignored and no download handler is made, unlike Unity; GetContent
        /// below gives null whatever request it gets.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri); }
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www) { return null; }
    }
}
