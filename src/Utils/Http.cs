/*
 * Wraps HttpClient behind Java-style request and response classes. A caller builds an HttpGet,
 * HttpPost, HttpPut or HttpDelete for a Uri and may give it a body with setData.
 * HttpConnector.postExecute then sends it on a thread-pool task and passes the outcome to a
 * handler. The handler receives an HttpResponse holding the status and body bytes, or null when no
 * reply came.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace VellaLix.Utils.http
{
    // A request for a Uri with one HTTP method; setData sets its UTF-8 body.
    public abstract class HttpRequest
    {
        private readonly HttpMethod mMethod;
        private readonly Uri mUri;
        /// <summary>
        /// Null means no body is attached.
        /// </summary>
        private String mData;

        protected HttpRequest(HttpMethod method, Uri uri)
        {
            mMethod = method;
            mUri = uri;
        }

        public void setData(String data)
        {
            mData = data;
        }

        internal HttpRequestMessage toMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(mMethod, mUri);
            if (mData != null)
            {
                // StringContent with an encoding sends Content-Type text/plain; charset=utf-8,
                // whatever the text holds.
                message.Content = new StringContent(mData, Encoding.UTF8);
            }
            return message;
        }
    }

    public class HttpGet : HttpRequest
    {
        public HttpGet(Uri uri) : base(HttpMethod.Get, uri) { }
    }

    public class HttpPost : HttpRequest
    {
        public HttpPost(Uri uri) : base(HttpMethod.Post, uri) { }
    }

    public class HttpPut : HttpRequest
    {
        public HttpPut(Uri uri) : base(HttpMethod.Put, uri) { }
    }

    public class HttpDelete : HttpRequest
    {
        public HttpDelete(Uri uri) : base(HttpMethod.Delete, uri) { }
    }

    // The reply: its status and its body bytes (empty when there is none).
    public class HttpResponse
    {
        public int StatusCode { get; }
        public byte[] Data { get; }

        public HttpResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public bool hasData()
        {
            return Data.Length > 0;
        }
    }

    public static class HttpConnector
    {
        /// <summary>
        /// One client is shared by every request for the life of the process.
        /// </summary>
        private static readonly HttpClient mClient = new HttpClient();

        // Returns at once; the handler gets the reply, or null when no HTTP reply came.
        public static void postExecute(HttpRequest request, Action<HttpResponse> handler)
        {
            // Task.Run returns at once, so the handler runs later on a thread-pool thread, not on
            // the caller's thread.
            Task.Run(async () =>
            {
                HttpResponse response = null;
                try
                {
                    using (HttpRequestMessage message = request.toMessage())
                    using (HttpResponseMessage reply = await mClient.SendAsync(message))
                    {
                        // Non-2xx statuses do not throw from SendAsync, so 404 or 500 still arrive
                        // here with their status and body. An empty body becomes an empty array,
                        // for which hasData is false.
                        response = new HttpResponse((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (Exception)
                {
                }
                // Any exception in sending or reading is swallowed above, which leaves response
                // null; this handler is still called exactly once either way.
                handler(response);
            });
        }
    }
}
