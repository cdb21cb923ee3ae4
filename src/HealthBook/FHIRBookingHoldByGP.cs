/*
 * Holds a calendar id, a date string, an hour and a minute, all copied from a FHIRBookingBean when
 * the object is built. Each property simply wraps its private field and can still be set
 * afterwards.
 */
using System;

namespace HealthBook
{
    public class FHIRBookingHoldByGP : FHIRBookingCommon
    {
        private String mCalendarId;
        public String calendarId
        {
            get { return mCalendarId; }
            set { mCalendarId = value; }
        }
        private String mDate;
        public String date
        {
            get { return mDate; }
            set { mDate = value; }
        }
        private int mHour;
        public int hour
        {
            get { return mHour; }
            set { mHour = value; }
        }
        private int mMinute;
        public int minute
        {
            get { return mMinute; }
            set { mMinute = value; }
        }
        public FHIRBookingHoldByGP(FHIRBookingBean oBookingBean)
        {
            // With a null bean nothing is copied and nothing is thrown, so calendarId and date
            // stay null and hour and minute stay zero.
            if (oBookingBean != null)
            {
                calendarId = oBookingBean.CalendarID;
                date = oBookingBean.Date;
                hour = oBookingBean.Hour;
                minute = oBookingBean.Minute;
            }
        }
    }
}
