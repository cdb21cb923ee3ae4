/*
 * Holds a calendar day note for two calendar services and turns it into the JSON body of a
 * request. Each bean keeps the calendar id, note id, date and text, and GetJSON picks the body's
 * shape from the operation. For the web API an insert is handed to AnnotationInsert, which copies
 * the bean's fields into lowercase properties; update and delete bodies are built inline as
 * anonymous objects. The FHIR bean builds both of its bodies inline.
 */
using Newtonsoft.Json;

namespace HealthBook
{
    /// <summary>
    /// A day note of the web API calendar; GetJSON builds the body of each operation.
    /// </summary>
    public class AnnotationBean
    {
        public enum AnnotationOperation
        {
            Insert,
            Update,
            Delete
        }

        public string CalendarID { get; set; }
        public string ID { get; set; }
        public string Date { get; set; }
        public string Note { get; set; }

        public AnnotationBean(string sCalendarID, string sID, string sDate, string sNote)
        {
            CalendarID = sCalendarID;
            ID = sID;
            Date = sDate;
            Note = sNote;
        }

        public string GetJSON(AnnotationOperation oOperation)
        {
            switch (oOperation)
            {
                case AnnotationOperation.Insert:
                    return new AnnotationInsert(this).GetJSON();
                case AnnotationOperation.Update:
                    // Update sends only the id and the new text. The calendar and date are not
                    // part of this body.
                    return JsonConvert.SerializeObject(new { id = ID, note = Note });
                default:
                    // Delete, and any value outside the three named ones, sends the id alone.
                    return JsonConvert.SerializeObject(new { id = ID });
            }
        }
    }

    /// <summary>
    /// Body of a new web API day note.
    /// </summary>
    public class AnnotationInsert : AnnotationCommon
    {
        public string calendarId { get; set; }
        public string date { get; set; }
        public string note { get; set; }

        public AnnotationInsert(AnnotationBean oAnnotationBean) : base(oAnnotationBean)
        {
            // A null bean is still passed to the base constructor. It leaves the three properties
            // null.
            if (oAnnotationBean != null)
            {
                calendarId = oAnnotationBean.CalendarID;
                date = oAnnotationBean.Date;
                note = oAnnotationBean.Note;
            }
        }
    }

    /// <summary>
    /// A day note of the FHIR calendar (gp-api/DailyNotes); GetJSON builds the request body.
    /// </summary>
    public class FHIRAnnotationBean
    {
        public enum FHIRAnnotationOperation
        {
            Insert,
            Update
        }

        public string CalendarID { get; set; }
        public string ID { get; set; }
        public string Date { get; set; }
        public string Note { get; set; }

        public FHIRAnnotationBean(string sCalendarID, string sID, string sDate, string sNote)
        {
            CalendarID = sCalendarID;
            ID = sID;
            Date = sDate;
            Note = sNote;
        }

        public string GetJSON(FHIRAnnotationOperation oOperation)
        {
            if (oOperation == FHIRAnnotationOperation.Insert)
            {
                return JsonConvert.SerializeObject(new { calendarId = CalendarID, date = Date, note = Note });
            }
            // Any operation other than Insert, here Update, sends just the id and the note.
            return JsonConvert.SerializeObject(new { id = ID, note = Note });
        }
    }
}
