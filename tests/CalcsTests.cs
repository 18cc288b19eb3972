/*
 * Pins the value decoders down by example: each test fills an ActualValues record with a formula
 * type and raw bytes, runs a decoder and compares the returned text. DataA and DataD of 1 leave
 * values unscaled, so results show byte order and sign directly; some decoders also rewrite
 * RawValue or Units, which is checked too.
 */
using DiagnoseFramework;
using Xunit;

public class CalcsTests
{
    private static ActualValues Value(int formulaType, params byte[] raw)
    {
        return new ActualValues { FormulaType = formulaType, RawValue = raw, DataA = 1, DataD = 1 };
    }

    [Fact]
    public void UnsignedFormulaScalesTheRawValue()
    {
        var av = Value(0, 200);
        av.DataA = 2;
        av.DataB = 40;
        Assert.Equal("60", Calcs.CalculateActualValue(av));
    }

    [Fact]
    public void SignedFormulaReadsOneByteAsSbyteAndTwoAsInt16()
    {
        var av = Value(1, 0xF0);
        av.DataD = 0.5;
        Assert.Equal("-8", Calcs.CalculateActualValue(av));
        // 0xFE,0xFF gives -2 only when the first byte is the low byte; read high byte first it
        // would be -257.
        Assert.Equal("-2", Calcs.CalculateActualValue(Value(1, 0xFE, 0xFF)));
    }

    [Fact]
    public void SwappingTypesSwapTheRecordsFirstTwoBytesInPlace()
    {
        // RawValue is swapped to 0x2C,0x01 in place and then read low byte first: 0x012C = 300.
        var av = Value(7, 0x01, 0x2C);
        Assert.Equal("300", Calcs.CalculateActualValue(av));
        Assert.Equal(new byte[] { 0x2C, 0x01 }, av.RawValue);
        foreach (int type in new[] { 13, 14 })
        {
            av = Value(type, 1, 2);
            Calcs.CalculateActualValue(av);
            Assert.Equal(new byte[] { 2, 1 }, av.RawValue);
        }
    }

    [Fact]
    public void BitMaskPicksTheClearOrSetTextOfTheUnits()
    {
        // The text before the pipe stands for a clear bit and the text after it for a set bit.
        var av = Value(2, 0x01);
        av.Units = "off|on";
        Assert.Equal("on", Calcs.CalculateActualValue(av));
        av.RawValue = new byte[] { 0x02 };
        Assert.Equal("off", Calcs.CalculateActualValue(av));

        av = Value(8, 0x00, 0x04);
        av.DataA = 3;
        av.DataB = 2;
        av.Units = "off|on";
        Assert.Equal("on", Calcs.CalculateActualValue(av));
    }

    [Fact]
    public void Mode4GoesToTheCayenneDispatcher()
    {
        // Type 1 reads 0xF0 as signed in the test above, yet with Mode 4 the same byte gives 240.
        var av = Value(1, 0xF0);
        av.Mode = 4;
        av.Length = 1;
        Assert.Equal("240", Calcs.CalculateActualValue(av));
    }

    [Fact]
    public void BMWFormulasChooseByteOrderPerTypeAndStatusTypesTestTheMask()
    {
        // Type 5 reads 0x012C = 300 high byte first and scales it by 0.1 to 30. Type 307 reads low
        // byte first, type 7 reads 0xFFFE as -2, and a single byte is too short for type 5.
        var av = Value(5, 0x01, 0x2C);
        av.DataA = 0.1;
        Assert.Equal("30", Calcs.CalculateActualValueBMW(av));
        Assert.Equal(string.Empty, Calcs.CalculateActualValueBMW(Value(5, 0x01)));
        Assert.Equal("300", Calcs.CalculateActualValueBMW(Value(307, 0x2C, 0x01)));
        Assert.Equal("-2", Calcs.CalculateActualValueBMW(Value(7, 0xFF, 0xFE)));

        // 0x07 AND 0x05 equals the mask, so type 1001 gives True. 0x04 AND 0x05 does not, so it
        // gives False, while type 1000 gives True for the same 0x04.
        av = Value(1001, 0x07);
        av.Mask = 0x05;
        Assert.Equal("True", Calcs.CalculateActualValueBMW(av));
        av.RawValue = new byte[] { 0x04 };
        Assert.Equal("False", Calcs.CalculateActualValueBMW(av));
        av.FormulaType = 1000;
        Assert.Equal("True", Calcs.CalculateActualValueBMW(av));
    }

