using DiagnoseFramework;
using Xunit;

public class ProtocolUtilTests
{
    [Fact]
    public void DS2FramesAddressLengthPayloadAndXorChecksum()
    {
        Assert.Equal(new byte[] { 0x12, 0x04, 0x00, 0x16 }, ProtocolUtil.BMWDS2FormatMessage(new byte[] { 0x00 }, 0x12));
    }
}
