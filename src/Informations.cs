/*
 * One information field: read and write commands, plus start position, length and format of its
 * data.
 */
namespace DiagnoseFramework
{
    public struct Informations
    {
        public string desc;
        public string format;
        public int length;
        public byte[] readCommand;
        public int startPos;
        public byte[] writeCommand;
    }
}
