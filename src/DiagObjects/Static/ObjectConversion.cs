/*
 * Offers an extension that copies a fault-code array into a new List through LINQ ToList; changing
 * the list leaves the array untouched, and a null array throws ArgumentNullException.
 */
namespace DiagObjects.Static
{
    using DiagnoseFramework;
    using System.Collections.Generic;
    using System.Linq;

    public static class ObjectConversion
    {
        #region Public Methods

        public static List<FaultCode> ConvertFaultCodeArrayToList(this FaultCode[] faultCodes)
        {
            return faultCodes.ToList();
        }

        #endregion
    }
}
