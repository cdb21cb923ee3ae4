/*
 * Builds a heart-rate record from a Beans.MisurePressione, the same source type MisuraPA reads, so
 * one pressure record can yield both a blood-pressure and a heart-rate entry. Only the id,
 * FrequenzaCardiaca, Nota and the execution time are taken from the source.
 */
namespace HealthBook
{
    public class MisuraFC
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _dataora;

        public string dataora
        {
            get { return _dataora; }
            set { _dataora = value; }
        }
        private string _inseritoIl;

        public string inseritoIl
        {
            get { return _inseritoIl; }
            set { _inseritoIl = value; }
        }
        private string _aritmico;

        public string aritmico
        {
            get { return _aritmico; }
            set { _aritmico = value; }
        }
        private string _frequenza;

        public string frequenza
        {
            get { return _frequenza; }
            set { _frequenza = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }

        public static MisuraFC CloneFromMw(Beans.MisurePressione misurepMw)
        {
            MisuraFC m = new MisuraFC();
            m.id = Utility.clsRC4.StrToHexStr(misurepMw.Id);
            // aritmico is fixed to "NO" for every record, whatever the source holds.
            m.aritmico = "NO";
            m.dataora = Utility.DateFunctions.FormattaDataOra(misurepMw.DataEsecuzione);
            // inseritoIl is formatted from the same DataEsecuzione, so it always matches dataora
            // exactly.
            m.inseritoIl = Utility.DateFunctions.FormattaDataOra(misurepMw.DataEsecuzione);
            m.frequenza = misurepMw.FrequenzaCardiaca;
            m.note = misurepMw.Nota;
            return m;
        }
    }
}
