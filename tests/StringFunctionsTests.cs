/*
 * Checks StringFunctions conversions by example: trouble codes, error names, command text, option
 * masks, dates and byte formatting.
 */
using System;
using DiagnoseFramework;
using Xunit;

public class StringFunctionsTests
{
    [Fact]
    public void PCodesConvertBothWays()
    {
        // The top two bits of the first byte pick the letter (01 C, 10 B, 11 U) and the remaining
        // bits become hex digits. 0xFA gives U, then 3 from the next two bits, then A.
        Assert.Equal("C0123", StringFunctions.ConvertBytesToPCode(new byte[] { 0x41, 0x23 }));
        Assert.Equal("U3A1234", StringFunctions.ConvertBytesToPCode(new byte[] { 0xFA, 0x12, 0x34 }));
        Assert.Equal(new byte[] { 0x41, 0x23 }, StringFunctions.PCodeToByteCode("C0123"));
        Assert.Equal(new byte[] { 0x81, 0x23 }, StringFunctions.PCodeToByteCode("B0123"));
        Assert.Equal("B0123", StringFunctions.KubotaPCode(new byte[] { 0x81, 0x23 }));
        Assert.Equal(string.Empty, StringFunctions.KubotaPCode("81"));
    }

    [Fact]
    public void ErrorMeaningNamesKnownCodesAndShowsUnknownOnesInHex()
    {
        Assert.Equal("Service Not Supported: ", StringFunctions.ErrorMeaning(0x11));
        // Codes without a name come back as two uppercase hex digits.
        Assert.Equal("Unknown Error: 5A", StringFunctions.ErrorMeaning(0x5A));
    }

    [Fact]
    public void VinCheckNeedsSevenLettersOrDigits()
    {
        Assert.True(StringFunctions.ValidateVIN("WBAPH5C55BA123456"));
        Assert.False(StringFunctions.ValidateVIN(string.Empty));
    }

    [Fact]
    public void XmlCommandTextSplitsIntoContainersAtPipes()
    {
        // Bytes are comma-separated hex, a trailing comma adds nothing, and a pipe starts the next
        // container.
        CommandContainer[] single = StringFunctions.ConvertXMLStringToContainer("1A,80,");
        Assert.Equal(new byte[] { 0x1A, 0x80 }, single[0].command);
        Assert.Single(single);
        CommandContainer[] two = StringFunctions.ConvertXMLStringToContainer("1A|21,01");
        Assert.Equal(new byte[] { 0x21, 0x01 }, two[1].command);
        Assert.Equal(2, two.Length);
    }

    [Fact]
    public void OptionValuesAndMasksReadBitDecimalAndBMWForms()
    {
        Assert.Equal(new byte[] { 0x0C }, StringFunctions.ConvertBMWMask("00001100b"));
        Assert.Equal(new byte[] { 0x30 }, StringFunctions.ConvertBMWMask("00110000b,**"));
        // The value is shifted up to the lowest set bit of the mask: 0b10 into 00001100 is 0x08,
        // and 3 into 11110000 is 0x30.
        Assert.Equal(new byte[] { 0x08 }, StringFunctions.ConvertOptionValue("10b", "00001100b"));
        Assert.Equal(new byte[] { 0x30 }, StringFunctions.ConvertOptionValue("3d", "11110000b"));
        Assert.Equal(new byte[] { 12 }, StringFunctions.ConvertOptionValue("12d", string.Empty));
        Assert.Equal(new byte[] { 0x1A }, StringFunctions.ConvertOptionValue("0x1A", "BMW"));
        Assert.Equal(new byte[] { 0x01, 0x2C }, StringFunctions.ConvertOptionValue("0x01 0x2C", "BMW"));
        Assert.Equal(new byte[] { 0x1A }, StringFunctions.ConvertOptionValue("1Ah", string.Empty));
    }

    [Fact]
    public void UdsDateUnpacksItsBitFields()
    {
        // Read as one big-endian 32-bit word, the fields from the top are year minus 2000 (6 bits,
        // 24), month (4, 5), day (5, 17), hour (5, 13), minute (6, 45) and second (6, 30). Fewer
        // than four bytes give the default DateTime.
        Assert.Equal(new DateTime(2024, 5, 17, 13, 45, 30), StringFunctions.ByteArrayToDateTimeUDS(new byte[] { 0x61, 0x62, 0xDB, 0x5E }));
        Assert.Equal(new DateTime(), StringFunctions.ByteArrayToDateTimeUDS(new byte[] { 0x61, 0x62 }));
    }

    [Fact]
    public void HexBcdAndAsciiConversions()
    {
        Assert.Equal("0A FF", StringFunctions.ConvertBytesToHexString(new byte[] { 0x0A, 0xFF }));
        Assert.Equal("2024", StringFunctions.ConvertBytesToBCD(new byte[] { 0x20, 0x24 }));
        Assert.Equal("BC", StringFunctions.ConvertBytesToAsciiString(new byte[] { 0x41, 0x42, 0x43 }, 1, 2));
        Assert.Equal(string.Empty, StringFunctions.ConvertBytesToAsciiString(new byte[] { 0x41 }, 1, 2));
        // ConvertBytesToInt reads the first byte as the low byte (0x012C = 300), and the uint16
        // text has no padding and a trailing space.
        Assert.Equal(300, StringFunctions.ConvertBytesToInt(new byte[] { 0x2C, 0x01 }));
        Assert.Equal("1 2 ", StringFunctions.ConvertUint16SToHexString(new ushort[] { 1, 2 }));
    }

    [Fact]
    public void BitsAreReadFromTheirOneBasedPositions()
    {
        Assert.True(StringFunctions.IsBitSet(0x80, 8));
        Assert.False(StringFunctions.IsBitSet(0x01, 3));
        // GetBits shifts right by the position minus one, so 0xF0 from bit 5 is 0x0F.
        Assert.Equal(0x0F, StringFunctions.GetBits(0xF0, 5));
    }

    [Fact]
    public void RoundToNearestRoundsHalfUp()
    {
        Assert.Equal(20, StringFunctions.RoundToNearest(15, 10));
        Assert.Equal(5, StringFunctions.RoundToNearest(7, 5));
        Assert.Equal(7, StringFunctions.RoundToNearest(7, 1));
    }
}
