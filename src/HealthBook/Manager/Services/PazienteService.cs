using Beans;
using MilleBridge.Adapter;
using DBConnectionParams = Utility.DBConnectionParams;

namespace HealthBook.Manager.Services
{
    /// <summary>
    /// The host's patients for the plug-in: reads a patient by codice fiscale and writes the
    /// measures the doctor accepted into the patient's record, so the host shows them.
    /// </summary>
    public class PazienteService
    {
        private DBConnectionParams connectionParams;

        public PazienteService(DBConnectionParams connectionParams)
        {
            this.connectionParams = connectionParams;
        }

        /// <summary>
        /// The patient with that codice fiscale among those the user works on, or null.
        /// </summary>
        public PazienteMW GetPazienteByCodiceFiscale(IdMwUser idUtente, string codiceFiscale)
        {
            using (PazienteAdapter adapter = new PazienteAdapter(connectionParams))
            {
                return adapter.GetPazienteByCodiceFiscale(idUtente.IdStr, codiceFiscale);
            }
        }

        /// <summary>
        /// The same patient, read for his identity only.
        /// </summary>
        public IPaziente GetPazienteLightByCodiceFiscale(IdMwUser idUtente, string codiceFiscale)
        {
            return GetPazienteByCodiceFiscale(idUtente, codiceFiscale);
        }

        public void SetGlicemiaPaziente(Glicemia glicemia)
        {
            SetRilevazione(glicemia);
        }

        public void SetPesoPaziente(Peso peso)
        {
            SetRilevazione(peso);
        }

        public void SetAltezzaPaziente(Altezza altezza)
        {
            SetRilevazione(altezza);
        }

        public void SetBMIPaziente(BMI bmi)
        {
            SetRilevazione(bmi);
        }

        /// <summary>
        /// Blood pressure and heart rate go into the same record.
        /// </summary>
        public void SetMisurePressionePaziente(MisurePressione misura)
        {
            using (PazienteAdapter adapter = new PazienteAdapter(connectionParams))
            {
                adapter.Store(misura);
            }
        }

        public void SetINRPaziente(Accertamento inr)
        {
            SetAccertamento(inr, "INR");
        }

        public void SetTemperaturaPaziente(Accertamento temperatura)
        {
            SetAccertamento(temperatura, "Temperatura corporea");
        }

        public void SetSaturazionePaziente(Accertamento saturazione)
        {
            SetAccertamento(saturazione, "Saturazione SpO2");
        }

        public void SetFRPaziente(Accertamento frequenzaRespiratoria)
        {
            SetAccertamento(frequenzaRespiratoria, "Frequenza respiratoria");
        }

        /// <summary>
        /// Glycaemia, weight, height and BMI: the record keeps each kind in its own list.
        /// </summary>
        private void SetRilevazione(Rilevazione rilevazione)
        {
            using (PazienteAdapter adapter = new PazienteAdapter(connectionParams))
            {
                adapter.Store(rilevazione);
            }
        }

        /// <summary>
        /// The test results share one list of the record; the name tells them apart.
        /// </summary>
        private void SetAccertamento(Accertamento accertamento, string nome)
        {
            accertamento.Nome = nome;
            using (PazienteAdapter adapter = new PazienteAdapter(connectionParams))
            {
                adapter.Store(accertamento);
            }
        }
    }
}
