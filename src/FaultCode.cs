/*
 * Holds one fault code's data: identifiers, description texts, status descriptions, freeze-frame
 * arrays, a frequency counter, a priority and a Subtract flag, each behind a plain get/set
 * property. Because it is a struct, it is copied on assignment and when read out of a collection
 * such as the possible-fault-code dictionary in FaultCodeConfig, so a change to a copy does not
 * reach the stored entry unless that copy is written back. A default instance has null strings,
 * list and arrays, zero numbers and a false flag.
 */
using System.Collections.Generic;

namespace DiagnoseFramework
{
    public struct FaultCode
    {
        private string altCode;
        private uint faultId;
        private string faultDesc;
        /// <summary>
        /// The list is a reference held inside a value type: copies of one FaultCode share the same
        /// list instance, so adding a status through one copy shows in every copy.
        /// </summary>
        private List<string> faultStatusDesc;
        /// <summary>
        /// Both freeze-frame arrays are likewise shared by reference between copies, and nothing
        /// creates them, so they stay null until assigned.
        /// </summary>
        private FreezeFrame[] freezeFrames;
        /// <summary>
        /// Setting FrequencyCounter on a copy fetched from a dictionary leaves the stored entry's
        /// count unchanged.
        /// </summary>
        private int frequencyCounter;
        private string infoLink;
        private string pCode;
        private PFreezeFrame[] pFreezeFrames;
        private int priority;
        /// <summary>
        /// Subtract defaults to false; the struct itself gives it no meaning.
        /// </summary>
        private bool subtract;

        public string AltCode
        {
            get
            {
                return altCode;
            }
            set
            {
                altCode = value;
            }
        }

        public uint FaultId
        {
            get
            {
                return this.faultId;
            }
            set
            {
                this.faultId = value;
            }
        }

        public string FaultDesc
        {
            get
            {
                return this.faultDesc;
            }
            set
            {
                this.faultDesc = value;
            }
        }

        public List<string> FaultStatusDesc
        {
            get
            {
                return this.faultStatusDesc;
            }
            set
            {
                this.faultStatusDesc = value;
            }
        }

        public FreezeFrame[] FreezeFrames
        {
            get
            {
                return this.freezeFrames;
            }
            set
            {
                this.freezeFrames = value;
            }
        }
        
        public int FrequencyCounter
        {
            get
            {
                return this.frequencyCounter;
            }
            set
            {
                this.frequencyCounter = value;
            }
        }

        public string InfoLink
        {
            get
            {
                return this.infoLink;
            }
            set
            {
                this.infoLink = value;
            }
        }

        public string PCode
        {
            get
            {
                return this.pCode;
            }
            set
            {
                this.pCode = value;
            }
        }

        public PFreezeFrame[] PFreezeFrames
        {
            get
            {
                return this.pFreezeFrames;
            }
            set
            {
                this.pFreezeFrames = value;
            }
        }

        public int Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        public bool Subtract
        {
            get
            {
                return this.subtract;
            }
            set
            {
                this.subtract = value;
            }
        }
    }
}
