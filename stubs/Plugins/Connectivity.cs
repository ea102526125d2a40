// Stands in for Plugin.Connectivity: IsConnected is the machine's own network state unless the host sets the device's.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class ConnectivityImplementation
    {
        /// <summary>
        /// The device's network as the host sets it (e.g. airplane mode); null follows the machine's network.
        /// </summary>
        public static bool? Connected { get; set; }

        public bool IsConnected => Connected ?? NetworkInterface.GetIsNetworkAvailable();
    }

    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }
}
