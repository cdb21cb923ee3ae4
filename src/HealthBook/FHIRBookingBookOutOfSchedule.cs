/*
 * Copies the same booking id, name, code, email, note and phone from an FHIRBookingBean as
 * FHIRBookingBookByGP does, into a separate type that also derives from FHIRBookingCommon. The two
 * classes differ only in their type name.
 */
using Newtonsoft.Json;

namespace HealthBook
{
    public class FHIRBookingBookOutOfSchedule : FHIRBookingCommon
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
        /// id is a string, as in FHIRBookingBookByGP, rather than the int used by BookingFinalize.
        /// </summary>
        public string id { get { return idMember; } set { idMember = value; } }
        public string firstName { get { return firstNameMember; } set { firstNameMember = value; } }
        public string lastName { get { return lastNameMember; } set { lastNameMember = value; } }
        public string code { get { return codeMember; } set { codeMember = value; } }
        public string email { get { return emailMember; } set { emailMember = value; } }
        public string note { get { return noteMember; } set { noteMember = value; } }
        public string phone { get { return phoneMember; } set { phoneMember = value; } }

        // inizializzazione
        public FHIRBookingBookOutOfSchedule(FHIRBookingBean oBookingBean)
        {
            // inizializzazioni
            if (oBookingBean != null)
            {
                // The bean's string references are assigned as they are, with no trimming or
                // checks. A null bean leaves all seven properties null.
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
