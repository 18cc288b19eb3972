/*
 * Lists which interface is connected; NoInterfaceConnected is zero and so the default.
 */
namespace DiagnoseFramework
{
    public enum ConnectedInterface
    {
        NoInterfaceConnected,
        K2CP,
        VCI
    }
}
