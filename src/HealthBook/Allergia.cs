/*
 * Converts an allergy or intolerance record from the Beans model into a flat object whose
 * properties are all strings. CloneFromMw fills it: the id is passed through
 * Utility.clsRC4.StrToHexStr, the detection date becomes day-month-year text and the source enum
 * is reduced to one of two labels.
 */
namespace HealthBook
{
    public class Allergia
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _insorgenza;

        public string insorgenza
        {
            get { return _insorgenza; }
            set { _insorgenza = value; }
        }
        private string _tipo;

        public string tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }
        private string _descrizione;

        public string descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }

        public static Allergia CloneFromMw(Beans.Allergia allergiaMw)
        {
            Allergia a = new Allergia();
            a.id = Utility.clsRC4.StrToHexStr(allergiaMw.Id);
            a.descrizione = allergiaMw.Nome;
            // A null DataRilievo leaves insorgenza null rather than set to empty text.
            if (allergiaMw.DataRilievo != null)
            {
                a.insorgenza = allergiaMw.DataRilievo.Value.ToString("dd-MM-yyyy");
            }
            a.note = allergiaMw.Reazione;
            // Any Tipo other than TipoAllergia.Allergia yields "intolleranza".
            a.tipo = allergiaMw.Tipo == Beans.TipoAllergia.Allergia ? "allergia" : "intolleranza";
            return a;
        }
    }
}
