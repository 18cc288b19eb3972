/*
 * Freeze-frame value with a string current value, description and units.
 */
namespace DiagnoseFramework
{
    public struct PFreezeFrameValue
    {
        public string currentValue;
        public string descriptions;
        public string units;
    }
}
