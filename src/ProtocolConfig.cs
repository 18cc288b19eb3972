/*
 * Holds one control unit's communication settings, filled from XML by the constructor and then
 * read and changed through plain properties. The constructor walks every node of the given list
 * and every attribute of each node. It compares each attribute name with strings returned by z.ej
 * and converts the value into the matching property, and the node's inner text becomes Protocol.
 * No value is checked beyond what the Convert calls enforce, so bad text throws out of the
 * constructor. CurrentKWPFastStatus is the only member the XML never sets.
 */
namespace DiagnoseFramework
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    public class ProtocolConfig
    {
        private string protocol;
        private int baudRate;
        private ushort routeCanId;
        private byte[] routeConfig;
        private ushort deviceCanId;
        private ushort sourceCanId;
        private byte messageAddress;
        private byte initAddress;
        private byte toolAddress;
        private int interByteTime;
        private int interPacketTime;
        private byte kLine;
        private string initType;
        private string seedKey;
        private byte type23;
        private int login;
        private bool filterCan;
        private int bitLength;
        private KWPFastStatus currentKwpFastStatus;

        /// <summary>
        /// Every node is applied in turn, so with several nodes later values overwrite earlier ones
        /// and Protocol ends as the last node's text. An empty list leaves every field at its
        /// default of zero, null or false. Each node must be an element, because XmlNode.Attributes
        /// is null for other node types and the inner foreach would then throw
        /// NullReferenceException.
        /// </summary>
        public ProtocolConfig(XmlNodeList xmlProtocol)
        {
            foreach (XmlNode node in xmlProtocol)
            {
                // The checks are independent ifs, not an else chain, so each attribute is compared
                // with every name. An attribute that matches none is skipped, and a node may set
                // any subset of the properties while leaving the rest as they were.
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    // Byte settings are parsed as decimal. Convert.ToByte throws FormatException
                    // for non-numeric text and OverflowException outside 0 to 255, for example on
                    // 300, and either exception aborts the whole constructor.
                    if (attribute.Name == z.ej(1515320115))
                    {
                        this.InitAddress = Convert.ToByte(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515320157))
                    {
                        this.MessageAddress = Convert.ToByte(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515320170))
                    {
                        this.ToolAddress = Convert.ToByte(attribute.Value);
                    }
                    // The baud rate and the two timing values are decimal Int32 text stored as
                    // given, with no range check.
                    if (attribute.Name == z.ej(1515320180))
                    {
                        this.BaudRate = Convert.ToInt32(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319947))
                    {
                        this.InterPacketTime = Convert.ToInt32(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319953))
                    {
                        this.InterByteTime = Convert.ToInt32(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319997))
                    {
                        this.KLine = Convert.ToByte(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319985))
                    {
                        this.InitType = attribute.Value;
                    }
                    // CAN identifiers are parsed in base 16, so the text 7E0 becomes 0x07E0, which
                    // is 2016. More than four significant hex digits overflow UInt16 and throw
                    // OverflowException.
                    if (attribute.Name == z.ej(1515320000))
                    {
                        this.DeviceCanId = Convert.ToUInt16(attribute.Value, 0x10);
                    }
                    if (attribute.Name == z.ej(1515320018))
                    {
                        this.SourceCanId = Convert.ToUInt16(attribute.Value, 0x10);
                    }
                    if (attribute.Name == z.ej(1515320060))
                    {
                        this.SeedKey = attribute.Value;
                    }
                    // Login is read as hexadecimal, unlike the other Int32 settings, so 10 yields
                    // 16. Eight hex digits with the top bit set come out negative, for example
                    // FFFFFFFF gives -1.
                    if (attribute.Name == z.ej(1515318892))
                    {
                        this.Login = Convert.ToInt32(attribute.Value, 0x10);
                    }
                    // RouteConfig takes whatever array StringFunctions.ConvertXMLStringToBytes
                    // returns for the text, replacing any array set by an earlier node.
                    if (attribute.Name == z.ej(1515320050))
                    {
                        this.RouteConfig = StringFunctions.ConvertXMLStringToBytes(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319836))
                    {
                        this.RouteCanId = Convert.ToUInt16(attribute.Value, 0x10);
                    }
                    // Convert.ToBoolean accepts True or False in any letter case, with surrounding
                    // spaces allowed, and throws FormatException for anything else, such as 1 or
                    // yes.
                    if (attribute.Name == z.ej(1515319853))
                    {
                        this.FilterCAN = Convert.ToBoolean(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319869))
                    {
                        this.BitLength = Convert.ToInt32(attribute.Value);
                    }
                    if (attribute.Name == z.ej(1515319885))
                    {
                        this.Type23 = Convert.ToByte(attribute.Value);
                    }
                }
                // InnerText joins all text beneath the node, including the text of child elements.
                // An element with no text gives an empty string rather than null, so Protocol is
                // never null once a node has been read.
                this.Protocol = node.InnerText;
            }
        }

        [XmlText]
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

        [XmlAttribute("BaudRate")]
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }

        [XmlAttribute("RouteCanId")]
        public ushort RouteCanId
        {
            get
            {
                return this.routeCanId;
            }
            set
            {
                this.routeCanId = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so writing into the returned array changes
        /// this configuration as well.
        /// </summary>
        [XmlAttribute("RouteConfig")]
        public byte[] RouteConfig
        {
            get
            {
                return this.routeConfig;
            }
            set
            {
                this.routeConfig = value;
            }
        }

        [XmlAttribute("DeviceCanId")]
        public ushort DeviceCanId
        {
            get
            {
                return this.deviceCanId;
            }
            set
            {
                this.deviceCanId = value;
            }
        }

        [XmlAttribute("SourceCanId")]
        public ushort SourceCanId
        {
            get
            {
                return this.sourceCanId;
            }
            set
            {
                this.sourceCanId = value;
            }
        }

        [XmlAttribute("MessageAddress")]
        public byte MessageAddress
        {
            get
            {
                return this.messageAddress;
            }
            set
            {
                this.messageAddress = value;
            }
        }

        [XmlAttribute("InitAddress")]
        public byte InitAddress
        {
            get
            {
                return this.initAddress;
            }
            set
            {
                this.initAddress = value;
            }
        }

        [XmlAttribute("ToolAddress")]
        public byte ToolAddress
        {
            get
            {
                return this.toolAddress;
            }
            set
            {
                this.toolAddress = value;
            }
        }

        [XmlAttribute("InterByteTime")]
        public int InterByteTime
        {
            get
            {
                return this.interByteTime;
            }
            set
            {
                this.interByteTime = value;
            }
        }

        [XmlAttribute("InterPacketTime")]
        public int InterPacketTime
        {
            get
            {
                return this.interPacketTime;
            }
            set
            {
                this.interPacketTime = value;
            }
        }

        [XmlAttribute("KLine")]
        public byte KLine
        {
            get
            {
                return this.kLine;
            }
            set
            {
                this.kLine = value;
            }
        }

        /// <summary>
        /// InitType and SeedKey keep the attribute text verbatim and stay null when no node
        /// supplies them.
        /// </summary>
        [XmlAttribute("InitType")]
        public string InitType
        {
            get
            {
                return this.initType;
            }
            set
            {
                this.initType = value;
            }
        }

        [XmlAttribute("SeedKey")]
        public string SeedKey
        {
            get
            {
                return this.seedKey;
            }
            set
            {
                this.seedKey = value;
            }
        }

        /// <summary>
        /// Parsed as a decimal byte, the same way as the address settings.
        /// </summary>
        [XmlAttribute("Type23")]
        public byte Type23
        {
            get
            {
                return this.type23;
            }
            set
            {
                this.type23 = value;
            }
        }

        [XmlAttribute("Login")]
        public int Login
        {
            get
            {
                return this.login;
            }
            set
            {
                this.login = value;
            }
        }

        [XmlAttribute("FilterCAN")]
        public bool FilterCAN
        {
            get
            {
                return this.filterCan;
            }
            set
            {
                this.filterCan = value;
            }
        }

        [XmlAttribute("BitLength")]
        public int BitLength
        {
            get
            {
                return this.bitLength;
            }
            set
            {
                this.bitLength = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this out of XML serialization, and the constructor never assigns it, so
        /// it holds the default of KWPFastStatus until a caller sets it.
        /// </summary>
        [XmlIgnore]
        public KWPFastStatus CurrentKWPFastStatus
        {
            get
            {
                return this.currentKwpFastStatus;
            }
            set
            {
                this.currentKwpFastStatus = value;
            }
        }
    }
}
