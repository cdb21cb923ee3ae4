/*
 * Builds an INR reading from a generic Beans.Accertamento. Risultato is copied into valore and
 * Nota into note, and the id is passed through Utility.clsRC4.StrToHexStr.
 */
namespace HealthBook
{
    public class MisuraINR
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
        private string _valore;

        public string valore
        {
            get { return _valore; }
            set { _valore = value; }
        }
        /// <summary>
        /// MINSAN, farmaco and dosaggio are not set by CloneFromMw, so on objects it returns they
        /// stay null unless a caller fills them afterwards.
        /// </summary>
        private string _mINSAN;

        public string MINSAN
        {
            get { return _mINSAN; }
            set { _mINSAN = value; }
        }
        private string _farmaco;

        public string farmaco
        {
            get { return _farmaco; }
            set { _farmaco = value; }
        }
        private string _dosaggio;

        public string dosaggio
        {
            get { return _dosaggio; }
            set { _dosaggio = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }

        public static MisuraINR CloneFromMw(Beans.Accertamento inrMw)
        {
            MisuraINR m = new MisuraINR();
            m.id = Utility.clsRC4.StrToHexStr(inrMw.Id);
            // No filtering by test type happens here; the caller decides which Accertamento
            // records reach this method.
            m.valore = inrMw.Risultato;
            m.dataora = Utility.DateFunctions.FormattaDataOra(inrMw.DataEsecuzione);
            // inseritoIl reuses DataEsecuzione, which makes it equal to dataora.
            m.inseritoIl = Utility.DateFunctions.FormattaDataOra(inrMw.DataEsecuzione);
            m.note = inrMw.Nota;
            return m;
        }
    }
}
