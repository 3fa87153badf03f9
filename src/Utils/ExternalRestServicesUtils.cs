/*
 * Opens a map search for an address in the default browser, choosing Google Maps or Bing Maps by
 * enum value, and reports false if starting the process throws.
 */
using System;
using System.Diagnostics;

namespace OBDAVIO.Lib.Utils
{
    public static class ExternalRestServicesUtils
    {
        public enum MapRestServices
        {
            GoogleMaps,
            BingMaps
        }

        /// <summary>
        /// Opens the default browser on the given address with the chosen map service
        /// </summary>
        public static bool OpenBrowserTabToMap(MapRestServices service, string extendedAddress)
        {
            try
            {
                // Percent-encodes the address so it fits in the query string, for example "Via
                // Roma 1" becomes "Via%20Roma%201"; a null address becomes an empty query.
                string escapedAddress = Uri.EscapeDataString(extendedAddress ?? string.Empty);

                // An enum value matching neither case starts nothing, yet the method still returns
                // true.
                switch (service)
                {
                    case MapRestServices.GoogleMaps:
                        Process.Start(string.Format("http://maps.google.com/?q={0}", escapedAddress));
                        break;
                    case MapRestServices.BingMaps:
                        Process.Start(string.Format("http://it.bing.com/maps/default.aspx?where1={0}", escapedAddress));
                        break;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
