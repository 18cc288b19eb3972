/*
 * Keeps one static copy of VAG load flags, master lookup and fault arrays, and fault-code format
 * settings, shared by every caller in the process.
 */
namespace DiagnoseFramework
{
    using System.Collections.Generic;

    public class VAGSharedObjects
    {
        public static bool VagObjLoaded = false;
        public static bool VagFaultsLoaded = false;
        /// <summary>
        /// Start as empty arrays, not null, so length checks and loops work before loading.
        /// </summary>
        public static VAGLookup[] VagLookupMaster = new VAGLookup[0];
        public static FaultCode[] VagFaultMaster = new FaultCode[0];
        public static string FaultCodeFormat = string.Empty;
        public static int FaultCodePacketLength = 0;
        public static int FaultCodeByteLength = 0;
        public static int FaultCodeOffset = 0;
        public static bool DisplayPCode = false;
        public static string FreezeFrameType = string.Empty;
        /// <summary>
        /// Unlike the arrays, this starts null, so check it before any lookup.
        /// </summary>
        public static Dictionary<uint, FaultCode> FaultDict;
    }
}
