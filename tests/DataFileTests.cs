/*
 * Loads module, reference and coding definitions from the data folder beside the test binary, both
 * plain and through StringFunctions encryption, and checks the parsed objects. The tests lean on
 * static state. SelectedLanguage picks the text language and ModuleReference serves FindModuleId.
 * The VAGSharedObjects flags are cleared before a load so that shared VAG data is read again
 * rather than taken over from an earlier test.
 */
using System;
using System.IO;
using System.Linq;
using DiagnoseFramework;
using Xunit;

public class DataFileTests
{
    private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

    /// <summary>
    /// Writes an encrypted copy of a data file to target with the given key and returns target, so
    /// the result can go straight to a loader.
    /// </summary>
    private static string Encrypt(string dataFile, string target, string key)
    {
        StringFunctions.EncryptFile(Path.Combine(Data, dataFile), target, key);
        return target;
    }

    [Fact]
    public void ModuleDefinitionLoadsWithTextsInTheSelectedLanguage()
    {
        ControlModule.SelectedLanguage = "DEU";
        VAGSharedObjects.VagObjLoaded = false;
        var module = new ControlModule(Path.Combine(Data, "module.xml"));

        Assert.Equal("ME71", module.ModuleID);
        Assert.Equal("Motorsteuerung", module.Description);
        // With DEU selected, the description and first fault come back in German, while the second
        // fault keeps the text Misfire.
        Assert.Equal(new[] { "Luftmassenmesser", "Misfire" }, module.PossibleFaultCodes.Select(f => f.FaultDesc));
        // FaultCodeConfig.PossibleFaultCodes is keyed by fault id, here 0x300.
        Assert.Equal("P0300", module.FaultCodeConfig.PossibleFaultCodes[0x300].PCode);
        Assert.Equal(1, module.FaultCodeOffset);
        Assert.Equal(new[] { "Engine speed", "Coolant" }, module.ActualValues.Select(a => a.Desc));
        Assert.Equal(40, module.ActualValues[1].DataB);
        Assert.Equal(new[] { 1, 2 }, module.ActualValueGroups[0].AVIds);
        Assert.Equal(0x0B, module.VAGLookups.Single().byte_2);
        Assert.Equal("KWP2000", module.ProtocolConfig.Protocol);
        Assert.Equal(10400, module.ProtocolConfig.BaudRate);
        Assert.Equal(0x7E0, module.ProtocolConfig.DeviceCanId);
        Assert.Equal(new byte[] { 0x17, 0x00 }, module.CommandReadFaults[1].command);
        Assert.True(module.ClearFaultsSeedKeyRequired && module.SupportsIdentification && module.SupportsAdaptation);
        Assert.Equal("on", module.InputSignals[0].trueValue);
        Assert.Equal(new byte[] { 0x30, 0x01, 0x00 }, module.Activations[0].stopCommand[0].command);
        Assert.Equal(0x10, module.CodingReferance[0].codingIndex);
        Assert.Equal(5, module.Adaptations[0].Channel);
        Assert.Equal("Self test", module.Simulations[0].desc);
        Assert.Equal("run", module.SystemTestReferance[0].operationType);
        Assert.Equal("reset", module.SpecialFunctions[0].function);
    }

    [Fact]
    public void EncryptedModuleReadsItsEncryptedIncludeAndLaterModulesGetItFromTheVagCache()
    {
        VAGSharedObjects.VagFaultsLoaded = false;
        Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "Module"));
        // The include is written to a Module folder under the current directory; the encrypted
        // module file itself goes to the temp folder.
        string include = Encrypt("EOBD2_CLR.xml", Path.Combine(Environment.CurrentDirectory, "Module", "EOBD2_CLR2"), "slumberb");
        string moduleFile = Encrypt("vag.xml", Path.Combine(Path.GetTempPath(), "vag2"), "slumberb");

        var first = new ControlModule(moduleFile);
        // The include is deleted between the two loads and VagFaultsLoaded stays set, so the
        // second module has to get the same fault codes from what the first load left in the VAG
        // cache.
        File.Delete(include);
        var second = new ControlModule(moduleFile);

        foreach (var module in new[] { first, second })
        {
            Assert.Equal("VAG01", module.ModuleID);
            Assert.Equal(9600, module.ProtocolConfig.BaudRate);
            Assert.Equal(new uint[] { 0x4A2, 0x4B0 }, module.PossibleFaultCodes.Select(f => f.FaultId));
            Assert.Equal("Throttle", module.FaultCodeConfig.PossibleFaultCodes[0x4B0].FaultDesc);
            Assert.Equal(3, module.FaultCodeOffset);
            Assert.Equal("OBD", module.FreezeFrameType);
        }
    }

    [Fact]
    public void ModulesAreFoundByAddressDiagnosticIndexAndVariant()
    {
        // The reference list is built from the data folder path with a trailing separator, as
        // Program does.
        ControlModule.ModuleReference = new ModuleReferences(Data + Path.DirectorySeparatorChar);
        string fileName, description;

        Assert.Equal("ME71", ControlModule.FindModuleId(0x12, "01", "00", out fileName, out description));
        Assert.Equal("module.xml", fileName);
        Assert.Equal("Engine", description);
        Assert.Equal("ABS5", ControlModule.FindModuleId(0x01, "02", "4142", out fileName, out description));
        Assert.Equal("abs.xml", fileName);
        // An address and index that exist, paired with a variant that matches nothing, give an
        // empty id and an empty file name and description.
        Assert.Equal(string.Empty, ControlModule.FindModuleId(0x01, "02", "00", out fileName, out description));
        Assert.Equal(string.Empty, fileName + description);
    }

    [Fact]
    public void CodingDefinitionLoadsSegmentsValuesOptionsAndChecksums()
    {
        var plain = new Coding(Path.Combine(Data, "coding.xml"));
        // The same coding file is loaded as plain XML and as an encrypted copy, and both must
        // parse to identical values.
        var encrypted = new Coding(Encrypt("coding.xml", Path.Combine(Path.GetTempPath(), "coding."), "XMLxor00"));

        foreach (var coding in new[] { plain, encrypted })
        {
            Assert.Equal("Check", coding.Warning);
            CodingSegment segment = coding.CodeSegments.Single();
            Assert.Equal(new byte[] { 0x08, 0x00 }, segment.CommandRead);
            Assert.Equal(new[] { "Lights", "Mode" }, segment.CodeValues.Select(v => v.CodeDescription));
            Assert.Equal(new byte[] { 0x0C }, segment.CodeValues[0].MaskBytes);
            // Option values are stored already shifted into the bits of their mask, 0x0C for the
            // first value.
            Assert.Equal(new byte[] { 0x08 }, segment.CodeValues[0].CodeValueOptions[0].OptionValue);
            Assert.Equal(new byte[] { 0x30 }, segment.CodeValues[1].CodeValueOptions[0].OptionValue);
            Assert.Equal("Normal", segment.CodeValues[1].CodeValueOptions[1].Description);
            Assert.Equal(0x20, segment.CodingChecksums[0].ChecksumPosition);
        }
    }

    [Fact]
    public void EncryptedFileReadsBackAsText()
    {
        string target = Encrypt("vag.xml", Path.Combine(Path.GetTempPath(), "vag.enc"), "abcdefgh");
        // Decrypting with the same key gives back the plain file text unchanged.
        Assert.Equal(File.ReadAllText(Path.Combine(Data, "vag.xml")), StringFunctions.GetEncryptedFileString(target, "abcdefgh"));
    }
}
