/*
 * Builds a blood-glucose record from a Beans.Glicemia. Valore is copied into glucosio, the id is
 * passed through Utility.clsRC4.StrToHexStr and DataEsecuzione is formatted with
 * Utility.DateFunctions.FormattaDataOra.
 */
namespace HealthBook
{
    public class MisuraGLICEMIA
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
        private string _glucosio;

        public string glucosio
        {
            get { return _glucosio; }
            set { _glucosio = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }

        public static MisuraGLICEMIA CloneFromMw(Beans.Glicemia glicemiaMw)
        {
            MisuraGLICEMIA m = new MisuraGLICEMIA();
            m.id = Utility.clsRC4.StrToHexStr(glicemiaMw.Id);
            m.glucosio = glicemiaMw.Valore;
            m.dataora = Utility.DateFunctions.FormattaDataOra(glicemiaMw.DataEsecuzione);
            // Both timestamps come from the same DataEsecuzione, so dataora and inseritoIl are
            // identical.
            m.inseritoIl = Utility.DateFunctions.FormattaDataOra(glicemiaMw.DataEsecuzione);
            // No note is read from the source, so note is set to empty text rather than left null.
            m.note = string.Empty;
            return m;
        }
    }
}
