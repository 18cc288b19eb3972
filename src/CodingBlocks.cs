/*
 * Describes one coding block with its index, description, and raw read and write commands.
 */
namespace DiagnoseFramework
{
    public struct CodingBlocks
    {
        public byte block;
        public byte codingIndex;
        public string desc;
        public byte[] readCommand;
        public byte[] writeCommand;
    }
}
