using System.Collections.Generic;
using System.Net.NetworkInformation;

public class MacFinder
{
	// The hardware addresses of this machine's network interfaces, upper-case hex without
	// separators ("AABBCCDDEEFF"); empty and all-zero ones (loopback) are left out.
	public static string[] GetMacAddress ()
	{
		List<string> macs = new List<string>();
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
			string mac = nic.GetPhysicalAddress().ToString().ToUpperInvariant();
			if (mac.Trim('0').Length > 0 && !macs.Contains(mac))
				macs.Add(mac);
		}
		return macs.ToArray();
	}
}
