/*
 * Defines what a hardware diagnostic interface must provide: device status and identity,
 * bootloader and firmware control, a stored VIN list, protocol setup, connecting, keep-alive and
 * disconnect, raw send and read of byte frames, module discovery and K-line reads. Most results
 * come back as return values, while LineTest and one Initialize overload also return data through
 * out parameters.
 */
namespace DiagnoseFramework
{
    using System.Collections.Generic;

    public interface IVehicleConnector
    {
        #region Public Methods
        string DeviceName();

        double CurrentVoltage();

        void SetBootloader(bool onOff);

        bool IsInBootloader();

        string IsDevicePresent();

        bool IsDeviceDisabled();

        void DisableInterface();

        void EnableInterface();

        void ResetInterface();

        bool IsValid();

        bool CheckVIN(string vin);

        bool AddVin(string vin, int vinLimit);

        bool RemoveInvalidVINs();

        string[] GetStoredVins();

        void ClearAllVins(string enableCode);

        bool ReportExternalPowerStatus();

        string ReportFirmwareVersion();

        string ReportSerialNumber();

        byte LineTest(out string lineStatus);

        bool UpdateFirmware(string firmwarePath);

        void PurgeRX();

        void SetProtocolConfig(ProtocolConfig protocolConfig);

        /// <summary>
        /// The list form returns the replies through initResults; the CommandContainer form reports
        /// only success.
        /// </summary>
        bool Initialize(List<byte[]> initialCommands, out List<byte[]> initResults);

        bool Initialize(CommandContainer[] initialCommand);

        void KeepAlive(CommandContainer[] keepAliveCommand);

        void ConfigureInterfaceForSimulation();

        void Disconnect();

        /// <summary>
        /// A list of frames yields a list of replies, while a command sequence or a single frame
        /// yields one byte array.
        /// </summary>
        List<byte[]> SendRead(List<byte[]> dataToSend);

        byte[] SendRead(CommandContainer[] commandContainer);

        byte[] SendRead(byte[] dataToSend);

        byte[] Read();

        void Send(byte[] dataToSend);

        uint[] DiscoverModulesBMWUDS();

        ControlModuleID[] DiscoverModulesBMWDCAN();

        bool ChangeBaud(int newBaud);

        byte[] ReadKLine(int kline, int timeout);

        byte[] ReadKLineInit(int kline, int baud);

        void Logging(bool onOff);

        string Variant();

        string CableStatus();
        #endregion
    }
}
