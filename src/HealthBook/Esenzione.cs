/*
 * Builds a string-only exemption record from a Beans.Esenzione. The id is passed through
 * Utility.clsRC4.StrToHexStr, Codice becomes esenzione, Nome becomes descrizione and the expiry
 * date becomes day-month-year text.
 */
namespace HealthBook
{
    public class Esenzione
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _esenzione;

        public string esenzione
        {
            get { return _esenzione; }
            set { _esenzione = value; }
        }
        private string _descrizione;

        public string descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }
        private string _scadenza;

        public string scadenza
        {
            get { return _scadenza; }
            set { _scadenza = value; }
        }

        public static Esenzione CloneFromMw(Beans.Esenzione esenzioneMw)
        {
            Esenzione e = new Esenzione();
            e.id = Utility.clsRC4.StrToHexStr(esenzioneMw.Id);
            e.descrizione = esenzioneMw.Nome;
            e.esenzione = esenzioneMw.Codice;
            // A null DataScadenza leaves scadenza null. Otherwise the custom format gives a
            // two-digit day, a two-digit month and a four-digit year joined by hyphens.
            if (esenzioneMw.DataScadenza != null)
            {
                e.scadenza = esenzioneMw.DataScadenza.Value.ToString("dd-MM-yyyy");
            }            
            return e;
        }
    }
}
