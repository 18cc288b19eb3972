/*
 * Module reference entry: device address, description, module ID, indexes held as strings, and a
 * file name.
 */
namespace DiagnoseFramework
{
    public class ModuleReference
    {
        #region Public Fields
        public string Description;
        public byte DeviceAddress;
        public string DiagnosticIndex;
        public string FileName;
        public string ModuleID;
        public string VariantIndex;
        #endregion
    }
}
