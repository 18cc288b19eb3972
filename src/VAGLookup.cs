/*
 * Lookup entry giving a description and a type for a pair of bytes.
 */
namespace DiagnoseFramework
{
    public struct VAGLookup
    {
        public byte byte_1;
        public byte byte_2;
        public string description;
        public byte type;
    }
}
