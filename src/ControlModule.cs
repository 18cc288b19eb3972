/*
 * Builds one diagnostic module definition from an XML description whose root element is XZO. Its
 * elements and attributes become command containers, capability flags, fault-code tables,
 * actual-value, activation, coding, adaptation and freeze-frame records. The file-name constructor
 * opens the root file, runs LoadInclude for every include element, and only then runs LoadModule
 * on the root document, so all files write into the same instance and the root's values are
 * applied last. LoadInclude and LoadModule share the static VAGSharedObjects cache, so fault-code
 * and lookup tables parsed by one instance are reused by later ones instead of being read again.
 * Localised text is chosen by DesiredLanguage against the static SelectedLanguage, and
 * FindModuleId is a separate static search that maps an address, diagnostic index and variant
 * index to a module id and file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace DiagnoseFramework
{
    /// <summary>
    /// Every property is filled only by LoadModule and LoadInclude. Anything the XML does not
    /// mention keeps its default of false, zero or null, except PossibleFaultCodes and
    /// FaultCodeConfig, which start as empty objects.
    /// </summary>
    public class ControlModule : IControlModule 

    {
        /// <summary>
        /// DesiredLanguage compares this value with the lang attribute of each text child. Being
        /// static, it applies to every instance and has to be set before a module is constructed
        /// for its descriptions to come out in that language.
        /// </summary>
        public static string SelectedLanguage;      // Used by the FaultCode Lookup
        public static int ProductId = 0;

        public static string Kwp1281DmeType;
        public static int VINLimit;

        /// <summary>
        /// Table searched by FindModuleId. It has to be assigned before that method is called,
        /// because the loop reads ModuleReference.ModuleRef and a null reference here throws
        /// NullReferenceException.
        /// </summary>
        public static ModuleReferences ModuleReference = null;

        /// <summary>
        /// Overwritten by FindModuleId each time it finds a match; a failed search leaves the
        /// description from the previous successful search in place.
        /// </summary>
        public static string FoundModuleDesc = string.Empty;
        public byte[] ClearFaults { get; set; }

        /// <summary>
        /// Raised only when the ccf element's required attribute parses as true. Unlike the other
        /// required flags it is read with bool.TryParse, so a malformed value leaves it as it was
        /// instead of throwing.
        /// </summary>
        public bool ClearFaultsSeedKeyRequired { get; set; }

        public byte[] Disconnect { get; set; }

        public bool DisplayPCode { get; set; }

        public byte[] KeepAlive { get; set; }

        public byte[] ReadFaults { get; set; }

        public bool VinValid { get; set; }

        public bool ActivationMatchDMEType { get; set; }

        public Activations[] Activations { get; set; }

        public ActualValueGroups[] ActualValueGroups { get; set; }

        public bool ActualValueMatchDMEType { get; set; }

        public ActualValues[] ActualValues { get; set; }

        public string ActualValuesFormat { get; set; }

        public bool ActualValuesSeedKeyRequired { get; set; }

        public int ActualValuesSelectionLimit { get; set; }

        public string AdaptationUrl { get; set; }

        public int AdaptationLogin { get; set; }

        public string AdaptationType { get; set; }

        public Adaptations[] Adaptations { get; set; }

        public byte AuthenticationTime { get; set; }

        public string BasicSettingsUrl { get; set; }

        public int BasicSettingsLogin { get; set; }

        public byte CodingIndex { get; set; }

        public CodingReferance[] CodingReferance { get; set; }

        public ComError CommErrors { get; set; }

        /// <summary>
        /// These command sets are built from element text by
        /// StringFunctions.ConvertXMLStringToContainer. Each one stays null while its element (ccf,
        /// cidecu, cidsleep, cidblink, cff, cff2 or cff3) is absent from every file loaded so far.
        /// </summary>
        public CommandContainer[] CommandClearFaults { get; set; }

        public CommandContainer[] CommandConnect { get; set; }

        public CommandContainer[] CommandDisconnect { get; set; }

        public CommandContainer[] CommandKeepAlive { get; set; }

        public CommandContainer[] CommandReadFaults { get; set; }

        public CommandContainer[] CommandReadShadowFaults { get; set; }

        public CommandContainer[] CommmandClearShadowFaults { get; set; }

        public FaultCode[] CurrentFaultCodes { get; set; }

        public Commands[] Commands { get; set; }

        public string CurrentVIN { get; set; }

        public string Description { get; set; }

        public string DiagnosticIndex { get; set; }

        /// <summary>
        /// These four layout values, together with DisplayPCode, FaultCodeFormat and
        /// FreezeFrameType, are written in pairs: here and on FaultCodeConfig. That happens both
        /// when they are read from the faultCodes element and when they are copied from
        /// VAGSharedObjects, so the two copies agree after loading.
        /// </summary>
        public int FaultCodeByteLength { get; set; }

        public string FaultCodeFormat { get; set; }

        public int FaultCodeOffset { get; set; }

        public int FaultCodePacketLength { get; set; }

        /// <summary>
        /// Starts empty so LoadModule can Add to it. Each faultCodeRec in every loaded file is
        /// appended, so a code defined in both an include and the root appears twice here. The
        /// cached EOBD2_CLR path replaces the list with a fresh copy of
        /// VAGSharedObjects.VagFaultMaster.
        /// </summary>
        public List<FaultCode> PossibleFaultCodes { get; set; } = new List<FaultCode>();

        public string FilePath { get; set; }

        /// <summary>
        /// Backing field that LoadModule writes member by member while reading ffformatting and
        /// ffposition; the public property only passes it through.
        /// </summary>
        private FreezeFrameFormatting _freezeFrameFormatting;

        public FreezeFrameFormatting FreezeFrameFormatting
        {
            get { return _freezeFrameFormatting; }
            set { _freezeFrameFormatting = value; }
        }

        public FreezeFrameFormula[] FreezeFrameFormulas { get; set; }

        public FreezeFrameReferance[] FreezeFrameReferances { get; set; }

        public string FreezeFrameType { get; set; }

        private readonly NumberFormatInfo _nfi = new CultureInfo("en-us", false).NumberFormat;

        public int Index { get; set; }

        public string InfoMessage { get; set; }

        /// <summary>
        /// Holds the name attribute of the last cidinfo_field element that has one.
        /// InformationPositiveValues keeps the first-child text of every cidinfo_field in document
        /// order.
        /// </summary>
        public string InformationPositiveField { get; set; }

        public string[] InformationPositiveValues { get; set; }

        public SpecialFunctions[] SpecialFunctions { get; set; }

        public bool InformationSeedKeyRequired { get; set; }

        public Informations[] Informations { get; set; }

        public bool InputSignalSeedKeyRequired { get; set; }

        public InputSignals[] InputSignals { get; set; }

        public int LastDisconnectTime { get; set; }

        public string ModuleID { get; set; }

        public string ModuleIDReferance { get; set; }

        public string ModuleInformationFile { get; set; }

        public string ModulePartNumber { get; set; }

        public ProtocolConfig ProtocolConfig { get; set; }

        /// <summary>
        /// Created up front because LoadModule and LoadInclude assign its members and table entries
        /// directly, without a null check.
        /// </summary>
        public FaultCodeConfig FaultCodeConfig { get; set; } = new FaultCodeConfig();

        public ReadyStatus[] ReadyStatus { get; set; }

        public bool ReadyStatusSeedKeyRequired { get; set; }

        public byte ResetTime { get; set; }

        public ActualValues[] SelectedActualValues { get; set; }

        public string ShortDescription { get; set; }

        public Simulations[] Simulations { get; set; }

        /// <summary>
        /// The Supports flags are only ever set to true by the loaders and never cleared, so a
        /// capability raised while loading an include stays on after the root document is read.
        /// </summary>
        public bool SupportsActivations { get; set; }

        public bool SupportsActualValues { get; set; }

        public bool SupportsActualValuesGroups { get; set; }

        public bool SupportsAdaptation { get; set; }

        public bool SupportsBasicSettings { get; set; }

        public bool SupportsClearingFaults { get; set; }

        public bool SupportsClearingShadowFaults { get; set; }

        public bool SupportsCoding { get; set; }

        public bool SupportsCommands { get; set; }

        public bool SupportsConditionBasedService { get; set; }

        public bool SupportsFaults { get; set; }

        public bool SupportsFreezeFrames { get; set; }

        public bool SupportsIdentification { get; set; }

        public bool SupportsInformation { get; set; }

        public bool SupportsInputSignals { get; set; }

        public bool SupportsOutputTest { get; set; }

        public bool SupportsReadyStatus { get; set; }

        public bool SupportsShadowFaults { get; set; }

        public bool SupportsSimulation { get; set; }

        public bool SupportsStatus { get; set; }

        public bool SupportsSystemTest { get; set; }

        public bool SupportsSpecialFunctions { get; set; }

        public SystemTestReferance[] SystemTestReferance { get; set; }

        /// <summary>
        /// Either parsed from lkupparts elements by the first module that finds any, or taken from
        /// VAGSharedObjects.VagLookupMaster when a generalObj include is loaded after that cache
        /// exists.
        /// </summary>
        public VAGLookup[] VAGLookups { get; set; }

        public string VariantIndex { get; set; }

        /// <summary>
        /// Builds an empty definition without reading any file; every property keeps its initial
        /// value.
        /// </summary>
        public ControlModule() { }
        /// <summary>
        /// Reads a module file by path. Opening is not guarded, so on the plain FileStream branch a
        /// missing file throws before any parsing starts.
        /// </summary>
        public ControlModule(string fileName)
        {
            // A name whose last character is "2" is read through StringFunctions.GetEncryptedFile
            // with a fixed second argument. Any other name is opened as a plain read-only
            // FileStream, for example "Engine.xml" takes the FileStream branch. LoadInclude opens
            // included files by the same rule.
            var fs = StringFunctions.Right(fileName, 1) == "2" ?
                StringFunctions.GetEncryptedFile(fileName, "slumberb") :
                new FileStream(fileName, FileMode.Open, FileAccess.Read);

            // WhitespaceHandling.All keeps whitespace text nodes in the tree, and DesiredLanguage
            // treats these as children without attributes. Setting XmlResolver to null stops the
            // reader from fetching external DTDs or entities.
            var reader = new XmlTextReader(fs)
            {
                WhitespaceHandling = WhitespaceHandling.All,
                XmlResolver = null
            };
            // Recorded before parsing, so the path is kept even when the document fails to load.
            FilePath = fileName;
            var xmlDocument = new XmlDocument();

            try
            {
                // Any parse failure is caught and discarded instead of reaching the caller. The
                // steps below then run on whatever the document holds, and a module with no
                // matching nodes simply keeps its defaults.
                xmlDocument.Load(reader);
            }
            catch
            {
            }
            // Reached after every load attempt, since parse errors are absorbed above; the
            // XmlDocument no longer needs the stream once Load has returned.
            fs.Flush();
            fs.Close();
            reader.Close();
            // Includes are loaded before the root document, so wherever the root defines the same
            // setting its value is the one that remains. Each include element must have content,
            // because its FirstChild text is the bare file name that LoadInclude resolves, and an
            // empty element has no FirstChild.
            foreach (XmlNode include in xmlDocument.GetElementsByTagName("include"))
            {
                LoadInclude(include.FirstChild.InnerText);
            }
            // Parsed last, into the same instance the includes have already filled. Informations,
            // InformationPositiveValues, Simulations, SystemTestReferance and SpecialFunctions are
            // reassigned here even when the root has none of those elements, which replaces
            // whatever an include built.
            LoadModule(xmlDocument);
        }

        /// <summary>
        /// Finds the module identifier.
        /// </summary>
        /// <param name="deviceAddress">The device address</param>
        /// <param name="diagnosticIndex">Index of the diagnostic.</param>
        /// <param name="variantIndex">Index of the variant (This is for KWP 2000)</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="description">The description.</param>
        /// <returns></returns>
        public static string FindModuleId(byte deviceAddress, string diagnosticIndex, string variantIndex, out string fileName, out string description)
        {
            // The out values start empty, so a caller sees empty strings rather than stale data
            // when nothing matches.
            fileName = System.String.Empty;
            description = System.String.Empty;

            // Entries are checked in table order and the first one whose address, diagnostic index
            // and variant all match wins; later duplicates are never reached.
            foreach (ModuleReference mReference in ModuleReference.ModuleRef)
            {
                if (deviceAddress == mReference.DeviceAddress)
                {
                    if (diagnosticIndex == mReference.DiagnosticIndex)
                    {
                        // A reference with variant index "00" accepts any requested variantIndex.
                        // Once address and diagnostic index match, it returns without looking at
                        // the caller's variant.
                        if (mReference.VariantIndex == "00")
                        {
                            fileName = mReference.FileName;
                            description = mReference.Description;
                            ControlModule.FoundModuleDesc = description;
                            return mReference.ModuleID;
                        }

                        // If it's KWP 1281
                        string newVariantIndex = mReference.VariantIndex;
                        // Variants carrying the kwp1281DmeType marker (found by an ordinal search)
                        // are normalised before comparing. The marker is removed, the rest becomes
                        // bytes through ConvertStringToByteArray, and those bytes become text
                        // again through ConvertBytesToHexString2. That result is compared with
                        // variantIndex; other variants are compared as stored.
                        if (mReference.VariantIndex.IndexOf("kwp1281DmeType", StringComparison.Ordinal) > -1)
                        {
                            newVariantIndex = StringFunctions.ConvertBytesToHexString2(
                                StringFunctions.ConvertStringToByteArray(
                                    mReference.VariantIndex.Replace("kwp1281DmeType", string.Empty)));
                        }

                        // A mismatch does not end the search; the loop carries on to the next
                        // reference with the same address and diagnostic index.
                        if (variantIndex == newVariantIndex)
                        {
                            fileName = mReference.FileName;
                            description = mReference.Description;
                            ControlModule.FoundModuleDesc = description;
                            return mReference.ModuleID;
                        }
                    }
                }
            }
            // No reference matched. The out parameters stay empty and FoundModuleDesc is left
            // unchanged.
            return System.String.Empty;
        }

        /// <summary>
        /// Loads the include.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void LoadInclude(string fileName)
        {
            

            // Shortcut for the EOBD2_CLR fault table. Once an earlier module has parsed it and
            // cached it in VAGSharedObjects, the cached records and layout settings are copied
            // into this instance and the file is not opened again. The name test is an ordinal,
            // case-sensitive substring search.
            if (fileName.IndexOf("EOBD2_CLR", StringComparison.Ordinal) > -1 && (VAGSharedObjects.VagFaultsLoaded && (VAGSharedObjects.VagFaultMaster != null)))
            {
                // ToList gives this instance its own list, so later Add calls in LoadModule append
                // to it without changing the cached array.
                PossibleFaultCodes = VAGSharedObjects.VagFaultMaster.ToList();
                FaultCodeConfig.PossibleFaultCodes = VAGSharedObjects.FaultDict;
                FaultCodeFormat = VAGSharedObjects.FaultCodeFormat;
                FaultCodeConfig.FaultCodeFormat = VAGSharedObjects.FaultCodeFormat;
                FaultCodePacketLength = VAGSharedObjects.FaultCodePacketLength;
                FaultCodeConfig.FaultCodePacketLength = VAGSharedObjects.FaultCodePacketLength;
                FaultCodeByteLength = VAGSharedObjects.FaultCodeByteLength;
                FaultCodeConfig.FaultCodeByteLength = VAGSharedObjects.FaultCodeByteLength;
                FaultCodeOffset = VAGSharedObjects.FaultCodeOffset;
                FaultCodeConfig.FaultCodeOffset = VAGSharedObjects.FaultCodeOffset;
                DisplayPCode = VAGSharedObjects.DisplayPCode;
                FaultCodeConfig.DisplayPCode = VAGSharedObjects.DisplayPCode;
                FreezeFrameType = VAGSharedObjects.FreezeFrameType;
                FaultCodeConfig.FreezeFrameType = VAGSharedObjects.FreezeFrameType;
                // Set explicitly because the LoadModule path that normally raises SupportsFaults
                // is skipped when the cache is used.
                SupportsFaults = true;
                return;
            }

            // Same shortcut for the generalObj lookup table. It applies once VagObjLoaded has been
            // set by a LoadModule call that read lkupparts and the table has been published.
            if (fileName.IndexOf("generalObj", StringComparison.Ordinal) > -1 && (VAGSharedObjects.VagObjLoaded && (VAGSharedObjects.VagLookupMaster != null)))
            {
                VAGLookups = VAGSharedObjects.VagLookupMaster;
                return;
            }

            // Included names are resolved under the Module folder of the process's current
            // directory and get the "2" suffix, which selects the GetEncryptedFile branch below.
            // For example "EOBD2_CLR" becomes CurrentDirectory + "\Module\EOBD2_CLR2".
            fileName = Environment.CurrentDirectory + @"\Module\" + fileName + "2";
            var reader = new XmlTextReader(StringFunctions.Right(fileName, 1) == "2" ?
                StringFunctions.GetEncryptedFile(fileName, "slumberb") :
                new FileStream(fileName, FileMode.Open)){WhitespaceHandling = WhitespaceHandling.All, XmlResolver = null};

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                // Unlike in the constructor, a parse error here is not caught. The finally only
                // closes the reader, and the exception propagates out of the constructor that is
                // running the includes.
                xmlDocument.Load(reader);
            }
            finally
            {
                reader.Close();
            }

            // The included document is merged into this instance exactly as the root document will
            // be.
            LoadModule(xmlDocument);

            // After parsing, results are published to the cache for later modules. The test uses >
            // 0, which still means found, because the directory prefix puts any match past
            // position zero. Lookups are published only when VagObjLoaded is set, which LoadModule
            // does when a document supplies lkupparts.
            if ((fileName.IndexOf("generalObj", StringComparison.Ordinal) > 0) && VAGSharedObjects.VagObjLoaded == true)
            {
                VAGSharedObjects.VagLookupMaster = this.VAGLookups;
            }
            // Likewise, the fault table and its layout are cached only when VagFaultsLoaded is
            // set. LoadModule sets it when it reads VAG-format records shown without P-codes.
            if ((fileName.IndexOf("EOBD2_CLR", StringComparison.Ordinal) > 0) && VAGSharedObjects.VagFaultsLoaded == true)
            {
                VAGSharedObjects.VagFaultMaster = this.PossibleFaultCodes.ToArray();
                VAGSharedObjects.FaultDict = FaultCodeConfig.PossibleFaultCodes;
                VAGSharedObjects.FaultCodeFormat = this.FaultCodeFormat;
                VAGSharedObjects.FaultCodePacketLength = this.FaultCodePacketLength;
                VAGSharedObjects.FaultCodeByteLength = this.FaultCodeByteLength;
                VAGSharedObjects.FaultCodeOffset = this.FaultCodeOffset;
                VAGSharedObjects.DisplayPCode = this.DisplayPCode;
                VAGSharedObjects.FreezeFrameType = this.FreezeFrameType;
            }
        }

        /// <summary>
        /// Loads the module.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        private void LoadModule(XmlDocument xmlDocument)
        {
            // Single-valued settings are read by XPath relative to the XZO root, so they must be
            // direct children of XZO. A missing node leaves the current value, possibly one set by
            // an earlier include, untouched.
            var moduleIdNode = xmlDocument.SelectSingleNode("XZO/ModuleID");
            if (moduleIdNode != null)
                ModuleID = moduleIdNode.InnerText;

            // Descriptions go through DesiredLanguage, so the text child matching SelectedLanguage
            // is used when present.
            var modDescNode = xmlDocument.SelectSingleNode("XZO/ModuleDescription");
            if (modDescNode != null)
                Description = DesiredLanguage(modDescNode);

            var infoDescNode = xmlDocument.SelectSingleNode("XZO/infoMSG");
            if (infoDescNode != null)
                InfoMessage = DesiredLanguage(infoDescNode);

            var modInfoFile = xmlDocument.SelectSingleNode("XZO/moduleInformationFile");
            if (modInfoFile != null)
                ModuleInformationFile = modInfoFile.InnerText;

            var shortDescriptionNode = xmlDocument.SelectSingleNode("XZO/ssd2272Locations");
            if (shortDescriptionNode != null)
                ShortDescription = DesiredLanguage(shortDescriptionNode);

            var commandClearFaults = xmlDocument.SelectSingleNode("XZO/ccf");
            if (commandClearFaults != null)
            {
                // A required attribute that is missing, false or not a boolean leaves
                // ClearFaultsSeedKeyRequired as it was. The presence of ccf alone enables clearing
                // faults.
                var requiredAttribute = commandClearFaults.Attributes.GetNamedItem("required");
                bool required;
                if (requiredAttribute != null && bool.TryParse(requiredAttribute.Value, out required) && required)
                {
                    ClearFaultsSeedKeyRequired = true;
                }
                CommandClearFaults = StringFunctions.ConvertXMLStringToContainer(commandClearFaults.InnerText);
                SupportsClearingFaults = true;
            }

            // cff only fills the read command; SupportsFaults is decided later by whether
            // faultCodeRec records exist.
            var faultRead = xmlDocument.SelectSingleNode("XZO/cff");

            if (faultRead != null)
            {
                CommandReadFaults = StringFunctions.ConvertXMLStringToContainer(faultRead.InnerText);    //cff
            }

            var faultsRead2 = xmlDocument.SelectSingleNode("XZO/cff2");

            // cff2 and cff3 each enable their shadow-fault capability just by being present.
            if (faultsRead2 != null)
            {
                CommandReadShadowFaults = StringFunctions.ConvertXMLStringToContainer(faultsRead2.InnerText);
                this.SupportsShadowFaults = true;
            }

            // Clear Shadow Faults
            var shadowClearNode = xmlDocument.SelectSingleNode("XZO/cff3");
            if (shadowClearNode != null)
            {
                CommmandClearShadowFaults = StringFunctions.ConvertXMLStringToContainer(shadowClearNode.InnerText);
                this.SupportsClearingShadowFaults = true;
            }

            // The presence of cidecu both supplies the connect command and enables identification.
            var readECU = xmlDocument.SelectSingleNode("XZO/cidecu");
            if (readECU != null)
            {
                CommandConnect = StringFunctions.ConvertXMLStringToContainer(readECU.InnerText);
                SupportsIdentification = true;
            }
            // cidsleep and cidblink only supply their commands and raise no capability flag.
            var disconnect = xmlDocument.SelectSingleNode("XZO/cidsleep");
            if (disconnect != null)
            {
                CommandDisconnect = StringFunctions.ConvertXMLStringToContainer(disconnect.InnerText);
            }

            var keepAlive = xmlDocument.SelectSingleNode("XZO/cidblink");
            if (keepAlive != null)
            {
                CommandKeepAlive = StringFunctions.ConvertXMLStringToContainer(keepAlive.InnerText);
            }

            // Only the presence of oscillo matters; its content and attributes are not read.
            var outputTest = xmlDocument.SelectSingleNode("XZO/oscillo");
            if (outputTest != null)
            {
                this.SupportsOutputTest = true;
            }
            // From here on, collections come from GetElementsByTagName, which finds elements at
            // any depth in document order, not just under XZO. Arrays are sized from the node
            // count before filling, so each index i corresponds to one element.
            var infoFields = xmlDocument.GetElementsByTagName("cidinfo_field");
            InformationPositiveValues = new string[infoFields.Count];

            int i = 0;
            foreach (XmlNode field in infoFields)
            {
                foreach (XmlAttribute attribute in field.Attributes)
                {
                    if (attribute.Name == "name")
                    {
                        InformationPositiveField = attribute.Value;
                    }
                }
                // Each cidinfo_field must have content. FirstChild is null for an empty element,
                // and this access would throw NullReferenceException.
                InformationPositiveValues[i] = field.FirstChild.InnerText;
                i++;
            }

            // With several cidinfo_seed elements, the last required attribute read wins.
            // Convert.ToBoolean accepts only True or False, in any letter case, and throws
            // FormatException for anything else.
            foreach (XmlNode xn in xmlDocument.GetElementsByTagName("cidinfo_seed"))
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "required")
                    {
                        InformationSeedKeyRequired = Convert.ToBoolean(xa.Value);
                    }
                }
            }

            // One Informations record per cidinfo element. The array is replaced on every call,
            // leaving an empty array when the document has none.
            XmlNodeList xnList = xmlDocument.GetElementsByTagName("cidinfo");
            Informations = new Informations[xnList.Count];

            i = 0;
            foreach (XmlNode xn in xnList)
            {
                // Set inside the loop, so information support depends on at least one cidinfo
                // element existing.
                SupportsInformation = true;
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "txtformat")
                    {
                        Informations[i].format = xa.Value;
                    }
                    if (xa.Name == "sendcmd")
                    {
                        Informations[i].readCommand = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                    }
                    if (xa.Name == "sendnextcmd")
                    {
                        Informations[i].writeCommand = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                    }
                    if (xa.Name == "startpos")
                    {
                        Informations[i].startPos = Convert.ToInt16(xa.Value);
                    }
                    // wrtcnt and len both feed length, so when an element carries both, whichever
                    // comes later in attribute order is kept. These counts and startpos are
                    // decimal and must fit in Int16, otherwise Convert throws OverflowException.
                    if (xa.Name == "wrtcnt")
                    {
                        Informations[i].length = Convert.ToInt16(xa.Value);
                    }
                    if (xa.Name == "len")
                    {
                        Informations[i].length = Convert.ToInt16(xa.Value);
                    }
                }
                // The description is the text of the element's first child, taken as is rather
                // than through DesiredLanguage.
                Informations[i].desc = xn.FirstChild.InnerText;
                i++;
            }

            var ccRead = xmlDocument.GetElementsByTagName("cc");
            // ProtocolConfig is rebuilt from this document's cc elements on every call, even when
            // there are none, so the root document's version replaces any built for an include.
            ProtocolConfig = new ProtocolConfig(ccRead);

            var faultCodesRead = xmlDocument.GetElementsByTagName("faultCodeRec");

            // Layout attributes of faultCodes elements; the numeric ones are decimal. If several
            // faultCodes elements exist, each setting ends at the last value seen.
            foreach (XmlNode xn in xmlDocument.GetElementsByTagName("faultCodes"))
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "txtformat")
                    {
                        FaultCodeFormat = xa.Value;
                        FaultCodeConfig.FaultCodeFormat = xa.Value;
                    }
                    if (xa.Name == "packetlen")
                    {
                        FaultCodePacketLength = Convert.ToInt16(xa.Value);
                        FaultCodeConfig.FaultCodePacketLength = Convert.ToInt16(xa.Value);
                    }
                    if (xa.Name == "codelen")
                    {
                        FaultCodeByteLength = Convert.ToInt16(xa.Value);
                        FaultCodeConfig.FaultCodeByteLength = Convert.ToInt16(xa.Value);
                    }
                    if (xa.Name == "dtcoffset")
                    {
                        FaultCodeOffset = Convert.ToInt16(xa.Value);
                        FaultCodeConfig.FaultCodeOffset = Convert.ToInt16(xa.Value);
                    }
                    if (xa.Name == "displaypcode")
                    {
                        DisplayPCode = Convert.ToBoolean(xa.Value);
                        FaultCodeConfig.DisplayPCode = Convert.ToBoolean(xa.Value);
                    }
                    // A freezeframeType attribute enables freeze frames both here and on
                    // FaultCodeConfig, whatever its value.
                    if (xa.Name == "freezeframeType")
                    {
                        FreezeFrameType = xa.Value;
                        SupportsFreezeFrames = true;
                        FaultCodeConfig.FreezeFrameType = xa.Value;
                        FaultCodeConfig.SupportsFreezeFrames = true;
                    }

                }
            }

            // The test counts faultCodeRec elements, so a faultCodes element with no records does
            // not enable faults.
            if (faultCodesRead.Count > 0)
            {
                SupportsFaults = true;
                // Marks the shared fault table as loaded only for VAG-format codes shown without
                // P-codes. FaultCodeFormat and DisplayPCode may come from this document's
                // faultCodes or from an earlier include. The comparison is ordinal and
                // case-sensitive, so "vag" does not qualify.
                if (FaultCodeFormat == "VAG"  && !DisplayPCode)
                {
                    VAGSharedObjects.VagFaultsLoaded = true;
                }

                i = 0;
                foreach (XmlNode xn in xmlDocument.GetElementsByTagName("faultCodeRec"))
                {
                    FaultCode faultCode = new FaultCode();
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        // All three pcode attributes are hexadecimal and feed the same FaultId, so
                        // when a record has several, the one later in attribute order wins. For
                        // example pcodeshort="0A1F" gives FaultId 2591.
                        if (xa.Name == "pcodeobd2")
                        {
                            faultCode.FaultId = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "pcodelong")
                        {
                            faultCode.FaultId = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "pcodeshort")
                        {
                            faultCode.FaultId = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "alternatecode")
                        {
                            faultCode.AltCode = xa.Value;
                        }
                        if (xa.Name == "itslink")
                        {
                            faultCode.InfoLink = xa.Value;
                        }
                        if (xa.Name == "pcode")
                        {
                            faultCode.PCode = xa.Value;
                        }
                        if (xa.Name == "subtract")
                        {
                            faultCode.Subtract = Convert.ToBoolean(xa.Value);
                        }
                        if (xa.Name == "priority")
                        {
                            faultCode.Priority = Convert.ToInt32(xa.Value);
                        }
                    }
                    // The record's description is chosen by language from its child elements.
                    faultCode.FaultDesc = DesiredLanguage(xn);
                    // The list keeps every record, while FaultCodeConfig's table is written by
                    // FaultId through its indexer. Two records with the same code therefore both
                    // stay in the list, but only the later one remains in the table.
                    PossibleFaultCodes.Add(faultCode);
                    FaultCodeConfig.PossibleFaultCodes[faultCode.FaultId] = faultCode;
                    i++;
                }
            }

            // Actual-value settings live on clearingSequences elements: required, cfm (the
            // selection limit, a decimal Int16), avo (whether the DME type must match) and
            // txtformat. Later elements overwrite earlier ones.
            foreach (XmlNode xn in xmlDocument.GetElementsByTagName("clearingSequences"))
            {

                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "required")
                    {
                        ActualValuesSeedKeyRequired = Convert.ToBoolean(xa.Value);
                    }
                    if (xa.Name == "cfm")
                    {
                        ActualValuesSelectionLimit = Convert.ToInt16(xa.Value);
                    }
                    if (xa.Name == "avo")
                    {
                        ActualValueMatchDMEType = Convert.ToBoolean(xa.Value);
                    }
                    if (xa.Name == "txtformat")
                    {
                        ActualValuesFormat = xa.Value;
                    }
                }
            }

            // Each actualValues element becomes one ActualValues object. A document without any
            // leaves the array built by an earlier include in place.
            var actualValues = xmlDocument.GetElementsByTagName("actualValues");
            if (actualValues.Count > 0)
            {
                SupportsActualValues = true;
                ActualValues = new ActualValues[actualValues.Count];
                i = 0;
                foreach (XmlNode xn in actualValues)
                {
                    XmlAttributeCollection xac = xn.Attributes;
                    ActualValues av = new ActualValues();
                    foreach (XmlAttribute xa in xac)
                    {
                        // Here pcodeobd2 is parsed as decimal, unlike the hexadecimal pcode
                        // attributes of faultCodeRec, so "12" means 12.
                        if (xa.Name == "pcodeobd2")
                        {
                            av.AVId = Convert.ToInt32(xa.Value);
                        }
                        if (xa.Name == "sendcmd")
                        {
                            av.RequestBlock = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                        }
                        if (xa.Name == "startpos")
                        {
                            av.BytePos = Convert.ToInt16(xa.Value);
                        }
                        if (xa.Name == "typ")
                        {
                            av.FormulaType = Convert.ToInt16(xa.Value);
                        }

                        if (xa.Name == "add")
                        {
                            // The scaling numbers add, div, mult and sub go into DataA to DataD in
                            // that order. They are parsed with _nfi, so a value such as "0.25"
                            // reads the same on any machine.
                            av.DataA = Convert.ToDouble(xa.Value, _nfi);

                        }
                        if (xa.Name == "div")
                        {
                            av.DataB = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "mult")
                        {
                            av.DataC = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "sub")
                        {
                            av.DataD = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "rcvlst")
                        {
                            av.ByteStart = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                        }
                        // rcvcnt both records the response length and allocates RawValue with that
                        // many bytes; an element without it gets no RawValue allocated here.
                        if (xa.Name == "rcvcnt")
                        {
                            av.Length = Convert.ToInt16(xa.Value);
                            av.RawValue = new byte[av.Length];
                        }
                        if (xa.Name == "unit")
                        {
                            av.Units = xa.Value;
                        }
                        if (xa.Name == "round")
                        {
                            av.RoundingDigits = Convert.ToInt16(xa.Value);
                        }
                        if (xa.Name == "blockid")
                        {
                            av.BlockId = Convert.ToInt16(xa.Value);
                        }
                        if (xa.Name == "mode")
                        {
                            av.Mode = Convert.ToByte(xa.Value);
                        }
                        // mask is hexadecimal, so "F0" gives 240, while blockid, mode and bitpos
                        // are decimal.
                        if (xa.Name == "mask")
                        {
                            av.Mask = Convert.ToByte(xa.Value, 16);
                        }
                        if (xa.Name == "dmetype")
                        {
                            av.DMEType = xa.Value;
                        }
                        // Only the attribute's presence counts: prog_voltage="false" still sets
                        // ProgrammingVoltage to true.
                        if (xa.Name == "prog_voltage")
                        {
                            av.ProgrammingVoltage = true;
                        }
                        if (xa.Name == "bitpos")
                        {
                            av.BitPos = Convert.ToInt32(xa.Value);
                        }
                        if (xa.Name == "valtext")
                        {
                            av.BitSet = xa.Value;
                        }
                        if (xa.Name == "valtext0")
                        {
                            av.BitOff = xa.Value;
                        }
                    }

                    // The description is read after the attributes, from the language-tagged
                    // children.
                    ActualValues[i] = av;
                    ActualValues[i].Desc = DesiredLanguage(xn);
                    i++;
                }
            }

            // Each AVG element becomes a group with a SortPost number and a list of actual-value
            // ids.
            var avg = xmlDocument.GetElementsByTagName("AVG");
            if (avg.Count > 0)
            {
                SupportsActualValuesGroups = true;
                ActualValueGroups = new ActualValueGroups[avg.Count];
                i = 0;

                foreach (XmlNode xn in avg)
                {
                    XmlAttributeCollection xac = xn.Attributes;
                    ActualValueGroups group = new ActualValueGroups();
                    foreach (XmlAttribute xa in xac)
                    {
                        if (xa.Name == "SortPost")
                        {
                            group.SortPost = Convert.ToInt32(xa.Value);
                        }
                        if (xa.Name == "pid_list")
                        {
                            // A trailing comma is dropped before splitting, so "12,15,20," yields
                            // ids 12, 15 and 20. An empty list, or an empty entry as in "12,,15",
                            // passes an empty string to Convert.ToInt32, which throws
                            // FormatException.
                            string[] values = xa.Value.TrimEnd(',').Split(',');
                            group.AVIds = new int[values.Length];

                            for (int j = 0; j < values.Length; j++)
                            {
                                group.AVIds[j] = Convert.ToInt32(values[j]);

                            }
                        }
                    }
                    this.ActualValueGroups[i] = group;
                    this.ActualValueGroups[i].Desc = DesiredLanguage(xn);
                    i++;
                }
            }

            // The last required attribute among InputSignalsAllowed elements decides whether input
            // signals need a seed key.
            foreach (XmlNode xn in xmlDocument.GetElementsByTagName("InputSignalsAllowed"))
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "required")
                    {
                        InputSignalSeedKeyRequired = Convert.ToBoolean(xa.Value);
                    }
                }
            }


            // Each shortName element is one input signal. Here bitpos and mask are hexadecimal, so
            // bitpos="10" means 16, while startpos and blockid are decimal.
            var shortNames = xmlDocument.GetElementsByTagName("shortName");
            if (shortNames.Count > 0)
            {
                SupportsInputSignals = true;
                InputSignals = new InputSignals[shortNames.Count];

                i = 0;
                foreach (XmlNode xn in shortNames)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "sendcmd")
                        {
                            InputSignals[i].requestBlock = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                        }
                        if (xa.Name == "startpos")
                        {
                            InputSignals[i].bytePos = Convert.ToInt16(xa.Value);
                        }
                        if (xa.Name == "bitpos")
                        {
                            InputSignals[i].BitPos = Convert.ToInt16(xa.Value, 16);
                        }
                        if (xa.Name == "mask")
                        {
                            InputSignals[i].mask = Convert.ToInt16(xa.Value, 16);
                        }
                        if (xa.Name == "truetext")
                        {
                            InputSignals[i].trueValue = xa.Value;
                        }
                        if (xa.Name == "falsetext")
                        {
                            InputSignals[i].falseValue = xa.Value;
                        }
                        if (xa.Name == "blockid")
                        {
                            InputSignals[i].BlockId = Convert.ToInt16(xa.Value);
                        }
                    }
                    // Optional item children map an index to a localised label. The dictionary is
                    // created on the first item only, so a signal without items keeps values null
                    // and a repeated index keeps the later label. An item lacking an index
                    // attribute throws.
                    foreach (XmlNode item in xn.SelectNodes("item"))
                    {
                        if (InputSignals[i].values == null)
                            InputSignals[i].values = new Dictionary<int, string>();
                        // ReSharper disable once PossibleNullReferenceException
                        InputSignals[i].values[int.Parse(item.Attributes["index"].InnerText)] = DesiredLanguage(item);
                    }
                    InputSignals[i].desc = DesiredLanguage(xn);
                    i++;
                }
            }

            // Ready Status

            var readyStatus = xmlDocument.GetElementsByTagName("readyStatus");
            // The seed-key flag is read in a separate pass over all readyStatus elements, so the
            // last required attribute in the document applies to the whole group.
            foreach (XmlNode xn in readyStatus)
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "required")
                    {
                        ReadyStatusSeedKeyRequired = Convert.ToBoolean(xa.Value);
                    }
                }
            }

            // A second pass builds one ReadyStatus per element; bitpos is hexadecimal, and
            // startpos and blockid are decimal.
            if (readyStatus.Count > 0)
            {
                SupportsReadyStatus = true;
                ReadyStatus = new ReadyStatus[readyStatus.Count];

                i = 0;
                foreach (XmlNode xn in readyStatus)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "sendcmd")
                        {
                            ReadyStatus[i].RequestBlock = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                        }
                        if (xa.Name == "startpos")
                        {
                            ReadyStatus[i].BytePos = Convert.ToInt16(xa.Value);
                        }
                        if (xa.Name == "bitpos")
                        {
                            ReadyStatus[i].BitPos = Convert.ToInt16(xa.Value, 16);
                        }
                        if (xa.Name == "truetext")
                        {
                            ReadyStatus[i].TrueValue = xa.Value;
                        }
                        if (xa.Name == "falsetext")
                        {
                            ReadyStatus[i].FalseValue = xa.Value;
                        }
                        if (xa.Name == "blockid")
                        {
                            ReadyStatus[i].BlockId = Convert.ToInt16(xa.Value);
                        }
                    }
                    ReadyStatus[i].Desc = DesiredLanguage(xn);
                    i++;
                }
            }

            // ACTIVATIONS
            var activations = xmlDocument.GetElementsByTagName("ACT");
            // ACT elements define activations. start, end and reflex become command containers;
            // the other attributes are text or flags.
            if (activations.Count > 0)
            {
                SupportsActivations = true;
                Activations = new Activations[activations.Count];

                i = 0;
                foreach (XmlNode xn in activations)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "start")
                        {
                            Activations[i].startCommand = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "end")
                        {
                            Activations[i].stopCommand = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "reflex")
                        {
                            Activations[i].refresh = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "safecon")
                        {
                            Activations[i].warning = xa.Value;
                        }
                        if (xa.Name == "txtformat")
                        {
                            Activations[i].info = xa.Value;
                        }
                        if (xa.Name == "optype")
                        {
                            Activations[i].operationType = xa.Value;
                        }
                        if (xa.Name == "required")
                        {
                            Activations[i].seedKeyRequired = Convert.ToBoolean(xa.Value);
                        }
                        if (xa.Name == "dmetype")
                        {
                            Activations[i].dMEType = xa.Value;
                            // A single activation with a dmetype turns on ActivationMatchDMEType
                            // for the whole module.
                            ActivationMatchDMEType = true;
                        }
                    }
                    Activations[i].desc = DesiredLanguage(xn);

                    // The children nodes are the warning and info nodes
                    foreach (XmlNode xn1 in xn.ChildNodes)
                    {
                        // Child elements are read after the attributes, so warningmsg and infomsg
                        // replace the safecon and txtformat texts with localised ones when both
                        // are present.
                        if (xn1.Name == "warningmsg")
                        {
                            Activations[i].warning = DesiredLanguage(xn1);
                        }
                        if (xn1.Name == "infomsg")
                        {
                            Activations[i].info = DesiredLanguage(xn1);
                        }
                    }
                    i++;
                }
            }

            // COMMANDS
            var cmds = xmlDocument.GetElementsByTagName("cmd");
            // cmd elements are parsed like activations, without the DME type.
            if (cmds.Count > 0)
            {
                SupportsCommands = true;
                Commands = new Commands[cmds.Count];

                i = 0;
                foreach (XmlNode xn in cmds)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "start")
                        {
                            Commands[i].startCommand = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "safecon")
                        {
                            Commands[i].warning = xa.Value;
                        }
                        if (xa.Name == "txtformat")
                        {
                            Commands[i].info = xa.Value;
                        }
                        if (xa.Name == "end")
                        {
                            Commands[i].stopCommand = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "reflex")
                        {
                            Commands[i].refresh = StringFunctions.ConvertXMLStringToContainer(xa.Value);
                        }
                        if (xa.Name == "optype")
                        {
                            Commands[i].operationType = xa.Value;
                        }
                        if (xa.Name == "required")
                        {
                            Commands[i].seedKeyRequired = Convert.ToBoolean(xa.Value);
                        }
                    }
                    Commands[i].desc = DesiredLanguage(xn);

                    // The children nodes are the warning and info nodes
                    foreach (XmlNode xn1 in xn.ChildNodes)
                    {
                        // safeconfull and txtlong children likewise override the safecon and
                        // txtformat attributes.
                        if (xn1.Name == "safeconfull")
                        {
                            Commands[i].warning = DesiredLanguage(xn1);
                        }
                        if (xn1.Name == "txtlong")
                        {
                            Commands[i].info = DesiredLanguage(xn1);
                        }
                    }
                    i++;
                }
            }

            // The coding array is built locally and stored only when the document has coding
            // elements, so an include's coding list survives a root document without any.
            var codings = xmlDocument.GetElementsByTagName("coding");

            var codingList = new CodingReferance[codings.Count];

            if (codings.Count > 0)
            {
                this.SupportsCoding = true;

                int index = 0;
                foreach (XmlNode xn in codings)
                {
                    CodingReferance cr = new CodingReferance();
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "codingindex")
                        {
                            // codingindex is a hexadecimal byte, so "1A" gives 26; codelen is
                            // decimal.
                            cr.codingIndex = Convert.ToByte(xa.Value, 16);
                        }
                        if (xa.Name == "read_required")
                        {
                            cr.seedKeyRead = Convert.ToBoolean(xa.Value);
                        }
                        if (xa.Name == "write_required")
                        {
                            cr.seedKeyWrite = Convert.ToBoolean(xa.Value);
                        }
                        if (xa.Name == "type")
                        {
                            cr.coding_type = xa.Value;
                        }
                        if (xa.Name == "codelen")
                        {
                            cr.code_length = Convert.ToInt32(xa.Value);
                        }
                        if (xa.Name == "url")
                        {
                            cr.URL = xa.Value;
                        }
                    }
                    // fileName receives the element's language-selected text.
                    cr.fileName = DesiredLanguage(xn);
                    codingList[index] = cr;
                    index++;
                }
                this.CodingReferance = codingList;
            }

            // Any BL element enables basic settings. If there are several, login (decimal) and url
            // come from the last one carrying them.
            XmlNodeList blElement = xmlDocument.GetElementsByTagName("BL");
            foreach (XmlNode xn in blElement)
            {
                SupportsBasicSettings = true;
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "login")
                    {
                        BasicSettingsLogin = Convert.ToInt32(xa.Value);
                    }
                    if (xa.Name == "url")
                    {
                        BasicSettingsUrl = xa.Value;
                    }
                }
            }

            // Any AD element enables adaptation. type, login and url follow the same last-one-wins
            // rule as BL.
            XmlNodeList adElement = xmlDocument.GetElementsByTagName("AD");
            foreach (XmlNode xn in adElement)
            {
                SupportsAdaptation = true;
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "type")
                    {
                        AdaptationType = xa.Value;
                    }
                    if (xa.Name == "login")
                    {
                        AdaptationLogin = Convert.ToInt32(xa.Value);
                    }
                    if (xa.Name == "url")
                    {
                        AdaptationUrl = xa.Value;
                    }
                }
            }

            // Adaptations is built from channel elements with a decimal value attribute, and
            // replaced only when this document has channels.
            var channels = xmlDocument.GetElementsByTagName("channel");
            if (channels.Count > 0)
            {
                Adaptations = new Adaptations[channels.Count];
                i = 0;
                foreach (XmlNode xn in channels)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "value")
                        {
                            Adaptations[i].Channel = Convert.ToInt32(xa.Value);
                        }
                    }
                    Adaptations[i].ChannelDescription = DesiredLanguage(xn);
                    i++;
                }
            }

            // routine elements feed two tables: Simulations here and SystemTestReferance further
            // down, each with its own flag.
            var routines = xmlDocument.GetElementsByTagName("routine");
            if (routines.Count > 0)
            {
                this.SupportsSimulation = true;
            }
            // Reassigned unconditionally, so a document without routine elements leaves an empty
            // array.
            Simulations = new Simulations[routines.Count];
            i = 0;
            foreach (XmlNode xn in routines)
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "request")
                    {
                        Simulations[i].request = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                    }
                    if (xa.Name == "response")
                    {
                        Simulations[i].response = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                    }
                    if (xa.Name == "response_id")
                    {
                        // CAN ids are hexadecimal and must fit in 16 bits; for example "7E8" gives
                        // 2024.
                        Simulations[i].responseCANid = Convert.ToUInt16(xa.Value, 16);
                    }
                    if (xa.Name == "request_id")
                    {
                        Simulations[i].requestCANid = Convert.ToUInt16(xa.Value, 16);
                    }
                }
                // Simulation text uses the node's full InnerText, so the text of every child is
                // concatenated rather than one language being picked.
                Simulations[i].desc = xn.InnerText;
                i++;
            }

            // Each fff element links a fault code to up to four freeze-frame fields; all five
            // values are hexadecimal.
            var fffs = xmlDocument.GetElementsByTagName("fff");
            if (fffs.Count > 0)
            {
                SupportsFreezeFrames = true;
                FreezeFrameReferances = new FreezeFrameReferance[fffs.Count];

                i = 0;
                foreach (XmlAttributeCollection xnl in from XmlNode xn in fffs select xn.Attributes)
                {
                    // The four slots are allocated before the attributes are read, so a missing
                    // FFFieldN stays 0.
                    FreezeFrameReferances[i].referances = new uint[4];
                    foreach (XmlAttribute xa in xnl)
                    {
                        if (xa.Name == "faultCodeRec")
                        {
                            FreezeFrameReferances[i].faultCode = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "FFField1")
                        {
                            FreezeFrameReferances[i].referances[0] = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "FFField2")
                        {
                            FreezeFrameReferances[i].referances[1] = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "FFField3")
                        {
                            FreezeFrameReferances[i].referances[2] = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "FFField4")
                        {
                            FreezeFrameReferances[i].referances[3] = Convert.ToUInt32(xa.Value, 16);
                        }
                    }
                    i++;
                }
            }

            // formula elements give the scaling for a freeze-frame value identified by its
            // hexadecimal pid.
            var formulas = xmlDocument.GetElementsByTagName("formula");
            if (formulas.Count > 0)
            {
                FreezeFrameFormulas = new FreezeFrameFormula[formulas.Count];

                i = 0;
                foreach (XmlNode xn in formulas)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "pid")
                        {
                            FreezeFrameFormulas[i].refID = Convert.ToUInt32(xa.Value, 16);
                        }
                        if (xa.Name == "rowdatatype")
                        {
                            FreezeFrameFormulas[i].dataType = xa.Value;
                        }
                        if (xa.Name == "add")
                        {
                            // add, mult and div are read with _nfi so the decimal point does not
                            // depend on machine culture.
                            FreezeFrameFormulas[i].adder = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "mult")
                        {
                            FreezeFrameFormulas[i].muliplier = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "div")
                        {
                            FreezeFrameFormulas[i].divisor = Convert.ToDouble(xa.Value, _nfi);
                        }
                        if (xa.Name == "unit")
                        {
                            FreezeFrameFormulas[i].units = xa.Value;
                        }
                    }
                    FreezeFrameFormulas[i].description = DesiredLanguage(xn);
                    i++;
                }
            }

            // With several ffformatting elements, each one starts a new FreezeFrameFormatting, so
            // only the last survives.
            var ffReads = xmlDocument.GetElementsByTagName("ffformatting");
            if (ffReads.Count > 0)
            {
                foreach (XmlAttributeCollection xnl in from XmlNode xn in ffReads select xn.Attributes)
                {
                    _freezeFrameFormatting = new FreezeFrameFormatting();
                    foreach (XmlAttribute xa in xnl)
                    {
                        if (xa.Name == "sendcmd")
                        {
                            _freezeFrameFormatting.readCommand = StringFunctions.ConvertXMLStringToBytes(xa.Value);
                        }
                        // The three position values are decimal bytes from 0 to 255;
                        // milageMultiplier is a double read with _nfi.
                        if (xa.Name == "DTCPosInData")
                        {
                            _freezeFrameFormatting.faultCodePostion = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "ffPosInDataMinusOne")
                        {
                            _freezeFrameFormatting.countPosition = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "PCodePosInData")
                        {
                            _freezeFrameFormatting.pCodePosition = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "milageMultiplier")
                        {
                            _freezeFrameFormatting.milageMultiplier = Convert.ToDouble(xa.Value, _nfi);
                        }
                    }
                }
                // Handed to FaultCodeConfig only when this document contains ffformatting.
                this.FaultCodeConfig.FreezeFrameFormatting = FreezeFrameFormatting;
            }

            // ffposition entries are stored inside the current _freezeFrameFormatting. They belong
            // to the formatting read above or, when this document has none, to one left by an
            // earlier include.
            var ffPosition = xmlDocument.GetElementsByTagName("ffposition");
            if (ffPosition.Count > 0)
            {
                _freezeFrameFormatting.freezeFramePositions = new FreezeFramePosition[ffPosition.Count];
                i = 0;
                foreach (XmlNode xn in ffPosition)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "milage")
                        {
                            _freezeFrameFormatting.freezeFramePositions[i].milage = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "position1")
                        {
                            _freezeFrameFormatting.freezeFramePositions[i].val1 = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "position2")
                        {
                            _freezeFrameFormatting.freezeFramePositions[i].val2 = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "position3")
                        {
                            _freezeFrameFormatting.freezeFramePositions[i].val3 = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "position4")
                        {
                            _freezeFrameFormatting.freezeFramePositions[i].val4 = Convert.ToByte(xa.Value);
                        }
                    }
                    i++;
                }
                // Assigned again after the positions are filled, so FaultCodeConfig receives the
                // formatting together with its positions.
                FaultCodeConfig.FreezeFrameFormatting = FreezeFrameFormatting;
            }

            // The same routine elements as the simulations are read again for the system-test
            // references. The array is reassigned on every call, like Simulations.
            var routine = xmlDocument.GetElementsByTagName("routine");

            if (routine.Count > 0)
            {
                SupportsSystemTest = true;
            }

            SystemTestReferance = new SystemTestReferance[routine.Count];
            i = 0;
            foreach (XmlNode xn in routine)
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "filename")
                    {
                        SystemTestReferance[i].fileName = xa.Value;
                    }
                    if (xa.Name == "optype")
                    {
                        SystemTestReferance[i].operationType = xa.Value;
                    }
                }
                SystemTestReferance[i].desc = DesiredLanguage(xn);
                i++;
            }

            // The lookup table is parsed only while VagObjLoaded is false. Once any module has
            // found lkupparts the flag stays set, later modules skip this block, and they receive
            // the table through the generalObj shortcut in LoadInclude.
            if (VAGSharedObjects.VagObjLoaded == false)
            {
                var lookup = xmlDocument.GetElementsByTagName("lkupparts");
                // The array and the flag are set only when entries exist. With none, VAGLookups
                // keeps its earlier value and the loop below does not run.
                if(lookup.Count > 0)
                {
                    VAGLookups = new VAGLookup[lookup.Count];
                    VAGSharedObjects.VagObjLoaded = true;
                }
                
                i = 0;
                foreach (XmlNode xn in lookup)
                {
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        if (xa.Name == "type")
                        {
                            // type is decimal, while byte1 and byte2 are hexadecimal bytes.
                            VAGLookups[i].type = Convert.ToByte(xa.Value);
                        }
                        if (xa.Name == "byte1")
                        {
                            VAGLookups[i].byte_1 = Convert.ToByte(xa.Value, 16);
                        }
                        if (xa.Name == "byte2")
                        {
                            VAGLookups[i].byte_2 = Convert.ToByte(xa.Value, 16);
                        }
                    }
                    VAGLookups[i].description = DesiredLanguage(xn);
                    i++;
                }
            }

            var sfn = xmlDocument.GetElementsByTagName("sfn");
            if (sfn.Count > 0)
            {
                this.SupportsSpecialFunctions = true;
            }
            // Reassigned on every call, so SpecialFunctions becomes empty when this document has
            // no sfn elements.
            this.SpecialFunctions = new SpecialFunctions[sfn.Count];

            i = 0;
            foreach (XmlNode xn in sfn)
            {
                foreach (XmlAttribute xa in xn.Attributes)
                {
                    if (xa.Name == "function")
                    {
                        SpecialFunctions[i].function = xa.Value;
                    }
                }
                SpecialFunctions[i].description = DesiredLanguage(xn);
                i++;
            }

        }

        /// <summary>
        /// Desireds the language.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        private string DesiredLanguage(XmlNode node)
        {
            // First pass: children are scanned in order, and the text of the first element whose
            // lang attribute equals SelectedLanguage is returned. If SelectedLanguage is null, no
            // lang value matches and the search goes on to the later passes.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                var attrColl = childNode.Attributes;
                var attr = "lang";
                // Text and whitespace nodes have no attribute collection, and reaching one ends
                // the search by returning the whole node's InnerText. An element holding plain
                // text yields that text. Because the reader keeps whitespace, a line break before
                // the first language child also lands here.
                if (attrColl != null)
                {
                    if (
                        attrColl.Cast<XmlAttribute>()
                            .Where(attribute => attribute.Name == attr)
                            .Any(attribute => attribute.Value == SelectedLanguage))
                    {
                        return childNode.InnerText;
                    }
                }
                else
                {
                    return node.InnerText;
                }
            }

            // Second pass, reached only when every child is an element, which is why it can walk
            // childNode.Attributes without a null check. It returns the first child tagged
            // lang="ENU".
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if ((from XmlAttribute attrib in childNode.Attributes where attrib.Name == "lang" where attrib.Value == "ENU" select attrib).Any())
                {
                    return childNode.InnerText;
                }
            }

            // Third choice: the first child's text, whatever its language; the loop returns on its
            // first iteration.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                return childNode.InnerText;
            }

            // Reached only when the node has no children, where InnerXml is an empty string.
            return node.InnerXml;
        }
    }
}
