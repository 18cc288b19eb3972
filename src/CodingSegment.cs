/*
 * Represents one segment element. Its block ID, write block, address and command byte arrays come
 * from the element's attributes. The Coding constructor attaches the value and checksum arrays as
 * the child elements are read. The parser leaves ModuleDataRead and ModuleDataWrite unset.
 */
namespace DiagnoseFramework
{
	/// <summary>
	/// Coding Structure class
	/// </summary>
	public class CodingSegment
	{
		#region Fields

		/// <summary>
		/// This is the same array instance the parser writes into, so it gains entries as
		/// checksumblock elements are read. Slots past the last entry read stay null.
		/// </summary>
		private CodingChecksum[] myCheckList;
		/// <summary>
		/// Sized from the valuecount attribute. Slots stay null until their value elements are
		/// read.
		/// </summary>
		private CodeValue[] myValueList;
		private byte[] moduledatawrite;
		private byte[] moduledataread;
		/// <summary>
		/// Holds the count declared in valuecount. After parsing, CodeValues has this length
		/// whenever the parser allocated it for this segment.
		/// </summary>
		private int valuecount;
		private byte[] commandwrite;
		private byte[] commandread;
		private byte[] address_stop;
		private byte[] address_start;
		private byte[] writeblock;
		private byte[] blockID;

		#endregion
		#region Properties

		public CodingChecksum[] CodingChecksums
		{
			get
			{
				return this.myCheckList;
			}
			set
			{
				this.myCheckList = value;
			}
		}

		public CodeValue[] CodeValues
		{
			get
			{
				return this.myValueList;
			}
			set
			{
				this.myValueList = value;
			}
		}

		public byte[] ModuleDataWrite
		{
			get
			{
				return this.moduledatawrite;
			}
			set
			{
				this.moduledatawrite = value;
			}
		}

		public byte[] ModuleDataRead
		{
			get
			{
				return this.moduledataread;
			}
			set
			{
				this.moduledataread = value;
			}
		}

		public int ValueCount
		{
			get
			{
				return this.valuecount;
			}
			set
			{
				this.valuecount = value;
			}
		}

		public byte[] CommandWrite
		{
			get
			{
				return this.commandwrite;
			}
			set
			{
				this.commandwrite = value;
			}
		}

		public byte[] CommandRead
		{
			get
			{
				return this.commandread;
			}
			set
			{
				this.commandread = value;
			}
		}

		public byte[] AddressStop
		{
			get
			{
				return this.address_stop;
			}
			set
			{
				this.address_stop = value;
			}
		}

		public byte[] AddressStart
		{
			get
			{
				return this.address_start;
			}
			set
			{
				this.address_start = value;
			}
		}

		public byte[] WriteBlock
		{
			get
			{
				return this.writeblock;
			}
			set
			{
				this.writeblock = value;
			}
		}

		public byte[] BlockID
		{
			get
			{
				return this.blockID;
			}
			set
			{
				this.blockID = value;
			}
		}

		#endregion
	}
}
