/*
 * Describes one activation: its texts, a module-type string, a seed-key flag, and the start, stop
 * and refresh command sequences.
 */
namespace DiagnoseFramework
{
    public struct Activations
    {
        public string dMEType;
        public string desc;
        public string info;
        public string operationType;
        public CommandContainer[] refresh;
        public bool seedKeyRequired;
        public CommandContainer[] startCommand;
        public CommandContainer[] stopCommand;
        public string warning;
    }
}
