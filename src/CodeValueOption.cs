/*
 * Stores one selectable setting of a coded value: its description, the raw value text and the
 * bytes made from that text using the mask of the value element read just before it.
 */
namespace DiagnoseFramework
{
	/// <summary>
	/// Generic class for variable assignment options
	/// </summary>
	public class CodeValueOption
	{
		#region Fields

		private string description;
		/// <summary>
		/// Converted from StrOptionValue together with the current mask, so both forms describe the
		/// same option.
		/// </summary>
		private byte[] optionvalue;
		private string stroptionvalue;

		#endregion
		#region Properties

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public byte[] OptionValue
		{
			get
			{
				return this.optionvalue;
			}
			set
			{
				this.optionvalue = value;
			}
		}

		public string StrOptionValue
		{
			get
			{
				return this.stroptionvalue;
			}
			set
			{
				this.stroptionvalue = value;
			}
		}

		#endregion
	}
}
