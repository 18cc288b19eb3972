/*
 * Reads a coding definition XML file into an object tree in a single forward pass inside the
 * constructor. The root element sets file-level properties. Each segment element fills the next
 * CodingSegment slot, and each value, option and checksumblock element fills arrays that hang off
 * the most recent segment or value. Array sizes come from count attributes (segmentcount,
 * valuecount, options, checksumcount), so each count must appear before the children it sizes. A
 * file name ending in a period is read through a decoded stream, and any other name is read
 * straight from disk.
 */
using System;
using System.IO;
using System.Xml;

namespace DiagnoseFramework
{
	/// <summary>
	/// Provides Coding structure class
	/// </summary>
	public class Coding
	{
		#region Fields

		private int segmentcount;
		private string warning;
		/// <summary>
		/// The parser allocates this with segmentcount entries and fills one entry per segment
		/// element. A slot stays null if fewer segments appear than the count declares.
		/// </summary>
		private DiagnoseFramework.CodingSegment[] codeSegments;
		private string fileName;
		private string memoryFormat;
		private byte index;

		#endregion
		#region Properties

		public string Warning
		{
			get
			{
				return this.warning;
			}
			set
			{
				this.warning = value;
			}
		}

		public DiagnoseFramework.CodingSegment[] CodeSegments
		{
			get
			{
				return this.codeSegments;
			}
			set
			{
				this.codeSegments = value;
			}
		}

