/*
 * Names one special function and gives its description text.
 */
namespace DiagnoseFramework
{
    public struct SpecialFunctions
    {
        #region Public Fields
        public string function;
        public string description;
        #endregion
    }
}
