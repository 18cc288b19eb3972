/*
 * Byte positions of a mileage value and four other values in a frame.
 */
namespace DiagnoseFramework
{
    public struct FreezeFramePosition
    {
        public byte milage;
        public byte val1;
        public byte val2;
        public byte val3;
        public byte val4;
    }
}
