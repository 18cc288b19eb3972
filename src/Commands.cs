/*
 * Has the shape of an activation entry minus the module-type string: texts, a seed-key flag, and
 * start, stop and refresh sequences.
 */
namespace DiagnoseFramework
{
    public struct Commands
    {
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
