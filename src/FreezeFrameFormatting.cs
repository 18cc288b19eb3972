/*
 * Byte positions for reading freeze-frame replies, plus the read command and a mileage multiplier.
 */
namespace DiagnoseFramework
{
    public struct FreezeFrameFormatting
    {
        public byte countPosition;
        public byte faultCodePostion;
        public FreezeFramePosition[] freezeFramePositions;
        public double milageMultiplier;
        public byte pCodePosition;
        public byte[] readCommand;
    }
}
