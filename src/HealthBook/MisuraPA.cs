/*
 * Builds a blood-pressure record from a Beans.MisurePressione. Massima and Minima are copied into
 * massima and minima, Nota goes into note, and the id is passed through
 * Utility.clsRC4.StrToHexStr. The same source type also feeds MisuraFC, which takes the heart rate
 * instead.
 */
namespace HealthBook
{
    public class MisuraPA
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
        private string _minima;

        public string minima
        {
            get { return _minima; }
            set { _minima = value; }
        }
        private string _massima;

        public string massima
        {
            get { return _massima; }
            set { _massima = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }


        public static MisuraPA CloneFromMw(Beans.MisurePressione misurepMw)
        {
            MisuraPA m = new MisuraPA();
            m.id = Utility.clsRC4.StrToHexStr(misurepMw.Id);
            // Values stay as the source's strings, with no numeric check or unit conversion.
            m.massima = misurepMw.Massima;
            m.minima = misurepMw.Minima;
            // Both inseritoIl and dataora are formatted from DataEsecuzione, so the entry time is
            // reported as the measurement time.
            m.inseritoIl = Utility.DateFunctions.FormattaDataOra(misurepMw.DataEsecuzione); 
            m.dataora = Utility.DateFunctions.FormattaDataOra(misurepMw.DataEsecuzione);
            m.note = misurepMw.Nota;
            return m;
        }
    }
}
