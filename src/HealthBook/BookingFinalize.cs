/*
 * Copies a booking bean's id, first and last name, code, email, note and phone into public
 * lowercase properties, on top of BookingCommon. Values come from the bean only in the
 * constructor, and each property can be changed on its own afterwards.
 */
using Newtonsoft.Json;

namespace HealthBook
{
    public class BookingFinalize : BookingCommon
    {
        // proprietà
        private int idMember;
        private string firstNameMember;
        private string lastNameMember;
        private string codeMember;
        private string emailMember;
        private string noteMember;
        private string phoneMember;

        public int id { get { return idMember; } set { idMember = value; } }
        public string firstName { get { return firstNameMember; } set { firstNameMember = value; } }
        public string lastName { get { return lastNameMember; } set { lastNameMember = value; } }
        public string code { get { return codeMember; } set { codeMember = value; } }
        public string email { get { return emailMember; } set { emailMember = value; } }
        public string note { get { return noteMember; } set { noteMember = value; } }
        public string phone { get { return phoneMember; } set { phoneMember = value; } }

        // inizializzazione
        public BookingFinalize(BookingBean oBookingBean)
        {
            // inizializzazioni
            if (oBookingBean != null)
            {
                // A null bean is accepted. The object is then built with id 0 and every string
                // property null, so callers should check for those values before use.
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
