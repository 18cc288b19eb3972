/*
 * Checks ControlModules indexing and removal, and the FaultCode array-to-list extension.
 */
using DiagnoseFramework;
using DiagObjects.Static;
using Xunit;

public class ModuleListTests
{
    [Fact]
    public void AddIndexesModulesAndRemoveIgnoresIndexesOutOfRange()
    {
        var modules = new ControlModules();
        var first = new ControlModule();
        var second = new ControlModule();
        modules.Add(first);
        modules.Add(second);
        // Add sets each module's Index to its position.
        Assert.Equal(1, second.Index);
        Assert.Same(second, modules.Item(1));

        // With two modules, indexes 2 and -1 are out of range and ignored; removing 0 moves the
        // second module to index 0.
        modules.Remove(2);
        modules.Remove(-1);
        Assert.Equal(2, modules.Count);
        modules.Remove(0);
        Assert.Same(second, modules.Item(0));
    }

    [Fact]
    public void FaultCodeArrayBecomesListInOrder()
    {
        var codes = new[] { new FaultCode { FaultId = 2 }, new FaultCode { FaultId = 1 } };
        Assert.Equal(new uint[] { 2, 1 }, codes.ConvertFaultCodeArrayToList().ConvertAll(c => c.FaultId));
    }
}
