/*
 * Returns a local address of the requested family by scanning every unicast address on every
 * network interface.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

public class IPManager 
{
	public static string GetIP(ADDRESSFAM Addfam)
	{
		// Returns null only when IPv6 is requested and the OS lacks it. Otherwise an empty string
		// means no match.
		if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
		{
			return null;
		}

		string output = "";

		foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
		{
			foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
			{
				if (Addfam == ADDRESSFAM.IPv4)
				{
					if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						// Later matches overwrite earlier ones, so the last address found wins.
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
