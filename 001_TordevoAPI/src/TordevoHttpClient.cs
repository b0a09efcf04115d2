using System;
using System.Net.Http;

namespace Tordevo.API
{
    /// <summary>
    /// Base for API clients that share one static HttpClient across every instance.
    /// </summary>
    public abstract class TordevoHttpClient: IDisposable
    {
        private static object _resourceLock = new object();
        /// <summary>
        /// volatile so the unlocked null check sees a client fully built by another thread.
        /// </summary>
        private static volatile HttpClient _client;
        protected static HttpClient Client
        {
            get
            {
                // Double-checked locking creates the client only once, even on first use from
                // several threads at a time.
                if (_client == null)
                {
                    lock (_resourceLock)
                    {
                        if (_client == null)
                        {
                            _client = new HttpClient();
                        }
                    }
                }

                return _client;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing any instance disposes the shared client for all instances; the next Client
        /// access builds a new one.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing) 
            {
                if (_client != null)
                {
                    ((IDisposable)_client).Dispose();
                }

                // Set to null so the getter makes a new client rather than handing out a disposed
                // one.
                _client = null;
            }
        }
    }
}
