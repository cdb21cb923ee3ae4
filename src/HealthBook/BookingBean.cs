using Newtonsoft.Json;

namespace HealthBook
{
    /// <summary>
    /// A booking of the web API calendar as the host sends it in XML (root BookingBean, one
    /// element per property). GetJSON builds the body of each step of the booking.
    /// </summary>
    public class BookingBean
    {
        public int CalendarID { get; set; }
        public string Date { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int BookingID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Code { get; set; }
        public string EMail { get; set; }
        public string Note { get; set; }
        public string Phone { get; set; }

        public void SetID(int id)
        {
            BookingID = id;
        }

        /// <summary>
        /// "Prepare" locks the slot, "Finalize" confirms it with the patient's data, "Delete"
        /// names the booking to remove.
        /// </summary>
        public string GetJSON(string sMode)
        {
            switch (sMode)
            {
                case "Prepare":
                    return new BookingPrepare(this).GetJSON();
                case "Finalize":
                    return new BookingFinalize(this).GetJSON();
                default:
                    return JsonConvert.SerializeObject(new { id = BookingID });
            }
        }
    }

    /// <summary>
    /// A booking of the FHIR calendar as the host sends it in XML (root FHIRBookingBean).
    /// Categories and Services are "code#display" items, Services separated by '|';
    /// Practitioner and Location are "id#name" or a bare id.
    /// </summary>
    public class FHIRBookingBean
    {
        public string CalendarID { get; set; }
        public string Date { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public string TimeStart { get; set; }
        public string TimeEnd { get; set; }
        public string BookingID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Code { get; set; }
        public string EMail { get; set; }
        public string Note { get; set; }
        public string Phone { get; set; }
        public string Categories { get; set; }
        public string Services { get; set; }
        public string Practitioner { get; set; }
        public string Location { get; set; }

        public void SetID(string id)
        {
            BookingID = id;
        }
    }

    /// <summary>
    /// Base of the web API booking bodies: serializes the runtime subclass's properties.
    /// </summary>
    public abstract class BookingCommon
    {
        public string GetJSON()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Base of the FHIR booking bodies.
    /// </summary>
    public abstract class FHIRBookingCommon
    {
    }
}
