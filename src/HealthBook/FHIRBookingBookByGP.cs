/*
 * Follows BookingFinalize for the FHIR booking path. When constructed, it copies identity, contact
 * and note fields from an FHIRBookingBean into public lowercase properties, on top of
 * FHIRBookingCommon.
 */
using Newtonsoft.Json;

namespace HealthBook
{
    public class FHIRBookingBookByGP : FHIRBookingCommon
    {
        // proprietà
        private string idMember;
        private string firstNameMember;
        private string lastNameMember;
        private string codeMember;
        private string emailMember;
        private string noteMember;
        private string phoneMember;

        /// <summary>
        /// Unlike BookingFinalize, id is typed as string, so the booking identifier is kept as text
        /// with no numeric conversion.
        /// </summary>
        public string id { get { return idMember; } set { idMember = value; } }
        public string firstName { get { return firstNameMember; } set { firstNameMember = value; } }
        public string lastName { get { return lastNameMember; } set { lastNameMember = value; } }
        public string code { get { return codeMember; } set { codeMember = value; } }
        public string email { get { return emailMember; } set { emailMember = value; } }
        public string note { get { return noteMember; } set { noteMember = value; } }
        public string phone { get { return phoneMember; } set { phoneMember = value; } }

        // inizializzazione
        public FHIRBookingBookByGP(FHIRBookingBean oBookingBean)
        {
            // inizializzazioni
            if (oBookingBean != null)
            {
                // If the bean is null, every property stays null, so an instance built that way
                // carries no patient data at all and callers should check before use.
                id = oBookingBean.BookingID;
                firstName = oBookingBean.FirstName;
                lastName = oBookingBean.LastName;
                code = oBookingBean.Code;
                email = oBookingBean.EMail;
                note = oBookingBean.Note;
                phone = oBookingBean.Phone;
            }
        }
    }
}
