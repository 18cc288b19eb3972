/*
 * Locates coding data by URL or file name, and records code length, type and seed-key needs.
 */
namespace DiagnoseFramework
{
    public struct CodingReferance
    {
        public string URL;
        public int code_length;
        public byte codingIndex;
        public string coding_type;
        public string fileName;
        public bool seedKeyRead;
        public bool seedKeyWrite;
    }
}
