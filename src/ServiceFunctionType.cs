/*
 * Kinds of service function: command, activation and three VAG function types.
 */
namespace DiagnoseFramework
{
    public enum ServiceFunctionType
    {
        Command,
        Activation,
        VagAdaptation,
        VagOutputTest,
        VagBasicSettings
    }
}
