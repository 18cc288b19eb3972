using System;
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
        Assert.Equal(new byte[] { 0x12, 0x04, 0x00, 0x16 }, ProtocolUtil.BMWDS2FormatMessage(new byte[] { 0x00 }, 0x12));
    }

    [Fact]
    public void PreventPowerdownKeepsSystemAndDisplayOnAndTurnsScreenSaverOff()
    {
        ProtocolUtil.PreventPowerdown();

        Assert.Equal(0x80000003u, SetThreadExecutionState(0x80000000));
        int active = 1;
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
