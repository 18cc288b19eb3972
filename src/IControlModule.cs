/*
 * Defines the full description of one control module: raw commands for connecting, reading and
 * clearing faults, keep-alive and disconnect; fault-code format settings; tables of actual values,
 * activations, coding, freeze frames and other functions; and a Supports flag per feature. Every
 * member is a read-write property, so callers can fill or replace any part after creating a
 * module. Several features pair a Supports flag with a SeedKeyRequired flag.
 */
namespace DiagnoseFramework
{
    using System.Collections.Generic;

    public interface IControlModule
    {
        #region Public Properties
        /// <summary>
        /// A single raw frame, beside the CommandClearFaults sequence; ReadFaults, KeepAlive and
        /// Disconnect follow the same pairing.
        /// </summary>
        byte[] ClearFaults { get; set; }

        bool ClearFaultsSeedKeyRequired { get; set; }

        byte[] Disconnect { get; set; }

        bool DisplayPCode { get; set; }

        byte[] KeepAlive { get; set; }

        byte[] ReadFaults { get; set; }

        bool VinValid { get; set; }
        /// <summary>
        /// Paired with the DME type string that every Activations and ActualValues entry carries.
        /// </summary>
        bool ActivationMatchDMEType { get; set; }

        Activations[] Activations { get; set; }

        ActualValueGroups[] ActualValueGroups { get; set; }

        bool ActualValueMatchDMEType { get; set; }

        ActualValues[] ActualValues { get; set; }

        string ActualValuesFormat { get; set; }

        bool ActualValuesSeedKeyRequired { get; set; }

        int ActualValuesSelectionLimit { get; set; }

        string AdaptationUrl { get; set; }

        int AdaptationLogin { get; set; }

        string AdaptationType { get; set; }

        Adaptations[] Adaptations { get; set; }

        byte AuthenticationTime { get; set; }

        string BasicSettingsUrl { get; set; }

        int BasicSettingsLogin { get; set; }

        byte CodingIndex { get; set; }

        CodingReferance[] CodingReferance { get; set; }

        /// <summary>
        /// ComError is a struct, so the getter returns a copy; assign a whole new value to change a
        /// field. FreezeFrameFormatting behaves the same.
        /// </summary>
        ComError CommErrors { get; set; }

        CommandContainer[] CommandClearFaults { get; set; }

        /// <summary>
        /// Command sequences; IVehicleConnector.Initialize and KeepAlive take this same
        /// CommandContainer[] type.
        /// </summary>
        CommandContainer[] CommandConnect { get; set; }

        CommandContainer[] CommandDisconnect { get; set; }

        CommandContainer[] CommandKeepAlive { get; set; }

        CommandContainer[] CommandReadFaults { get; set; }

        CommandContainer[] CommandReadShadowFaults { get; set; }

        CommandContainer[] CommmandClearShadowFaults { get; set; }

        FaultCode[] CurrentFaultCodes { get; set; }

        Commands[] Commands { get; set; }

        string CurrentVIN { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Kept as strings here, while ControlModuleID holds DiagnosticIndex and VariantIndex as
        /// ushort, so comparing them needs a conversion.
        /// </summary>
        string DiagnosticIndex { get; set; }

        /// <summary>
        /// These four fault-code settings share names with static fields in VAGSharedObjects, which
        /// keep one shared copy instead of one per module.
        /// </summary>
        int FaultCodeByteLength { get; set; }

        string FaultCodeFormat { get; set; }

        int FaultCodeOffset { get; set; }

        int FaultCodePacketLength { get; set; }

        /// <summary>
        /// A List, unlike the array-typed CurrentFaultCodes; ObjectConversion turns arrays into
        /// this form.
        /// </summary>
        List<FaultCode> PossibleFaultCodes { get; set; }

        string FilePath { get; set; }

        FreezeFrameFormatting FreezeFrameFormatting { get; set; }

        FreezeFrameFormula[] FreezeFrameFormulas { get; set; }

        FreezeFrameReferance[] FreezeFrameReferances { get; set; }

        string FreezeFrameType { get; set; }

        int Index { get; set; }

        string InfoMessage { get; set; }

        string InformationPositiveField { get; set; }

        string[] InformationPositiveValues { get; set; }

        bool InformationSeedKeyRequired { get; set; }

        Informations[] Informations { get; set; }

        bool InputSignalSeedKeyRequired { get; set; }

        InputSignals[] InputSignals { get; set; }

        int LastDisconnectTime { get; set; }

        string ModuleID { get; set; }

        string ModuleIDReferance { get; set; }

        string ModuleInformationFile { get; set; }

        string ModulePartNumber { get; set; }

        ReadyStatus[] ReadyStatus { get; set; }

        bool ReadyStatusSeedKeyRequired { get; set; }

        byte ResetTime { get; set; }

        ActualValues[] SelectedActualValues { get; set; }

        string ShortDescription { get; set; }

        SpecialFunctions[] SpecialFunctions { get; set; }

        Simulations[] Simulations { get; set; }

        /// <summary>
        /// Feature flags, many mirroring a table above, such as SupportsCoding with CodingReferance
        /// and SupportsSimulation with Simulations.
        /// </summary>
        bool SupportsActivations { get; set; }

        bool SupportsActualValues { get; set; }

        bool SupportsActualValuesGroups { get; set; }

        bool SupportsAdaptation { get; set; }

        bool SupportsBasicSettings { get; set; }

        bool SupportsClearingFaults { get; set; }

        bool SupportsClearingShadowFaults { get; set; }

        bool SupportsCoding { get; set; }

        bool SupportsCommands { get; set; }

        bool SupportsConditionBasedService { get; set; }

        bool SupportsFaults { get; set; }

        bool SupportsFreezeFrames { get; set; }

        bool SupportsIdentification { get; set; }

        bool SupportsInformation { get; set; }

        bool SupportsInputSignals { get; set; }

        bool SupportsOutputTest { get; set; }

        bool SupportsReadyStatus { get; set; }

        bool SupportsShadowFaults { get; set; }

        bool SupportsSimulation { get; set; }

        bool SupportsStatus { get; set; }

        bool SupportsSystemTest { get; set; }

        bool SupportsSpecialFunctions { get; set; }

        SystemTestReferance[] SystemTestReferance { get; set; }

        /// <summary>
        /// Per-module table; VAGSharedObjects.VagLookupMaster holds a static array of the same
        /// type.
        /// </summary>
        VAGLookup[] VAGLookups { get; set; }

        string VariantIndex { get; set; }

        ProtocolConfig ProtocolConfig { get; set; }

        FaultCodeConfig FaultCodeConfig { get; set; }
        #endregion
    }
}
