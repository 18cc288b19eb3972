/*
 * Holds one service item for a module: identifiers, remaining distance and percentage, service
 * count and date bytes, reset settings, display flags and the raw frame data.
 */
namespace DiagnoseFramework
{
    public struct CBSItem
    {
        public int BackupResetType;
        public byte CBSId;
        public string Desc;
        public byte DeviceAddress;
        public bool Display;
        public int FrameLength;
        public byte[] RawData;
        public short RemainingDistace;
        public byte RemainingPercent;
        public int ResetOffset;
        public int ResetType;
        public byte ServiceCount;
        public byte ServiceMonth;
        public byte ServiceYear;
        public bool TimeOnly;
        public byte TypeID;
        public bool DisplayDistance;
    }
}
