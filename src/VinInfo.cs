/*
 * Vehicle details such as make, model, drive, production date and odometer, all held as strings
 * that start empty rather than null, so callers can read them before they are filled.
 */
namespace DiagnoseFramework
{
    public class VinInfo
    {
        public string Body = string.Empty;
        public string Chassis = string.Empty;
        public string Drive = string.Empty;
        public string Make = string.Empty;
        public string Model = string.Empty;
        public string ModelType = string.Empty;
        public string Motor = string.Empty;
        public string Odometer = string.Empty;
        public string ProdMonth = string.Empty;
        public string ProdYear = string.Empty;
        public string Transmission = string.Empty;
    }
}
