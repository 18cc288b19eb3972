/*
 * Checks the ProtocolUtil frame builders and checksums by their exact bytes, and checks the power
 * and timer calls against the Windows APIs they affect.
 */
using System.Linq;
using System.Runtime.InteropServices;
using DiagnoseFramework;
using Xunit;

public class ProtocolUtilTests
{
    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint esFlags);

    [DllImport("user32.dll")]
    private static extern bool SystemParametersInfo(int uAction, int uParam, ref int lpvParam, int fuWinIni);

    [Fact]
    public void DS2FramesAddressLengthPayloadAndXorChecksum()
    {
        // The frame is address, total length 4, payload, then the XOR of the rest: 0x12 ^ 0x04 ^
        // 0x00 = 0x16.
        Assert.Equal(new byte[] { 0x12, 0x04, 0x00, 0x16 }, ProtocolUtil.BMWDS2FormatMessage(new byte[] { 0x00 }, 0x12));
    }

    [Fact]
    public void DS3FramesMarkerAddressesPayloadLengthAndXorChecksum()
    {
        // The third argument (0x12) comes before the second (0xF1), 0x02 is the payload length,
        // and the XOR of the six bytes before the checksum is 0x5A.
        Assert.Equal(new byte[] { 0xB8, 0x12, 0xF1, 0x02, 0x01, 0x02, 0x5A }, ProtocolUtil.BMWDS3FormatMessage(new byte[] { 0x01, 0x02 }, 0xF1, 0x12));
    }

    [Fact]
    public void KWP2000CarriesUpTo60BytesInTheFormatByteAndLongerPayloadsInALengthByte()
    {
        // 0x82 is 0x80 plus length 2, and the checksum is the low byte of the sum: 0x1A5 gives
        // 0xA5. Sixty bytes still fit in the format byte as 0xBC, while 61 need format 0x80 and a
        // separate length byte.
        Assert.Equal(new byte[] { 0x82, 0x10, 0xF1, 0x21, 0x01, 0xA5 }, ProtocolUtil.KWP2000FormatMessage(0x10, 0xF1, new byte[] { 0x21, 0x01 }));

        byte[] sixty = ProtocolUtil.KWP2000FormatMessage(0x10, 0xF1, Enumerable.Repeat((byte)1, 60).ToArray());
        Assert.Equal(64, sixty.Length);
        Assert.Equal(new byte[] { 0xBC, 0x10, 0xF1, 0x01 }, sixty.Take(4));
        Assert.Equal(0xF9, sixty[63]);

        byte[] longForm = ProtocolUtil.KWP2000FormatMessage(0x10, 0xF1, Enumerable.Repeat((byte)1, 61).ToArray());
        Assert.Equal(66, longForm.Length);
        Assert.Equal(new byte[] { 0x80, 0x10, 0xF1, 61, 0x01 }, longForm.Take(5));
        Assert.Equal(0xFB, longForm[65]);
    }

    [Fact]
    public void KWP2000LiteFramesLengthPayloadAndSum()
    {
        // Here the first byte is the whole frame length: 0x04 + 0x10 + 0x81 = 0x95.
        Assert.Equal(new byte[] { 0x04, 0x10, 0x81, 0x95 }, ProtocolUtil.KWP2000FormatMessageLite(new byte[] { 0x10, 0x81 }));
    }

    [Fact]
    public void ChecksumsLeaveOutTheLastSlot()
    {
        // 0xFF + 0x02 = 0x101 keeps 0x01, and a one-byte array gives 0.
        Assert.Equal(0x01, ProtocolUtil.CalcChecksumKWP2000(new byte[] { 0xFF, 0x02, 0x77 }));
        Assert.Equal(0x03, ProtocolUtil.CalcBMWXORChecksum(new byte[] { 0x01, 0x02, 0x77 }));
        Assert.Equal(0x00, ProtocolUtil.CalcBMWXORChecksum(new byte[] { 0x77 }));
    }

    [Fact]
    public void CommandContainersBecomeAListInOrder()
    {
        var containers = new[] { new CommandContainer { command = new byte[] { 0x1A, 0x80 } }, new CommandContainer { command = new byte[] { 0x21 } } };
        Assert.Equal(new[] { new byte[] { 0x1A, 0x80 }, new byte[] { 0x21 } }, ProtocolUtil.ConvertCommandContainerToList(containers));
    }

    [Fact]
    public void PreventPowerdownKeepsSystemAndDisplayOnAndTurnsScreenSaverOff()
    {
        ProtocolUtil.PreventPowerdown();

        // Passing ES_CONTINUOUS alone returns the previous state, 0x80000003, which is continuous
        // with system and display required. The same call clears those flags again.
        Assert.Equal(0x80000003u, SetThreadExecutionState(0x80000000));
        int active = 1;
        // 0x0010 reads whether the screen saver is active; 0 means off.
        Assert.True(SystemParametersInfo(0x0010, 0, ref active, 0));
        Assert.Equal(0, active);
    }

    [Fact]
    public void MultimediaTimerCountsUpAndPeriodsAnswerNoError()
    {
        int start = ProtocolUtil.timeGetTime();
        System.Threading.Thread.Sleep(20);
        Assert.True(ProtocolUtil.timeGetTime() - start >= 20);
        Assert.Equal(0, ProtocolUtil.timeBeginPeriod(1));
        Assert.Equal(0, ProtocolUtil.TimeEndPeriod(1));
    }
}
