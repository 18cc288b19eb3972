/*
 * Wraps one raw command byte array; the explicit cast returns that same array reference.
 */
namespace DiagnoseFramework
{
    public struct CommandContainer
    {
        public byte[] command;

        public static explicit operator byte[](CommandContainer container)
        {
            return container.command;
        }
    }
}
