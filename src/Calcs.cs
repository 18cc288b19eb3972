/*
 * Turns raw diagnostic response bytes into display strings. Header helpers strip protocol bytes,
 * fixed formatters scale one or two bytes into text with units, and parameterised formulas compute
 * variants of (raw - DataC) / DataA * DataD - DataB before RoundOff applies a rounding code.
 * CalculateActualValue and the per-maker calculators pick a formula from an ActualValues record's
 * Mode and FormulaType. Several branches rewrite av.RawValue in place, so a record should be
 * decoded once. The table path uses the first of three bytes to pick one of 256 rows built once at
 * type load, then passes the other two bytes to that row's delegate and formatter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Text;


namespace DiagnoseFramework
{
    /// <summary>
    /// All members are static. The only shared state is the formula table and the resource manager,
    /// both created once when the type is first used, so callers never need an instance.
    /// </summary>
    public class Calcs
    {
        /// <summary>
        /// Row table for the three-byte path, indexed by the first response byte (0 to 255).
        /// BuildFormulas fills it during static initialisation and nothing replaces it afterwards.
        /// Unset rows stay null and are rejected by checkA before any cast.
        /// </summary>
        private static readonly object[] _Formulas = BuildFormulas();

        /// <summary>
        /// Resource set read by LookupResourceText for the text rows of the table. GetString looks
        /// keys up for the current UI culture and returns null for a key that is not present.
        /// </summary>
        public static System.Resources.ResourceManager MResourceManager = new System.Resources.ResourceManager("DiagnoseFramework.OBDResources", System.Reflection.Assembly.GetExecutingAssembly());

        #region Misc Functions
        /// <summary>
        /// Bitwise complement, so every bit flips: 0x0F becomes 0xF0 and 0x00 becomes 0xFF.
        /// </summary>
        public static byte ReverseByte(byte recByte)
        {
            return (byte)~recByte;
        }

        /// <summary>
        /// Returns a new array with the bytes in reverse order and leaves the input untouched: {1,
        /// 2, 3} gives {3, 2, 1}. An empty array gives an empty array.
        /// </summary>
        public static byte[] SwitchEndian(byte[] recBytes)
        {
            byte[] theData = new byte[recBytes.Length];

            for (int i = 0; i < recBytes.Length; i++)
            {
                // GetUpperBound(0) is Length - 1, so index i takes the byte i places from the end.
                theData[i] = recBytes[recBytes.GetUpperBound(0) - i];
            }

            return theData;
        }

        /// <summary>
        /// Any non-zero byte reads as TRUE, not just 1.
        /// </summary>
        public static string BoolByteToString(byte recByte)
        {
            if (recByte == 0)
            {
                return "FALSE";
            }

            return "TRUE";
        }
        #endregion

        #region Formattings

        /// <summary>
        /// Each count is 40 RPM: 50 gives 2000 RPM and 255 gives 10200 RPM.
        /// </summary>
        public static string ByteToRPM(byte data)
        {
            return ((Convert.ToInt16(data) * 40)).ToString("###0") + " RPM";
        }

        public static string RPM72(byte data1, byte data2)
        {
            // On a little-endian host BitConverter takes data1 as the low byte. So 0x40, 0x1F is
            // 0x1F40 = 8000, which divides to 2000 RPM.
            Int16 rpm = BitConverter.ToInt16(new byte[] { data1, data2 }, 0);
            // This is integer division of a signed value, so the quarter-RPM remainder is dropped.
            // A second byte of 0x80 or more makes the value, and so the speed, negative.
            rpm /= 4;
            return rpm.ToString("###0") + " RPM";
        }

        /// <summary>
        /// Each count is 10 RPM, so 250 gives 2500 RPM.
        /// </summary>
        public static string ByteToRPM72(byte data)
        {
            return ((Convert.ToInt16(data) * 10)).ToString("###0") + " RPM";
        }

        public static string ByteToLoadSignal(byte data)
        {
            return ((float)Convert.ToInt16(data) / 2 / 10).ToString("0.0") + "%";
        }

        public static string BytesToTemp(byte[] data)
        {
            // Reads the first two bytes as a signed 16-bit value in host order, in tenths of a
            // degree offset by 40. Bytes 0x84, 0x03 give 900, which is 50 °C and 122 °F.
            double tempCelsius = (BitConverter.ToInt16(data, 0) * 0.1) - 40;
            double tempFahrenheit = (tempCelsius * 1.8) + 32;

            // Both scales are rounded to one decimal and printed with the invariant culture, so
            // the separator is always a dot.
            return Math.Round(tempCelsius, 1).ToString(CultureInfo.InvariantCulture) + " °C / " + Math.Round(tempFahrenheit, 1).ToString(CultureInfo.InvariantCulture) + " °F";
        }

        /// <summary>
        /// Splits the first byte into nibbles. The high nibble plus the second byte forms the whole
        /// part idx, and the low nibble times 6.667, rounded, forms the two-digit fraction. For
        /// {0x35, 2}: 3 + 2 gives idx 5, 5 * 6.667 = 33.335 rounds to 33, and (0.33 + 5) * 0.625
        /// gives "5:33:0000 (3.33 km/h)".
        /// </summary>
        public static string BytesToWheelSpeed(byte[] data)
        {
            int rollOver = 0;
            double tmpVal = 0;

            int remain = data[0];

            // The four tests subtract 128, 64, 32 and 16 in turn, rebuilding the high nibble as 8,
            // 4, 2 and 1 in rollOver. The next four tests copy the low nibble into tmpVal the same
            // way.
            if (remain >= 128)
            {
                rollOver += 8;
                remain -= 128;
            }
            if (remain >= 64)
            {
                rollOver += 4;
                remain -= 64;
            }
            if (remain >= 32)
            {
                rollOver += 2;
                remain -= 32;
            }
            if (remain >= 16)
            {
                rollOver++;
                remain -= 16;
            }

            // second part

            if (remain >= 8)
            {
                tmpVal += 8;
                remain -= 8;
            }
            if (remain >= 4)
            {
                tmpVal += 4;
                remain -= 4;
            }
            if (remain >= 2)
            {
                tmpVal += 2;
                remain -= 2;
            }
            if (remain >= 1)
            {
                tmpVal += 1;
                remain -= 1;
            }

            int idx = rollOver + data[1];

            double mph = tmpVal * 6.667;
            // Low nibbles 0 to 14 give at most 93 after rounding: 13 gives 86.671, rounded to 87.
            // Only 15 reaches the three-digit value 100.
            mph = (int)Math.Round(mph, 0);
            string mStr = mph.ToString(CultureInfo.InvariantCulture);

            // Pads the fraction to two characters: a low nibble of 1 gives 6.667, rounded to 7 and
            // shown as "07".
            if (mStr.Length == 1)
            {
                mStr = "0" + mStr;
            }
            else if (mStr.Length == 0)
            {
                mStr = "00";
            }
            else if (mStr.Length == 3)
            {
                // round up the rollover total idx
                idx += 1;
                mStr = "00";
            }

            double kph = (mph/100 + idx)*0.625;
            kph = Math.Round(kph, 2);
            
            // A reading is reported as Unknown instead of a value when idx is 0 or 1 and the
            // fraction is under 87, which means a low nibble below 13.
            if( ((idx < 2)) && mph<87)
                return "Unknown";

            string resStr = idx.ToString() + ":" + mStr + ":0000 (" + kph.ToString(CultureInfo.InvariantCulture) + " km/h)";
            return resStr;
        }

        public static string Temperature(byte data)
        {
            // Counts of 0.75 °C offset by 64: 144 gives 60 °C and 140 °F. Values under 64 give
            // negative temperatures.
            double temp = (data - 64) * 0.75;
            string result = temp.ToString("###0") + " °C/" ;
            double tempF = (temp * 9 / 5) + 32;
            return result + tempF.ToString("###0") + " °F";
        }

        public static string TemperatureEngine72(byte data)
        {
            // This scale yields Fahrenheit first and then converts to Celsius. For 100 it gives
            // 80.6 °F, which the format rounds to 81, and 27 °C.
            double temp = data * 1.35 - 54.4;

            return ((temp - 32) * 5 / 9).ToString("###0") + " °C/" + temp.ToString("###0") + " °F";
        }

        public static string TemperatureExhaust(byte data)
        {
            // 4 °C per count offset by 48: 100 gives 352 °C and 665.6 °F, which prints as 666.
            double temp = data * 4 - 48;
            string result = temp.ToString("###0") + " °C/";
            double tempF = (temp * 9 / 5) + 32;
            return result + tempF.ToString("###0") + " °F";
        }

        public static string TemperatureExhaust72(byte data)
        {
            // Fahrenheit first, 9 per count less 58: 100 gives 842 °F and 450 °C.
            double temp = data * 9 - 58;
            return ((temp - 32) * 5 / 9).ToString("###0") + " °C/" + temp.ToString("###0") + " °F";
        }

        public static string Voltage(byte data)
        {
            // 0.076 V per count: 180 gives 13.68, printed as 13.7 V with the current culture's
            // decimal separator.
            return (data * 0.076).ToString("###0.0") + " V";
        }

        public static string Pressure(byte data)
        {
            // 5 kPa per count, so a byte covers 0 to 1275 kPa.
            return (data * 5).ToString("###0") + " kPa";
        }

        public static string ABSvoltage(byte data)
        {
            // 0.07 V per count: 200 gives 14.0 V.
            return (data * 0.07).ToString("###0.0") + " V";
        }

        public static string SlSvoltage(byte data)
        {
            // 0.02 V per count: 250 gives 5.0 V.
            return (data * 0.02).ToString("###0.0") + " V";
        }

        public static string HandBrakeSet(byte data)
        {
            // Only the exact value 3 counts as set; 1, 2 or any other value reads Not Set.
            if (data == 3)
            {
                return "Set";
            }

            return "Not Set";
        }

        public static string VoltageHotFilm(byte data)
        {
            // 0.0195 V per count: 200 gives 3.9 V.
            return (data * 0.0195).ToString("###0.0") + " V";
        }

        public static string DegreesCrank(byte data)
        {
            // Counts of 0.75 degree below 104: 101 gives 2.25, and values above 104 give a
            // negative number. No format string is used, so the number takes the current culture's
            // default form.
            return ((104 - data) * 0.75) + " Degrees btdc";
        }

        public static string Speed(byte data)
        {
            // The byte is taken as mph and multiplied by 1.6 for km/h: 60 gives "96 km/h/60 mph".
            double mph = data;
            return (mph * 1.6).ToString("###0") + " km/h/" + mph.ToString("###0") + " mph";
        }

        public static string ThrottlePlateAngle(byte data)
        {
            double val = data;
            // Scales to a percentage of 256: 128 gives 50% and 255 gives 99.6, rounded to 100%.
            val /= 256;
            val *= 100;
            val = Math.Round(val, 0);
            return val.ToString() + "%";
        }

        public static string BytesToHoursMinutesSeconds(byte[] data)
        {
            // The bytes are combined with the last byte least significant and taken as a count of
            // seconds. 3725 splits into 1 hour, 125 seconds left, then 2 minutes and 5 seconds.
            int temp = ReturnIntLittleEndian(data);

            int hours = temp / 3600;
            int remain = temp - (hours * 3600);
            int minutes = remain / 60;
            remain = remain - (minutes * 60);
            int seconds = remain;

            return hours.ToString(CultureInfo.InvariantCulture) + ":" + PadIntZero(minutes, 2) + ":" + PadIntZero(seconds, 2);
        }
        #endregion


        /// <summary>
        /// Picks how many leading bytes to drop by protocol name. "ISO15765" strips three bytes and
        /// then two more, and "ISO14229 CAN" strips three. Any other string, null included, strips
        /// two.
        /// </summary>
        public static byte[] RemoveResponseHeader(byte[] data, string protocol)
        {
            if(protocol=="ISO15765")
            {
                return RemoveResponseHeader(RemoveResponseHeaderCAN(data));
            }

            if(protocol == "ISO14229 CAN")
            {
                return RemoveResponseHeaderCAN(data);
            }

            return RemoveResponseHeader(data);
        }

        public static byte[] RemoveResponseHeader(byte[] data)
        {
            byte[] newData;
            try
            {
                // With fewer than two bytes the array size is negative and the allocation throws,
                // so the catch returns a one-byte array holding zero. Exactly two bytes give an
                // empty array.
                newData = new byte[data.Length - 2];
                for (int i = 2; i < data.Length; i++)
                {
                    newData[i - 2] = data[i];
                }
                return newData;
            }
            catch
            {
                return new byte[1];
            }
        }

        /// <summary>
        /// Drops the first length bytes. When the array is too short, or length is negative, the
        /// allocation or copy throws and the original array itself is returned, not a copy.
        /// </summary>
        public static byte[] RemoveResponseByLength(byte[] data, int length)
        {
            byte[] newData;
            try
            {
                newData = new byte[data.Length - length];
                for (int i = length; i < data.Length; i++)
                {
                    newData[i - length] = data[i];
                }
                return newData;
            }
            catch
            {
                return data;
            }
        }

        public static byte[] RemoveResponseHeaderCAN(byte[] data)
        {
            byte[] newData;
            try
            {
                // Works like the two-byte version with three bytes: {1, 2, 3, 4, 5} gives {4, 5}.
                // Arrays shorter than three give the one-byte zero array.
                newData = new byte[data.Length - 3];
                for (int i = 3; i < data.Length; i++)
                {
                    newData[i - 3] = data[i];
                }
                return newData;
            }
            catch
            {
                return new byte[1];
            }
        }

        /// <summary>
        /// A string already as long as len, or longer, comes back unchanged; a shorter one gets
        /// zeros prepended in the loop.
        /// </summary>
        public static string PadIntZero(int data, int len)
        {
            string dataStr = Convert.ToString(data);
            if (dataStr.Length == len)
            {
                return dataStr;
            }
            else
            {
                for (int i = 0; i <= (len - dataStr.Length); i++)
                {
                    dataStr = "0" + dataStr;
                }
            }
            return dataStr;
        }
        /// <summary>
        /// Walks the bytes from last to first, adding 2 to the power idx for each set bit and
        /// moving idx up eight places per byte. The last byte therefore ends up least significant:
        /// {0x01, 0x02} gives 258. The sum is kept as a double and cast to int at the end.
        /// </summary>
        public static int ReturnIntLittleEndian(byte[] data)
        {
            double result = 0;

            int idx = 7;

            for (int j = data.Length - 1; j >= 0; j--)
            {
                double dataByte = data[j];
                // Tests bits from 7 down to 0 by comparing against the power of two and
                // subtracting it when present. idx steps down in step with i, so each bit lands at
                // its weighted position.
                for (int i = 7; i >= 0; i--)
                {
                    double pow = Math.Pow(2, idx);
                    double powInner = Math.Pow(2, i);
                    if (dataByte >= powInner)
                    {
                        result += pow;
                        dataByte = dataByte - Math.Pow(2, i);
                    }
                    idx--;
                }
                // Resets idx to the top bit of the next more significant byte: 15 after the last
                // byte, then 23, and so on.
                idx = (data.Length - j) * 8 + 7;
            }

            return (int)result;
        }

        /// <summary>
        /// Uses the same bit-by-bit summing as the method above but visits the bytes from first to
        /// last, so the first byte ends up least significant: {0x01, 0x02} gives 513.
        /// </summary>
        public static int ReturnIntBigEndian(byte[] data)
        {
            double result = 0;

            int idx = 7;

            for (int j = 0; j < data.Length; j++)
            {
                double dataByte = data[j];
                for (int i = 7; i >= 0; i--)
                {
                    double pow = Math.Pow(2, idx);
                    double powInner = Math.Pow(2, i);
                    if (dataByte >= powInner)
                    {
                        result += pow;
                        dataByte = dataByte - Math.Pow(2, i);
                    }
                    idx--;
                }
                idx = (j + 1) * 8 + 7;
            }

            return (int)result;
        }

        public static string ReturnText(byte[] data)
        {
            // Decodes the bytes as UTF-7 text and removes every NUL character, so zero padding in
            // a fixed-width field disappears.
            return System.Text.Encoding.UTF7.GetString(data).Replace("\0", string.Empty);
        }

        public static byte[] ReturnBytes(byte[] data)
        {
            // Arrays shorter than two bytes give a one-byte zero array. Longer ones are decoded as
            // UTF-7 text, stripped of NULs and handed to ConvertStringToByteArray.
            byte[] newData = new byte[1];
            if (data.Length < 2)
            {
                return newData;
            }

            return StringFunctions.ConvertStringToByteArray(System.Text.Encoding.UTF7.GetString(data).Replace("\0", string.Empty));
        }


        #region Formulae

        public static string PstRPM(byte[] data)
        {
            // Same scaling as RPM72 but taken from an array. Only the first two bytes are read,
            // and an array shorter than two makes BitConverter throw ArgumentException.
            Int16 rpm = BitConverter.ToInt16(data, 0);
            rpm /= 4;
            return rpm.ToString("###0") + " RPM";
        }

        public static string PstEngineLoad(byte[] data)
        {
            int val = BitConverter.ToInt16(data, 0);

            // Integer percentage of 255: 255 gives 100% and 128 gives 50%, because 12800 / 255 is
            // truncated.
            val = val * 100 / 255;
            return val.ToString("###0") + "%";
        }



        public static string FormulaMot311ByteUnsigned(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Copies only the first byte into a fresh array, so the two-byte branch of
            // FormulaRatFn1StOrderUnsigned is never taken and the caller's array is not touched.
            // An empty array throws IndexOutOfRangeException.
            byte[] tmpData = new byte[1];
            tmpData[0] = data[0];
            return FormulaRatFn1StOrderUnsigned(tmpData, DataA, DataB, DataC, DataD, units, roundingDigits);
        }

        public static string FormulaRatFn1StOrderUnsigned(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            ushort total;

            // A single byte is used as it is. Otherwise the first two bytes form an unsigned
            // 16-bit value in host order, and any further bytes are ignored.
            if (data.Length == 1)
            {
                total = data[0];
            }
            else
            {
                total = BitConverter.ToUInt16(data, 0);
            }

            // For one byte 200 with DataA 2, DataB 40, DataC 0 and DataD 1: (200 - 0) / 2 * 1 - 40
            // = 60. The division is in double, so DataA of zero gives an infinite or NaN result
            // rather than an exception.
            return RoundOff((double)(total - DataC) / DataA * DataD - DataB, roundingDigits);
        }

        public static string FormulaKubotaUnsigned(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Only DataD and DataB take part: the raw value times DataD, less DataB. Four bytes
            // are read as a UInt32 and two or three bytes as a UInt16, each passed through the
            // matching StringFunctions switch helper before scaling. A single byte is used as it
            // is.
            uint total = 0;

            if (data.Length == 4)
            {
                if (data.Length > 1)
                {
                    total = StringFunctions.SwitchEndianUInt32(BitConverter.ToUInt32(data, 0));
                }
                else
                {
                    total = data[0];
                }
            }
            else
            {
                // two or one byte
                if (data.Length > 1)
                {
                    total = StringFunctions.SwitchEndianUInt16(BitConverter.ToUInt16(data, 0));
                }
                else
                {
                    total = data[0];
                }
            }
            return RoundOff((double)total * DataD - DataB, roundingDigits);
        }

        public static string FormulaRatFn1StOrderUnsignedSwitchEndian(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Converts the whole array through StringFunctions.ConvertBytestoUint with its flag
            // set, then applies (total - DataC) / DataA * DataD - DataB.
            double total = StringFunctions.ConvertBytestoUint(data, true);

            return RoundOff((total - DataC) / DataA * DataD - DataB, roundingDigits);
        }


        public static string FormulaRatFn1StOrdersignedSwitchEndian(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Signed counterpart of the method above; it converts through ConvertBytestoInt
            // instead.
            double total = StringFunctions.ConvertBytestoInt(data, true);

            return RoundOff((total - DataC) / DataA * DataD - DataB, roundingDigits);
        }

        public static string FormulaCayenne(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Here DataA is not a divisor but a selector from 1 to 14, picking one two-byte
            // expression in which DataC and DataD act as parameters. Any other DataA leaves total
            // at 0, which is formatted as 0. Selector 2, for example, gives data[1] as a
            // percentage of data[0]: {50, 25} yields 50.
            double total = 0;
            if (DataA == 1)
            {
                total = data[0] * data[1] * DataD;
            }
            else if (DataA == 2)
            {
                total = ((double)data[1] / (double)data[0]) * 100;
            }
            else if (DataA == 3)
            {
                total = (data[0] * DataD) + (data[1] * DataC);
            }
            else if (DataA == 4)
            {
                total = ((data[1] - DataD) * data[0] / DataC);
            }
            else if (DataA == 5)
            {
                total = Math.Abs((data[1] - DataD) * data[0] / DataC);
            }
            else if (DataA == 6)
            {
                total = ((data[1] - DataD) / data[0]);
            }
            else if (DataA == 7)
            {
                total = (data[1] - DataD) * data[0] / DataD;
            }
            else if (DataA == 8)
            {
                total = (data[0] * (data[1] - DataC) / DataD) + 1;
            }
            else if (DataA == 9)
            {
                total = data[0] * data[1] / DataD;
            }
            else if (DataA == 10)
            {
                total = data[1] - data[0];
            }
            else if (DataA == 11)
            {
                total = (data[0] * data[1] / DataD) - (data[0] * DataC);
            }
            else if (DataA == 12)
            {
                // Returns both bytes as decimal numbers joined by a colon and skips RoundOff: {8,
                // 30} gives "8:30".
                return data[0].ToString(CultureInfo.InvariantCulture) + ":" + data[1].ToString(CultureInfo.InvariantCulture);
            }
            else if (DataA == 13)
            {
                // Weighs data[0] by DataD before adding data[1], then scales by DataC. With DataD
                // 256 and DataC 0.1, {1, 44} gives 30.
                total = ((data[0]* DataD) + data[1]) * DataC;
            }
            else if (DataA == 14)
            {
                // Adds a fixed offset to the two bytes read with data[0] as the high byte: {0x01,
                // 0x00} gives 110256.
                total = 110000 + ((data[0] * 256) + data[1]);
            }

            return RoundOff(total, roundingDigits);
        }

        public static string FormulaRatFn1StOrderUnsignedTiptronic(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Values of 100 or more are shifted down by 256, so a single byte of 250 becomes -6
            // while 99 stays 99. The result is then resVal / DataA * DataD - DataB, computed in
            // double.
            int resVal = data.Length > 1 ? BitConverter.ToUInt16(data, 0) : data[0];
            if (resVal >= 100)
            {
                resVal -= 256;
            }

            return RoundOff(resVal/DataA*DataD-DataB, roundingDigits);
        }

        public static string FormulaRatFn1StOrderUnsignedSpecial(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // This changes the caller's array: when the second byte has its top bit set, that bit
            // is cleared in data[1] itself and 1 is added to the result. data[1] then becomes the
            // high byte of a 16-bit value with a zero low byte, and data[0] is scaled separately
            // and added. With DataA 1, DataD 1 and DataB 0, {0x10, 0x81} gives 1 + 256 + 16 = 273.
            uint UResult;
            double ShiftVal = 0;

            byte[] tdata = new byte[2];

            if (data.Length > 1)
            {
                if (data[1] >= 128)
                {
                    ShiftVal = 1;
                    data[1] -= 128;
                }
                tdata[1] = data[1];
                UResult = BitConverter.ToUInt16(tdata, 0);
            }
            else
            {
                UResult = data[0];
            }

            ShiftVal += (double)UResult / DataA * DataD - DataB;
            ShiftVal += (double)data[0] / DataA * DataD - DataB;
            return RoundOff(ShiftVal, roundingDigits);
        }

        public static string FormulaSpecialIACV(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // With DataA 1 and bytes {128, 250}: (256 - 250) * 1 - 1 * 128 / 256 = 6 - 0.5 = 5.5.
            // DataB, DataC and DataD are not read.
            return RoundOff((256 - (double)data[1]) * DataA - (DataA * (double)data[0] / 256), roundingDigits);
        }

        public static string FormulaSpecialHo2S(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // data[0] is scaled by DataD and added to data[1] scaled by DataC. With DataD 0.005
            // and DataC 0.01, {100, 50} gives 0.5 + 0.5 = 1.
            double value = (double)data[0] * DataD;
            return RoundOff(value + (double)data[1] * DataC, roundingDigits);
        }

        
        /// <summary>
        /// Numeric twin of RoundOff using the same rounding codes. 101 floors; -1 to -99 truncate
        /// to that many decimals through Floor; -100 and below floor. Zero or positive codes return
        /// the value unchanged.
        /// </summary>
        public static double RoundOffInt(double total, int roundingDigits)
        {
            if (roundingDigits == 101)
            {
                return Math.Floor(total);
            }
            
            if (roundingDigits < 0)
            {
                if (Math.Abs(roundingDigits) < 100)
                {
                    return Floor(total, Math.Abs(roundingDigits));
                }

                return Math.Floor(total);
            }

            return total;
        }

        
        /// <summary>
        /// The rounding code reads as follows. 101 floors to a whole number, and 0 or above rounds
        /// to that many decimals and formats with the current culture. -1 to -99
        /// cut the value to that many decimals without rounding, and -100 and below floor. The
        /// floor and truncation branches print with the invariant culture.
        /// </summary>
        public static string RoundOff(double total, int roundingDigits)
        {
            if(roundingDigits == 101)
            {
                return Math.Floor(total).ToString(CultureInfo.InvariantCulture);
            }
            
            if(roundingDigits>=0)
            {
                string numFormat = "#####0." + new string('0', roundingDigits);
                return total.ToString(numFormat);
            }

            if (Math.Abs(roundingDigits) < 100)
            {
                // With code -2, 3.14159 prints as 3.14 and -3.149 prints as -3.14, because Floor
                // truncates toward zero.
                return Floor(total, Math.Abs(roundingDigits)).ToString(CultureInfo.InvariantCulture);
            }

            return Math.Floor(total).ToString(CultureInfo.InvariantCulture);
        }

        public static double Floor(double number, int roundingDigits)
        {
            // Cuts number to the given count of decimals by multiplying by 10 to that power,
            // casting to int and dividing back. The int cast drops the fraction toward zero, and
            // the sign of roundingDigits is ignored.
            int multiple = Math.Abs(roundingDigits);
            int tempVal = (int)Math.Pow(10, multiple);
            int tVal = (int)(number * tempVal);
            return ((double)tVal / (double)tempVal);
        }

        public static string FormulaRatFn1StOrderSigned(sbyte data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Single signed byte version: -20 with DataA 1, DataD 0.5 and DataB 0 gives -10.
            return RoundOff((((double)data / DataA) * DataD - DataB), roundingDigits);
        }

        public static string FormulaAddBytes(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // data[0] is the whole part, and data[1] is divided by a further 100 as hundredths.
            // With DataA 1, DataD 1 and DataB 0, {12, 34} gives 12 + 0.34 = 12.34. DataB is
            // subtracted from each part, so it counts twice.
            byte last = data[0];
            byte first = data[1];

            double lowVal = (double)last / DataA * DataD - DataB;
            double val = (double)first / DataA / 100 * DataD - DataB;

            return RoundOff(lowVal + val, roundingDigits);
        }

        public static string FormulaRatFn1StOrderSigned(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Reads the first two bytes as a signed 16-bit value in host order. The dispatcher
            // sends single bytes to the sbyte overload because this one needs at least two.
            return RoundOff((Convert.ToDouble(BitConverter.ToInt16(data, 0)) / DataA * DataD - DataB), roundingDigits);
        }

        public static string FormulaBitMask(byte[] data, double DataA, string units)
        {
            // units carries both labels as "clear|set". The part before the pipe is returned when
            // bit DataA of the first byte, as tested by StringFunctions.IsBitFlagged, is clear;
            // the part after it when the bit is set. A units string without a pipe throws
            // IndexOutOfRangeException when the bit is set.
            char[] pipe = { '|' };
            string[] maskVal = units.Split(pipe);

            if (StringFunctions.IsBitFlagged(data[0], (int)DataA))
            {
                return maskVal[1];
            }
            return maskVal[0];
        }

        public static string FormulaBitMask2Byte(byte[] data, double DataA, double DataB, string units)
        {
            // Same as FormulaBitMask, but DataB gives a 1-based byte position that is lowered by
            // one before indexing: DataB 2 tests data[1].
            DataB -= 1;

            char[] pipe = { '|' };
            string[] maskVal = units.Split(pipe);

            if (StringFunctions.IsBitFlagged(data[(int)DataB], (int)DataA))
            {
                return maskVal[1];
            }
            return maskVal[0];
        }

        public static string FormulaRatFn1StOrderUnsigned997TT(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Needs at least two bytes, since data[1] is read first. A second byte of 100 or more
            // is lowered by 100 in the caller's array, and DataA, DataB and DataD are replaced
            // with fixed constants. The usual total / DataA * DataD - DataB then follows.
            if (data[1] >= 100)
            {
                data[1] -= 100;

                DataA = 1765.551;
                DataB = -14.5;
                DataD = 1;
            }

            int total = data.Length > 1 ? BitConverter.ToUInt16(data, 0) : data[0];

            return RoundOff((total / DataA * DataD - DataB), roundingDigits);
        }

        public static string FormulaRatFn1StOrderSigned997TT(byte[] data, double DataA, double DataB, double DataC, double DataD, string units, int roundingDigits)
        {
            // Signed form of the method above: the same rewrite of data[1] and of the constants,
            // after which the first two bytes are read as a signed 16-bit value.
            if (data[1] >= 100)
            {
                data[1] -= 100;

                DataA = 1765.551;
                DataB = -14.5;
                DataD = 1;
            }

            int total = data.Length > 1 ? BitConverter.ToInt16(data, 0) : data[0];

            return RoundOff((total / DataA * DataD - DataB), roundingDigits);
        }
        #endregion

        ////////////////////////
        // Ferrari 
        ////////////////////////
        public static string CalculateActualValueFerrariMe73(ActualValues av)
        {
            // Builds two readings of the raw bytes. raw2 takes the first byte as the high byte
            // through the swapped copy md; raw3_b reads av.RawValue in host order, a single byte
            // as it is. A single byte is placed high in md, so raw2 becomes that byte times 256.
            // Lengths other than one or two return an empty string.
            double res = 0.0;
            byte RawValue1, RawValue2 = 0;
            byte[] md = new byte[2];

            if (av.RawValue.Length == 2)
            {
                md[0] = av.RawValue[1];
                RawValue1 = av.RawValue[0];

                md[1] = av.RawValue[0];
                RawValue2 = av.RawValue[1];
            }
            else if (av.RawValue.Length == 1)
            {
                md[1] = av.RawValue[0];
                RawValue1 = av.RawValue[0];
            }
            else
            {
                return string.Empty;
            }

            // For raw bytes {0x01, 0x2C}, md is {0x2C, 0x01}, so raw2 is 300. On a little-endian
            // host raw3_b is 0x2C01 = 11265.
            int raw2 = (BitConverter.ToInt16(md, 0));
            int raw3_b = (BitConverter.ToInt16(new byte[] { av.RawValue[0], RawValue2 }, 0));

            switch (av.FormulaType)
            {

                case 1:  //MAF_g_s
                    res = raw3_b * (0.25);
                    break;
                case 2:  //Air_temp
                case 3:  //Coolant_temp
                    // Two bytes {0x00, 0xA0} give raw2 = 160, and 160 * 0.75 - 48 = 72.
                    res = raw2 * (0.75) - 48.0;
                    break;
                case 4:  //Lambda
                case 37: //Fuel Injection Map 1
                    res = raw3_b * (0.1);
                    break;
                case 5:  //Knock_correct
                    // Only the second byte counts here, taken as signed: 200 becomes -56, and -56
                    // * 191.25 / 255 gives -42.
                    int tempval = RawValue2;
                    if (tempval > 127) tempval -= 256;
                    res = tempval * (191.25) / 255;
                    break;
                case 6:  //ign_dwell_time
                    res = raw3_b * (0.016);
                    break;
                case 7:  //ign_adv_(Cyl)
                    res = raw3_b * (0.75) / 32;
                    break;
                case 8:  //Throttle_position
                    if (raw3_b > 32767) raw3_b -= 65536;
                    res = raw3_b * (1600.0) / 65536;
                    break;
                case 9:  //Coolant_Volt
                    res = (5 * raw2) - 50;
                    break;
                case 10:  //LambdavoltageHO2S1
                    res = (raw2) * (0.0704);
                    break;
                case 11:  //MAP
                    res = (raw3_b * 512.0) / 65536.0;
                    break;
                case 12:  //TPS1Volt
                    // raw3_b of 512 gives 5 * 512 / 1024 = 2.5.
                    res = (5 * raw3_b) / 1024.0;
                    break;
                case 13:  //TPS1Deviation
                    res = (5.0 * raw3_b - 1024) / 1024;
                    break;
                case 16:  //TPS2Volage  
                case 17:  //TPS2Deviation
                    res = (raw3_b) * (5.0) / 1024.0; //10 bit
                    break;
                case 14:  //Baro_pressure
                    res = RawValue2 * (10); //8 bit
                    break;
                case 15:  //MAP_voltage
                    res = raw2 * (100.0) / 256;
                    break;
                case 18:  //AccellPedal_%
                case 21:  //Throttle_%  
                case 27:  //THrottleAngle
                case 29:  //IdleAVKStat
                case 30:  //VarValveSynchrStat
                case 31:  //ET - EngineTract.CtlrStat
                    // Percent of the full 16-bit scale: 32767 gives about 50.
                    res = raw3_b * (100.0) / 65535;
                    break;
                case 19:  //ET - ActualGear
                case 63:  //Range Inlet Pressure
                case 64:  //Range Outlet Pressure
                case 65:  //Range Diff Pressure
                    // Twice raw3_b over 65536, so 16384 gives 0.5.
                    res = ((double)raw3_b + (double)raw3_b) / 65536;
                    break;
                case 20:  //ET - SelectedGear
                case 38:  //Lambda1Correction
                case 69:  //Inlet Target Pressure
                    res = raw2;
                    break;
                case 22:  //InjPulseCylA
                case 23:  //InjPulseCylB 
                    res = 10 * (raw3_b);
                    break;

                case 24:
                case 25:  //Intake Cam A1/B1 Angle
                    res = (double)(raw3_b) * 16.0 / 65536.0;
                    break;
                case 26:  // OilTemp 
                    res = (raw3_b) / 64;
                    break;
                case 28:  //Lambda 1 Voltage 
                    res = (200 * raw3_b) / 65536;
                    break;
                case 32:  //Air_Pump_demand
                    res = raw3_b * 0.25;
                    break;
                case 33:  //WGDC 
                case 34:  //WGDC_linear
                case 70:  //BoostBypass DC
                    if (raw3_b > 32767) raw3_b -= 65536;
                    // Signed percent of 32768: 16384 gives 50 and -16384 gives -50.
                    res = (double)(raw3_b) * (100.0) / 32768;
                    break;
                case 35:  //Camshaft VCT intake.angle
                    res = (raw3_b << 6) / 65536;
                    break;
                case 36:  //Camshaft VCT exhaust.angle
                    if (raw3_b > 32767) raw3_b -= 65536;
                    res = (raw3_b << 7) / 65536;
                    break;

                case 39:  //AIPRUN  
                case 53:  //ETHASTA
                case 59:  // Brakepedalstat
                    // The status cases test one bit and return a label at once, so RoundOff is
                    // never applied to them. This group reads bit 0 of the first raw byte.
                    res = RawValue1 & 0x01;
                    if (res > 0)
                    {
                        return "Active";
                    }
                    else
                    {
                        return "Inactive";
                    }
                case 40:  //AGSTA
                case 54:  //ETLSA
                case 60:  //Leverposition
                    // CheckBitInt picks the bit. The label pairs differ between case groups even
                    // where the bit test is the same.
                    res = StringFunctions.CheckBitInt(RawValue1, 1);
                    if (res > 0)
                    {
                        return "Active";
                    }
                    else
                    {
                        return "Inactive";
                    }
                case 41:  //ALLRELSTA
                case 55:  //ETTDKLSA
                    res = StringFunctions.CheckBitInt(RawValue1, 2);
                    if (res > 0)
                    {
                        return "Set";
                    }
                    else
                    {
                        return "Not Set";
                    }
                case 42:  //Clutchpedalstat
                case 56:  //ETTDKSA
                case 61:  // Electr. brakeswitch
                    res = StringFunctions.CheckBitInt(RawValue1, 3);
                    if (res > 0)
                    {
                        return "Set";
                    }
                    else
                    {
                        return "Not set";
                    }
                case 43:  //Tankventilstatus
                case 57:  //ETWGTLSA
                case 62:  // Brakeswitch
                    res = StringFunctions.CheckBitInt(RawValue1, 4);
                    if (res > 0)
                    {
                        return "Active";
                    }
                    else
                    {
                        return "Not Active";
                    }
                case 44:  //Catalyst Heating Active
                    res = StringFunctions.CheckBitInt(RawValue1, 6);
                    if (res > 0)
                    {
                        return "TRUE";
                    }
                    else
                    {
                        return "FALSE";
                    }
                case 45:  //EDL_AUSGANG
                    res = StringFunctions.CheckBitInt(RawValue1, 7);
                    if (res > 0)
                    {
                        return "TRUE";
                    }
                    else
                    {
                        return "FALSE";
                    }

                case 46:  //GP1ERKNT  
                    // From here on the flags come from the second raw byte, RawValue2, which stays
                    // 0 when only one byte was sent.
                    res = RawValue2 & 0x01;
                    if (res > 0)
                    {
                        return "TRUE";
                    }
                    else
                    {
                        return "FALSE";
                    }
                case 47:  //MSETSIG
                    res = StringFunctions.CheckBitInt(RawValue2, 1);
                    if (res > 0)
                    {
                        return "TRUE";
                    }
                    else
                    {
                        return "FALSE";
                    }
                case 48:  //GP1KALT
                    res = StringFunctions.CheckBitInt(RawValue2, 2);
                    if (res > 0)
                    {
                        return "Hot";
                    }
                    else
                    {
                        return "Cold";
                    }
                case 49:  //Starterrelaystat
                    // These cases read inverted: a set bit gives Inactive and a clear bit gives
                    // Active.
                    res = StringFunctions.CheckBitInt(RawValue2, 4);
                    if (res > 0)
                    {
                        return "Inactive";
                    }
                    else
                    {
                        return "Active";
                    }
                case 50:  //Fan 2 relay
                case 58:  //GP1PUMP
                    res = StringFunctions.CheckBitInt(RawValue2, 5);
                    if (res > 0)
                    {
                        return "Inactive";
                    }
                    else
                    {
                        return "Active";
                    }
                case 51:  //DUPSUPPLY
                case 74:  //Fan 2 Output
                    if (res > 0)
                    {
                        return "Inactive";
                    }
                    else
                    {
                        return "Active";
                    }
                case 52:  //LeunchTransmDecoupling
                case 75:  //Fan 3 Output
                    if (res > 0)
                    {
                        return "Decoupled";
                    }
                    else
                    {
                        return "Operating";
                    }

                case 66:  //Rail_temp   
                case 67:  //Loc_injtemp
                case 68:  //Rail_press
                    if (raw3_b > 32767) raw3_b -= 65536;
                    // Signed scale of 3072 over 65536: 8192 gives 384.
                    res = raw3_b * (3072.0) / 65536;
                    break;
                case 71:  //SignBTM_BPI
                    res = raw3_b * (4.0) / 65536;
                    break;
                case 72:  //SignBTM_BPO
                    if (raw3_b > 32767) raw3_b -= 65536;
                    res = 2 * raw3_b / 65536;
                    break;
                case 73: // Reverse and brake lights
                    // The bit test result is not turned into a label here; it falls through to
                    // RoundOff as a number.
                    res = StringFunctions.CheckBitInt(RawValue1, 5);
                    break;

                // Unknown formula types leave res at 0, which RoundOff formats like any other
                // value.
                default:
                    break;

            }
            // Every numeric case ends here, rounded by the record's RoundingDigits code.
            return RoundOff(res, av.RoundingDigits);
        }

        ////////////////////////
        // BMW Calculations
        ////////////////////////
        public static string CalculateActualValueBMW(ActualValues av)
        {
            // Scales av.RawValue by FormulaType, mostly as raw * DataA + DataB, with byte order
            // and signedness chosen per case. Cases with a fixed length return an empty string for
            // any other length. Text and status cases return directly without rounding.
            double res = 0.0;
            switch (av.FormulaType)
            {
                case 1:  //BF1
                case 2:  //BF2

                    // Only the first byte is read: 100 with DataA 0.5 and DataB -10 gives 40.
                    res = (av.RawValue[0] * av.DataA) + av.DataB;
                    break;
                case 5:  //BF5 // Cell Power
                    if (av.RawValue.Length != 2)
                    {
                        return string.Empty;
                    }

                    // The byte pair is reversed before BitConverter, so on a little-endian host
                    // the first raw byte is the high byte: {0x01, 0x2C} gives 300.
                    UInt16 temp16 = BitConverter.ToUInt16(new byte[] { av.RawValue[1], av.RawValue[0] }, 0);
                    // A positive DataC divides the product; zero or a negative DataC skips the
                    // division. With DataA 0.1 and DataC 0, 300 gives 30 plus DataB.
                    if (av.DataC > 0)
                    {
                        res = (temp16 * av.DataA / av.DataC) + av.DataB;
                    }
                    else
                    {
                        res = (temp16 * av.DataA) + av.DataB;
                    }
                    break;
                case 6:  //BF6
                    if (av.RawValue.Length != 2)
                    {
                        return string.Empty;
                    }

                    // Same byte order as case 5, but the product is always divided by DataC.
                    res = (((UInt16)BitConverter.ToUInt16(new byte[] { av.RawValue[1], av.RawValue[0] }, 0) * av.DataA) / av.DataC) + av.DataB;
                    break;

                case 7:  //BF7
                    if (av.RawValue.Length != 2)
                    {
                        return string.Empty;
                    }

                    // Big-endian 16-bit value. When the top bit is set, the two's-complement
                    // magnitude is taken from the low 15 bits and negated, so 0xFFFE gives -2.
                    // DataA, DataB and rounding are not applied.
                    int temp = (av.RawValue[0] * 256) + av.RawValue[1];
                    if ((temp & 0x8000) > 0)
                    {
                        temp = ((-1)) * ((~temp + 1) & 0x7FFF);
                        return Convert.ToString(temp);
                    }

                    return Convert.ToString(temp);

                case 8: // Signed 32 bit int
                case 9: // Signed 32 bit int
                case 15: // Signed 32 bit int
                    if (av.RawValue.Length != 4)
                    {
                        return string.Empty;
                    }

                    // Four bytes read as a signed 32-bit value in host order, with no swap.
                    res = (BitConverter.ToInt32(av.RawValue, 0) * av.DataA) + av.DataB;
                    break;

                case 20:  //BF20 Signed Int IEEE
                    if (av.RawValue.Length != 4)
                    {
                        return string.Empty;
                    }

                    // Same as case 8, except the value first passes through
                    // StringFunctions.SwitchEndianInt.
                    res = (StringFunctions.SwitchEndianInt(BitConverter.ToInt32(av.RawValue, 0)) * av.DataA) + av.DataB;
                    break;

                case 200:  //BF200 Signed Byte
                    // The cast reinterprets the first byte as signed, so 0xF0 gives -16 before
                    // scaling.
                    res = ((sbyte)av.RawValue[0] * av.DataA) + av.DataB;
                    break;

                case 300:  //BF300 UInt32
                    if (av.RawValue.Length != 4)
                    {
                        return string.Empty;
                    }
                    // The bytes are reversed into the buffer, so RawValue[0] becomes the most
                    // significant: {0, 0, 1, 0} gives 256.
                    res = (BitConverter.ToUInt32(new byte[] { av.RawValue[3], av.RawValue[2], av.RawValue[1], av.RawValue[0] }, 0) * av.DataA) + av.DataB;
                    break;

                case 307: // Catalyst temp rear
                    if (av.RawValue.Length != 2)
                    {
                        return string.Empty;
                    }

                    // Unlike case 5 the pair keeps its order, so on a little-endian host the first
                    // byte is the low byte.
                    res = (BitConverter.ToInt16(new byte[] { av.RawValue[0], av.RawValue[1] }, 0) * av.DataA) + av.DataB;
                    break;

                case 500:
                    return StringFunctions.ConvertBytesToAsciiString(av.RawValue, 0, av.RawValue.Length);

                case 501:
                    return StringFunctions.ConvertBytesToHexString(av.RawValue);

                case 1000: // Normal Off 00 
                    // The status cases test only the first byte against av.Mask. IsMaskSet is true
                    // when every mask bit is set, so 0x07 with mask 0x05 counts as set, and a zero
                    // mask always does. Cases 1000 and 1002 read the opposite way to 1001 and
                    // 1003.
                    if (IsMaskSet(av.RawValue[0], av.Mask))
                    {
                        return "False";
                    }
                    return "True";

                case 1001: // Normal On  00
                    if (IsMaskSet(av.RawValue[0], av.Mask))
                    {
                        return "True";
                    }
                    return "False";

                case 1002: // Set    00 
                    if (IsMaskSet(av.RawValue[0], av.Mask))
                    {
                        return "Not Set";
                    }
                    return "Set";

                case 1003: // Not Set 00 
                    if (IsMaskSet(av.RawValue[0], av.Mask))
                    {
                        return "Set";
                    }
                    return "Not Set";

                case 1004: // Not Active 07 
                    if (IsMaskSet(av.RawValue[0], av.Mask))
                    {
                        return "Active";
                    }
                    return "Not active";

                default:
                    break;
            }

            return RoundOff(res, av.RoundingDigits);

        }

        public static string CalculateActualValueUDS(ActualValues av)
        {
            string result = "";

            return result;
        }

        public static string CalculateActualValue(ActualValues av)
        {
            // Main entry for a decoded value. Mode 4 records go to the alternate dispatcher first;
            // otherwise FormulaType selects the formula, which receives DataA to DataD, Units and
            // RoundingDigits from the record. Unknown types, and fixed-length cases given the
            // wrong length, return an empty string.
            if (av.Mode == 4)
            {
                return CalculateActualValueCayenne(av);
            }

            string result = "";

            switch (av.FormulaType)
            {
                case 0:
                    result = FormulaRatFn1StOrderUnsigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 1:
                    // Multi-byte values use the 16-bit signed overload. A single byte is
                    // reinterpreted as sbyte, so 0xF0 becomes -16.
                    if (av.RawValue.Length > 1)
                    {
                        result = FormulaRatFn1StOrderSigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    }
                    else
                    {
                        result = FormulaRatFn1StOrderSigned((sbyte)av.RawValue[0], av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    }
                    break;

                case 2:
                    result = FormulaBitMask(av.RawValue, av.DataA, av.Units);
                    break;

                case 3:
                    result = FormulaAddBytes(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 4:
                    result = FormulaRatFn1StOrderUnsignedSpecial(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 5:
                    result = FormulaRatFn1StOrderUnsignedTiptronic(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 6:
                    result = FormulaCayenne(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 7:
                    // Swaps the first two bytes inside av.RawValue itself before the unsigned
                    // formula, so the second byte becomes the low byte. The record keeps the
                    // swapped order afterwards, and decoding the same record again swaps it back.
                    byte temp = av.RawValue[0];
                    av.RawValue[0] = av.RawValue[1];
                    av.RawValue[1] = temp;
                    result = FormulaRatFn1StOrderUnsigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 8:
                case 9:
                    result = FormulaBitMask2Byte(av.RawValue, av.DataA, av.DataB, av.Units);
                    break;

                case 10:
                    result = FormulaMot311ByteUnsigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 11:
                    result = FormulaRatFn1StOrderUnsigned997TT(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;


                case 12:
                    result = FormulaRatFn1StOrderSigned997TT(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 13:
                    // Same in-place swap as case 7, and the same effect on the record.
                    temp = av.RawValue[0];
                    av.RawValue[0] = av.RawValue[1];
                    av.RawValue[1] = temp;
                    result = FormulaSpecialIACV(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 14:
                    temp = av.RawValue[0];
                    av.RawValue[0] = av.RawValue[1];
                    av.RawValue[1] = temp;
                    result = FormulaSpecialHo2S(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 15:
                    // The unsigned 16-bit value is multiplied by DataA and cut to int before DataB
                    // is added: 1000 with DataA 0.5 and DataB 2 gives 502. No rounding code is
                    // applied.
                    result = (((int)(BitConverter.ToUInt16(av.RawValue, 0) * av.DataA)) + av.DataB).ToString();
                    break;

                case 16:
                    // First byte times DataA plus DataB, printed with the current culture and no
                    // rounding code.
                    result = ((av.RawValue[0] * av.DataA) + av.DataB).ToString();
                    break;

                case 100:
                    if (av.RawValue.Length > 1)
                    {
                        ushort tmpVal;
                        // Only the first byte is used, and only when more than one byte is
                        // present: 5 gives 500 - 0.05 = 499.95. A single-byte value leaves the
                        // result empty.
                        tmpVal = Convert.ToUInt16(av.RawValue[0]);
                        result = ((System.Convert.ToDouble(tmpVal) * 100) - (System.Convert.ToDouble(tmpVal) / 100)).ToString(CultureInfo.InvariantCulture);
                    }
                    break;

                case 101:
                    if (av.RawValue.Length != 4)
                    {
                        result = string.Empty;
                        break;
                    }
                    // The four bytes go through StringFunctions.SwitchEndian before the UInt32
                    // read.
                    result = Convert.ToString(BitConverter.ToUInt32(StringFunctions.SwitchEndian(av.RawValue), 0));
                    break;

                case 102:
                    if (av.RawValue.Length != 3)
                    {
                        result = string.Empty;
                        break;
                    }

                    byte[] tdata = new byte[4];
                    // The three bytes are copied behind a zero at index 0, so the four-byte read
                    // has a zero in that slot before the order is switched.
                    av.RawValue.CopyTo(tdata, 1);
                    result = Convert.ToString(BitConverter.ToUInt32(StringFunctions.SwitchEndian(tdata), 0));
                    break;

                case 103:
                    if (av.RawValue.Length != 3)
                    {
                        result = string.Empty;
                        break;
                    }

                    byte[] data2 = new byte[4];
                    av.RawValue.CopyTo(data2, 1);
                    // Same layout as case 102, divided by 10 and passed through RoundOff;
                    // Convert.ToString leaves the resulting string as it is.
                    result = Convert.ToString(RoundOff(System.Convert.ToDouble(BitConverter.ToUInt32(StringFunctions.SwitchEndian(data2), 0)) / 10, av.RoundingDigits));
                    break; 

                case 300:
                    // Each of the first three bytes in decimal, padded to two digits and joined by
                    // colons: {9, 5, 30} gives "09:05:30". Needs at least three bytes.
                    result = (Convert.ToString(av.RawValue[0]).PadLeft(2, '0') + ":" + Convert.ToString(av.RawValue[1]).PadLeft(2, '0') + ":" + Convert.ToString(av.RawValue[2]).PadLeft(2, '0'));
                    break;

                case 301:
                    // Hex of the first three bytes in reverse order, separated by spaces.
                    result = StringFunctions.ConvertByteToHexString(av.RawValue[2]) + " " + StringFunctions.ConvertByteToHexString(av.RawValue[1]) + " " + StringFunctions.ConvertByteToHexString(av.RawValue[0]);
                    break;

                case 302:
                    if (av.RawValue.Length != 3)
                    {
                        break;
                    }

                    byte[] data = new byte[4];
                    // The three switched bytes fill the low three slots and index 3 stays zero;
                    // the four bytes are then read as a UInt32 in host order. Other lengths leave
                    // the result empty.
                    StringFunctions.SwitchEndian(av.RawValue).CopyTo(data, 0);
                    result = (BitConverter.ToUInt32(data, 0)).ToString(CultureInfo.InvariantCulture);
                    break;

                case 400:
                    result = FormulaRatFn1StOrderUnsignedSwitchEndian(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 401:
                    result = FormulaRatFn1StOrdersignedSwitchEndian(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 500:
                    result = FormulaKubotaUnsigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Units, av.RoundingDigits);
                    break;

                case 505:
                    // Bit 0 of the first byte picks the record's BitSet or BitOff text.
                    result = CalcBitFlag(av);
                    break;

                case 999:
                    // Table path: av.Units is overwritten through the out parameter with the row's
                    // unit. It is left empty when the row has none or the data is short.
                    result = ComputeVAGAV(av, out av.Units);
                    break;

                default:
                    break;
            }

            return result;
        }

        public static string CalcBitFlag(ActualValues av)
        {
            // Tests only bit 0 of the first byte: 0x03 returns BitSet and 0x02 returns BitOff. An
            // empty RawValue throws.
            if ((av.RawValue[0] & 0x01) == 0x01)
            {
                return av.BitSet;
            }

            return av.BitOff;
        }


        /// <summary>
        /// Reads two unsigned 16-bit values in host order: the count at rangePos, and tenths of an
        /// hour at hoursPos, so 1234 prints as 123.4 Hours. The length test only checks that the
        /// array reaches hoursPos; a read past the end throws, and the catch turns that into an
        /// empty string.
        /// </summary>
        public static string CalcPorscheOverRev(byte[] ignData, int rangePos, int hoursPos)
        {
            string res = string.Empty;
            try
            {
                if (ignData.Length < hoursPos)
                {
                    res = string.Empty;
                }
                else
                {
                    ushort tmp = BitConverter.ToUInt16(ignData, rangePos);
                    res = tmp.ToString(CultureInfo.InvariantCulture) + " Of Allowed Range - " + Convert.ToString(BitConverter.ToUInt16(ignData, hoursPos)/10.0) + " Hours";
                }
            }
            catch
            {
                res = string.Empty;
            }
            return res;
        }

        /// <summary>
        /// Prints the first byte in decimal; an empty array gives an empty string.
        /// </summary>
        public static string CalcPorscheCountry(byte[] data)
        {
            if (data.Length < 1) 
            {
                return string.Empty;
            }

            string val = Convert.ToUInt32(data[0]).ToString(CultureInfo.InvariantCulture);

            return "Country ID - " + val;
        }
        /// <summary>
        /// Puts a zero in front of the three bytes, reverses the four with SwitchEndian and reads a
        /// host-order Int32. On a little-endian host the first byte is therefore the most
        /// significant: {0x01, 0x02, 0x03} gives 66051.
        /// </summary>
        public static string CalcPorscheOrderNum(byte[] rawOrderNumber)
        {
            if (rawOrderNumber.Length < 3)
            {
                return string.Empty;
            }
            return BitConverter.ToInt32(SwitchEndian(new byte[] { 0x00, rawOrderNumber[0], rawOrderNumber[1], rawOrderNumber[2] }), 0).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Needs six bytes. The first two form the count through SwitchEndianUInt16. Bytes 2 to 5
        /// are switched with SwitchEndianInt and divided by 36000 to give hours.
        /// </summary>
        public static string CalcSDIOverRev(byte[] data)
        {
            if (data.Length < 6)
            {
                return string.Empty;
            }

            int tmp = StringFunctions.SwitchEndianUInt16(BitConverter.ToUInt16(data, 0));
            double Total = StringFunctions.SwitchEndianInt(BitConverter.ToInt32(data, 2)) / 36000.0;

            return tmp.ToString(CultureInfo.InvariantCulture) + " Of Allowed Range - " + RoundOff(Total,2) + " Hours";
        }

        /// <summary>
        /// Bytes 0 to 3 go through SwitchEndianInt, are divided by 36000 to give hours, and are
        /// passed to RoundOff with code 2.
        /// </summary>
        public static string CalcSDIOperatingHours(byte[] data)
        {
            if (data.Length < 4)
            {
                return string.Empty;
            }

            return RoundOff(StringFunctions.SwitchEndianInt(BitConverter.ToInt32(data, 0)) / 36000.0,2);
        }

        public static string CalcSDIOdometer(byte[] data)
        {
            if (data.Length < 4)
            {
                return string.Empty;
            }

            // The raw count is divided by 10 and cut to whole kilometres, then multiplied by
            // 0.621371192 and cut again for miles: 12345 km gives 7670 miles.
            uint km = (uint)(StringFunctions.SwitchEndianInt(BitConverter.ToInt32(data, 0)) / 10.0);
            uint miles = (uint)(km * 0.621371192);

            return km.ToString(CultureInfo.InvariantCulture) + " Km / " + miles.ToString() + " Miles";
        }

        public static string CalcOdometer3Byte(byte[] data)
        {
            if (data.Length!=3)
            {
                return string.Empty;
            }

            UInt16 BHigh = Convert.ToUInt16(data[0]);
            // data[0] supplies bits 16 and up, and bytes 1 and 2 form the low 16 bits, with byte 1
            // low on a little-endian host. Integer division by 10 follows: {0x01, 0x00, 0x10}
            // gives 65536 + 4096 = 69632, then 6963.
            UInt16 BLow = BitConverter.ToUInt16(data, 1);

            UInt32 Result = (UInt32)(((BHigh * 65536) + BLow)/10);

            return Result.ToString(CultureInfo.InvariantCulture);
        }

        #region Cayenne

        /// <summary>
        /// True when every bit of mask is also set in value; other bits of value do not matter, and
        /// a mask of zero is always true.
        /// </summary>
        static private bool IsMaskSet(byte value, byte mask)
        {
            if ((value & mask) == mask)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Dispatcher for Mode 4 records. Types 0 and 1 take the width from av.Length rather than
        /// from the array length, and 999 goes to the table path. Any other type returns an empty
        /// string.
        /// </summary>
        public static string CalculateActualValueCayenne(ActualValues av)
        {
            string result = string.Empty;

            switch (av.FormulaType)
            {
                case 0:
                    result = RatFn1stOrderUnsigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Length, av.RoundingDigits);
                    break;

                case 1:
                    result = RatFn1stOrderSigned(av.RawValue, av.DataA, av.DataB, av.DataC, av.DataD, av.Length, av.RoundingDigits);
                    break;

                case 999:
                    result = ComputeVAGAV(av, out av.Units);
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Widths other than 1, 2 or 4 give 0. Two- and four-byte reads are in host order.
        /// </summary>
        private static double RawValToDouble(byte[] data, int Length)
        {
            uint flRes = 0;
            if (Length == 1)
            {
                flRes = data[0];
            }
            else if (Length == 2)
            {
                flRes = BitConverter.ToUInt16(data, 0);
            }
            else if (Length == 4)
            {
                flRes = BitConverter.ToUInt32(data, 0);
            }
            return flRes;
        }

        /// <summary>
        /// A single byte is taken as unsigned, so 0xF0 gives 240, not -16. Two and four bytes are
        /// read as signed in host order.
        /// </summary>
        private static double RawValToSignedDouble(byte[] data, int Length)
        {
            int flRes = 0;
            if (Length == 1)
            {
                flRes = data[0];
            }
            else if (Length == 2)
            {
                flRes = BitConverter.ToInt16(data, 0);
            }
            else if (Length == 4)
            {
                flRes = BitConverter.ToInt32(data, 0);
            }
            return flRes;
        }

        private static string RatFn1stOrderUnsigned(byte[] data, double DataA, double DataB, double DataC, double DataD, int Length, int roundingDigits)
        {
            // (raw - DataC) * DataD / DataA - DataB: raw 200 with DataC 0, DataD 1, DataA 2 and
            // DataB 40 gives 60.
            return RoundOff((RawValToDouble(data, Length) - DataC) * DataD / DataA - DataB, roundingDigits);
        }

        private static string RatFn1stOrderSigned(byte[] data, double DataA, double DataB, double DataC, double DataD, int Length, int roundingDigits)
        {
            return RoundOff((RawValToSignedDouble(data, Length) - DataC) * DataD / DataA - DataB, roundingDigits);
        }

        #endregion

        #region VAG Vagcom
        /////////////////////////////////
        // VAG VagCom 
        /////////////////////////////////

        public static string ComputeVAGAV (ActualValues av, out string units)
        {
            // units is cleared first so every early return leaves it empty. Byte 0 selects the
            // table row, and bytes 1 and 2 become x and y for that row's calculation.
            units = string.Empty;
            if (av.RawValue.Length < 3)
            {
                return string.Empty;
            }

            byte A = av.RawValue[0];
            byte B = av.RawValue[1];
            byte C = av.RawValue[2];
            // Rows never assigned in BuildFormulas are null, and checkA rejects them before the
            // cast. A byte index cannot go past the 256-row table.
            if (!checkA(A))
            {
                return string.Empty;
            }

            object[] formula  = (object[])_Formulas[A];
            // Rows with no calculation delegate return here. This also keeps the six-element rows
            // from being read at index 6.
            if (formula[4] == null)
            {
                return string.Empty;
            }

            // Units are set before the calculation, so a failing calculation still reports the
            // row's unit.
            units = formula[1] == null ? string.Empty : formula[1].ToString();
            // calculate result
            try
            {
                // Element 5 holds the row's parameter array, or null for delegates that take none.
                // Element 6, when present, formats the result; otherwise the object's own ToString
                // is used. Row 2 with x 250 and y 200 gives 200 * 250 * 0.002 = 100 with units %.
                object res = ((Delegate_Calc)formula[4])(B, C, (double[])formula[5]);
                string result = formula[6] != null ? ((Delegate_ToStr)formula[6])(res) : res.ToString();
                return result;
            }
            catch
            {
                // Any exception from the delegate or the formatter becomes an empty string. That
                // includes a null text returned for a missing resource key.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup as the table path above, but taking the three bytes directly rather than
        /// from a record.
        /// </summary>
        public static string ComputeVagAdaptValue1(byte[] adaptData, out string units)
        {
            units = string.Empty;
            if (adaptData.Length < 3)
            {
                return string.Empty;
            }

            byte A = adaptData[0];
            byte B = adaptData[1];
            byte C = adaptData[2];
            if (!checkA(A))
            {
                return string.Empty;
            }

            object[] formula = (object[])_Formulas[A];
            if (formula[4] == null)
            {
                return string.Empty;
            }

            units = formula[1] == null ? string.Empty : formula[1].ToString();
            // calculate result
            try
            {
                object res = ((Delegate_Calc)formula[4])(B, C, (double[])formula[5]);
                string result = formula[6] != null ? ((Delegate_ToStr)formula[6])(res) : res.ToString();
                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        // checks the _Formulas array for index A (some of them are missing) 
        private static bool checkA(byte A)
        {
            // A byte keeps A within 0 to 255, matching the table size.
            return _Formulas[A] != null;
        }

        // Formula table: { unused, units, min, max, calculation, parameters, formatting }
        private static object[] BuildFormulas()
        {
            // 256 slots, so any byte is a valid index. Slots 0, 125, 126, 128 to 161 and 163 to
            // 255 stay null.
            object[] f = new object[256];

            // Product rows multiply both bytes by the factor: row 1 with x 10 and y 50 gives 50 *
            // 10 * 0.2 = 100.
            f[1] = new object[] { null, "unit1", 0, 9999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.2 }, null };
            f[2] = new object[] { null, "%", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.002 }, null };
            f[3] = new object[] { null, "unit2", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.002 }, null };
            // Offset rows subtract the first parameter from y: row 4 with x 100 and y 150 gives
            // (150 - 127) * 100 * 0.01 = 23, formatted as 23.0.
            f[4] = new object[] { null, "unit3", -99.9, 99.9, new Delegate_Calc(calc_ysub_x_factor), new double[] { 127d, 0.01 }, new Delegate_ToStr(ToStr43_1) };
            f[5] = new object[] { null, "unit4", -99.9, 999.9, new Delegate_Calc(calc_ysub_x_factor), new double[] { 100d, 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[6] = new object[] { null, "unit5", 0, 99.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr43_1) };
            f[7] = new object[] { null, "unit6", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, null };
            f[8] = new object[] { null, null, 0, 6502, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, null };
            f[9] = new object[] { null, "unit7", -999.9, 999.9, new Delegate_Calc(calc_ysub_x_factor), new double[] { 127d, 0.02 }, new Delegate_ToStr(ToStr43_1) };
            f[10] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_y_below_x), null, null };
            f[11] = new object[] { null, null, 0.99, 1.99, new Delegate_Calc(calc_ratio_ym128_x), null, new Delegate_ToStr(ToStr2_2) };
            f[12] = new object[] { null, "unit8", 0, 99.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr43_1) };
            f[13] = new object[] { null, "unit9", -99.9, 99.9, new Delegate_Calc(calc_ysub_x_factor), new double[] { 127d, 0.001 }, new Delegate_ToStr(ToStr43_1) };
            f[14] = new object[] { null, "unit10", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.005 }, null };
            f[15] = new object[] { null, "unit11", 0, 999.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr43_1) };
            f[16] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_bit_pattern), null, null };
            f[17] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_x_y_ascii), null, null };
            f[18] = new object[] { null, "unit12", 0, 9999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.04 }, null };
            f[19] = new object[] { null, "unit13", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, null };
            f[20] = new object[] { null, "%", -999.9, 999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.0078125 }, new Delegate_ToStr(ToStr43_1) };
            f[21] = new object[] { null, "unit5", 0, 99.999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr5_3) };
            f[22] = new object[] { null, "unit11", 0, 99.99, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr2_2) };
            f[23] = new object[] { null, "%", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.00390625 }, null };
            f[24] = new object[] { null, "unit14", 0, 99.999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr5_3) };
            // Linear rows compute (x * p0 + y * p1 + p2) * p3. Row 25 weights y by 256, so x 0 and
            // y 1 give 256 * 0.005555555555555556, printed as 1.4.
            f[25] = new object[] { null, "unit15", 0, 999.9, new Delegate_Calc(calc_linear), new double[] { 1d, 256d, 0d, 0.005555555555555556 }, new Delegate_ToStr(ToStr43_1) };
            f[26] = new object[] { null, "unit4", -99, 999, new Delegate_Calc(calc_linear), new double[] { -1d, 1d, 0d, 1d }, null };
            f[27] = new object[] { null, "unit11", 0, 99.99, new Delegate_Calc(calc_abs_128my_x), null, new Delegate_ToStr(ToStr43_1) };
            f[28] = new object[] { null, null, -999, 999, new Delegate_Calc(calc_linear), new double[] { -1d, 1d, 0d, 1d }, null };
            f[29] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_y_not_below_x), null, null };
            f[30] = new object[] { null, "unit16", 0, 99.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.08333333333333333 }, new Delegate_ToStr(ToStr43_1) };
            f[31] = new object[] { null, null, 0, 99.99, new Delegate_Calc(calc_x_y_factor), new double[] { 0.000390625 }, new Delegate_ToStr(ToStr2_2) };
            f[32] = new object[] { null, null, -999, 999, new Delegate_Calc(calc_signed_y), null, null };
            f[33] = new object[] { null, "%", 0, 999.9, new Delegate_Calc(calc_y_div_x_100), null, new Delegate_ToStr(ToStr43_1) };
            f[34] = new object[] { null, "unit16", -99.99, 99.99, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[35] = new object[] { null, "unit17", 0, 99.99, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr2_2) };
            // Row 36 with x 1 and y 0 gives (256 + 0 + 0) * 10 = 2560.
            f[36] = new object[] { null, "unit18", 0, 999999, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 10d }, null };
            // Text rows return the resource string keyed by the two bytes and have no formatter.
            f[37] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_resource_text), null, null };
            f[38] = new object[] { null, "unit16", -9.99, 9.99, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.001 }, new Delegate_ToStr(ToStr2_2) };
            f[39] = new object[] { null, "unit19", 9.99, 99.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.00392156862745098 }, new Delegate_ToStr(ToStr2_2) };
            f[40] = new object[] { null, "unit14", -400, 400, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, -4000d, 0.1 }, null };
            f[41] = new object[] { null, "unit20", 0, 999999, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, 0d, 1d }, null };
            f[42] = new object[] { null, null, -400, 6128, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, -4000d, 0.1 }, null };
            f[43] = new object[] { null, "unit5", 0, 999.9, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, 0d, 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[44] = new object[] { null, "unit21", 0, 256, new Delegate_Calc(calc_time), null, null };
            f[45] = new object[] { null, "unit22", 0, 999.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[46] = new object[] { null, "unit16", -9.9999, 9.9999, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, -32768d, 0.00275 }, new Delegate_ToStr(ToStr4_4) };
            f[47] = new object[] { null, "unit11", -9999, 9999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 1d }, null };
            f[48] = new object[] { null, null, 0, 65280, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, 0d, 1d }, null };
            f[49] = new object[] { null, "unit19", 0, 1625, new Delegate_Calc(calc_x_y_factor), new double[] { 0.025 }, null };
            f[50] = new object[] { null, "unit12", -999, 999, new Delegate_Calc(calc_ym128_100_div_x), null, null };
            f[51] = new object[] { null, "unit19", -99.99, 99.99, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.00392156862745098 }, new Delegate_ToStr(ToStr2_2) };
            f[52] = new object[] { null, "unit23", -999, 999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 50d, 0.02 }, null };
            f[53] = new object[] { null, "unit24", -99.99, 99.99, new Delegate_Calc(calc_ym128_256_x_div180), null, new Delegate_ToStr(ToStr2_2) };
            f[54] = new object[] { null, null, 0, 99999, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 1d }, null };
            f[55] = new object[] { null, "unit25", 0, 325.1, new Delegate_Calc(calc_x_y_factor), new double[] { 0.005 }, new Delegate_ToStr(ToStr43_1) };
            // These rows have six elements and no delegate, so the lookup stops at the null check.
            f[56] = new object[] { null, null, -0.5, 1.5, null, null };
            f[57] = new object[] { null, null, -0.5, 1.5, null, null };
            f[58] = new object[] { null, "unit26", -999.9, 999.9, new Delegate_Calc(calc_signed_y_1023), null, new Delegate_ToStr(ToStr43_1) };
            // Row 59 with x 128 and y 0 gives 32768 * 3.0517578125e-05 = 1, printed as 1.000.
            f[59] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 3.0517578125e-05 }, new Delegate_ToStr(ToStr8_3) };
            f[60] = new object[] { null, "unit25", -0.5, 1.5, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[61] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_ym128_div_x), null, new Delegate_ToStr(ToStr5_3) };
            f[62] = new object[] { null, "unit25", -0.5, 1.5, new Delegate_Calc(calc_x_y_factor), new double[] { 0.256 }, null };
            f[63] = new object[] { null, null, -0.5, 1.5, null, null };
            f[64] = new object[] { null, "unit8", 0, 999, new Delegate_Calc(calc_linear), new double[] { 1d, 1d, 0d, 1d }, null };
            f[65] = new object[] { null, "unit9", -999, 999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 127d, 0.01 }, null };
            f[66] = new object[] { null, "unit5", 0, 99.99, new Delegate_Calc(calc_x_y_div512), new double[] { 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[67] = new object[] { null, "unit7", -1280, 1277.5, new Delegate_Calc(calc_signed9_factor), new double[] { 2.5 }, new Delegate_ToStr(ToStr43_1) };
            f[68] = new object[] { null, null, -99.999, 99.999, new Delegate_Calc(calc_signed9_factor), new double[] { 0.1358 }, new Delegate_ToStr(ToStr5_3) };
            f[69] = new object[] { null, "unit10", -40.6875, 292.299, new Delegate_Calc(calc_signed10_03255), null, new Delegate_ToStr(ToStr4_4) };
            f[70] = new object[] { null, "unit27", -99.99, 99.99, new Delegate_Calc(calc_signed9_factor), new double[] { 0.192 }, new Delegate_ToStr(ToStr2_2) };
            f[71] = new object[] { null, "unit9", 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 1d }, null };
            f[72] = new object[] { null, "unit5", 0, 99.99, new Delegate_Calc(calc_x255_y211mx_div4080), null, new Delegate_ToStr(ToStr2_2) };
            f[73] = new object[] { null, "unit8", 0, 9.999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr5_3) };
            f[74] = new object[] { null, null, 0, 999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, null };
            f[75] = new object[] { null, null, 0, 65535, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 1d }, null };
            f[76] = new object[] { null, "unit8", 0, 99999, new Delegate_Calc(calc_linear), new double[] { 255d, 1d, 0d, 1d }, null };
            f[77] = new object[] { null, "unit5", 0, 99.99, new Delegate_Calc(calc_linear), new double[] { 255d, 60d, 0d, 0.00208333333333 }, new Delegate_ToStr(ToStr2_2) };
            f[78] = new object[] { null, "unit26", -999.9, 999.9, new Delegate_Calc(calc_signed_y_1819), null, new Delegate_ToStr(ToStr43_1) };
            f[79] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_linear), new double[] { 0d, 1d, 0d, 1d }, null };
            f[80] = new object[] { null, "unit28", 0, 99.99, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[81] = new object[] { null, "unit7", -1433.6, 1433.56, new Delegate_Calc(calc_signed16_factor), new double[] { 0.04375 }, new Delegate_ToStr(ToStr2_2) };
            f[82] = new object[] { null, "unit10", -327.68, 327.67, new Delegate_Calc(calc_signed16_factor), new double[] { 0.00981 }, new Delegate_ToStr(ToStr2_2) };
            f[83] = new object[] { null, "unit10", -327.68, 327.67, new Delegate_Calc(calc_signed16_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[84] = new object[] { null, "unit27", -11.504, 12.458, new Delegate_Calc(calc_signed7_00973), null, new Delegate_ToStr(ToStr5_3) };
            f[85] = new object[] { null, null, -93.88, 93.87, new Delegate_Calc(calc_signed16_factor), new double[] { 0.002865 }, new Delegate_ToStr(ToStr2_2) };
            f[86] = new object[] { null, "unit14", 0, 9999.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[87] = new object[] { null, null, -3238.5, 3238.5, new Delegate_Calc(calc_x_ym128_01), null, new Delegate_ToStr(ToStr43_1) };
            f[88] = new object[] { null, "unit28", 0, 99.99, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[89] = new object[] { null, "unit21", 0, 99999, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 1d }, null };
            f[90] = new object[] { null, "unit29", 0, 9999.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[91] = new object[] { null, "unit7", -3238.5, 3238.5, new Delegate_Calc(calc_x_ym128_01), null, new Delegate_ToStr(ToStr43_1) };
            f[92] = new object[] { null, "unit18", 0, 65025, new Delegate_Calc(calc_x_y_factor), new double[] { 1d }, null };
            f[93] = new object[] { null, "unit23", -99.999, 99.999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.001 }, new Delegate_ToStr(ToStr5_3) };
            f[94] = new object[] { null, "unit23", -3238.5, 3238.5, new Delegate_Calc(calc_x_ym128_01), null, new Delegate_ToStr(ToStr43_1) };
            f[95] = new object[] { null, null, -0.5, 1.5, null, null };
            f[96] = new object[] { null, "unit12", 0, 6502.5, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[97] = new object[] { null, "unit4", -99, 9999, new Delegate_Calc(calc_linear), new double[] { -1d, 1d, 0d, 5d }, null };
            f[98] = new object[] { null, "unit30", 0, 6502, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, null };
            f[99] = new object[] { null, null, -32768, 32767, new Delegate_Calc(calc_signed16_factor), new double[] { 1d }, null };
            f[100] = new object[] { null, "unit10", 0, 6502.5, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[101] = new object[] { null, null, 0, 9.999, new Delegate_Calc(calc_x_y_factor), new double[] { 0.001 }, new Delegate_ToStr(ToStr5_3) };
            f[102] = new object[] { null, "unit9", 0, 999.9, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[103] = new object[] { null, "unit5", 9.99, 99.99, new Delegate_Calc(calc_linear), new double[] { 1d, 0.05, 0d, 1d }, new Delegate_ToStr(ToStr2_2) };
            f[104] = new object[] { null, null, -9999, 9999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.2 }, null };
            f[105] = new object[] { null, null, -999.99, 999.99, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[106] = new object[] { null, "unit6", -999.9, 999.9, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.1 }, new Delegate_ToStr(ToStr43_1) };
            f[107] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 1d }, new Delegate_ToStr(ToStr3_up) };
            f[108] = new object[] { null, null, -0.5, 1.5, null, null };
            f[109] = new object[] { null, null, -0.5, 1.5, null, null };
            f[110] = new object[] { null, null, -0.5, 1.5, null, null };
            f[111] = new object[] { null, "unit18", -0.5, 1.5, null, null };
            f[112] = new object[] { null, "unit7", -99.999, 99.999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.001 }, new Delegate_ToStr(ToStr5_3) };
            f[113] = new object[] { null, null, -999.99, 999.99, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[114] = new object[] { null, null, -9999, 9999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 128d, 1d }, null };
            f[115] = new object[] { null, null, -32768, 32767, new Delegate_Calc(calc_signed16_factor), new double[] { 1d }, null };
            f[116] = new object[] { null, "unit1", -32768, 32767, new Delegate_Calc(calc_signed16_factor), new double[] { 1d }, null };
            f[117] = new object[] { null, "unit4", -99, 999, new Delegate_Calc(calc_ysub_x_factor), new double[] { 64d, 0.01 }, null };
            f[118] = new object[] { null, null, -0.5, 1.5, null, null };
            f[119] = new object[] { null, "%", 0, 100, new Delegate_Calc(calc_x_y_factor), new double[] { 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[120] = new object[] { null, "unit7", 0, 360, new Delegate_Calc(calc_x_y_factor), new double[] { 1.41 }, null };
            f[121] = new object[] { null, null, 0, 32767.5, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, 0d, 0.5 }, new Delegate_ToStr(ToStr43_1) };
            f[122] = new object[] { null, null, -327.68, 327.67, new Delegate_Calc(calc_linear), new double[] { 256d, 1d, -32768d, 0.01 }, new Delegate_ToStr(ToStr2_2) };
            f[123] = new object[] { null, null, -0.5, 1.5, new Delegate_Calc(calc_resource_text), null, null };
            f[124] = new object[] { null, "unit31", 0, 1000, new Delegate_Calc(calc_x_y_factor), new double[] { 0.1 }, new Delegate_ToStr(ToStr43_1) };
            // Row 127 splits the two bytes into three bit fields. Row 162 scales a signed 16-bit
            // value by 0.01.
            f[127] = new object[] { null, null, 0, 0, new Delegate_Calc(calc_date_bits), null, null };
            f[162] = new object[] { null, "unit6", 0, 655, new Delegate_Calc(calc_signed16_factor), new double[] { 0.01 }, null };

            return f;
        }

        /// <summary>
        /// The formatters print a fixed number of decimals using the current culture. ToStr8_3
        /// gives the same output as ToStr5_3, and ToStr3_up upper-cases its result.
        /// </summary>
        private static string ToStr43_1(object obj) { return string.Format("{0:0.0}", obj); }
        private static string ToStr2_2(object obj) { return string.Format("{0:0.00}", obj); }  // for two decimal digits
        private static string ToStr5_3(object obj) { return string.Format("{0:0.000}", obj); }
        private static string ToStr4_4(object obj) { return string.Format("{0:0.0000}", obj); }
        private static string ToStr8_3(object obj) { return string.Format("{0:0.000}", obj); }
        private static string ToStr3_up(object obj) { return string.Format("{0:0.00}", obj).ToUpper(); }

        // Inner calculation functions for all formulas
        private static int signed7(byte x, byte y)
        {
            // Only y's bit 7 decides the sign, since x's bits fall inside the 0xFF80 mask or are
            // masked away: y 240 gives -16 and y 16 gives 16.
            int res = x * 256 + y;
            if ((res & 0x80) > 0)
            {
                res = res | 0xFF80;
                res = ((-1)) * ((~res + 1) & 0x7F);
                return res;
            }
            res = res & 0x7F;
            return res;
        }
        private static int signed9(byte x, byte y)
        {
            // The sign comes from bit 15, the top bit of x, and the magnitude from the low nine
            // bits. x 0xFF, y 0xF6 gives -10; x 0x01, y 0x2C gives 300.
            int res = x * 256 + y;
            if ((res & 0x8000) > 0)
            {
                res = res | 0xFE00; // -512
                res = ((-1)) * ((~res + 1) & 0x1FF);
                return res;
            }
            res = res & 0x1FF;
            return res;
        }
        private static int signed10(byte x, byte y)
        {
            // Sign from bit 15, magnitude from the low ten bits: x 0xFF, y 0xF6 gives -10, and x
            // 0x01, y 0x23 gives 291.
            int res = x * 256 + y;
            if ((res & 0x8000) > 0)
            {
                res = res | 0xFC00; // -2^10
                res = ((-1)) * ((~res + 1) & 0x3FF);
                return res;
            }
            res = res & 0x3FF;
            return res;

        }
        private static int signed16(byte x, byte y)
        {
            // 16-bit two's complement with x as the high byte: 0xFF, 0xFE gives -2 and 0x01, 0x00
            // gives 256.
            int res = x * 256 + y;
            if ((res & 0x8000) > 0)
            {
                res = ((-1)) * ((~res + 1) & 0x7FFF);
                return res;
            }
            return res;
        }

        // Formulas
        delegate object Delegate_Calc(byte x, byte y, double[] parameters);
        /// <summary>
        /// Calculation results are typed object so a row can return either a number or text; the
        /// formatter receives that object.
        /// </summary>
        delegate string Delegate_ToStr(object value);

        static object calc_x_y_factor(byte x, byte y, double[] p) { return y * x * p[0]; }
        /// <summary>
        /// The product is divided by 512, so x 200 and y 100 give 39.0625. p is not read.
        /// </summary>
        static object calc_x_y_div512(byte x, byte y, double[] p) { return y * x / 512.0; }
        static object calc_ysub_x_factor(byte x, byte y, double[] p) { return (y - p[0]) * x * p[1]; }

        static object calc_y_below_x(byte x, byte y, double[] p)
        {
            // Compares only the two bytes: y less than x gives State B, otherwise State A.
            if (y < x) return "State B";
            return "State A";
        }

        static object calc_ratio_ym128_x(byte x, byte y, double[] p)
        {
            // x 100 and y 138 give 1 + 10 * 100 * 0.0001 = 1.1.
            return 1.0 + (y - 128) * x * 0.0001;
        }

        /// <summary>
        /// Builds eight characters from bit 7 down to bit 0. Where x has a bit set, the matching
        /// bit of y is shown as 0 or 1; elsewhere an underscore appears. x 0x0F and y 0x05 give
        /// "____0101".
        /// </summary>
        static object calc_bit_pattern(byte x, byte y, double[] pp)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i <= 7; i++)
            {
                int P1 = ((x & (1 << i)) >> i) & 1;
                int P2 = ((y & (1 << i)) >> i) & 1;
                if (P1 == 1)
                    sb.Insert(0, P2.ToString(CultureInfo.InvariantCulture));
                else
                    sb.Insert(0, "_");
            }
            return sb.ToString();
        }

        static object calc_x_y_ascii(byte x, byte y, double[] pp)
        {
            // A byte equal to 0x20, the ASCII space, is dropped and the other byte shown alone;
            // otherwise both bytes become characters in order.
            if (x == 0x20)
                return ((char)y).ToString(CultureInfo.InvariantCulture);
            if (y == 0x20)
                return ((char)x).ToString(CultureInfo.InvariantCulture);
            return ((char)x).ToString(CultureInfo.InvariantCulture) + ((char)y).ToString(CultureInfo.InvariantCulture);
        }

        static object calc_time(byte x, byte y, double[] pp)
        {
            // x above 24 or y above 60 gives "99:99"; otherwise x and y are printed as hours and
            // minutes with two digits each, as 07:05 for 7 and 5.
            if (x > 24 || y > 60)
                return "99:99";
            return String.Format("{0:00}:{1:00}", x, y);
        }

        static object calc_abs_128my_x(byte x, byte y, double[] p)
        {
            // x 10 and y 100 give |28 * 10 * 0.01| = 2.8.
            return Math.Abs((128 - y) * x * 0.01);
        }

        static object calc_y_not_below_x(byte x, byte y, double[] p)
        {
            if (y >= x) return "State D";
            return "State C";
        }

        static object calc_signed_y(byte x, byte y, double[] p)
        {
            // Returns y as a signed byte and ignores x: 200 gives -56.
            if (y >= 128)
                return y - 256;
            return y;
        }

        static object calc_y_div_x_100(byte x, byte y, double[] p)
        {
            // An x of zero returns 0 before the division: x 4 and y 1 give 25.
            if (x == 0) return 0;
            return (double)y / x * 100;
        }

        static object calc_linear(byte x, byte y, double[] p) { return ((x * p[0] + y * p[1] + p[2]) * p[3]); }

        static object calc_resource_text(byte x, byte y, double[] p)
        {
            return LookupResourceText(x, y);
        }

        private static string LookupResourceText(byte x, byte y)
        {
            // Builds the key from both bytes in hex. An empty resource string falls back to the
            // two hex bytes. A missing key yields null, which makes the table path's ToString
            // throw and so gives an empty result.
            string key = "Text_" + StringFunctions.ConvertByteToHexString(x) + "_" + StringFunctions.ConvertByteToHexString(y);
            string text = MResourceManager.GetString(key);
            if (text != null && text.Length == 0)
            {
                return StringFunctions.ConvertByteToHexString(x) + " " + StringFunctions.ConvertByteToHexString(y);
            }
            return text;
        }

        static object calc_ym128_100_div_x(byte x, byte y, double[] p)
        {
            // Integer arithmetic with a zero guard: x 4 and y 138 give 10 * 100 / 4 = 250.
            if (x == 0) return 0;
            return (y - 128) * 100 / x;
        }

        static object calc_ym128_256_x_div180(byte x, byte y, double[] p)
        {
            // x 104 and y 129 give (256 + 104) / 180 = 2.
            return ((y - 128) * 256 + x) / 180.0;
        }

        static object calc_signed_y_1023(byte x, byte y, double[] p)
        {
            // y as a signed byte times 1.023: 200 gives -56 * 1.023 = -57.288.
            if (y > 127) return (y - 256) * 1.023;
            return y * 1.023;
        }

        static object calc_ym128_div_x(byte x, byte y, double[] p)
        {
            if (x == 0) return 0;
            return (y - 128) / (double)x;
        }

        /// <summary>
        /// These wrappers apply a row or fixed factor to the signed helpers above. Row 67 with x
        /// 0x01 and y 0x2C gives 300 * 2.5 = 750.
        /// </summary>
        static object calc_signed9_factor(byte x, byte y, double[] p) { return signed9(x, y) * p[0]; }
        static object calc_signed10_03255(byte x, byte y, double[] p) { return signed10(x, y) * 0.3255; }
        static object calc_signed16_factor(byte x, byte y, double[] p) { return signed16(x, y) * p[0]; }
        static object calc_signed7_00973(byte x, byte y, double[] p) { return signed7(x, y) * 0.0973; }

        static object calc_x255_y211mx_div4080(byte x, byte y, double[] p)
        {
            // x 10 and y 100 give (2550 + 20100) / 4080 = 5.55.
            return (x * 255 + y * (211 - x)) / 4080.0;
        }

        static object calc_signed_y_1819(byte x, byte y, double[] p)
        {
            // Same signed handling of y as the 1.023 variant, with a factor of 1.819: 10 gives
            // 18.19.
            if (y > 127) return (y - 256) * 1.819;
            return y * 1.819;
        }

        static object calc_x_ym128_01(byte x, byte y, double[] p)
        {
            // x 10 and y 138 give 10 * 10 * 0.1 = 10.
            return x * (y - 128) * 0.1;
        }

        static object calc_date_bits(byte x, byte y, double[] p)
        {
            // Splits the 16-bit value x:y into bits 15 to 11, 10 to 7 and 6 to 0 and joins them
            // with dots: x 0x2A and y 0x95 give 5.5.21.
            int val = x * 256 + y;
            int first = (val >> 11) & 31;
            int second = (val >> 7) & 15;
            int third = val & 127;
            return string.Format("{0}.{1}.{2}", first, second, third);
        }

        #endregion
    }
}
