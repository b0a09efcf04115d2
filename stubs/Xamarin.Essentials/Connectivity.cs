// Stand-in for Xamarin.Essentials.Connectivity: the network state is the device's, which the
// phone stand-in changes with SetNetworkAccess (its 'offline' and 'online' actions).
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Called by the device when its network comes or goes.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (NetworkAccess == access)
                return;
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
