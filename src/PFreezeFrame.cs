/*
 * Freeze frame for one fault code whose values are kept as text.
 */
namespace DiagnoseFramework
{
    public struct PFreezeFrame
    {
        public uint faultCode;
        public PFreezeFrameValue[] freezeFrameValues;
    }
}
