/*
 * Maps one fault code to an array of freeze-frame reference IDs.
 */
namespace DiagnoseFramework
{
    public struct FreezeFrameReferance
    {
        public uint faultCode;
        public uint[] referances;
    }
}
