/*
 * Checks folder values saved under a name and the file output of the WorkLog singleton.
 */
using System;
using System.IO;
using DiagnoseFramework;
using DiagnoseFramework.DiagObjects;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void FolderValuesComeBackAndASecondSaveReplacesTheFirst()
    {
        StringFunctions.SaveFolderValues("TestFolders", new[] { 3, 1, 2 });
        int[] first = StringFunctions.GetFolderValues("TestFolders");
        // The read order is not relied on, so the values are sorted before comparing.
        Array.Sort(first);
        Assert.Equal(new[] { 1, 2, 3 }, first);

        StringFunctions.SaveFolderValues("TestFolders", new[] { 7 });
        Assert.Equal(new[] { 7 }, StringFunctions.GetFolderValues("TestFolders"));
    }

    [Fact]
    public void WorkLogAppendsWhenEnabledAndWritesNothingWhenDisabled()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
        WorkLog log = WorkLog.Instance;
        log.WorkLogPath = path;

        // While logging is disabled, not even the file is created.
        log.WorkLoggingEnabled = false;
        log.WorkLogEvent("skipped");
        Assert.False(File.Exists(path));

        log.WorkLoggingEnabled = true;
        // Events are appended as given, with no separator or line break added.
        log.WorkLogEvent("first;");
        log.WorkLogEvent("second");
        Assert.Equal("first;second", File.ReadAllText(path));
        File.Delete(path);
    }
}
