/*
 * Records which calendar slot a booking targets by copying the calendar id, date string, hour and
 * minute from a booking bean when the object is built.
 */
using Newtonsoft.Json;

namespace HealthBook
{
    public class BookingPrepare : BookingCommon
    {
        // proprietà
        private int calendarIdMember;
        private string dateMember;
        private int hourMember;
        private int minuteMember;

        public int calendarId { get { return calendarIdMember; } set { calendarIdMember = value; } }
        public string date { get { return dateMember; } set { dateMember = value; } }
        public int hour { get { return hourMember; } set { hourMember = value; } }
        public int minute { get { return minuteMember; } set { minuteMember = value; } }

        // inizializzazione
        public BookingPrepare(BookingBean oBookingBean)
        {
            // inizializzazioni
            if (oBookingBean != null)
            {
                // With a null bean nothing is copied, so calendarId, hour and minute stay 0 and
                // date stays null. Here a 0 cannot be told apart from a real zero hour or minute.
                calendarId = oBookingBean.CalendarID;
                date = oBookingBean.Date;
                hour = oBookingBean.Hour;
                minute = oBookingBean.Minute;
            }
        }
    }
}
