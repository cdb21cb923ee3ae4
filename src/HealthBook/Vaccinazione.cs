/*
 * Builds a vaccination record from a Beans.Vaccino: Nome becomes vaccino, CodiceCatRischio becomes
 * categoriaRischio, Note is copied, and the id is passed through Utility.clsRC4.StrToHexStr. Both
 * dates are formatted as a two-digit day, a two-digit month and a four-digit year joined by
 * hyphens.
 */
namespace HealthBook
{
    public class Vaccinazione
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _data;

        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
        private string _vaccino;

        public string vaccino
        {
            get { return _vaccino; }
            set { _vaccino = value; }
        }
        private string _categoriaRischio;

        public string categoriaRischio
        {
            get { return _categoriaRischio; }
            set { _categoriaRischio = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }
        private string _richiamo;

        public string richiamo
        {
            get { return _richiamo; }
            set { _richiamo = value; }
        }

        public static Vaccinazione CloneFromMw(Beans.Vaccino vaccinazioneMw)
        {
            Vaccinazione v = new Vaccinazione();
            v.id = Utility.clsRC4.StrToHexStr(vaccinazioneMw.Id);
            v.categoriaRischio = vaccinazioneMw.CodiceCatRischio;
            // Each date is optional, and a null source date leaves the matching field null instead
            // of empty text.
            if (vaccinazioneMw.DataEsecuzione != null)
            {
                v.data = vaccinazioneMw.DataEsecuzione.Value.ToString("dd-MM-yyyy");
            }
            v.note = vaccinazioneMw.Note;
            // richiamo is filled from DataScadenza, the source's expiry date, not from a separate
            // recall field.
            if (vaccinazioneMw.DataScadenza != null)
            {
                v.richiamo = vaccinazioneMw.DataScadenza.Value.ToString("dd-MM-yyyy");
            }
            v.vaccino = vaccinazioneMw.Nome;
            return v;
        }
    }
}
