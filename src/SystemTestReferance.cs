/*
 * Links a system test description and operation type to a file name.
 */
namespace DiagnoseFramework
{
    public struct SystemTestReferance
    {
        public string desc;
        public string fileName;
        public string operationType;
    }
}
