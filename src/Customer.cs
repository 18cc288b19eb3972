/*
 * Holds one customer's vehicle and contact details as plain strings, partly in public fields and
 * partly in properties that only store and return their values.
 */
namespace DiagnoseFramework
{
    public class Customer
    {
        /// <summary>
        /// These public fields have no property wrapper, so there is no hook for checks, and each
        /// stays null until a caller assigns it.
        /// </summary>
        public string Body;
        public string Chassis;
        public string Drive;
        public string ModelType;
        public string Motor;
        /// <summary>
        /// Odometer, ProdMonth and ProdYear are text, not numbers, so nothing here parses them or
        /// checks their range.
        /// </summary>
        public string Odometer;
        public string ProdMonth;
        public string ProdYear;
        public string Transmission;

        /// <summary>
        /// Backing fields for the properties below; each setter stores its value unchanged, so
        /// null, empty or untrimmed strings pass straight through.
        /// </summary>
        private string customerName;
        private string vin;
        private string licenseNumber;
        private string year;
        private string make;
        private string model;
        private string engine;
        private string comment;

        public string CustomerName
        {
            get
            {
                return this.customerName;
            }
            set
            {
                this.customerName = value;
            }
        }

        public string VIN
        {
            get
            {
                return this.vin;
            }
            set
            {
                this.vin = value;
            }
        }

        public string LicenseNumber
        {
            get
            {
                return this.licenseNumber;
            }
            set
            {
                this.licenseNumber = value;
            }
        }

        /// <summary>
        /// Year is kept as a string separate from ProdYear; the class does not relate the two.
        /// </summary>
        public string Year
        {
            get
            {
                return this.year;
            }
            set
            {
                this.year = value;
            }
        }

        public string Make
        {
            get
            {
                return this.make;
            }
            set
            {
                this.make = value;
            }
        }

        public string Model
        {
            get
            {
                return this.model;
            }
            set
            {
                this.model = value;
            }
        }

        public string Engine
        {
            get
            {
                return this.engine;
            }
            set
            {
                this.engine = value;
            }
        }

        /// <summary>
        /// Comment behaves like the other properties: no length limit, no null check.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

    }
}
