/*
 * Turns a BMI reading into a flat string record, but only when the same instant also has a height
 * and a weight reading. CloneFromMw looks up both in the lists it is given by comparing
 * DataEsecuzione and copies the three values. It returns null when either lookup fails, so callers
 * must be ready to skip null results.
 */
using System.Collections.Generic;
using Beans;
using HealthBook.Utility;

namespace HealthBook
{
    public class MisuraBMI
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
        private string _peso;

        public string peso
        {
            get { return _peso; }
            set { _peso = value; }
        }
        private string _altezza;

        public string altezza
        {
            get { return _altezza; }
            set { _altezza = value; }
        }
        private string _indiceBMI;

        public string indiceBMI
        {
            get { return _indiceBMI; }
            set { _indiceBMI = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }

        public static MisuraBMI CloneFromMw(BMI bmiMw, List<Altezza> altezze, List<Peso> pesi)
        {
            // List.Find returns the first element whose DataEsecuzione equals the BMI's, or null
            // if none does. With several readings at that instant, only the first is used.
            Altezza altezza = altezze.Find(item => item.DataEsecuzione == bmiMw.DataEsecuzione);
            Peso peso = pesi.Find(item => item.DataEsecuzione == bmiMw.DataEsecuzione);
            MisuraBMI m = null;
            if (altezza is Altezza && peso is Peso)
            {
                m = new MisuraBMI();
                m.id = clsRC4.StrToHexStr(bmiMw.Id);
                m.indiceBMI = bmiMw.Valore;
                m.altezza = altezza.Valore;
                m.peso = peso.Valore;            
                m.note = string.Empty;
                // dataora and inseritoIl both come from DataEsecuzione, so the two fields always
                // hold the same text.
                m.dataora = DateFunctions.FormattaDataOra(bmiMw.DataEsecuzione);
                m.inseritoIl = DateFunctions.FormattaDataOra(bmiMw.DataEsecuzione);
            }
            return m;
        }
    }
}