    [Fact]
    public void FerrariFormulasReadTwoBytesHighFirstAndStatusBitsAsLabels()
    {
        Assert.Equal("72", Calcs.CalculateActualValueFerrariMe73(Value(2, 0x00, 0xA0)));
        Assert.Equal("Active", Calcs.CalculateActualValueFerrariMe73(Value(39, 0x01)));
        Assert.Equal(string.Empty, Calcs.CalculateActualValueFerrariMe73(Value(2, 1, 2, 3)));
    }

    [Fact]
    public void VagTableGivesNumericRowsWithUnitsAndTextRowsFromTheResources()
    {
        // The first byte picks the table row, and the row overwrites Units, here with %.
        var av = Value(999, 2, 250, 200);
        av.Units = "old";
        Assert.Equal("100", Calcs.CalculateActualValue(av));
        Assert.Equal("%", av.Units);

        string units;
        Assert.Equal("On", Calcs.ComputeVagAdaptValue1(new byte[] { 37, 0x00, 0x01 }, out units));
        Assert.Equal("Off", Calcs.ComputeVAGAV(Value(999, 123, 0x00, 0x00), out units));
        // An unknown row, an input pair that row 37 does not list, and a two-byte record all give
        // empty text.
        Assert.Equal(string.Empty, Calcs.ComputeVagAdaptValue1(new byte[] { 37, 0x05, 0x05 }, out units));
        Assert.Equal(string.Empty, Calcs.ComputeVagAdaptValue1(new byte[] { 0, 1, 1 }, out units));
        Assert.Equal(string.Empty, Calcs.ComputeVAGAV(Value(999, 2, 1), out units));
        Assert.Equal("25.0", Calcs.ComputeVagAdaptValue1(new byte[] { 33, 4, 1 }, out units));
        Assert.Equal("0.250", Calcs.ComputeVagAdaptValue1(new byte[] { 61, 4, 129 }, out units));
        Assert.Equal("07:05", Calcs.ComputeVagAdaptValue1(new byte[] { 44, 7, 5 }, out units));
    }

    [Fact]
    public void RoundOffCodes()
    {
        // Code 101 turns 3.7 into 3 and code -2 turns 3.149 into 3.14, while code 0 rounds 3.6 to
        // 4.
        Assert.Equal("3", Calcs.RoundOff(3.7, 101));
        Assert.Equal("4", Calcs.RoundOff(3.6, 0));
        Assert.Equal("3.14", Calcs.RoundOff(3.14159, 2));
        Assert.Equal("-8.0", Calcs.RoundOff(-8, 1));
        Assert.Equal("3.14", Calcs.RoundOff(3.149, -2));
        Assert.Equal("-4", Calcs.RoundOff(-3.5, -100));
    }

    [Fact]
    public void FixedFormattersScaleTheirBytes()
    {
        // 0x0E8D is 3725 seconds: 1 hour, 2 minutes, 5 seconds.
        Assert.Equal("1:02:05", Calcs.BytesToHoursMinutesSeconds(new byte[] { 0x0E, 0x8D }));
        Assert.Equal("1.50", Calcs.CalcSDIOperatingHours(new byte[] { 0x00, 0x00, 0xD2, 0xF0 }));
        Assert.Equal("60 °C/140 °F", Calcs.Temperature(144));
        Assert.Equal("1.5%", Calcs.ByteToLoadSignal(30));
        // 513 is 0x0201, so the first byte is taken as the low byte.
        Assert.Equal(513, Calcs.ReturnIntBigEndian(new byte[] { 0x01, 0x02 }));
    }

    [Fact]
    public void HeaderStrippersDropTheProtocolsHeaderBytes()
    {
        byte[] response = { 1, 2, 3, 4, 5, 6 };
        // From the same six bytes, ISO15765 drops five, ISO14229 CAN three and KWP2000 two.
        Assert.Equal(new byte[] { 6 }, Calcs.RemoveResponseHeader(response, "ISO15765"));
        Assert.Equal(new byte[] { 4, 5, 6 }, Calcs.RemoveResponseHeader(response, "ISO14229 CAN"));
        Assert.Equal(new byte[] { 3, 4, 5, 6 }, Calcs.RemoveResponseHeader(response, "KWP2000"));
        Assert.Equal(new byte[] { 0 }, Calcs.RemoveResponseHeader(new byte[] { 1 }));
    }
}
