namespace HealthBook
{
    /// <summary>
    /// Contract that store the Millennium Location
    /// </summary>
    public class MilleLocation
    {
        /// <summary>
        /// Every field is an optional string with no validation. Any of them may be null when
        /// unset.
        /// </summary>
        private string _id;
        /// <summary>
        /// This holds only a reference id for the practitioner. It is not checked against
        /// License.PractitionerExists.
        /// </summary>
        private string _practitionerId;
        /// <summary>
        /// organizationId and organizationName are stored separately. Nothing here keeps them
        /// matching the same organization.
        /// </summary>
        private string _organizationId;
        private string _organizationName;
        private string _name;
        /// <summary>
        /// The description is free text and may carry display hints such as a colour. Code reading
        /// it should not assume it is prose.
        /// </summary>
        private string _description;
        private string _address;
        private string _telephone;
        /// <summary>
        /// The lowercase property names are kept as they stand. Renaming them can break any
        /// name-based mapping that fills these objects.
        /// </summary>
        private string _fax;
        /// <summary>
        /// The ID of the location
        /// </summary>
        public string id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// The ID of the practitionerId
        /// </summary>
        public string practitionerId
        {
            get
            {
                return _practitionerId;
            }
            set
            {
                _practitionerId = value;
            }
        }

        /// <summary>
        /// The ID of the organizationId
        /// </summary>
        public string organizationId
        {
            get
            {
                return _organizationId;
            }
            set
            {
                _organizationId = value;
            }
        }
        /// <summary>
        /// The ID of the organization Name
        /// </summary>
        public string organizationName
        {
            get
            {
                return _organizationName;
            }
            set
            {
                _organizationName = value;
            }
        }
        /// <summary>
        /// The name of the location
        /// </summary>
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        /// <summary>
        /// Description about where the location is (for example a color to use)
        /// </summary>
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        /// <summary>
        /// The address of the location
        /// </summary>
        public string address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
        /// <summary>
        /// The telephone number
        /// </summary>
        public string telephone
        {
            get
            {
                return _telephone;
            }
            set
            {
                _telephone = value;
            }
        }
        /// <summary>
        /// The fax number
        /// </summary>
        public string fax
        {
            get
            {
                return _fax;
            }
            set
            {
                _fax = value;
            }
        }
        /// <summary>
        /// Row number, kind of place, mode (instance or kind) and type code of the location, as
        /// the doctor's page lists them
        /// </summary>
        public int Row { get; set; }
        public string physicalType { get; set; }
        public string mode { get; set; }
        public string typeCode { get; set; }
    }
}
