/*
 * Network reachability: not reachable, or reachable via carrier data, WiFi or LAN.
 */
namespace SyveRa
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        ReachableViaLAN
    }
}