		public int SegmentCount
		{
			get
			{
				return this.segmentcount;
			}
			set
			{
				this.segmentcount = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		public string MemoryFormat
		{
			get
			{
				return this.memoryFormat;
			}
			set
			{
				this.memoryFormat = value;
			}
		}

		public byte Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		#endregion

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="fileName">XML File with the mask defenitions</param>
		public Coding(string fileName)
		{

			// The working arrays start empty and are replaced whenever a count attribute arrives.
			// Each counter holds the index of the next free slot in its array.
			DiagnoseFramework.CodingSegment[] myCodingSeg = new DiagnoseFramework.CodingSegment[0];
			int myCodeCounter = 0;
			DiagnoseFramework.CodeValue[] myCodeValue = new DiagnoseFramework.CodeValue[0];
			int myValueCounter = 0;
			DiagnoseFramework.CodeValueOption[] myCodeValueOption = new DiagnoseFramework.CodeValueOption[0];
			int myValueOptionCounter = 0;
			DiagnoseFramework.CodingChecksum[] myCheckSums = new DiagnoseFramework.CodingChecksum[0];
			int myCheckSumCounter = 0;

            // Holds the mask of the latest value element, so that option elements after it are
            // converted against that mask.
            string myMask = string.Empty;

			XmlTextReader xmlReader;

            // Depending on if we're using encrypted XML or not
            if (StringFunctions.Right(fileName, 1) == ".")
            {
                Stream fileMemStreamClass = StringFunctions.GetEncryptedFile(fileName, "XMLxor00");
                xmlReader = new XmlTextReader(fileMemStreamClass);
            }
            else
            {
                FileStream fileMemStreamClass = new FileStream(fileName, System.IO.FileMode.Open);
                xmlReader = new XmlTextReader(fileMemStreamClass);
            }            
			
			// A null XmlResolver stops the reader from fetching external resources, such as a DTD
			// named in the file.
			xmlReader.XmlResolver = null;
			xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
			while(xmlReader.Read())
			{
				if(xmlReader.NodeType == XmlNodeType.Element)
				{
					// Index is parsed as decimal here, unlike the hexadecimal positions further
					// down. "segmentcount" allocates the segment array and resets its counter.
					if(xmlReader.LocalName.Equals("bmwcoding") && xmlReader.HasAttributes == true)
					{
						while(xmlReader.MoveToNextAttribute())
						{
							if(xmlReader.Name == "index") Index = Convert.ToByte(xmlReader.Value);
							if (xmlReader.Name == "memoryformat") MemoryFormat = xmlReader.Value;
							if(xmlReader.Name == "warning") Warning = xmlReader.Value;
							if(xmlReader.Name == "segmentcount")
							{
								myCodeCounter = 0;
								SegmentCount = Convert.ToInt32(xmlReader.Value);
								myCodingSeg = new DiagnoseFramework.CodingSegment[this.segmentcount];
							}
						}
						// Returns the reader from its last attribute to the element node. Without
						// this, LocalName in the following checks would hold an attribute name,
						// and the next Read would not advance from the element.
						xmlReader.MoveToElement();
					}
					// valuecount and checksumcount allocate new arrays and reset their counters,
					// so the values and checksums read after this segment are stored in that
					// segment. A segment beyond segmentcount throws IndexOutOfRangeException at
					// the store below.
					if(xmlReader.LocalName.Equals("segment"))
					{
						CodingSegment temp = new CodingSegment();
						if(xmlReader.HasAttributes == true)
						{
							while(xmlReader.MoveToNextAttribute())
							{
								if(xmlReader.Name == "blockid") temp.BlockID = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "writeblock") temp.WriteBlock = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "addressstart") temp.AddressStart = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "addressstop") temp.AddressStop = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "commandread") temp.CommandRead = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "commandwrite") temp.CommandWrite = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "valuecount")
								{
									myValueCounter = 0;
									temp.ValueCount = Convert.ToInt32(xmlReader.Value);
									myCodeValue = new DiagnoseFramework.CodeValue[temp.ValueCount];
								}
								if(xmlReader.Name == "checksumcount")
								{
									myCheckSumCounter = 0;
									myCheckSums = new DiagnoseFramework.CodingChecksum[Convert.ToInt32(xmlReader.Value)];
								}
							}
							xmlReader.MoveToElement();
						}
						myCodingSeg[myCodeCounter] = temp;
						// The property is reassigned to the same array on each segment. It is
						// therefore set once any segment has been read.
						this.CodeSegments = myCodingSeg;
						myCodeCounter = myCodeCounter + 1;
					}
					// The position is read as hexadecimal, so "0A" gives 10. The "options"
					// attribute allocates a new option array for this value, and myMask is updated
					// for the options that follow.
					if(xmlReader.LocalName.Equals("value"))
					{
						DiagnoseFramework.CodeValue temp = new CodeValue();
						if(xmlReader.HasAttributes == true)
						{
							while(xmlReader.MoveToNextAttribute())
							{
								if(xmlReader.Name == "mask")
								{
									temp.Mask = xmlReader.Value;
									temp.MaskBytes = StringFunctions.ConvertBMWMask(xmlReader.Value);
                                    myMask = temp.Mask;
								}
								if(xmlReader.Name == "format") temp.Format = xmlReader.Value;
								if(xmlReader.Name == "type") temp.CodingType = xmlReader.Value;
								if(xmlReader.Name == "position") temp.BytePosition = Convert.ToByte(xmlReader.Value, 16);
								if(xmlReader.Name == "options")
								{
									myValueOptionCounter = 0;
									myCodeValueOption = new DiagnoseFramework.CodeValueOption[Convert.ToInt32(xmlReader.Value)];
								}
							}
							xmlReader.MoveToElement();
						}
						// ReadString collects the element's text. Newlines are removed and outer
						// spaces trimmed, so "\n  Lights\n" becomes "Lights".
						temp.CodeDescription = xmlReader.ReadString().Replace("\n", string.Empty).Trim();
						myCodeValue[myValueCounter] = temp;
						myValueCounter = myValueCounter + 1;
					}
					// The option's value text is converted against myMask, so each option uses the
					// mask of the value element that came before it.
					if(xmlReader.LocalName.Equals("option"))
					{
						
						DiagnoseFramework.CodeValueOption temp = new CodeValueOption();
						if(xmlReader.HasAttributes == true)
						{
							while(xmlReader.MoveToNextAttribute())
							{
								if(xmlReader.Name == "value")
								{
									temp.StrOptionValue = xmlReader.Value;
									temp.OptionValue = StringFunctions.ConvertOptionValue(temp.StrOptionValue, myMask);
								}
							}
							xmlReader.MoveToElement();
						}
						temp.Description = xmlReader.ReadString();
						myCodeValueOption[myValueOptionCounter] = temp;
						myValueOptionCounter = myValueOptionCounter + 1;
						// The option array is re-linked to the latest value, and the value array
						// to the latest segment, on every option. An option that comes before any
						// value or segment indexes slot -1 and throws.
						myCodeValue[myValueCounter-1].CodeValueOptions = myCodeValueOption;
						myCodingSeg[myCodeCounter - 1].CodeValues = myCodeValue;
						this.CodeSegments = myCodingSeg;
					}
					// Range start, range stop and checksum position are each parsed as one
					// hexadecimal byte. The entry is stored in the checksum array of the most
					// recent segment.
					if(xmlReader.LocalName.Equals("checksumblock"))
					{
						DiagnoseFramework.CodingChecksum temp = new CodingChecksum();
						if(xmlReader.HasAttributes == true)
						{
							while(xmlReader.MoveToNextAttribute())
							{
								if(xmlReader.Name == "blockid") temp.BlockID = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "writeblock") temp.BlockID = StringFunctions.ConvertXMLStringToBytes(xmlReader.Value);
								if(xmlReader.Name == "rangestart") temp.RangeStart = Convert.ToByte(xmlReader.Value, 16);
								if(xmlReader.Name == "rangestop") temp.RangeStop = Convert.ToByte(xmlReader.Value, 16);
								if(xmlReader.Name == "checksumposition") temp.ChecksumPosition = Convert.ToByte(xmlReader.Value, 16);
								if(xmlReader.Name == "type") temp.ChecksumType = xmlReader.Value;
							}
							xmlReader.MoveToElement();
						}
						myCheckSums[myCheckSumCounter] = temp;
						// The checksum array is re-linked on every entry, so the segment holds the
						// array from its first checksum onward.
						myCodingSeg[myCodeCounter - 1].CodingChecksums = myCheckSums;
						myCheckSumCounter = myCheckSumCounter + 1;
					}
				}
			}
			// Closes the reader once every node has been read.
			xmlReader.Close();

		}
	}
}
