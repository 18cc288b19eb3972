namespace DiagnoseFramework
{
    using System;
    using System.Runtime.InteropServices;

    public static class ScreenSaver
    {
        private const int SpiSetScreenSaveActive = 0x0011;
        private const int SpifSendWinIniChange = 0x02;

        [DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern bool SystemParametersInfo(int uAction, int uParam, IntPtr lpvParam, int fuWinIni);

        /// <summary>
        /// Turns the screen saver on (1) or off (0) and tells the other windows of the change.
        /// </summary>
        public static void SetScreenSaverActive(int active)
        {
            SystemParametersInfo(SpiSetScreenSaveActive, active, IntPtr.Zero, SpifSendWinIniChange);
        }
    }
}
