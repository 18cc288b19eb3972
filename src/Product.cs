/*
 * Product identities; ProductNotSet is zero and so the default.
 */
namespace DiagnoseFramework
{
    public enum Product
    {
        ProductNotSet,
        Braletix,
        BavarianTechnic,
        ModenaTechnic,
        TractorTech
    }
}
