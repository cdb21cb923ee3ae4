/*
 * Shows one patient's cloud details as read-only, multi-line text that fills its parent. The
 * constructor creates the text box, then writes one line each for name, codice fiscale, birth
 * date, doctor, account state, permissions and pending counts, leaving a label's value blank when
 * its data is missing.
 */
using System;
using System.Windows.Forms;
using Millennium.Millewin.Contract;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook
{
    /// <summary>
    /// The selected patient as the cloud knows him: identity, state of his account, permissions
    /// granted and pending requests.
    /// </summary>
    public class panelPaziente : UserControl
    {
        private Object _Owner;
        private TextBox txtDettagli;

        public Object Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        public panelPaziente(PazienteGestito paziente, IMillewin dataManager, Beans.User medico)
        {
            // Has to run first, because it creates txtDettagli, which is null until then.
            InitializeComponent();
            PatientDto4 dati = paziente.DatiPaziente;
            PendingRequestSummaryDto pendenze = paziente.SummaryPendenzePaziente;
            // A disabled account reads "disabilitato" even when its user was created. An account
            // that was created and is not disabled reads "attivo". A birth date of 5 March 1970
            // prints as 05/03/1970.
            txtDettagli.Text = string.Join(Environment.NewLine, new string[]
            {
                paziente.Nominativo,
                "Codice fiscale: " + paziente.Paziente,
                "Data di nascita: " + (dati?.Datanascita.HasValue == true ? dati.Datanascita.Value.ToString("dd/MM/yyyy") : string.Empty),
                "Medico: " + (medico == null ? string.Empty : medico.Cognome + " " + medico.Nome),
                "Stato: " + (dati == null ? string.Empty : dati.Disabilitato ? "disabilitato" : dati.UtenteCreato ? "attivo" : "utenza non creata"),
                "Permessi: " + (dati?.Permessi == null ? string.Empty : string.Join(", ", dati.Permessi.ConvertAll(p => p.Nome))),
                "Pendenze: messaggi " + pendenze.Messaggi + ", richieste " + pendenze.Prescrizioni + ", appuntamenti " + pendenze.Appuntamenti + ", misure " + pendenze.Misure
            });
        }

        private void InitializeComponent()
        {
            txtDettagli = new TextBox();
            this.SuspendLayout();
            txtDettagli.Dock = DockStyle.Fill;
            txtDettagli.Multiline = true;
            txtDettagli.Name = "txtDettagli";
            txtDettagli.ReadOnly = true;
            this.Controls.Add(txtDettagli);
            this.Dock = DockStyle.Fill;
            this.Name = "panelPaziente";
            this.ResumeLayout(false);
        }
    }
}
