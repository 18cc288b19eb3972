/*
 * Holds one coded value read from a "value" element by the Coding constructor: its mask as text
 * and as bytes, its format, its type, a hexadecimal byte position, a description and its list of
 * options. The class only stores data through plain properties. The parser fills the attributes
 * first and attaches the option array later, as the "option" elements that follow are read.
 */
namespace DiagnoseFramework
{
	/// <summary>
	/// Generic class for variable assignment options
	/// </summary>
	public class CodeValue
	{
		#region Fields

		/// <summary>
		/// The parser assigns the whole option array here. The array is sized from the "options"
		/// attribute, and a slot stays null until its "option" element has been read.
		/// </summary>
		private DiagnoseFramework.CodeValueOption[] codeValueOption;
		private int codingSegmentReferance;
		private string currentSelection;
		private int optionCount;
		private bool supportsCustomEntry;
		private string codingType;
		/// <summary>
		/// The parser converts the mask attribute into these bytes. Mask and MaskBytes come from
		/// the same attribute text, so a change to one should be made to the other as well.
		/// </summary>
		private byte[] maskbytes;
		private string mask;
		private string format;
		/// <summary>
		/// Read from the XML as hexadecimal, so "1A" becomes 26. Text above FF makes Convert.ToByte
		/// throw OverflowException while parsing.
		/// </summary>
		private byte bytePosition;
		private string codeDescription;

		#endregion
		#region Properties

		public DiagnoseFramework.CodeValueOption[] CodeValueOptions
		{
			get
			{
				return this.codeValueOption;
			}
			set
			{
				this.codeValueOption = value;
			}
		}

		public int CodingSegmentReferance
		{
			get
			{
				return this.codingSegmentReferance;
			}
			set
			{
				this.codingSegmentReferance = value;
			}
		}

		public string CurrentSelection
		{
			get
			{
				return this.currentSelection;
			}
			set
			{
				this.currentSelection = value;
			}
		}

		public int OptionCount
		{
			get
			{
				return this.optionCount;
			}
			set
			{
				this.optionCount = value;
			}
		}

		public bool SupportsCustomEntry
		{
			get
			{
				return this.supportsCustomEntry;
			}
			set
			{
				this.supportsCustomEntry = value;
			}
		}

		public string CodingType
		{
			get
			{
				return this.codingType;
			}
			set
			{
				this.codingType = value;
			}
		}

		public byte[] MaskBytes
		{
			get
			{
				return this.maskbytes;
			}
			set
			{
				this.maskbytes = value;
			}
		}

		public string Mask
		{
			get
			{
				return this.mask;
			}
			set
			{
				this.mask = value;
			}
		}

		public string Format
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;
			}
		}

		public byte BytePosition
		{
			get
			{
				return this.bytePosition;
			}
			set
			{
				this.bytePosition = value;
			}
		}

		public string CodeDescription
		{
			get
			{
				return this.codeDescription;
			}
			set
			{
				this.codeDescription = value;
			}
		}

		#endregion
	}
}
