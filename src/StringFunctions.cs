/*
 * Static helpers for diagnostic data that turn bytes into hex, decimal or ASCII text and back,
 * format and parse trouble codes, strip fixed response headers, reverse byte order, pull out bits,
 * and encode dates as BCD or packed bit fields. They also persist integer lists in the current
 * user's registry hive, DES-encrypt and decrypt files, and pick localized text out of XML
 * fragments. The class holds no mutable state, only the bit-size constants. Most text output is
 * built on ConvertByteToHexString, so changing its two-digit uppercase form changes nearly every
 * formatter here. Helpers built on BitConverter follow the host's byte order, and their examples
 * assume a little-endian host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;



namespace DiagnoseFramework
    {
    public class StringFunctions
        {
        public const int BitSizeByte = 8;
        /// <summary>
        /// Besides being a bit count, this value is passed as the radix to Convert.ToByte in
        /// several hex parsers (PCodeToByteCode, HexStringToBytes, ConvertByteValue,
        /// ConvertOptionValue and others). Changing it would break all of that parsing.
        /// </summary>
        public const int BitSizeShort = 16;
        public const int BitSizeInt = 32;
        public const int BitSizeLong = 64;

        public static string ProductName
            {
            get
                {
                string productName;

                // If there is no entry assembly or it has no product attribute, the lookup or the
                // cast result throws. The catch logs the exception to the console and returns an
                // empty string instead.
                try
                    {
                    productName = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof (AssemblyProductAttribute))).Product;
                    }
                catch (Exception ex)
                    {
                    Console.WriteLine(ex);
                    productName = string.Empty;
                    }
                return productName;
                }
            }

        public static string KubotaPCode(byte[] code)
            {
            // Formats the bytes as space-separated hex, such as "4A 12", so the string overload
            // can split them back into tokens.
            return KubotaPCode(ConvertBytesToHexString(code));
            }

        public static string KubotaPCode(string hexCode)
            {
            string[] hexBytes = hexCode.Split(' ');
            // At least two space-separated tokens are needed. Only the first two are used, and
            // anything shorter gives an empty string.
            if (hexBytes.Length < 2)
                {
                return string.Empty;
                }
            byte firstByte = Convert.ToByte(hexBytes[0], 16);
            string letter;
            // The top two bits of the first byte pick the letter. The shifted value can only be 0
            // to 3, so the default branch is never reached.
            switch (firstByte >> 6)
                {
                    case 0:
                        letter = "P";
                        break;
                    case 1:
                        letter = "C";
                        break;
                    case 2:
                        letter = "B";
                        break;
                    case 3:
                        letter = "U";
                        break;
                    default:
                        letter = string.Empty;
                        break;
                }
            // Shifting left by 2 inside a byte cast drops bits 7–6, and shifting right by 6 leaves
            // bits 5–4 as a digit from 0 to 3. For 0x4A (0100 1010), that gives 0x28 >> 6 = 0.
            string secondDigit = ((byte)(firstByte << 2) >> 6).ToString();
            // Takes the low nibble as a decimal number, so values 10–15 print as two digits. For
            // 0x4A it is 10, and input "4A 12" becomes "C" + "0" + "10" + "12" = "C01012".
            string thirdDigit = ((byte)(firstByte << 4) >> 4).ToString();
            return letter + secondDigit + thirdDigit + hexBytes[1];
            }

        public static byte[] PCodeToByteCode(string pCode)
            {
            // The code is a letter followed by hex pairs. "C0123" has length 5, giving (5-1)/2 = 2
            // bytes. An odd number of hex characters makes the final Substring throw.
            var binBytes = new byte[(pCode.Length - 1) / 2];
            var mask = pCode.Substring(0, 1);
            var pCodeHexPart = pCode.Substring(1, pCode.Length - 1);
            var i = 0;
            for (var ptr = 0; ptr < pCodeHexPart.Length; ptr += 2)
                {
                binBytes[i++] = Convert.ToByte(pCodeHexPart.Substring(ptr, 2), BitSizeShort);
                }

            byte dtcModifier;
            switch (mask)
                {
                    case "P":
                        dtcModifier = 0x00;
                        break;
                    case "C":
                        dtcModifier = 0x01;
                        break;
                    case "B":
                        dtcModifier = 0x02;
                        break;
                    case "U":
                        dtcModifier = 0x03;
                        break;
                    default:
                        dtcModifier = 0x00;
                        break;
                    }
            // The letter's 0–3 value moves into bits 7–6 and is ORed into the first parsed byte.
            // "C0123" parses to 0x01,0x23 and becomes 0x41,0x23, which ParseBytePCode turns back
            // into "C0123". Unknown letters act like "P".
            dtcModifier <<= 6;

            // OR can only set bits, so any bits 7–6 already present in the first hex pair stay set
            // whatever the letter.
            binBytes[0] = (byte)(binBytes[0] | dtcModifier);


            return binBytes;
            }

        public static string ErrorMeaning(byte nrc)
            {
            string errMeaning;
            // Each known code maps to a label ending in ": " so the caller can append detail.
            // Codes 0x87–0x8A, 0x90 and 0x91 share one generic label.
            switch (nrc)
                {
                    case 0x10:
                        errMeaning = "General Reject: ";
                        break;

                    case 0x11:
                        errMeaning = "Service Not Supported: ";
                        break;

                    case 0x12:
                        errMeaning = "Sub-Function Not Supported: ";
                        break;

                    case 0x21:
                        errMeaning = "Busy Repeat Request: ";
                        break;

                    case 0x22:
                        errMeaning = "Conditions Not Correct: ";
                        break;

                    case 0x23:
                        errMeaning = "Routine Not Complete: ";
                        break;

                    case 0x31:
                        errMeaning = "Request Out of Range: ";
                        break;

                    case 0x33:
                        errMeaning = "Security Access Denied: ";
                        break;

                    case 0x35:
                        errMeaning = "Invalid Key: ";
                        break;

                    case 0x36:
                        errMeaning = "Exceed Number Of Attempts: ";
                        break;

                    case 0x37:
                        errMeaning = "Required Time Delay Not Expired: ";
                        break;

                    case 0x40:
                        errMeaning = "Download Not Accepted: ";
                        break;

                    case 0x41:
                        errMeaning = "Improper Download Type: ";
                        break;

                    case 0x42:
                        errMeaning = "Cannot Download To Specified Address: ";
                        break;

                    case 0x43:
                        errMeaning = "Cannot Download Number Of Bytes Requested: ";
                        break;

                    case 0x50:
                        errMeaning = "Upload Not Accepted: ";
                        break;

                    case 0x51:
                        errMeaning = "Improper Upload Type: ";
                        break;

                    case 0x52:
                        errMeaning = "Cannot Upload From Specified Address: ";
                        break;

                    case 0x53:
                        errMeaning = "Cannot Upload Number Of Bytes Requested: ";
                        break;

                    case 0x71:
                        errMeaning = "Transfer Suspended: ";
                        break;

                    case 0x72:
                        errMeaning = "Transfer Aborted: ";
                        break;

                    case 0x74:
                        errMeaning = "Illegal Address In Block Transfer: ";
                        break;

                    case 0x75:
                        errMeaning = "Illegal Byte Count In Block Transfer: ";
                        break;

                    case 0x76:
                        errMeaning = "Illegal Block Transfer Type: ";
                        break;

                    case 0x77:
                        errMeaning = "Block Transfer Data Checksum Error: ";
                        break;

                    case 0x78:
                        errMeaning = "Response Pending: ";
                        break;

                    case 0x79:
                        errMeaning = "Incorrect Byte Count During Block Transfer: ";
                        break;

                    case 0x80:
                        errMeaning = "Service Not Supported In Active Diagnostic Mode: ";
                        break;

                    case (0x80 | 0x01):
                        errMeaning = "Sub-Function Not Supported In Active Session: ";
                        break;

                    case (0x80 | 0x05):
                        errMeaning = "Voltage Too High: ";
                        break;

                    case (0x80 | 0x06):
                        errMeaning = "Voltage Too Low: ";
                        break;

                    case (0x80 | 0x07):
                    case (0x80 | 0x08):
                    case (0x80 | 0x09):
                    case (0x80 | 0x0A):
                    case 0x90:
                    case (0x90 | 0x01):
                        errMeaning = "Response Error: ";
                        break;

                    default:
                        // Any other code is echoed as two uppercase hex digits, so 0x99 gives
                        // "Unknown Error: 99".
                        errMeaning = "Unknown Error: " + ConvertByteToHexString(nrc);
                        break;
                }
            return errMeaning;
            }

        public static string GetDateTime()
            {
            // Builds a local-time stamp of the form year_month_day_hour_minute_second. Every field
            // except the four-digit year is zero-padded to two digits so the stamps sort as text.
            var dt = DateTime.Now;
            var sYear = dt.Year.ToString(CultureInfo.InvariantCulture);
            var sMonth = Pad(dt.Month.ToString(CultureInfo.InvariantCulture), 2, "0");
            var sHour = Pad(dt.Hour.ToString(CultureInfo.InvariantCulture), 2, "0");
            var sDay = Pad(dt.Day.ToString(CultureInfo.InvariantCulture), 2, "0");
            var sMinute = Pad(dt.Minute.ToString(CultureInfo.InvariantCulture), 2, "0");
            var sSecond = Pad(dt.Second.ToString(CultureInfo.InvariantCulture), 2, "0");
            return sYear + "_" + sMonth + "_" + sDay + "_" + sHour + "_" + sMinute + "_" + sSecond;
            }

        public static bool ContainsAlpha(string data)
            {
            // The lambda's second parameter is the character's index, used to take that character
            // as a one-character string. The result is true when any character's code is above 57
            // (the digit '9'), so punctuation such as ':' counts as well as letters.
            return data.Where((t, count) => RetAsciiCode(data.Substring(count, 1)) > 57).Any();
            }

        public static int RetAsciiCode(string myString)
            {
            // An empty string gives 0. Longer strings are cut to their first character, so "AB"
            // returns 65.
            if (myString.Length == 0)
                {
                return 0;
                }
            if (myString.Length > 1)
                {
                myString = myString[0].ToString(CultureInfo.InvariantCulture);
                }
            return Convert.ToChar(myString);
            }

        public static string Pad(string input, int length, string character)
            {
            if (input.Length < length)
                {
                var retVal = input;
                // Adds one copy of the padding string for each missing character. Pad("7", 2, "0")
                // gives "07". A multi-character padding string makes the result longer than the
                // requested length.
                for (var index = 0; index < (length - input.Length); ++index)
                    {
                    retVal = character + retVal;
                    }
                return retVal;
                }
            return input;
            }

        public static byte[] LTrimBytes(byte[] data, int bytesToRemove)
            {
            byte[] temp;
            try
                {
                // When bytesToRemove is larger than the array, the negative array size throws. The
                // catch then returns a one-element zero array instead of an empty one, and callers
                // cannot tell that result apart from a real single zero byte.
                temp = new byte[(data.Length) - bytesToRemove];
                for (var i = bytesToRemove; i < data.Length; i++)
                    {
                    temp[i - bytesToRemove] = data[i];
                    }
                return temp;
                }
            catch
                {
                return new byte[1];
                }
            }


        public static byte[] RemoveResponseHeader(byte[] data, string currentProtocol)
            {

            // The protocol argument is not read. Every call strips exactly two leading bytes.
            return RemoveResponseHeader2Byte(data);
            }

        public static byte[] RemoveResponseHeader2Byte(byte[] data)
            {
            byte[] temp;

            try
                {
                // Arrays shorter than two bytes, or null, end in the catch and return a single
                // zero byte.
                temp = new byte[(data.Length) - 2];
                for (var i = 2; i < data.Length; i++)
                    {
                    temp[i - 2] = data[i];
                    }
                return temp;
                }
            catch
                {
                return new byte[1];
                }

            }

        public static byte[] RemoveResponseHeaderUDS2(byte[] data)
            {
            byte[] temp;

            try
                {
                // Same as the two-byte version but drops three leading bytes, with the same
                // one-zero-byte result on short or null input.
                temp = new byte[(data.Length) - 3];
                for (var i = 3; i < data.Length; i++)
                    {
                    temp[i - 3] = data[i];
                    }
                return temp;
                }
            catch
                {
                return new byte[1];
                }

            }

        public static int SwitchEndianInt(int input)
            {
            // The byte order is reversed whatever the host order, so 0x12345678 becomes
            // 0x78563412. Applying it twice restores the value.
            var temp = BitConverter.GetBytes(input);
            var returnValue = new byte[temp.Length];
            for (var i = 0; i < temp.Length; i++)
                {
                returnValue[temp.Length - 1 - i] = temp[i];
                }

            return BitConverter.ToInt32(returnValue, 0);
            }

        public static short SwitchEndianShort(short input)
            {
            var temp = BitConverter.GetBytes(input);
            var returnValue = new byte[temp.Length];
            for (var i = 0; i < temp.Length; i++)
                {
                returnValue[temp.Length - 1 - i] = temp[i];
                }

            // The reversed bytes are read as unsigned and cast back. For 0x1234 the result is
            // 0x3412, the same as SwitchEndianInt16.
            return (short)BitConverter.ToUInt16(returnValue, 0);
            }

        public static UInt16 SwitchEndianUInt16(UInt16 input)
            {
            var temp = BitConverter.GetBytes(input);
            var returnValue = new byte[temp.Length];
            for (var i = 0; i < temp.Length; i++)
                {
                returnValue[temp.Length - 1 - i] = temp[i];
                }

            return BitConverter.ToUInt16(returnValue, 0);
            }

        public static short SwitchEndianInt16(Int16 input)
            {
            var temp = BitConverter.GetBytes(input);
            var returnValue = new byte[temp.Length];
            for (var i = 0; i < temp.Length; i++)
                {
                returnValue[temp.Length - 1 - i] = temp[i];
                }

            return BitConverter.ToInt16(returnValue, 0);
            }

        public static UInt32 SwitchEndianUInt32(UInt32 input)
            {
            var temp = BitConverter.GetBytes(input);
            var returnValue = new byte[temp.Length];
            for (var i = 0; i < temp.Length; i++)
                {
                returnValue[temp.Length - 1 - i] = temp[i];
                }

            return BitConverter.ToUInt32(returnValue, 0);
            }

        public static byte[] SwitchEndian(byte[] recBytes)
            {
            var returnBytes = new byte[recBytes.Length];
            for (var count = 0; count < recBytes.Length; count++)
                {
                // Copies from the last index downward, so {1,2,3} becomes {3,2,1}. An empty array
                // returns empty.
                returnBytes[count] = recBytes[recBytes.GetUpperBound(0) - count];
                }
            return returnBytes;
            }

        public static UInt32 SetLowByte(UInt32 currentVal, byte lowByte)
            {
            // Keeps the upper 24 bits and adds the new low byte into the cleared slot. 0x12345678
            // with 0xAB gives 0x123456AB.
            return ((currentVal & 0xFFFFFF00) + lowByte);
            }

        public static byte[] RemoveCommandID(byte[] data)
            {

            byte[] temp;

            try
                {
                // Same two-byte strip as RemoveResponseHeader2Byte, with the same one-zero-byte
                // result for input that is too short.
                temp = new byte[(data.Length) - 2];
                for (var i = 2; i < data.Length; i++)
                    {
                    temp[i - 2] = data[i];
                    }
                return temp;
                }
            catch
                {
                return new byte[1];
                }
            }

        public static byte[] RemoveResponseHeaderAndAckKwp2000(byte[] data)
            {
            byte[] temp;

            try
                {

                // The strip is delegated to Calcs.RemoveResponseByLength. If it throws, the catch
                // hands back the input array unchanged rather than an empty one.
                temp = Calcs.RemoveResponseByLength(data, 2);
                return temp;
                }
            catch
                {
                return data;
                }
            }

        public static byte[] RemoveResponseHeaderKwp2000(byte[] data)
            {
            byte[] temp;

            try
                {
                // Only frames whose first byte has bit 7 set are stripped. Any other frame is
                // returned as it is, even when it is long.
                if ((data[0] & 0x80) == 0x80)
                    {
                    // Drops four leading bytes and the final byte. A 10-byte frame keeps indexes
                    // 4–8, five bytes. Frames with fewer than five bytes throw inside the try and
                    // come back as a single zero byte.
                    temp = new byte[(data.Length) - 5];
                    for (var i = 4; i < data.Length - 1; i++)
                        {
                        temp[i - 4] = data[i];
                        }

                    return temp;
                    }
                return data;
                }
            catch
                {
                return new byte[1];
                }
            }

        public static byte[] RemoveResponseHeaderKwp2000Short(byte[] data)
            {
            byte[] temp;

            try
                {
                // Drops three leading bytes and the final byte with no check of the first byte.
                // Seven bytes give indexes 3–5, three bytes.
                temp = new byte[(data.Length) - 4];
                for (var i = 3; i < data.Length - 1; i++)
                    {
                    temp[i - 3] = data[i];
                    }
                return temp;
                }
            catch
                {
                return new byte[1];
                }
            }

        public static int[] GetFolderValues(string subKey)
            {
            var tempArray = new int[0];
            // Reads from the key under the current user at DefinedFilePaths.BaseRegistry plus
            // subKey. A missing key gives an empty array, not null.
            var key = Registry.CurrentUser.OpenSubKey(DefinedFilePaths.BaseRegistry + subKey);
            if (key == null)
                {
                return tempArray;
                }
            tempArray = new int[key.ValueCount];
            var ptr = 0;
            foreach (var s in key.GetValueNames())
                {
                // Each stored value goes through Convert.ToInt16 before widening to int.
                // SaveFolderValues writes them as decimal strings, and values outside the 16-bit
                // signed range would throw here.
                tempArray[ptr] = Convert.ToInt16(key.GetValue(s));
                ptr++;
                }
            key.Close();

            return tempArray;
            }

        public static byte[] ConvertToLittleEndian(long data, int numBytes)
            {
            //convert back to little endian to decode bytes
            var format = $"X{numBytes * 2}";
            // 2^(8·numBytes) is the modulus added to a negative value to get its two's-complement
            // bit pattern. For -1 and two bytes, 65536 - 1 = 65535 formats as "FFFF".
            var bitMask = (long)Math.Pow(2, numBytes * 8);

            if (data < 0)
                {
                data += bitMask;
                }

            // The "X" width is only a minimum. A value that needs more digits than numBytes·2
            // produces more bytes than asked for.
            var binBytes = HexStringToBytes(data.ToString(format));

            var temp = new byte[binBytes.Length];
            if (binBytes.Length != 0)
                {
                // HexStringToBytes gives the most significant byte first. This loop reverses it,
                // so 0x1234 with two bytes gives {0x34, 0x12}.
                for (var count = 0; count < binBytes.Length; count++)
                    {
                    temp[(binBytes.Length) - (count + 1)] = binBytes[count];
                    }
                }
            return temp;
            }

        private static byte[] HexStringToBytes(string hexString)
            {
            byte[] binBytes = null;
            // Null or empty text returns null rather than an empty array.
            if (!string.IsNullOrEmpty(hexString))
                {
                if (hexString.Length%2 != 0)
                    {
                    // An odd number of digits gets a leading "0" so every byte has two digits:
                    // "ABC" becomes "0ABC", giving {0x0A, 0xBC}.
                    hexString = "0" + hexString;
                    }
                var length = hexString.Length/2;
                binBytes = new byte[length];
                for (int ptr = 0; ptr < length; ptr++)
                    {
                    var ptrStr = hexString.Substring(ptr*2, 2);
                    binBytes[ptr] = Convert.ToByte(ptrStr, BitSizeShort);
                    }
                }
            return binBytes;
            }

        public static void SaveFolderValues(string subKey, int[] data)
            {
            var key = Registry.CurrentUser.OpenSubKey(DefinedFilePaths.BaseRegistry + subKey);
            if (key == null)
                {
                key = Registry.CurrentUser.CreateSubKey(DefinedFilePaths.BaseRegistry + subKey);
                }
            else
                {
                key.Close();
                Registry.CurrentUser.DeleteSubKeyTree(DefinedFilePaths.BaseRegistry + subKey);
                key = Registry.CurrentUser.CreateSubKey(DefinedFilePaths.BaseRegistry + subKey);
                }

            for (var index = 0; index < data.Length; index++)
                {
                if (key != null)
                    {
                    // The number's text is used as both value name and value data. Repeated
                    // numbers write the same name, so duplicates collapse into one entry and
                    // GetFolderValues returns fewer items.
                    key.SetValue(data[index].ToString(CultureInfo.InvariantCulture),
                        data[index].ToString(CultureInfo.InvariantCulture));
                    }
                }
            key?.Close();
            }

        public static bool ValidateVIN(string vin)
            {
            Regex vinR;
            try
                {
                // Only the first seven characters are checked. Longer input passes when those
                // seven are letters, digits or underscores. Shorter input fails the length test,
                // and null is caught and gives false.
                if (vin.Length > 7)
                    {
                    vin = vin.Substring(0, 7);
                    }
                vinR = new Regex(@"^[a-zA-Z0-9_]*$");
                return vin.Length == 7 && vinR.IsMatch(vin);
                }
            catch
                {
                return false;
                }
            }

        public static bool IsNumeric(string stringToCheck)
            {
            // The pattern allows zero digits, so an empty string counts as numeric.
            var vinR = new Regex("^[0-9]*$");
            return vinR.Match(stringToCheck).Success;
            }

        public static byte[] StrToByteArray(string str)
            {
            // Characters outside ASCII are encoded as '?' by the default ASCII replacement
            // fallback.
            var encoding = new ASCIIEncoding();
            return encoding.GetBytes(str);
            }

        public static string BytesToAscii(byte[] data)
            {
            if (data == null)
                {
                return string.Empty;
                }
            var encoder = Encoding.ASCII;
            return encoder.GetString(data);
            }

        public static byte[] RemoveNullsRight(byte[] data)
            {
            var numToRemove = 0;

            // Counts zero bytes from the end until the first non-zero byte. An all-zero array ends
            // up empty, and an empty array stays empty.
            for (var count = 0; count < data.Length; count++)
                {
                if (data[(data.GetUpperBound(0)) - count] == 0)
                    {
                    numToRemove++;
                    }
                else
                    {
                    break;
                    }
                }
            var returnBytes = new byte[data.Length - numToRemove];
            for (var i = 0; i < returnBytes.Length; i++)
                {
                returnBytes[i] = data[i];
                }
            return returnBytes;
            }

        public static string Reverse(string strParam)
            {
            // Recursively moves the first character to the end: "abc" becomes Reverse("bc") + "a"
            // = "cba". Each character adds one level of recursion.
            return strParam.Length <= 1 ? strParam : Reverse(strParam.Substring(1)) + strParam.Substring(0, 1);
            }

        public static bool IsPalindrome(string strParam)
            {
            {
                var firstBound = (strParam.Length - 1);
                // Compares each character with its mirror up to the middle. For "abcba",
                // firstBound is 4 and midPoint is 2, so pairs (0,4), (1,3) and (2,2) are checked.
                var midPoint = firstBound/2;

                for (var i = 0; i <= midPoint; i++)
                    {
                    if (strParam.Substring(i, 1) != strParam.Substring(firstBound - i, 1))
                        {
                        return false;
                        }
                    }

                return true;
                }
            }

        public static string Left(string strParam, int iLen)
            {
            // Zero or a negative length returns the whole string. A length beyond the string
            // throws from Substring.
            return iLen <= 0 ? strParam : strParam.Substring(0, iLen);
            }

        public static string Right(string strParam, int iLen)
            {
            // Zero or a negative length returns the whole string, while a length beyond the string
            // is caught and gives an empty string. This differs from Left.
            if (iLen <= 0)
                {
                return strParam;
                }
            try
                {
                return strParam.Substring(strParam.Length - iLen, iLen);
                }
            catch (Exception)
                {
                return string.Empty;
                }
            }

        public static int CharCount(string strSource, string strToCount)
            {
            var charCount = 0;
            var position = strSource.IndexOf(strToCount, StringComparison.Ordinal);
            while (position != -1)
                {
                charCount++;
                // The search restarts one character after the start of the match, not after its
                // end, so overlapping matches count: "aaa" contains "aa" twice.
                strSource = strSource.Substring(position + 1);
                position = strSource.IndexOf(strToCount, StringComparison.Ordinal);
                }

            return charCount;
            }

        public static int CharCount(string strSource, string strToCount, bool ignoreCase)
            {
            // Lower-casing uses the current culture before the ordinal search.
            return ignoreCase ? CharCount(strSource.ToLower(), strToCount.ToLower()) : CharCount(strSource, strToCount);
            }

        public static string ToSingleSpace(string strParam)
            {
            var intDoubleSpace = strParam.IndexOf("  ", StringComparison.Ordinal);
            // Each pass removes one space from the first double space and recurses. "a    b" takes
            // three passes to reach "a b".
            return intDoubleSpace == -1 ? strParam : ToSingleSpace(strParam.Substring(0, intDoubleSpace) + strParam.Substring(intDoubleSpace + 1));
            }

        public static string Replace(string strText, string strFind, string strReplace)
            {
            var iLoc = strText.IndexOf(strFind, StringComparison.Ordinal);
            var strNewText = string.Empty;
            while (iLoc != -1)
                {
                // Rebuilds the text piece by piece: copies up to the match, appends the
                // replacement, then searches the rest. Text with no match is returned unchanged
                // because the leftover tail is appended.
                strNewText = strNewText + strText.Substring(0, iLoc) + strReplace;
                strText = strText.Substring(iLoc + strFind.Length);
                iLoc = strText.IndexOf(strFind, StringComparison.Ordinal);
                }
            if (strText.Length > 0)
                {
                strNewText += strText;
                }
            return strNewText;
            }

        public static CommandContainer[] ConvertXMLStringToContainer(string data)
            {
            CommandContainer[] returnArray;
            // The text is split only when a '|' appears after the first character. Each segment
            // becomes one container's command bytes, parsed by ConvertXMLStringToBytes.
            if (data.IndexOf("|", StringComparison.Ordinal) > 0)
                {
                var split = data.Split('|');
                returnArray = new CommandContainer[split.Length];

                var filler = 0;
                foreach (var s in split)
                    {
                    returnArray[filler].command = ConvertXMLStringToBytes(s);
                    filler++;
                    }
                }
            else
                {
                returnArray = new[]
                    {
                        new CommandContainer
                            {
                            command = ConvertXMLStringToBytes(data)
                            }
                    };
                }
            return returnArray;
            }

        public static byte[] ConvertXMLStringToBytes(string data)
            {
            if (data.Length == 0)
                {
                return new byte[0];
                }
            // One trailing comma is dropped, so "01,2A," parses like "01,2A" and gives {0x01,
            // 0x2A}. Each remaining token must be hex text, or Convert.ToByte throws.
            if (data.Substring(data.Length - 1, 1) == ",")
                {
                data = data.Substring(0, data.Length - 1);
                }
            var tempString = data.Split(',');
            var temp = new byte[tempString.GetUpperBound(0) + 1];
            for (var count = 0; count < temp.Length; count++)
                {
                temp[count] = Convert.ToByte(tempString[count], 16);
                }
            return temp;
            }

        public static string ConvertBytesToVersion(byte[] data, int start)
            {
            var tempBytes = new byte[3];
            for (var i = start; i < start + 3; i++)
                {
                tempBytes[i - start] = data[i];
                }
            // Three bytes from start print as decimal parts, so {1, 2, 10} becomes "1.2.10".
            return Convert.ToUInt16(tempBytes[0]).ToString(CultureInfo.InvariantCulture) + "." + Convert.ToUInt16(tempBytes[1]).ToString(CultureInfo.InvariantCulture) + "." + Convert.ToUInt16(tempBytes[2]).ToString(CultureInfo.InvariantCulture);
            }

        public static string ConvertBytesToDistance(byte[] data, int start, int length)
            {
            // The two bytes at start are read as a big-endian count of hundreds of kilometres.
            // Bytes 0x00,0x0A give 10 × 100 = 1000 km, and 1000 × 0.62 truncates to 620 "mil".
            var convInKM = SwitchEndianUInt16(BitConverter.ToUInt16(data, start))*100;
            var convInMil = (int)(convInKM*0.62);
            return convInKM.ToString(CultureInfo.InvariantCulture) + "km/" + convInMil.ToString(CultureInfo.InvariantCulture) + "mil";

            }

        public static string ConvertBytesToDistanceKM(byte[] data, int start, int length)
            {
            try
                {
                // An index past the array end is caught and gives an empty string rather than a
                // partial value.
                var convInKM = SwitchEndianUInt16(BitConverter.ToUInt16(data, start))*100;
                return convInKM.ToString(CultureInfo.InvariantCulture);
                }
            catch (Exception)
                {
                return string.Empty;
                }
            }

        public static string ConvertBytesToHexStringPart(byte[] data, int start, int length)
            {
            var tempBytes = new byte[length];
            // If the requested range runs past the data, the result is an empty string. Otherwise
            // the bytes are joined as two-digit hex with no separators, so {0x01, 0xAB} gives
            // "01AB".
            if (data.Length >= (start + length))
                {
                for (var i = start; i < start + length; i++)
                    {
                    tempBytes[i - start] = data[i];
                    }
                var tempString = string.Empty;
                for (var count = 0; count <= tempBytes.GetUpperBound(0); count++)
                    {
                    tempString += ConvertByteToHexString(tempBytes[count]);
                    }
                return tempString;
                }
            return string.Empty;
            }

        public static string ConvertBytesPartToString(byte[] data, int start, int length)
            {
            var tempBytes = new byte[length];
            if (data.Length >= (start + length))
                {
                for (var i = start; i < start + length; i++)
                    {
                    tempBytes[i - start] = data[i];
                    }
                // Gives the same text as ConvertBytesToHexStringPart, built by removing the spaces
                // from the spaced hex form.
                return ConvertBytesToHexString(tempBytes).Replace(" ", string.Empty);
                }
            return string.Empty;
            }

        public static string ConvertBytesPCodeToString(byte[] data, int start, int length)
            {
            var tempBytes = new byte[length];
            if (data.Length >= (start + length))
                {
                for (var i = start; i < start + length; i++)
                    {
                    tempBytes[i - start] = data[i];
                    }
                return ("P" + ConvertBytesToHexString(tempBytes).Replace(" ", string.Empty));
                }
            return string.Empty;
            }

        public static string RemoveLeadingZero(string input)
            {
            var temp = 0;
            // Finds the first character that is not '0'. "00120" gives "120". A string of only
            // zeros leaves the index at 0 and returns unchanged.
            for (var i = 0; i < input.Length; i++)
                {
                if (input.Substring(i, 1) != "0")
                    {
                    temp = i;
                    break;
                    }
                }
            return input.Substring(temp, input.Length - temp);
            }

        public static string ConvertBytesToVin(byte[] data, int start, int length)
            {
            var tempBytes = new byte[2];
            for (var i = 0; i < 2; i++)
                {
                // Bytes 2 and 3 of the data are taken as characters, whatever start is. The hex of
                // the requested range is appended and the last character dropped.
                tempBytes[i] = data[2 + i];
                }
            var tempString = string.Empty + Encoding.UTF7.GetString(tempBytes) + ConvertBytesPartToString(data, start, length);
            return Left(tempString, tempString.Length - 1);
            }

        public static string ConvertBytesToVINDS2(byte[] vin)
            {
            // A 17-byte input returns its last seven ASCII characters.
            if (vin.Length == 17)
                {
                return BytesToAscii(vin).Substring(vin.Length - 7, 7);
                }

            var tempString = string.Empty;
            if (vin.Length == 7)
                {
                var beginVIN = new byte[2];
                var count = 0;
                for (var i = 2; i < 4; i++)
                    {
                    beginVIN[count] = vin[i];
                    count++;
                    }
                tempString += Encoding.UTF7.GetString(beginVIN);

                // For seven bytes, two characters come from bytes 2–3 and six hex digits from
                // bytes 4–6. Dropping the last digit leaves seven characters in total.
                for (var i = 4; i < 7; i++)
                    {
                    tempString += ConvertByteToHexString(vin[i]);
                    }
                tempString = tempString.Substring(0, tempString.Length - 1);
                return tempString;
                }
            return string.Empty;
            }

        public static string ConvertBytesToAsciiString(byte[] data, int start, int length)
            {
            if (length < 1)
                {
                return string.Empty;
                }
            var tempBytes = new byte[length];
            if (data.Length >= (start + length))
                {
                for (var i = start; i < start + length; i++)
                    {
                    tempBytes[i - start] = data[i];
                    }
                // Decodes with UTF-7, so a '+' byte can start an encoded sequence instead of
                // standing for itself.
                return Encoding.UTF7.GetString(tempBytes);
                }
            return string.Empty;
            }

        public static string ConvertUint32ToHexString(uint value)
            {
            // On a little-endian host the reversal puts the most significant byte first, so 0x12AB
            // gives "000012AB".
            return ConvertBytesToHexString2(SwitchEndian(BitConverter.GetBytes(value)));

            }

        public static string ConvertUint16SToHexString(ushort[] data)
            {
            var returnString = string.Empty;
            var count = 0;
            while (count <= data.GetUpperBound(0))
                {
                // Convert.ToString of a ushort writes decimal, not hex, and every value, including
                // the last, is followed by a space.
                returnString += Convert.ToString(data[count]);
                returnString += " ";
                count++;
                }
            return returnString;
            }

        public static string ConvertBytesToHexString(byte[] data)
            {
            if (data == null)
                {
                return string.Empty;
                }
            var returnVal = string.Empty;
            foreach (var val in data)
                {
                returnVal += ConvertByteToHexString(val);
                returnVal += " ";
                }

            // Each byte is followed by a space and the trailing one is trimmed, so {0x01, 0x2A}
            // gives "01 2A". Null or empty input gives an empty string.
            return returnVal.TrimEnd();
            }

        public static string ConvertUint32FaultCodeToHex(uint faultCode)
            {
            var temp = BitConverter.GetBytes(faultCode);
            // Bytes are written from index 3 down to 0. On a little-endian host that puts the most
            // significant byte first: 0x12345678 gives "12345678".
            return ConvertByteToHexString(temp[3]) + ConvertByteToHexString(temp[2]) + ConvertByteToHexString(temp[1]) + ConvertByteToHexString(temp[0]);

            }
        public static string ConvertUintFaultCodeToHex(uint faultCode)
            {
            var temp = BitConverter.GetBytes(faultCode);
            // Only the low 16 bits are written, so 0x12345678 gives "5678".
            return ConvertByteToHexString(temp[1]) + ConvertByteToHexString(temp[0]);

            }

        public static string ConvertBytesToXMLHexString(byte[] data)
            {
            var returnString = string.Empty;
            if (data == null)
                {
                return string.Empty;
                }
            // Writes comma-separated hex with no trailing comma, the form ConvertXMLStringToBytes
            // reads back. An empty array has an upper bound of -1, so the loop does not run.
            for (var count = 0; count <= data.GetUpperBound(0); count++)
                {
                returnString += ConvertByteToHexString(data[count]);
                if (count < data.GetUpperBound(0))
                    {
                    returnString += ",";
                    }
                }
            return returnString;
            }

        public static string ConvertBytesToHexString2(byte[] data)
            {
            var returnVal = string.Empty;
            var count = 0;
            while (count <= data.GetUpperBound(0))
                {
                returnVal += ConvertByteToHexString(data[count]);
                count++;
                }
            return returnVal;
            }

        public static int ConvertBytesToInt(byte[] data)
            {
            // Only the first two bytes are read, in host order, so {0x34, 0x12} gives 0x1234 on a
            // little-endian host.
            return BitConverter.ToUInt16(data, 0);
            }

        public static byte[] ConvertStringToByteArray(string data)
            {
            var encoding = new ASCIIEncoding();
            return encoding.GetBytes(data);
            }

        public static string ConvertByteToHexString(byte val)
            {
            // Uppercase and zero-padded, so 10 gives "0A". Most hex formatters in the class build
            // on this method.
            return Convert.ToString(val, BitSizeShort).ToUpper().PadLeft(2, '0');
            }

        private static string NibbleToHexChar(byte nibble)
            {
            // Values above 15 fall through to "0". ParseBytePCode masks its argument to 0–15
            // before calling.
            if (nibble <= 9)
                {
                return nibble.ToString(CultureInfo.InvariantCulture);
                }
            if (nibble == 10)
                {
                return "A";
                }
            if (nibble == 11)
                {
                return "B";
                }
            if (nibble == 12)
                {
                return "C";
                }
            if (nibble == 13)
                {
                return "D";
                }
            if (nibble == 14)
                {
                return "E";
                }
            if (nibble == 15)
                {
                return "F";
                }
            return "0";
            }

        public static byte[] ConvertBMWMask(string bits)
            {
            // When "**" appears after the first character, only the text before the first comma is
            // kept. The empty dataMatch means ConvertOptionValue can only take its 'd', 'b' or 'h'
            // suffix branches, and anything else comes back as an empty array.
            if (bits.IndexOf("**", StringComparison.Ordinal) > 0)
                {
                bits = bits.Substring(0, bits.IndexOf(",", StringComparison.Ordinal));
                }
            return ConvertOptionValue(bits, string.Empty);
            }

        public static byte ConvertBitStringToByte(string bits)
            {
            // A lone "*" or "b" gives 0xFF, a byte with every bit set.
            if (bits == "*")
                {
                return 0xFF;
                }

            if (bits == "b")
                {
                return 0xFF;
                }

            var fill = string.Empty;
            // 'b' is stripped only when it appears after the first character, so a leading 'b'
            // stays and is treated as a non-'1' digit.
            if (bits.IndexOf('b') > 0)
                {
                bits = bits.Replace("b", string.Empty);
                }

            // Short strings are left-padded with zeros to eight digits: "101b" becomes "00000101",
            // which gives 0x05.
            if (bits.Length < 8)
                {
                for (int count = 0; count < (8 - bits.Length); count++)
                    {
                    fill += "0";
                    }
                bits = fill + bits;
                }

            byte returnVal = 0;
            for (var i = 0; i < bits.Length; i++)
                {
                if (bits.Substring(i, 1) != "1")
                    {
                    continue;
                    }
                // Position 0 is the most significant bit. Characters past position 7 match no case
                // and are ignored.
                switch (i)
                    {
                        case 0:
                            returnVal += 0x80;
                            break;

                        case 1:
                            returnVal += 0x40;
                            break;

                        case 2:
                            returnVal += 0x20;
                            break;

                        case 3:
                            returnVal += 0x10;
                            break;

                        case 4:
                            returnVal += 0x08;
                            break;

                        case 5:
                            returnVal += 0x04;
                            break;

                        case 6:
                            returnVal += 0x02;
                            break;

                        case 7:
                            returnVal += 0x01;
                            break;
                    }
                }
            return returnVal;
            }

        public static byte UpdateCodeValue(byte currentValue, byte newValue, byte mask)
            {
            // Replaces only the masked bits. Current 0xF0, new 0x0F and mask 0x3C give (0xF0 &
            // 0xC3) | (0x0F & 0x3C) = 0xC0 | 0x0C = 0xCC.
            return (byte)((currentValue & ~mask) | (newValue & mask));
            }

        public static bool CompareValueToOption(byte val1, byte val2, byte mask)
            {
            // Only the first value is masked, so the second must already be aligned inside the
            // mask. Bits of val2 outside the mask make the result false.
            if ((val1 & mask) == val2)
                {
                return true;
                }
            return false;
            }

        public static bool CompareBytes(byte[] val1, byte[] val2, byte mask, string dataType, byte bytePosition)
            {
            try
                {
                // For the first two data-type strings, one masked byte at bytePosition is checked
                // against val2[0]. "ALNU" compares that byte exactly, and any other type needs the
                // two arrays to match element by element. An index out of range is caught and
                // gives false.
                if ((dataType == "BMW") | (dataType == "NIST"))
                    {
                    return CompareValueToOption(val1[bytePosition], val2[0], mask);
                    }
                if (dataType == "ALNU")
                    {
                    if (val1[bytePosition] == val2[0])
                        {
                        return true;
                        }
                    return false;
                    }
                if (val1.Length != val2.Length)
                    {
                    return false;
                    }
                return val1.Where((t, count) => t != val2[count]).Any() == false;
                }
            catch
                {
                return false;
                }
            }

        public static byte ConvertOptionDataByDataMatch(byte inputValue, string dataMatch)
            {
            var returnValue = inputValue;
            if (dataMatch.IndexOf('b') > 0)
                {
                dataMatch = dataMatch.Replace("b", string.Empty);
                }
            var oneFound = false;
            // Finds the first '0' that follows a '1' and shifts the value left by the number of
            // characters from there to the end. "00110000" has its '1's at 2–3 and that '0' at 4,
            // so the shift is 8 - 4 = 4 and 0x03 becomes 0x30. A mask with no '0' after its '1's,
            // such as "00001111", leaves the value unshifted.
            for (var i = 0; i < dataMatch.Length; i++)
                {
                if (dataMatch.Substring(i, 1) == "1")
                    {
                    oneFound = true;
                    }
                if (oneFound && dataMatch.Substring(i, 1) == "0")
                    {
                    var count = dataMatch.Length - (i);
                    // The compound shift is truncated back to a byte, so bits shifted past bit 7
                    // are lost.
                    returnValue <<= count;
                    break;
                    }
                }
            return returnValue;
            }

        public static ushort ConvertByteStringToUInt16(string inputVal)
            {
            inputVal = inputVal.Replace("0x", string.Empty);
            // Odd lengths are padded to two or four digits, and longer text is cut to four digits.
            if (inputVal.Length == 1)
                {
                inputVal = "0" + inputVal;
                }
            if (inputVal.Length == 3)
                {
                inputVal = "0" + inputVal;
                }
            if (inputVal.Length > 4)
                {
                inputVal = inputVal.Substring(0, 4);
                }
            var tempBytes = new byte[inputVal.Length / 2];
            if (inputVal.Length > 2)
                {
                var loopVal = 0;
                for (var ptr = 0; ptr < inputVal.Length; ptr += 2)
                    {
                    tempBytes[loopVal] = Convert.ToByte(inputVal.Substring(ptr, 2), 0x10);
                    loopVal++;
                    }
                }
            else
                {
                // Two digits give a single byte value, so "2A" returns 42.
                return Convert.ToUInt16(Convert.ToByte(inputVal.Substring(0, 2), 0x10));
                }


            // Four digits become two bytes in text order and are read in host order. On a
            // little-endian host "1234" gives 0x3412, not 0x1234.
            return BitConverter.ToUInt16(tempBytes, 0);
            }

        public static ushort ConvertIntStringToUInt16(string inputVal)
            {
            // The 'd' suffix marks decimal text. Removing it leaves a plain number for
            // Convert.ToUInt16, which throws on text that is not a number or does not fit 16 bits.
            inputVal = inputVal.Replace("d", string.Empty);
            return Convert.ToUInt16(inputVal);
            }

        public static string ConvertCommandContainerToString(CommandContainer[] commands)
            {
            var retStr = string.Empty;
            var count = 0;
            if (commands == null)
                {
                return string.Empty;
                }
            foreach (var cmd in commands)
                {
                if (count > 0)
                    {
                    retStr += "|";
                    }
                // Commands are joined with "|", and each one is written as space-separated hex.
                // Null input gives an empty string.
                retStr += ConvertBytesToHexString(cmd.command);
                count++;
                }

            return retStr;
            }

        public static ushort ConvertBinStringToUint16(string bits)
            {
            // The bits are summed into a byte before widening, so the result never exceeds 255.
            // 'b' is removed wherever it appears, and "*" has no special meaning here.
            byte returnVal = 0;
            bits = bits.Replace("b", string.Empty);
            var fill = string.Empty;
            if (bits.Length < 8)
                {
                for (int count = 0; count < (8 - bits.Length); count++)
                    {
                    fill += "0";
                    }
                bits = fill + bits;
                }

            for (var i = 0; i < bits.Length; i++)
                {
                if (bits.Substring(i, 1) != "1")
                    {
                    continue;
                    }
                switch (i)
                    {
                        case 0:
                            returnVal += 0x80;
                            break;

                        case 1:
                            returnVal += 0x40;
                            break;

                        case 2:
                            returnVal += 0x20;
                            break;

                        case 3:
                            returnVal += 0x10;
                            break;

                        case 4:
                            returnVal += 0x08;
                            break;

                        case 5:
                            returnVal += 0x04;
                            break;

                        case 6:
                            returnVal += 0x02;
                            break;

                        case 7:
                            returnVal += 0x01;
                            break;
                    }
                }
            return returnVal;
            }

        public static string CleanUpSpaceDeliminators(string input)
            {
            input = input.Replace("\n", " ");
            input = input.Replace("\r", " ");
            input = input.Replace("\t", " ");
            // Replace makes one pass, so each run of spaces is only halved: four spaces become
            // two, not one.
            input = input.Replace("  ", " ");
            return input;
            }

        public static byte[] ConvertByteValue(string inputVal)
            {
            if (inputVal.Length > 2)
                {
                // Three digits get a leading zero and become two bytes: "1A2" becomes "01A2",
                // giving {0x01, 0xA2}. Characters after the fourth are ignored.
                if (inputVal.Length == 3)
                    {
                    inputVal = "0" + inputVal;
                    }
                return new[]
                    {
                    Convert.ToByte(inputVal.Substring(0, 2), BitSizeShort),
                    Convert.ToByte(inputVal.Substring(2, 2), BitSizeShort)
                    };
                }
            if (inputVal.Length == 1)
                {
                inputVal = "0" + inputVal;
                }
            return new[]
                {
                Convert.ToByte(inputVal, BitSizeShort)
                };
            }

        public static int GetByteStringLength(string inputVal)
            {
            var gt2 = false;
            var tempStrs = inputVal.Split(' ');

            // If any token is longer than three characters, every token is counted as two bytes.
            // "12 34" gives 2 and "1234 5678" gives 4.
            foreach (var t in tempStrs)
                {
                if (t.Length > 3)
                    {
                    gt2 = true;
                    }
                }

            if (gt2)
                {
                return tempStrs.Length * 2;
                }
            return tempStrs.Length;
            }

        public static byte[] ConvertOptionValue(string inputVal, string dataMatch)
            {
            var returnValue = new byte[0];

            // The suffix markers 'd' (decimal), 'b' (bit string) and 'h' (hex) are tested in that
            // order, each only when it appears after the first character. The first one found
            // decides the format.
            if (inputVal.IndexOf('d') > 0)
                {
                inputVal = inputVal.Replace("d", string.Empty);
                var temp = Convert.ToByte(inputVal);
                var tempBytes = new byte[1];
                // The decimal value is aligned to the mask only when dataMatch is itself a bit
                // string. "3d" with "00110000b" gives 0x30.
                if (dataMatch.IndexOf('b') > 0)
                    {
                    tempBytes[0] = ConvertOptionDataByDataMatch(temp, dataMatch);
                    }
                else
                    {
                    tempBytes[0] = temp;
                    }
                return tempBytes;
                }
            if (inputVal.IndexOf('b') > 0)
                {
                var temp = ConvertBitStringToByte(inputVal);
                return new[]
                    {
                        ConvertOptionDataByDataMatch(temp, dataMatch)
                    };
                }
            if (inputVal.IndexOf('h') > 0)
                {
                var temp = Convert.ToByte(inputVal.Replace("h", string.Empty), BitSizeShort);
                return new[]
                    {
                    temp
                    };
                }
            if (dataMatch == "BMW")
                {
                // The length test runs before "0x" is removed. "0x1A" (four characters) goes to
                // the single-byte path, while "0x01 0x02" is split into {0x01, 0x02}.
                if (inputVal.Length > 4)
                    {
                    inputVal = inputVal.Replace("0x", string.Empty);
                    var strBytes = inputVal.Split(' ');
                    var tempBytes = new byte[strBytes.Length];
                    var tempPtr = 0;
                    foreach (var tempStr in strBytes)
                        {
                        tempBytes[tempPtr] = Convert.ToByte(tempStr, BitSizeShort);
                        tempPtr++;
                        }
                    return tempBytes;
                    }
                inputVal = inputVal.Replace("0x", string.Empty);
                var tempByte = Convert.ToByte(inputVal, BitSizeShort);
                return new[]
                    {
                    tempByte
                    };
                }
            if (dataMatch == "NIST")
                {
                var strBytes = inputVal.Split(' ');
                var tempBytes = new byte[strBytes.Length];
                var tempPtr = 0;
                foreach (var tempStr in strBytes)
                    {
                    // No radix is given, so the tokens are read as decimal: "10 20" gives {10,
                    // 20}.
                    tempBytes[tempPtr] = Convert.ToByte(tempStr);
                    tempPtr++;
                    }
                return tempBytes;
                }
            if (dataMatch == "0x")
                {
                var strBytes = inputVal.Split(' ');
                var tempBytes = new byte[strBytes.Length];
                var tempPtr = 0;
                foreach (var tempStr in strBytes)
                    {
                    tempBytes[tempPtr] = Convert.ToByte(tempStr, BitSizeShort);
                    tempPtr++;
                    }
                return tempBytes;
                }

            // Input that fits none of the suffixes or data-match types comes back as an empty
            // array.
            return returnValue;
            }

        public static bool IsBitFlagged(byte data, int position)
            {
            // Positions run from 1 (least significant) to 8 (most significant). Each higher bit is
            // tested and then subtracted, so 0xA0 at position 6 drops 0x80, leaving 0x20, which
            // matches. Positions outside 1–8 give false.
            if ((position == 8) && (data >= 0x80))
                {
                return true;
                }

            if (data >= 0x80)
                {
                data -= 0x80;
                }

            if ((position == 7) && (data >= 0x40))
                {
                return true;
                }

            if (data >= 0x40)
                {
                data -= 0x40;
                }

            if ((position == 6) && (data >= 0x20))
                {
                return true;
                }

            if (data >= 0x20)
                {
                data -= 0x20;
                }

            if ((position == 5) && (data >= 0x10))
                {
                return true;
                }

            if (data >= 0x10)
                {
                data -= 0x10;
                }

            if ((position == 4) && (data >= 0x8))
                {
                return true;
                }
            if (data >= 0x8)
                {
                data -= 0x8;
                }

            if ((position == 3) && (data >= 0x4))
                {
                return true;
                }

            if (data >= 0x04)
                {
                data -= 0x04;
                }

            if ((position == 2) && (data >= 0x2))
                {
                return true;
                }

            if (data >= 0x02)
                {
                data -= 0x02;
                }

            if ((position == 1) && (data >= 0x1))
                {
                return true;
                }

            return false;
            }


        public static bool IsBitSet(byte pInput, int pPosition)
            {
            return GetBits(pInput, pPosition, 1, false) == 1;
            }

        public static byte GetBits(byte pInput, int pStartIndex, int pLength, bool pShift)
            {
            var vRetVal = 0x00;
            var vShiftCount = 1;

            // Input 0x01 with start 1 returns 1 straight away, whatever the length.
            if (pInput == 0x01 && pStartIndex == 1)
                {
                return pInput;
                }

            // SizeOf gives the position of the highest set bit. The loop below runs at most that
            // many times, so bits above it are never read.
            var vSize = SizeOf(pInput);

            if (pStartIndex < 1 || pStartIndex > 16)
                {
                throw new ArgumentException("Invalid length", "pLength");
                }

            if (pLength < 0x00 || pLength + pStartIndex > 0x09)
                {
                throw new ArgumentException("Invalid index", "pStartIndex");
                }

            // Start positions are 1-based from the least significant bit, and the extracted bits
            // are packed at the low end. 0xF0 with start 5 and length 2 reads bits 5 and 6, giving
            // 0b11 = 3.
            for (var vIndex = pStartIndex; (vIndex < (pLength + pStartIndex) && vShiftCount <= vSize); vShiftCount++, vIndex++)
                {
                var vTest = 1 << (vIndex - 1);
                if ((pInput & vTest) == vTest)
                    {
                    vRetVal = vRetVal | (0x1 << (vShiftCount - 1));
                    }
                }

            // With shifting on, the result moves left by the highest set position minus the loop
            // count. In the 0xF0 example the count ends at 3 and the highest set position is 8, so
            // 3 << 5 = 0x60.
            if (pShift && vShiftCount < vSize)
                {
                vRetVal <<= vSize - vShiftCount;
                }

            return (byte)vRetVal;
            }

        public static int SizeOf(byte pInput)
            {
            var vRetVal = 00;

            if (pInput == 0x00)
                {
                vRetVal = 0x00;
                }
            else if (pInput == 0x01)
                {
                vRetVal = 0x01;
                }
            else
                {
                // Scans from bit 8 down to bit 2 for the highest set bit: 0x06 gives 3, and any
                // byte from 0x80 up gives 8. Zero and one are handled above as 0 and 1.
                for (int i = 8; i > 0x01; i--)
                    {
                    int vTest = 1 << (i - 1);
                    if ((pInput & vTest) == vTest)
                        {
                        vRetVal = i;
                        break;
                        }
                    }
                }

            return vRetVal;
            }

        public static byte GetBits(byte pInput, int pStartIndex)
            {
            // The length 9 - start takes every bit from the start position through bit 8.
            return GetBits(pInput, pStartIndex, 9 - pStartIndex, false);
            }

        public static byte GetBits(byte pInput, int pStartIndex, bool pShift)
            {
            return GetBits(pInput, pStartIndex, 9 - pStartIndex, pShift);
            }

        public static byte GetBits(byte pInput, int pStartIndex, int pLength)
            {
            return GetBits(pInput, pStartIndex, pLength, false);
            }

        public static string GetEncryptedFileString(string sInputFilename, string sKey)
            {
            var DES = new DESCryptoServiceProvider();

            //A 64 bit key and IV is required for this provider.
            //Set secret key For DES algorithm.
            DES.Key = Encoding.ASCII.GetBytes(sKey);
            //Set initialization vector.
            DES.IV = Encoding.ASCII.GetBytes(sKey);

            //Create a file stream to read the encrypted file back.
            var fsread = new FileStream(sInputFilename,
                FileMode.Open,
                FileAccess.Read);
            //Create a DES decryptor from the DES instance.
            var desdecrypt = DES.CreateDecryptor();
            //Create crypto stream set to read and do a 
            //DES decryption transform on incoming bytes.
            var cryptostreamDecr = new CryptoStream(fsread,
                desdecrypt,
                CryptoStreamMode.Read);

            // Disposing the reader closes the crypto stream it wraps along with the file stream
            // under it. The whole decrypted content comes back as text.
            using (var reader = new StreamReader(cryptostreamDecr))
                {
                return reader.ReadToEnd();
                }
            }

        public static Stream GetEncryptedFile(string sInputFilename, string sKey)
            {
            var DES = new DESCryptoServiceProvider();

            //A 64 bit key and IV is required for this provider.
            //Set secret key For DES algorithm.
            DES.Key = Encoding.ASCII.GetBytes(sKey);
            //Set initialization vector.
            DES.IV = Encoding.ASCII.GetBytes(sKey);

            //Create a file stream to read the encrypted file back.
            var fsread = new FileStream(sInputFilename,
                FileMode.Open,
                FileAccess.Read);
            //Create a DES decryptor from the DES instance.
            var desdecrypt = DES.CreateDecryptor();
            //Create crypto stream set to read and do a 
            //DES decryption transform on incoming bytes.
            var cryptostreamDecr = new CryptoStream(fsread,
                desdecrypt,
                CryptoStreamMode.Read);

            // The returned stream owns the open file, and the caller must dispose it to release
            // the file.
            return cryptostreamDecr;
            }

        public static void EncryptFile(string sInputFilename,
            string sOutputFilename,
            string sKey)
            {
            var fsInput = new FileStream(sInputFilename,
                FileMode.Open,
                FileAccess.Read);

            var fsEncrypted = new FileStream(sOutputFilename,
                FileMode.Create,
                FileAccess.Write);

            var DES = new DESCryptoServiceProvider();

            //A 64 bit key and IV is required for this provider.
            //Set secret key For DES algorithm.
            DES.Key = Encoding.ASCII.GetBytes(sKey);
            //Set initialization vector.
            DES.IV = Encoding.ASCII.GetBytes(sKey);

            //Create DES encryptor from this instance/
            var desencrypt = DES.CreateEncryptor();

            //Create crypto steam set to read and do a DES encryption transform
            //on incoming bytes
            var cryptostream = new CryptoStream(fsEncrypted,
                desencrypt,
                CryptoStreamMode.Write);

            // The whole input file is read into memory and encrypted in one write.
            var bytebuffer = new byte[fsInput.Length];
            fsInput.Read(bytebuffer, 0, bytebuffer.Length);
            cryptostream.Write(bytebuffer, 0, bytebuffer.Length);


            // The crypto stream is closed first so its final padded block is written before the
            // output file is closed. Reversing this order would leave a truncated ciphertext.
            cryptostream.Close();
            fsInput.Close();
            fsEncrypted.Close();
            }

        public static bool IsDecimal(string theValue)
            {
            double retNum;

            // Parsing uses the current culture, so whether "1.5" or "1,5" is accepted depends on
            // the machine's settings.
            var isNum = double.TryParse(theValue, out retNum);
            return isNum;
            }

        public static void Beep(int numBeeps)
            {
            for (var count = 0; count < numBeeps; count++)
                {
                Console.Beep();
                // The 100 ms pause after each beep keeps consecutive beeps from running together.
                System.Threading.Thread.Sleep(100);
                }
            }

        public static string ConvertByteToBCD(byte data)
            {
            // A byte's hex digits match its BCD digits, so 0x42 gives "42". Nibbles above 9 show
            // up as letters.
            return ConvertByteToHexString(data);
            }

        public static string ConvertBytesToBCD(byte[] data)
            {
            return ConvertBytesToHexString(data).Replace(" ", string.Empty);
            }

        public static string ConvertBytesToBCD(byte[] data, int start, int stop)
            {
            // The stop index is exclusive. Bytes start through stop - 1 are converted, and a stop
            // below start throws on the negative array size.
            var returnData = new byte[stop - start];
            var fill = 0;

            for (var count = start; count < stop; count++)
                {
                returnData[fill++] = data[count];
                }
            return ConvertBytesToHexString(returnData).Replace(" ", string.Empty);
            }

        public static string ResultsToBCD(byte[] data)
            {
            if (data.Length < 1)
                {
                return string.Empty;
                }
            // Empty input is caught above and gives an empty string.
            return data.Aggregate(string.Empty, (current, b) => current + ConvertByteToHexString(b));
            }

        public static string FormatDateString(string data)
            {
            // Strings shorter than six characters are returned unchanged. Otherwise "010203"
            // becomes "01/02/03", and anything past the sixth character is dropped.
            return data.Length < 6
                       ? data
                       : string.Concat(data.Substring(0, 2), "/", data.Substring(2, 2), "/", data.Substring(4, 2));
            }

        public static string FormatPorschePartNum(string partNum)
            {
            try
                {
                if (partNum.Length < 9)
                    {
                    return partNum;
                    }
                if (partNum.Substring(0, 1) == "0")
                    {
                    partNum = partNum.Substring(1, 3) + "." + partNum.Substring(4, 3) + "." + partNum.Substring(7, 3) +
                              "." + partNum.Substring(10, 2);
                    }
                else
                    {
                    partNum = partNum.Substring(0, 3) + "." + partNum.Substring(3, 3) + "." + partNum.Substring(6, 3) +
                              "." + partNum.Substring(9, 2);
                    }
                return partNum;
                }
            catch
                {
                return partNum;
                }
            }

        public static string ReadInnerTextLocalizedCoding(string xmlData, string currentCulture)
            {
            // Text without an "<INNERTEXT" element is returned as it is, with no parsing.
            if (xmlData.IndexOf("<INNERTEXT", StringComparison.Ordinal) == -1)
                {
                return xmlData;
                }
            var englishText = string.Empty;
            var innerText = string.Empty;
            var xmlNamespaceManager = new XmlNamespaceManager(new NameTable());

            var context = new XmlParserContext(null, xmlNamespaceManager, null, XmlSpace.None);
            // The fragment is parsed as element content. Setting XmlResolver to null means no
            // external entities or DTDs are resolved.
            var reader = new XmlTextReader(xmlData, XmlNodeType.Element, context)
                {
                // Ignore insignificant whitespace to save processing cost
                WhitespaceHandling = WhitespaceHandling.None,
                XmlResolver = null
                };
            while (reader.Read())
                {
                switch (reader.NodeType)
                    {
                        case XmlNodeType.Text:
                            // Element text
                            if (reader.XmlLang == "en")
                                {
                                englishText = reader.Value;
                                }
                            if (reader.XmlLang == currentCulture)
                                {
                                innerText = reader.Value;
                                }
                            break;

                        case XmlNodeType.Element:
                            // Open element
                            break;

                        case XmlNodeType.EndElement:
                            // Close element
                            break;
                    }
                }
            // When the current culture has no text, the English text is used, and if neither
            // exists the result is an empty string.
            if (innerText == string.Empty)
                {
                return englishText;
                }
            return innerText;
            }

        public static int CheckBitInt(byte data, byte mask)
            {
            // True only when every masked bit is set, so a zero mask always gives 1.
            if ((data & mask) == mask)
                {
                return 1;
                }
            return 0;
            }

        public static bool CheckBit(byte[] data, int bytePos, byte mask)
            {
            if ((data[bytePos] & mask) == mask)
                {
                return true;
                }
            return false;
            }

        public static bool ValidateData(string data, string regexPattern)
            {
            // The pattern is not anchored here, so a match anywhere in the text counts unless the
            // pattern has its own ^ and $.
            var vinR = new Regex(regexPattern);
            return vinR.Match(data).Success;
            }

        public static uint ConvertFCByteToInt(uint currentCode)
            {
            // Values above 255 have their hex digits re-read as decimal: 0x1234 (4660) becomes
            // 1234. A hex digit from A to F makes the decimal parse throw.
            return currentCode > 255 ? Convert.ToUInt32(Convert.ToString(currentCode, 0x10), 10) : currentCode;
            }

        public static byte Calculate7BitParity(byte address)
            {
            // For input below 0x80, the multiply, mask and modulo 0x1FF gather the bits so the low
            // bit of the result is the parity: 1 when the number of set bits is odd. The parity
            // covers all eight input bits, computed before bit 7 is cleared.
            var foundOddParity = (int)((long)((address * 0x0101010101010101UL) & 0x8040201008040201UL) % 0x1FF & 1);
            address = (byte)(address << 1);
            address = (byte)(address >> 1);
            // Bit 7 is set when the count of ones is even, so 0x03 (two ones) becomes 0x83 and
            // 0x07 (three ones) stays 0x07. The result always has an odd number of ones when the
            // input is below 0x80.
            if (foundOddParity == 0)
                {
                address = (byte)(address | 0x80);
                }
            return address;
            }


        public static string RemoveGarbageChars(string data)
            {
            // Only characters with codes 33–126 are kept, so spaces are removed along with control
            // characters.
            return data.Where(a => a > 32 & a < 127).Aggregate(string.Empty, (current, a) => current + a);
            }

        public static string IntToPCode(UInt16 val)
            {
            // On a little-endian host the reversal puts the high byte first. 0x4123 becomes {0x41,
            // 0x23}, which ParseBytePCode and the hex formatter turn into "C0123".
            return ConvertBytesToPCode(SwitchEndian(BitConverter.GetBytes(val)));
            }

        public static string IntToPCodeVAG(UInt16 val)
            {
            // The value is written in decimal, padded to four digits and prefixed with "P", so 123
            // gives "P0123".
            var temp = Convert.ToString(val).PadLeft(4, '0');

            return "P" + temp;
            }

        public static string ConvertUintToPCode(UInt16 val)
            {
            return ConvertBytesToPCode(SwitchEndian(BitConverter.GetBytes(val)));
            }

        public static string ConvertBytesToPCode(byte[] data)
            {
            var returnVal = string.Empty;

            // Only two- or three-byte inputs are formatted. The first byte gives the letter and
            // two digits, and the rest are plain hex. Any other length gives an empty string.
            if (data.Length == 2)
                {
                returnVal = ParseBytePCode(data[0]);
                returnVal += ConvertByteToHexString(data[1]);
                }
            else if (data.Length == 3)
                {
                returnVal = ParseBytePCode(data[0]);
                returnVal += ConvertByteToHexString(data[1]);
                returnVal += ConvertByteToHexString(data[2]);
                }

            return returnVal;
            }

        public static string ParseBytePCode(byte data)
            {
            var returnVal = string.Empty;
            var returnModifier = string.Empty;

            // Bits 7–6 give the letter, bits 5–4 the digit 0–3, and the low nibble a hex digit.
            // 0x71 gives "C", "3" and "1", the layout PCodeToByteCode builds.
            var temp = (byte)(data & 0xC0);

            switch (temp)
                {
                    case 0x00:
                        returnVal = "P";
                        break;

                    case 0x40:
                        returnVal = "C";
                        break;

                    case 0x80:
                        returnVal = "B";
                        break;

                    case 0xC0:
                        returnVal = "U";
                        break;
                    }

            temp = (byte)(data & 0x30);

            switch (temp)
                {
                    case 0x00:
                        returnModifier = "0";
                        break;

                    case 0x10:
                        returnModifier = "1";
                        break;

                    case 0x20:
                        returnModifier = "2";
                        break;

                    case 0x30:
                        returnModifier = "3";
                        break;
                    }

            var codeStr = NibbleToHexChar((byte)(data & 0x0F));

            return returnVal + returnModifier + codeStr;
            }

        public static uint ConvertBytestoUint(byte[] data, bool swapEndian)
            {
            var tempBytes = new byte[4];
            // Longer input keeps its first four bytes. Shorter input is right-aligned in a
            // four-byte buffer, so {0x12, 0x34} becomes {0, 0, 0x12, 0x34}.
            if (data.Length > 4)
                {
                for (var j = 0; j < 4; j ++)
                    {
                    tempBytes[j] = data[j];
                    }
                }
            else
                {
                data.CopyTo(tempBytes, 4 - data.Length);
                }
            // With swapping, {0, 0, 0x12, 0x34} reverses and reads as 0x1234 on a little-endian
            // host. Without it, the same buffer reads as 0x34120000.
            if (swapEndian)
                {
                return BitConverter.ToUInt32(SwitchEndian(tempBytes), 0);
                }
            return BitConverter.ToUInt32(tempBytes, 0);
            }

        public static int ConvertBytestoInt(byte[] data, bool swapEndian)
            {
            var tempBytes = new byte[4];
            if (data.Length > 4)
                {
                for (var j = 0; j < 4; j++)
                    {
                    tempBytes[j] = data[j];
                    }
                } else
                {
                data.CopyTo(tempBytes, 4 - data.Length);
                }
            if (swapEndian)
                {
                return BitConverter.ToInt32(SwitchEndian(tempBytes), 0);
                }
            return BitConverter.ToInt32(tempBytes, 0);
            }

        public static byte[] GetCurrentDateUDSByteFormat()
            {

            var dateBytes = new byte[3];
            var now = DateTime.Now;

            var year = now.Year;

            var month = now.Month;
            var day = now.Day;

            var strYear = year.ToString(CultureInfo.InvariantCulture).Substring(2, 2);
            var strMonth = month.ToString(CultureInfo.InvariantCulture);
            var strDay = day.ToString(CultureInfo.InvariantCulture);

            // Decimal text is parsed as hex, which gives BCD: month 9 becomes 0x09 and day 25
            // becomes 0x25. The year keeps only its last two digits.
            var byteYear = Convert.ToByte(strYear, BitSizeShort);
            var byteMonth = Convert.ToByte(strMonth, BitSizeShort);
            var byteDay = Convert.ToByte(strDay, BitSizeShort);


            dateBytes[0] = byteYear;
            dateBytes[1] = byteMonth;
            dateBytes[2] = byteDay;

            return dateBytes;
            }

        public static DateTime ByteArrayToDateTimeUDS(byte[] data)
            {
            uint year, month, day;
            if (data.Length != 4)
                {
                return new DateTime();
                }

            // The four bytes are read as a big-endian 32-bit value packed as year offset (bits
            // 31–26, added to 2000), month (25–22), day (21–17), hour (16–12), minute (11–6) and
            // second (5–0). Input of any other length gives the default DateTime.
            var tempUint = BitConverter.ToUInt32(SwitchEndian(data), 0);

            year = (tempUint >> 26) + 2000;
            month = ((tempUint << 6) >> 28);
            day = ((tempUint << 10) >> 27);
            var hour = ((tempUint << 15) >> 27);
            var minute = ((tempUint << 20) >> 26);
            var second = ((tempUint << 26) >> 26);

            // Fields outside the calendar, such as month 0, make the DateTime constructor throw,
            // and nothing here catches it.
            var rVal = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second);
            return rVal;
            }

        public static int ByteBCDToInt(byte val)
            {
            try
                {
                // 0x42 becomes "42", which gives 42. A nibble above 9 gives text such as "4A",
                // which fails to parse and returns 0.
                var tempString = ConvertByteToBCD(val);
                return Convert.ToInt32(tempString);
                }
            catch
                {
                return 0;
                }
            }

        public static string BytesToDateUDS(byte[] data)
            {
            try
                {
                // Three BCD bytes are read as year offset from 2000, month and day, then written
                // as a short date in the current culture. Missing bytes or an impossible date give
                // an empty string.
                var date = new DateTime(ByteBCDToInt(data[0]) + 2000, ByteBCDToInt(data[1]), ByteBCDToInt(data[2]));
                return date.ToShortDateString();
                }
            catch
                {
                return string.Empty;
                }
            }

        public static string GetLogFileNameByDate(string prefix, string suffix, DateTime fileDate)
            {
            // The prefix and suffix become part of the format string, so a brace in either is read
            // as a format item and can throw.
            return string.Format(prefix + "_{0:MM_dd_yyyy}" + suffix, fileDate);
            }

        public static bool CheckContains(string source, string toCheck, StringComparison comp)
            {
            // An empty toCheck is found at index 0, so it counts as contained.
            return source.IndexOf(toCheck, comp) >= 0;
            }

        public static int RoundToNearest(int iNumberToRound, int iToNearest)
            {
            var bRecomendWinter = false;

            // A remainder of at least half the step rounds up. With a step of 100, 1234 has
            // remainder 34 and gives 1200, while 1250 has remainder 50 and gives 1300. An input of
            // exactly 550 always rounds up, and a zero step throws on the modulo.
            var iModulus = iNumberToRound % iToNearest;

            if (iNumberToRound == 550)
                {
                bRecomendWinter = true;
                }


            if (bRecomendWinter == true)
                {
                return iNumberToRound - iModulus + iToNearest;
                }
            if (iModulus * 2 >= iToNearest)
                {
                return iNumberToRound - iModulus + iToNearest;
                }
            if (iModulus * 2 < iToNearest)
                {
                return iNumberToRound - iModulus;
                }
            return 0;

            }

        public static byte ConvertIntToBCDByte(int val)
            {
            // The decimal digits are read as hex, so 45 becomes 0x45. Values of 100 or more do not
            // fit a byte and throw.
            return Convert.ToByte(Convert.ToString(val, 10), BitSizeShort);
            }

        public static byte[] GetCurrentUDSDate()
            {
            var rVal = new byte[8];
            var now = DateTime.Now;

            // The layout is hour, minute, second, day and month in BCD. The year goes into bytes
            // 5–6 as big-endian binary, not BCD, and byte 7 is the constant 0x80.
            rVal[0] = ConvertIntToBCDByte(now.Hour);
            rVal[1] = ConvertIntToBCDByte(now.Minute);
            rVal[2] = ConvertIntToBCDByte(now.Second);
            rVal[3] = ConvertIntToBCDByte(now.Day);
            rVal[4] = ConvertIntToBCDByte(now.Month);
            now = DateTime.Now;
            BitConverter.GetBytes(SwitchEndianUInt16((ushort)now.Year)).CopyTo(rVal, 5);
            rVal[7] = 0x80;
            return rVal;
            }

        public static bool TestBit(byte inputByte, byte mask)
            {
            // Same all-bits test as CheckBitInt, returned as a bool.
            return (inputByte & mask) == mask;
            }
        }
    }
