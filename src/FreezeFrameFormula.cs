/*
 * Scaling data for one freeze-frame value, keyed by refID: adder, multiplier, divisor, type,
 * description, units.
 */
namespace DiagnoseFramework
{
    public struct FreezeFrameFormula
    {
        public double adder;
        public string dataType;
        public string description;
        public double divisor;
        public double muliplier;
        public uint refID;
        public string units;
    }
}
