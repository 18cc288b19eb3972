namespace DiagnoseFramework
{
    public struct CommandContainer
    {
        public byte[] command;
    }
}
