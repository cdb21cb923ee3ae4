/*
 * Dialog that lists every problem of a PazienteMW as a checkable item and pre-checks those whose
 * Icd9 matches an entry in ProblemiAssociatiSulPortale. On OK it returns the checked items in
 * ProblemiSelezionati. ProblemiAssociatiSulPortale must be set before the form loads, and if it is
 * null nothing starts checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Beans;

namespace HealthBook.Forms
{
    /// <summary>
    /// The problems of the patient's record in the host, to choose those sent to the cloud; the
    /// ones already on the portal start checked. OK hands the checked ones back.
    /// </summary>
    public class frmProblemiPaziente : Form
    {
        public List<MyHealthBook.Web.Api.Dto.Problema> ProblemiAssociatiSulPortale { get; set; }
        /// <summary>
        /// Stays null until OK is pressed, and only btnOk_Click sets it.
        /// </summary>
        public List<Beans.Problema> ProblemiSelezionati { get; private set; }
        private readonly PazienteMW paziente;
        private CheckedListBox lstProblemi;
        private Button btnOk;
        private Button btnAnnulla;

        public frmProblemiPaziente(PazienteMW paziente)
        {
            this.paziente = paziente;
            InitializeComponent();
        }

        private void frmProblemiPaziente_Load(object sender, EventArgs e)
        {
            foreach (Beans.Problema problema in paziente.Problemi)
            {
                // Matching is by Icd9 alone. Two host problems with the same code are both checked
                // if the portal has that code even once.
                bool sulPortale = ProblemiAssociatiSulPortale != null && ProblemiAssociatiSulPortale.Exists(p => p.Icd9 == problema.Icd9);
                lstProblemi.Items.Add(problema, sulPortale);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            ProblemiSelezionati = new List<Beans.Problema>();
            // CheckedItems holds the same Beans.Problema objects added in the Load handler, in
            // list order.
            foreach (Beans.Problema problema in lstProblemi.CheckedItems)
            {
                ProblemiSelezionati.Add(problema);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Each item displays its Descrizione property, and the title joins Cognome and Nome. This
        /// means paziente must already be assigned when this runs, which the constructor does.
        /// </summary>
        private void InitializeComponent()
        {
            lstProblemi = new CheckedListBox();
            btnOk = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            lstProblemi.CheckOnClick = true;
            lstProblemi.DisplayMember = "Descrizione";
            lstProblemi.Location = new System.Drawing.Point(12, 12);
            lstProblemi.Name = "lstProblemi";
            lstProblemi.Size = new System.Drawing.Size(400, 184);
            btnOk.Location = new System.Drawing.Point(256, 204);
            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Click += new EventHandler(btnOk_Click);
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Location = new System.Drawing.Point(337, 204);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Text = "Annulla";
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(424, 239);
            this.Controls.AddRange(new Control[] { lstProblemi, btnOk, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProblemiPaziente";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Problemi da registrare - " + paziente.Cognome + " " + paziente.Nome;
            this.Load += new EventHandler(frmProblemiPaziente_Load);
            this.ResumeLayout(false);
        }
    }
}
