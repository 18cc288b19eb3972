/*
 * Data formats; the underscore lets keyword-like names such as _string be used as members.
 */
namespace DiagnoseFramework
{
    public enum InputFormats
    {
        _string,
        _byte,
        _uint16,
        _uint32,
        _bitMask,
        _bcd,
        InjectorFiveChar
    }
}
