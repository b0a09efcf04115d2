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
        /// <summary>
        /// Instances not yet disposed; the shared client goes with the last of them.
        /// </summary>
        private static int _instances;
        private bool _disposed;

        protected TordevoHttpClient()
        {
            lock (_resourceLock)
            {
                _instances++;
            }
        }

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
        /// Disposing the last instance not yet disposed disposes the shared client; the next Client
        /// access builds a new one.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed) 
            {
                lock (_resourceLock)
                {
                    _disposed = true;
                    if (--_instances > 0)
                    {
                        return;
                    }

                    if (_client != null)
                    {
                        _client.Dispose();
                    }

                    // Set to null so the getter makes a new client rather than handing out a disposed
                    // one.
                    _client = null;
                }
            }
        }
    }
}
