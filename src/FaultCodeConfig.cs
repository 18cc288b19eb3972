/*
 * Gathers the settings that describe how fault codes are laid out and read: format text, byte
 * length, offset, packet length, fault-count position, protocol, display and endian flags,
 * freeze-frame options, and lookup tables keyed by uint. Every property simply reads or replaces
 * its field with no validation, so keeping the lengths and offsets consistent with each other is
 * up to whoever fills and reads the object. Only PossibleFaultCodes starts as an empty dictionary;
 * the formatting object and the two freeze-frame dictionaries start null.
 */
using System.Collections.Generic;

namespace DiagnoseFramework
{
    public class FaultCodeConfig
    {
        private string faultCodeFormat;
        /// <summary>
        /// No check ties byte length, offset and packet length together; any int, including zero or
        /// a negative value, is stored as given.
        /// </summary>
        private int faultCodeByteLength;
        private int faultCodeOffset;
        private int faultCodePacketLength;
        private int posistionFaultCount;
        private string protocol;
        private string freezeFrameType;
        /// <summary>
        /// SupportsFreezeFrames is an independent flag; nothing here ties it to whether the
        /// freeze-frame dictionaries are set.
        /// </summary>
        private bool supportsFreezeFrames;
        private bool shadow;
        private bool displayPCode;
        private bool switchEndian;
        private FreezeFrameFormatting freezeFrameFormatting;
        /// <summary>
        /// Created empty with the object, so entries can be added at once; since FaultCode is a
        /// struct, reading an entry yields a copy, and edits must be stored back under the same
        /// key.
        /// </summary>
        private Dictionary<uint, FaultCode> possibleFaultCodes = new Dictionary<uint, FaultCode>();
        /// <summary>
        /// Unlike possibleFaultCodes, these two dictionaries start null, so callers must assign
        /// them or check for null before use.
        /// </summary>
        private Dictionary<uint, FreezeFrameFormula> freezeFrameFormulas;
        private Dictionary<uint, FreezeFrameReferance> freezeFrameReferances;

        public string FaultCodeFormat
        {
            get
            {
                return this.faultCodeFormat;
            }
            set
            {
                this.faultCodeFormat = value;
            }
        }
        public int FaultCodeByteLength
        {
            get
            {
                return this.faultCodeByteLength;
            }
            set
            {
                this.faultCodeByteLength = value;
            }
        }
        public int FaultCodeOffset
        {
            get
            {
                return this.faultCodeOffset;
            }
            set
            {
                this.faultCodeOffset = value;
            }
        }
        public int FaultCodePacketLength
        {
            get
            {
                return this.faultCodePacketLength;
            }
            set
            {
                this.faultCodePacketLength = value;
            }
        }

        public int PosistionFaultCount
        {
            get
            {
                return this.posistionFaultCount;
            }
            set
            {
                this.posistionFaultCount = value;
            }
        }
        public string Protocol
        {
            get
            {
                return this.protocol;
            }
            set
            {
                this.protocol = value;
            }
        }
        public string FreezeFrameType
        {
            get
            {
                return this.freezeFrameType;
            }
            set
            {
                this.freezeFrameType = value;
            }
        }

        public bool SupportsFreezeFrames
        {
            get
            {
                return this.supportsFreezeFrames;
            }
            set
            {
                this.supportsFreezeFrames = value;
            }
        }

        public bool Shadow
        {
            get
            {
                return this.shadow;
            }
            set
            {
                this.shadow = value;
            }
        }

        public bool DisplayPCode
        {
            get
            {
                return this.displayPCode;
            }
            set
            {
                this.displayPCode = value;
            }
        }

        public bool SwitchEndian
        {
            get
            {
                return this.switchEndian;
            }
            set
            {
                this.switchEndian = value;
            }
        }
        #region Freezeframe Config Items

        public FreezeFrameFormatting FreezeFrameFormatting
        {
            get
            {
                return freezeFrameFormatting;
            }
            set
            {
                freezeFrameFormatting = value;
            }
        }

        /// <summary>
        /// The getter returns the stored dictionary itself, so callers that add or remove entries
        /// change this config's table directly; the setter can also replace it with null.
        /// </summary>
        public Dictionary<uint, FaultCode> PossibleFaultCodes
        {
            get
            {
                return possibleFaultCodes;
            }
            set
            {
                possibleFaultCodes = value;
            }
        }

        /// <summary>
        /// Replacing this dictionary swaps the whole table; entries are not merged with the earlier
        /// one.
        /// </summary>
        public Dictionary<uint, FreezeFrameFormula> FreezeFrameFormulas
        {
            get
            {
                return freezeFrameFormulas;
            }
            set
            {
                freezeFrameFormulas = value;
            }
        }

        public Dictionary<uint, FreezeFrameReferance> FreezeFrameReferances
        {
            get
            {
                return freezeFrameReferances;
            }
            set
            {
                freezeFrameReferances = value;
            }
        }


        #endregion
    }
}
