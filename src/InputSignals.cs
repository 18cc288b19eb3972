/*
 * One input signal: request block and the byte, bit and mask locating its state, with true and
 * false texts or an int-to-text map.
 */
namespace DiagnoseFramework
{
    using System.Collections.Generic;
    public struct InputSignals
    {
           public int BitPos;
           public int BlockId;
           public int bytePos;
           public string desc;
           public string falseValue;
           public int mask;
           public byte[] requestBlock;
           public string trueValue;
        public Dictionary<int, string> values;
    }
}
