/*
 * Converts a Beans.Problema into a flat record, translating the source's status, closing mode and
 * certainty codes into the labels this model uses. The id goes through Utility.clsRC4.StrToHexStr.
 * The start date becomes day-month-year text, or stays null when absent.
 */
namespace HealthBook
{
    public class Problema
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _ICD9;

        public string ICD9
        {
            get { return _ICD9; }
            set { _ICD9 = value; }
        }
        private string _descrizione;

        public string descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }      
        private string _stato;

        public string stato
        {
            get { return _stato; }
            set { _stato = value; }
        }
        private string _tipo;

        public string tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }
        private string _apertIl;

        public string apertIl
        {
            get { return _apertIl; }
            set { _apertIl = value; }
        }

        public static Problema CloneFromMw(Beans.Problema problemaMw)
        {
            Problema p = new Problema();
            p.id = Utility.clsRC4.StrToHexStr(problemaMw.Id);
            p.ICD9 = problemaMw.Icd9;
            p.descrizione = problemaMw.Descrizione;
            // The status is checked in order with case-sensitive string equality. CHIUSO with
            // Modalita RISOLTO gives "risolto", CHIUSO with Evidenza true gives "inattivo", and
            // any other CHIUSO gives "cessato". COMPLETATO gives "inattivo". Every other value,
            // null included, keeps "attivo".
            p.stato = "attivo";
            if (problemaMw.Stato == "CHIUSO")
            {
                p.stato = "cessato";
                if (problemaMw.Modalita == "RISOLTO")
                {
                    p.stato = "risolto";
                }
                else if (problemaMw.Evidenza)
                {
                    p.stato = "inattivo";
                }
            }
            else if (problemaMw.Stato == "COMPLETATO")
            {
                p.stato = "inattivo";
            }
            // Only a Certezza of exactly "PROBABILE" yields "protemporale"; anything else, null
            // included, gives "problema".
            p.tipo = problemaMw.Certezza == "PROBABILE" ? "protemporale" : "problema";
            if (problemaMw.DataInizio != null)
            {
                p.apertIl = problemaMw.DataInizio.Value.ToString("dd-MM-yyyy");
            }
            
            return p;
        }
    }
}
