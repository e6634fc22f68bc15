/*
 * Returns the physical address text of the first network interface, in enumeration order, whose
 * address string is non-empty, or an empty string when none has one.
 */
using System;
using System.Net.NetworkInformation;

namespace Utils
{
    public class NetUtils
    {
        public static string GetMacAddress()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < nics.Length; i++)
            {
                string macAddress = nics[i].GetPhysicalAddress().ToString();
                if (!String.IsNullOrEmpty(macAddress))
                {
                    return macAddress;
                }
            }
            return String.Empty;
        }
    }

}
