/*
 * Offers static helpers for serial diagnostic traffic: Win32 timer calls, a power-state call, and
 * builders that wrap a payload in a header and append a one-byte checksum. Each builder allocates
 * a new array sized for header, payload and checksum, fills the header, and copies the payload. It
 * then calls the matching checksum routine, which reads every byte except the last slot it is
 * about to fill. The BMW formats use an XOR checksum, and the KWP2000 formats use a byte sum.
 */
namespace DiagnoseFramework
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public static class ProtocolUtil
    {
        /// <summary>
        /// Returns the system time in milliseconds since Windows started.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int timeGetTime();

        [DllImport("winmm.dll")]
        public static extern int timeBeginPeriod(int uPeriod);

        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
        public static extern int TimeEndPeriod(int uPeriod);

        [DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);
        /// <summary>
        /// EsContinuous makes the system and display requirement last for the calling thread until
        /// SetThreadExecutionState is called again, so one call keeps the PC awake instead of
        /// resetting the idle timer only once.
        /// </summary>
        public static void PreventPowerdown()
        {
            ScreenSaver.SetScreenSaverActive(0);
            SetThreadExecutionState(ExecutionState.EsSystemRequired | ExecutionState.EsDisplayRequired | ExecutionState.EsContinuous);
        }

        /// <summary>
        /// The layout is ECU address, total length counting every byte, payload, then XOR checksum.
        /// For payload {0x00} and address 0x12 the result is 12 04 00 16, since 0x12 ^ 0x04 ^ 0x00
        /// = 0x16.
        /// </summary>
        public static byte[] BMWDS2FormatMessage(byte[] data, byte ecuAddress)
        {
            byte[] buffer = new byte[data.Length + 3];
            buffer[0] = ecuAddress;
            buffer[1] = (byte) buffer.Length;
            for (int i = 0; i < data.Length; i++)
            {
                buffer[i + 2] = data[i];
            }
            buffer[buffer.GetUpperBound(0)] = CalcBMWXORChecksum(buffer);
            return buffer;
        }

        /// <summary>
        /// The layout is 0xb8, ECU address, tool address, payload length alone, payload, then XOR
        /// checksum. Unlike DS2, the length byte counts only the payload.
        /// </summary>
        public static byte[] BMWDS3FormatMessage(byte[] data, byte toolAddress, byte ecuAddress)
        {
            byte[] buffer = new byte[data.Length + 5];
            buffer[0] = 0xb8;
            buffer[1] = ecuAddress;
            buffer[2] = toolAddress;
            buffer[3] = (byte) data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                buffer[i + 4] = data[i];
            }
            buffer[buffer.GetUpperBound(0)] = CalcBMWXORChecksum(buffer);
            return buffer;
        }

        /// <summary>
        /// The loop stops before GetUpperBound, so the last byte is left out, because callers pass
        /// a buffer whose last slot is the still-empty checksum position. An empty or one-byte
        /// array yields 0.
        /// </summary>
        public static byte CalcBMWXORChecksum(byte[] message)
        {
            byte checksum = 0;
            for (int i = 0; i < message.GetUpperBound(0); i++)
            {
                checksum = (byte) (message[i] ^ checksum);
            }
            return checksum;
        }

        /// <summary>
        /// Sums every byte but the last, modulo 256. For 04 10 81 followed by the empty slot, the
        /// result is 0x95.
        /// </summary>
        public static byte CalcChecksumKWP2000(byte[] message)
        {
            byte checksum = 0;
            for (int i = 0; i < message.GetUpperBound(0); i++)
            {
                checksum = (byte) ((checksum + message[i]) % 0x100);
            }
            return checksum;
        }

        /// <summary>
        /// The layout is total length, payload, then checksum, with no addresses. Convert.ToByte
        /// throws OverflowException once the payload exceeds 253 bytes, because the total then
        /// passes 255.
        /// </summary>
        public static byte[] KWP2000FormatMessageLite(byte[] dataToSend)
        {
            int length = dataToSend.GetLength(0) + 2;
            byte[] buffer = new byte[length];
            buffer[0] = Convert.ToByte(length);
            for (int i = 0; i < dataToSend.Length; i++)
            {
                buffer[i + 1] = dataToSend[i];
            }
            buffer[length - 1] = CalcChecksumKWP2000(buffer);
            return buffer;
        }

        /// <summary>
        /// Payloads of up to 60 bytes carry their size in the format byte: buffer[0] is length +
        /// 0x7c, which equals 0x80 plus the payload size, so two payload bytes give 0x82. Longer
        /// payloads use a bare 0x80 and a separate length byte after the addresses, and
        /// Convert.ToByte throws OverflowException above 255 bytes.
        /// </summary>
        public static byte[] KWP2000FormatMessage(byte messageAddress, byte toolAddress, byte[] dataToSend)
        {
            int length;
            byte[] buffer;
            if (dataToSend.Length > 60)
            {
                int longLength = dataToSend.GetLength(0) + 5;
                byte[] longBuffer = new byte[longLength];
                longBuffer[0] = 0x80;
                longBuffer[1] = messageAddress;
                longBuffer[2] = toolAddress;
                longBuffer[3] = Convert.ToByte(dataToSend.Length);
                for (int j = 0; j <= dataToSend.GetUpperBound(0); j++)
                {
                    longBuffer[j + 4] = dataToSend[j];
                }
                longBuffer[longLength - 1] = CalcChecksumKWP2000(longBuffer);
                return longBuffer;
            }
            length = dataToSend.GetLength(0) + 4;
            buffer = new byte[length];
            buffer[0] = Convert.ToByte(length + 0x7c);
            buffer[1] = messageAddress;
            buffer[2] = toolAddress;
            for (int i = 0; i < dataToSend.Length; i++)
            {
                buffer[i + 3] = dataToSend[i];
            }
            buffer[length - 1] = CalcChecksumKWP2000(buffer);
            return buffer;
        }

        /// <summary>
        /// foreach converts each element to byte[], and the list keeps the input order. A null
        /// array throws NullReferenceException.
        /// </summary>
        public static List<byte[]> ConvertCommandContainerToList(CommandContainer[] dataToConvert)
        {
            List<byte[]> list = new List<byte[]>();
            foreach (byte[] buffer in dataToConvert)
            {
                list.Add(buffer);
            }
            return list;
        }

        /// <summary>
        /// The values are the Win32 ES_ flag bits and are OR-ed together, and EsContinuous needs
        /// the top bit, which is why the base type is uint.
        /// </summary>
        public enum ExecutionState : uint
        {
            EsContinuous = 0x80000000,
            EsDisplayRequired = 2,
            EsSystemRequired = 1
        }
    }
}
