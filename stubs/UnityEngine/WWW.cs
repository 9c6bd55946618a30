// Stand-in for Unity's UnityEngine.WWW: downloads file:// and loopback http(s) URLs on the thread pool; other hosts answer an error.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        /// <summary>Downloads not yet done; the frame loop waits for them.</summary>
        internal static int pending;

        volatile bool _isDone;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            Task.Run(() => Download());
        }

        void Download()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                    _bytes = File.ReadAllBytes(uri.LocalPath);
                else if (uri.IsLoopback)
                    _bytes = client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
                else
                    _error = "No network: " + uri.Host + " cannot be reached";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _isDone = true;
            Interlocked.Decrement(ref pending);
        }

        public string url { get; }

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>Null on success, else what went wrong.</summary>
        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _isDone ? _bytes : new byte[0]; }
        }

        /// <summary>A blank texture: images are not decoded headless.</summary>
        public Texture2D texture
        {
            get { return new Texture2D(); }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }
    }
}
