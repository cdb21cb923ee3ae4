/*
 * Builds a therapy record from a Beans.Terapia. It copies the drug name, the MINSAN code and the
 * posology, and turns the quantity into text; the id is passed through Utility.clsRC4.StrToHexStr.
 */
namespace HealthBook
{
    public class Terapia
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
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
        private string _aTC;

        public string ATC
        {
            get { return _aTC; }
            set { _aTC = value; }
        }
        private string _posologia;

        public string posologia
        {
            get { return _posologia; }
            set { _posologia = value; }
        }
        private string _qta;

        public string qta
        {
            get { return _qta; }
            set { _qta = value; }
        }

        public static Terapia CloneFromMw(Beans.Terapia terapiaMw)
        {
            Terapia t = new Terapia();
            t.id = Utility.clsRC4.StrToHexStr(terapiaMw.Id);
            // ATC is an object on the source. When it is null, the ATC field stays null; otherwise
            // only its CodiceAtc string is kept.
            if (terapiaMw.ATC != null)
            {
                t.ATC = terapiaMw.ATC.CodiceAtc;
            }            
            t.farmaco = terapiaMw.Nome;
            t.MINSAN = terapiaMw.CodiceMinsan;
            t.posologia = terapiaMw.Posologia;
            // Quantita is converted with ToString, so qta carries that type's default text form
            // rather than a fixed format.
            t.qta = terapiaMw.Quantita.ToString();
            return t;
        }
    }
}
