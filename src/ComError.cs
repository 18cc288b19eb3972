/*
 * Carries one communication error: number, description, display data and a limit flag.
 */
namespace DiagnoseFramework
{
    public struct ComError
    {
        public string desc;
        public string displayData;
        public int errorNumber;
        public bool limitExeeded;
    }
}
