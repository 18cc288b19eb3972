/*
 * Connection state; NotConnected is zero and so the default value.
 */
namespace DiagnoseFramework
{
    public enum KWPFastStatus
    {
        NotConnected,
        CAN,
        KWP2000,
        DS3
    }
}
