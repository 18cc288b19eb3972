/*
 * Identifies a module by device address, diagnostic and variant indexes as ushort, and ID.
 */
namespace DiagnoseFramework
{
    public class ControlModuleID
    {
        public byte DeviceAddress;
        public ushort DiagnosticIndex;
        public string ModuleId;
        public ushort VariantIndex;
    }
}
