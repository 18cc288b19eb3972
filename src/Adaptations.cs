/*
 * Pairs an adaptation channel number with its description text.
 */
namespace DiagnoseFramework
{
    public struct Adaptations
    {
        public int Channel;
        public string ChannelDescription;
    }
}
