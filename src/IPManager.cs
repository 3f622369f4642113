/*
 * Picks one local unicast address of the requested family by scanning every network interface.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;
using UnityEngine;

public class IPManager
{
    public enum ADDRESSFAM
    {
        IPv4,
        IPv6
    }

    public static string GetIP(ADDRESSFAM Addfam)
    {
        //check if ip6 is supported
        if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
        {
            // Null here means IPv6 was requested but is unsupported, as opposed to the empty
            // string returned when nothing matches.
            return null;
        }
        string output = string.Empty;
        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
                if (Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Each match overwrites the previous one, so the result is the last
                        // matching address in enumeration order, which can be a loopback address.
                        output = ip.Address.ToString();
                    }
                }
                else if (Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }
        return output;
    }

}
