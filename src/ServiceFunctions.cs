/*
 * Groups what describes one service function: its text, three command sequences, messages, flags
 * kept as strings, the expected actual value results and the argument descriptions. It holds no
 * logic. Each property stores and returns exactly what it is given, arrays by reference, and any
 * member never assigned stays null or, for ServiceType, at its default value.
 */
namespace DiagnoseFramework
{
    public class ServiceFunctions
    {
        private string description;
        private CommandContainer[] startCommand;
        private CommandContainer[] refreshCommand;
        private CommandContainer[] stopCommand;
        private string warningMessage;
        private string infoMessage;
        private string operationType;
        private string seedKeyRequired;
        private string dmeType;
        private ActualValues[] actualValueResults;
        private ServiceFunctionArguments[] arguments;
        private ServiceFunctionType serviceType;

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// StartCommand, RefreshCommand and StopCommand are independent sequences. Any of them can
        /// be turned into a list of byte arrays with ProtocolUtil.ConvertCommandContainerToList,
        /// which keeps the order and throws if the array is still null.
        /// </summary>
        public CommandContainer[] StartCommand
        {
            get
            {
                return this.startCommand;
            }
            set
            {
                this.startCommand = value;
            }
        }

        public CommandContainer[] RefreshCommand
        {
            get
            {
                return this.refreshCommand;
            }
            set
            {
                this.refreshCommand = value;
            }
        }

        public CommandContainer[] StopCommand
        {
            get
            {
                return this.stopCommand;
            }
            set
            {
                this.stopCommand = value;
            }
        }

        /// <summary>
        /// Warning and info texts are stored separately, so either one may be null while the other
        /// is set.
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return this.warningMessage;
            }
            set
            {
                this.warningMessage = value;
            }
        }

        public string InfoMessage
        {
            get
            {
                return this.infoMessage;
            }
            set
            {
                this.infoMessage = value;
            }
        }

        public string OperationType
        {
            get
            {
                return this.operationType;
            }
            set
            {
                this.operationType = value;
            }
        }

        /// <summary>
        /// Held as a string rather than a bool, so the meaning of its text is decided entirely by
        /// whoever reads it.
        /// </summary>
        public string SeedKeyRequired
        {
            get
            {
                return this.seedKeyRequired;
            }
            set
            {
                this.seedKeyRequired = value;
            }
        }

        /// <summary>
        /// Also free text, compared by nothing in this object.
        /// </summary>
        public string DMEType
        {
            get
            {
                return this.dmeType;
            }
            set
            {
                this.dmeType = value;
            }
        }

        /// <summary>
        /// The array is returned by reference, so replacing elements in it changes the results seen
        /// by every holder of this object.
        /// </summary>
        public ActualValues[] ActualValueResults
        {
            get
            {
                return this.actualValueResults;
            }
            set
            {
                this.actualValueResults = value;
            }
        }

        /// <summary>
        /// Each entry is a ServiceFunctionArguments, and the array stays null until assigned rather
        /// than defaulting to empty.
        /// </summary>
        public ServiceFunctionArguments[] Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }

        public ServiceFunctionType ServiceType
        {
            get
            {
                return this.serviceType;
            }
            set
            {
                this.serviceType = value;
            }
        }
    }
}
