// Engine stand-in: UnityEngine.WWW, the old download object, built on UnityWebRequest as the
// engine's own is: the request starts when it is made, and it is a yield instruction that waits
// until the request is done. bytes, text and error wait for the request as isDone does; error is
// null on success, "404 Not Found" for an HTTP error status, or the network error.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            this.url = url;
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url { get; private set; }
        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return isDone ? request.downloadHandler.data : new byte[0]; } }
        public string text { get { return isDone ? request.downloadHandler.text : ""; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (request.isNetworkError) return request.error;
                return request.responseCode >= 400 ? request.statusText : null;
            }
        }

        public void Dispose() { request.Dispose(); }
    }
}
