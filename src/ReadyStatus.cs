/*
 * One ready-status bit: where it sits in a requested block, and its true and false texts.
 */
namespace DiagnoseFramework
{
    public struct ReadyStatus
    {
        public int BitPos;
        public int BlockId;
        public int BytePos;
        public string Desc;
        public string FalseValue;
        public byte[] RequestBlock;
        public string TrueValue;
    }
}
