/*
 * Describes one input field: a description, an expected length, a format value from InputFormats,
 * a length to convert to, a byte mask, a bit length and a format-mask string. Each is held in a
 * plain property that stores and returns its value without checks.
 */
namespace DiagnoseFramework
{
    public class InputMaskFormat
    {
        private string inputDescription;
        /// <summary>
        /// InputLength, ConvertToLength and BitLength accept any int; nothing here checks that they
        /// agree with each other or with the mask's size.
        /// </summary>
        private int inputLength;
        /// <summary>
        /// An unset inputFormat holds the InputFormats value whose number is zero.
        /// </summary>
        private InputFormats inputFormat;
        private int convertToLength;
        private byte[] mask;
        private int bitLength;
        private string inputFormatMask;

        public string InputDescription
        {
            get
            {
                return inputDescription;
            }
            set
            {
                inputDescription = value;
            }
        }

        public int InputLength
        {
            get
            {
                return inputLength;
            }
            set
            {
                inputLength = value;
            }
        }

        public InputFormats InputFormat
        {
            get
            {
                return inputFormat;
            }
            set
            {
                inputFormat = value;
            }
        }

        public int ConvertToLength
        {
            get
            {
                return convertToLength;
            }
            set
            {
                convertToLength = value;
            }
        }

        /// <summary>
        /// Mask returns the stored array itself, so changing its elements changes this object's
        /// mask too; it is null until assigned.
        /// </summary>
        public byte[] Mask
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
            }
        }

        public int BitLength
        {
            get
            {
                return bitLength;
            }
            set
            {
                bitLength = value;
            }
        }

        public string InputFormatMask
        {
            get
            {
                return inputFormatMask;
            }
            set
            {
                inputFormatMask = value;
            }
        }
    }
}
