// Example: finds a module in a reference list, loads its definition, frames the read command of its
// first actual value, and decodes that value from response bytes.
// Usage: Example DATA-FOLDER ADDRESS DIAGNOSTIC-INDEX VARIANT "RESPONSE BYTES IN HEX"
using System;
using System.IO;
using DiagnoseFramework;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = args[0];
        ControlModule.SelectedLanguage = "ENU";
        ControlModule.ModuleReference = new ModuleReferences(dataPath + Path.DirectorySeparatorChar);

        string fileName, description;
        string moduleId = ControlModule.FindModuleId(Convert.ToByte(args[1], 16), args[2], args[3], out fileName, out description);
        if (moduleId.Length == 0)
        {
            Console.WriteLine("No module found at address " + args[1] + ", diagnostic index " + args[2] + ", variant " + args[3] + ".");
            return 1;
        }

        var module = new ControlModule(Path.Combine(dataPath, fileName));
        Console.WriteLine("Module " + module.ModuleID + ": " + module.Description);
        Console.WriteLine("Protocol " + module.ProtocolConfig.Protocol + " at " + module.ProtocolConfig.BaudRate + " baud");
        foreach (FaultCode fault in module.PossibleFaultCodes)
        {
            Console.WriteLine("Fault " + fault.PCode + ": " + fault.FaultDesc);
        }

        ActualValues value = module.ActualValues[0];
        byte[] request = ProtocolUtil.KWP2000FormatMessage(module.ProtocolConfig.MessageAddress, module.ProtocolConfig.ToolAddress, value.RequestBlock);
        Console.WriteLine("Read " + value.Desc + ": " + StringFunctions.ConvertBytesToHexString(request));

        value.RawValue = StringFunctions.ConvertXMLStringToBytes(args[4].Replace(' ', ','));
        Console.WriteLine(value.Desc + " = " + Calcs.CalculateActualValue(value) + " " + value.Units);
        return 0;
    }
}
