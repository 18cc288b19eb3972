/*
 * Describes one actual value: the request block that reads it, where its bytes, mask or bit sit in
 * the reply, and four numeric constants, a formula type, rounding digits and units for showing it.
 */
namespace DiagnoseFramework
{
    public class ActualValues
    {
        public string DMEType;
        public int AVId;
        public int BlockId;
        public int BytePos;
        public byte[] ByteStart;
        public double DataA;
        public double DataB;
        public double DataC;
        public double DataD;
        public string Desc;
        public int FormulaType;
        public int Length;
        public byte Mask;
        public byte Mode;
        public bool ProgrammingVoltage;
        public byte[] RawValue;
        public byte[] RequestBlock;
        public int RoundingDigits;
        public string Units;
        public int BitPos;
           public string BitSet;
           public string BitOff;
    }
}
