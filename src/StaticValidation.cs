/*
 * Matches a cable's device type against a product id and reads the Windows version numbers.
 * CheckCableToSoftware upper-cases the first character of the device type and compares it with a
 * z.ej string chosen for product id 1, 2, 3 or 10.
 */
namespace DiagnoseFramework
{
    using System;

    public static class StaticValidation
    {
        /// <summary>
        /// Any other product id, or a mismatch, returns false. An empty deviceType makes
        /// Substring(0, 1) throw ArgumentOutOfRangeException, and a null one throws
        /// NullReferenceException.
        /// </summary>
        public static bool CheckCableToSoftware(string deviceType, int productId)
        {
            if (productId == 1)
            {
                if (deviceType.Substring(0, 1).ToUpper() == z.ej(1515319917))
                {
                    return true;
                }
            }
            else if (productId == 2)
            {
                if (deviceType.Substring(0, 1).ToUpper() == z.ej(1515319909))
                {
                    return true;
                }
            }
            else if (productId == 3)
            {
                if (deviceType.Substring(0, 1).ToUpper() == z.ej(1515319933))
                {
                    return true;
                }
            }
            else if ((productId == 10) && (deviceType.Substring(0, 1).ToUpper() == z.ej(1515319925)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns only the major part of Environment.OSVersion, so version 6.1 gives 6, and
        /// GetOSVersionMinor gives the 1.
        /// </summary>
        public static int GetOSVersion()
        {
            return Environment.OSVersion.Version.Major;
        }

        public static int GetOSVersionMinor()
        {
            return Environment.OSVersion.Version.Minor;
        }
    }
}
