/*
 * Describes one argument of a service function: the base command it belongs to, a byte position,
 * lengths, a data type name and an input mask. Every member is a plain stored value with no
 * validation. Keeping BytePos, CommandDataLength and InputLength consistent with the length of
 * BaseCommand is up to whoever fills the object.
 */
namespace DiagnoseFramework
{
    public class ServiceFunctionArguments
    {
        private byte[] baseCommand;
        private int bytePos;
        private int commandDataLength;
        private string dataType;
        private int inputLength;
        private InputMaskFormat inputMask;

        /// <summary>
        /// Returns the stored array itself, so edits made through the returned reference change
        /// this object; it is null until assigned.
        /// </summary>
        public byte[] BaseCommand
        {
            get
            {
                return this.baseCommand;
            }
            set
            {
                this.baseCommand = value;
            }
        }

        /// <summary>
        /// BytePos and the two lengths default to 0 and accept any int, including negative values.
        /// </summary>
        public int BytePos
        {
            get
            {
                return this.bytePos;
            }
            set
            {
                this.bytePos = value;
            }
        }

        public int CommandDataLength
        {
            get
            {
                return this.commandDataLength;
            }
            set
            {
                this.commandDataLength = value;
            }
        }

        /// <summary>
        /// The data type is free text, and null when never set.
        /// </summary>
        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
            }
        }

        public int InputLength
        {
            get
            {
                return this.inputLength;
            }
            set
            {
                this.inputLength = value;
            }
        }

        public InputMaskFormat InputMask
        {
            get
            {
                return this.inputMask;
            }
            set
            {
                this.inputMask = value;
            }
        }
    }
}
