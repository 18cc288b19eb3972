/*
 * Shop contact details, logo path and dealer code, with flags for showing them on faults, info and
 * summary views.
 */
namespace DiagnoseFramework
{
    public struct ShopInfo
    {
        public string Address1;
        public string Address2;
        public string City;
        public string DealerCode;
        public bool DisplayOnFaults;
        public bool DisplayOnInfo;
        public bool DisplayOnSummary;
        public string LogoPath;
        public string Phone;
        public string ShopName;
    }
}
