/*
 * One freeze-frame value stored as a number, with description and units.
 */
namespace DiagnoseFramework
{
    public struct FreezeFrameValue
    {
        public double currentValue;
        public string descriptions;
        public string units;
    }
}
