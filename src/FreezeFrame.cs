/*
 * Holds the freeze frame for one fault code: its values and the recorded mileage.
 */
namespace DiagnoseFramework
{
    public struct FreezeFrame
    {
        public uint faultCode;
        public FreezeFrameValue[] freezeFrameValues;
        public int milage;
    }
}
