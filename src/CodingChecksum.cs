/*
 * Describes one checksum block of a segment: block ID bytes, a byte range, the position of the
 * checksum byte and a type name. The Coding constructor fills each one from a checksumblock
 * element.
 */
namespace DiagnoseFramework
{
	/// <summary>
	/// Provides checksum info for coding blocks in the ECU
	/// </summary>
	public class CodingChecksum
	{
		#region Fields

		private byte[] blockID;
		/// <summary>
		/// The range bounds and the checksum position are single bytes parsed from hexadecimal, so
		/// each lies between 0 and 255.
		/// </summary>
		private byte rangestart;
		private byte rangestop;
		private string checksumtype;
		private byte checksumposition;

		#endregion
		#region Properties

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

		public byte RangeStart
		{
			get
			{
				return this.rangestart;
			}
			set
			{
				this.rangestart = value;
			}
		}

		public byte RangeStop
		{
			get
			{
				return this.rangestop;
			}
			set
			{
				this.rangestop = value;
			}
		}

		public string ChecksumType
		{
			get
			{
				return this.checksumtype;
			}
			set
			{
				this.checksumtype = value;
			}
		}

		public byte ChecksumPosition
		{
			get
			{
				return this.checksumposition;
			}
			set
			{
				this.checksumposition = value;
			}
		}

		#endregion
	}
}
