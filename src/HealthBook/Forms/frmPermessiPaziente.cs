/*
 * Dialog that fills a grbPermessi group box with the patient's permission list, passes the
 * doctor's list to it through LockDisabledAppSettings, and on OK copies the box's settings back
 * into PermessiPaziente. Callers set both lists before showing the form, because they are read
 * only in the Load handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Millennium.Millewin.Contract;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook.Forms
{
    /// <summary>
    /// The permissions a patient grants on the cloud, within those of his doctor; OK hands the
    /// edited list back through PermessiPaziente.
    /// </summary>
    public class frmPermessiPaziente : Form
    {
        public bool NuovoPaziente { get; set; }
        public List<Permesso> PermessiMedico { get; set; }
        public List<Permesso> PermessiPaziente { get; set; }
        private readonly string nominativo;
        private IMillewin dataManager;
        private grbPermessi grbPermessiPaziente;
        private Button btnOk;
        private Button btnAnnulla;

        public frmPermessiPaziente(string nominativo, IMillewin dataManager)
        {
            this.nominativo = nominativo;
            this.dataManager = dataManager;
            InitializeComponent();
        }

        private void frmPermessiPaziente_Load(object sender, EventArgs e)
        {
            // Null lists become empty ones, so the group box always receives a list. The patient's
            // settings are filled in first, and the doctor's list is applied on top of them.
            grbPermessiPaziente.SetDefaultSettings(PermessiPaziente ?? new List<Permesso>(), nominativo);
            grbPermessiPaziente.LockDisabledAppSettings(PermessiMedico ?? new List<Permesso>());
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only OK overwrites PermessiPaziente. Annulla closes through CancelButton with
            // DialogResult.Cancel and leaves the property as the caller set it.
            PermessiPaziente = grbPermessiPaziente.GetSettings();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The buttons and the client size are computed from the group box's Right and Bottom
        /// edges. For example, OK sits 162 pixels left of the box's right edge and Annulla 81
        /// pixels left of it.
        /// </summary>
        private void InitializeComponent()
        {
            grbPermessiPaziente = new grbPermessi();
            btnOk = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            grbPermessiPaziente.Location = new System.Drawing.Point(12, 12);
            grbPermessiPaziente.Name = "grbPermessiPaziente";
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new System.Drawing.Point(grbPermessiPaziente.Right - 162, grbPermessiPaziente.Bottom + 8);
            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Click += new EventHandler(btnOk_Click);
            btnAnnulla.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Location = new System.Drawing.Point(grbPermessiPaziente.Right - 81, grbPermessiPaziente.Bottom + 8);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Text = "Annulla";
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(grbPermessiPaziente.Right + 12, btnOk.Bottom + 12);
            this.Controls.AddRange(new Control[] { grbPermessiPaziente, btnOk, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPermessiPaziente";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Permessi del paziente";
            this.Load += new EventHandler(frmPermessiPaziente_Load);
            this.ResumeLayout(false);
        }
    }
}
