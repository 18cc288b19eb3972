/*
 * One simulated exchange: request and response bytes with their CAN IDs.
 */
namespace DiagnoseFramework
{
    public struct Simulations
    {
        public string desc;
        public byte[] request;
        public ushort requestCANid;
        public byte[] response;
        public ushort responseCANid;
    }
}
