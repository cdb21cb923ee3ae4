/*
 * Shows five permission checkboxes and converts between their checked state and a list of Permesso
 * codes. SetDefaultSettings loads the boxes from a list, and GetSettings builds a new list from
 * them. Each CheckedChanged of a box directly inside the group is forwarded as
 * OnUserControl_ControlChanged, also when code changes a box. Focusing a box shows its description
 * in a side panel. Delegation depends on read access: checking delegation checks read, and
 * clearing read clears delegation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using MyHealthBook.Web.Api.Dto;
using HealthBook.Utility;

namespace HealthBook
{
    public class grbPermessi : UserControl
    {
        public delegate void ControlChangedEventHandler(object sender, EventArgs e);

        private ControlChangedEventHandler controlChangedHandler;
        private IContainer components;
        private GroupBox gruppoPermessi;
        private CheckBox chkVaccinazioni;
        private CheckBox chkVisualizzazione;
        private CheckBox chkTutti;
        private CheckBox chkAggiuntaDelega;
        private CheckBox chkLettura;
        private GroupBox grpModificaDescrizione;
        private Label lblDescrizione;

        /// <summary>
        /// Setting Checked fires CheckedChanged, so loading raises the control-changed event for
        /// each box that changes and applies the read/delegation link. Read is set before
        /// delegation, so a list holding only PERMISSION_MANAGE_DELEGATE ends with both boxes
        /// checked. With nominativo "ABC" the title becomes "Permessi di ABC"; null or empty gives
        /// "Permessi attivi".
        /// </summary>
        public void SetDefaultSettings(List<Permesso> permessi, string nominativo)
        {
            chkLettura.Checked = GenericUtility.PermessoConcesso(permessi, "PERMISSION_READ");
            chkVisualizzazione.Checked = GenericUtility.PermessoConcesso(permessi, "PERMISSION_SHOW");
            chkTutti.Checked = GenericUtility.PermessoConcesso(permessi, "PERMISSION_ALL");
            chkAggiuntaDelega.Checked = GenericUtility.PermessoConcesso(permessi, "PERMISSION_MANAGE_DELEGATE");
            chkVaccinazioni.Checked = GenericUtility.PermessoConcesso(permessi, "PERMISSION_MANAGE_VACCINATION");
            this.grpModificaDescrizione.Visible = false;
            gruppoPermessi.Text = string.IsNullOrEmpty(nominativo) ? "Permessi attivi" : "Permessi di " + nominativo;
        }

        /// <summary>
        /// Returns a new list, empty when no box is checked, with one Permesso per checked box in
        /// the fixed order ALL, READ, SHOW, MANAGE_DELEGATE, MANAGE_VACCINATION.
        /// </summary>
        public List<Permesso> GetSettings()
        {
            List<Permesso> result = new List<Permesso>();
            if (chkTutti.Checked)
                result.Add(new Permesso("PERMISSION_ALL"));
            if (chkLettura.Checked)
                result.Add(new Permesso("PERMISSION_READ"));
            if (chkVisualizzazione.Checked)
                result.Add(new Permesso("PERMISSION_SHOW"));
            if (chkAggiuntaDelega.Checked)
                result.Add(new Permesso("PERMISSION_MANAGE_DELEGATE"));
            if (chkVaccinazioni.Checked)
                result.Add(new Permesso("PERMISSION_MANAGE_VACCINATION"));
            return result;
        }

        /// <summary>
        /// Forwarding is attached after InitializeComponent, so for the read and delegation boxes
        /// the link handler runs before the forwarding one. Only direct children of the group are
        /// visited.
        /// </summary>
        public grbPermessi()
        {
            InitializeComponent();
            foreach (Control control in this.gruppoPermessi.Controls)
                AssociaEvents(control);
        }

        private void AssociaEvents(Control control)
        {
            if (control is CheckBox)
                ((CheckBox)control).CheckedChanged += new EventHandler(c_ControlChanged);
            if (control is RadioButton)
                ((RadioButton)control).CheckedChanged += new EventHandler(c_ControlChanged);
            if (control is NumericUpDown)
                ((NumericUpDown)control).ValueChanged += new EventHandler(c_ControlChanged);
        }

        public event ControlChangedEventHandler OnUserControl_ControlChanged
        {
            add { controlChangedHandler += value; }
            remove { controlChangedHandler -= value; }
        }

        /// <summary>
        /// Re-raises with the user control as sender, not the checkbox, keeping the original event
        /// args; nothing happens without subscribers.
        /// </summary>
        public void c_ControlChanged(object sender, EventArgs e)
        {
            if (controlChangedHandler != null)
                controlChangedHandler(this, e);
        }

        private void chkAbilitaAccessoFarmaci_CheckedChanged(object sender, EventArgs e)
        {
        }

        public void LockDisabledAppSettings(List<Permesso> permessiMedico)
        {
        }

        /// <summary>
        /// Each Enter handler replaces the description text and shows the panel; only
        /// SetDefaultSettings hides it again.
        /// </summary>
        private void chkVaccinazioni_Enter(object sender, EventArgs e)
        {
            this.lblDescrizione.Text = "- Puoi modificare le vaccinazioni del paziente.";
            this.grpModificaDescrizione.Visible = true;
        }

        private void chkPermissionAll_Enter(object sender, EventArgs e)
        {
            this.lblDescrizione.Text = "- Puoi richiedere la ricetta elettronica per i farmaci" + Environment.NewLine +
               "- Puoi visualizzare le prestazioni occorse sui punti prelievo di riferimento." + Environment.NewLine +
               "- Puoi modificare i farmaci preferiti del medico." + Environment.NewLine +
               "- Puoi modificare le reazioni allergiche del medico." + Environment.NewLine +
               "- Puoi autorizzare gli registantri." + Environment.NewLine +
               "- Puoi agire come delegato.";
            this.grpModificaDescrizione.Visible = true;
        }

        private void chkPermissionShow_Enter(object sender, EventArgs e)
        {
            this.lblDescrizione.Text = "- Puoi richiedere la ricetta elettronica per i farmaci.";
            this.grpModificaDescrizione.Visible = true;
        }

        private void chkPermissionRead_Enter(object sender, EventArgs e)
        {
            this.lblDescrizione.Text = "- Puoi visualizzare le prestazioni occorse sui punti prelievo di riferimento.";
            this.grpModificaDescrizione.Visible = true;
        }

        private void chkPermissionManageDelegate_Enter(object sender, EventArgs e)
        {
            this.lblDescrizione.Text = "- Puoi autorizzare gli registantri.";
            this.grpModificaDescrizione.Visible = true;
        }

        /// <summary>
        /// The two link handlers cannot loop: checking delegation only sets read to true, whose
        /// handler acts only on unchecking, and clearing read only sets delegation to false, whose
        /// handler acts only on checking.
        /// </summary>
        private void chkAggiuntaDelega_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAggiuntaDelega.Checked)
                chkLettura.Checked = true;
        }

        private void chkLettura_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkLettura.Checked)
                chkAggiuntaDelega.Checked = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each box gets an Enter handler, while CheckedChanged is wired here only for the read and
        /// delegation boxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.gruppoPermessi = new System.Windows.Forms.GroupBox();
            grpModificaDescrizione = new System.Windows.Forms.GroupBox();
            lblDescrizione = new System.Windows.Forms.Label();
            chkVaccinazioni = new System.Windows.Forms.CheckBox();
            chkVisualizzazione = new System.Windows.Forms.CheckBox();
            chkTutti = new System.Windows.Forms.CheckBox();
            chkAggiuntaDelega = new System.Windows.Forms.CheckBox();
            chkLettura = new System.Windows.Forms.CheckBox();
            this.gruppoPermessi.SuspendLayout();
            grpModificaDescrizione.SuspendLayout();
            this.SuspendLayout();
            // 
            // gruppoPermessi
            // 
            this.gruppoPermessi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.gruppoPermessi.Controls.Add(grpModificaDescrizione);
            this.gruppoPermessi.Controls.Add(chkVaccinazioni);
            this.gruppoPermessi.Controls.Add(chkAggiuntaDelega);
            this.gruppoPermessi.Controls.Add(chkVisualizzazione);
            this.gruppoPermessi.Controls.Add(chkLettura);
            this.gruppoPermessi.Controls.Add(chkTutti);
            this.gruppoPermessi.Location = new System.Drawing.Point(4, 3);
            this.gruppoPermessi.Name = "gruppoPermessi";
            this.gruppoPermessi.Size = new System.Drawing.Size(476, 228);
            this.gruppoPermessi.TabIndex = 2;
            this.gruppoPermessi.TabStop = false;
            this.gruppoPermessi.Text = "Permessi attivi";
            // 
            // grpModificaDescrizione
            // 
            grpModificaDescrizione.Controls.Add(lblDescrizione);
            grpModificaDescrizione.Location = new System.Drawing.Point(191, 29);
            grpModificaDescrizione.Name = "grpModificaDescrizione";
            grpModificaDescrizione.Size = new System.Drawing.Size(267, 144);
            grpModificaDescrizione.TabIndex = 21;
            grpModificaDescrizione.TabStop = false;         
            // 
            // lblDescrizione
            // 
            lblDescrizione.Location = new System.Drawing.Point(3, 15);
            lblDescrizione.Name = "lblDescrizione";
            lblDescrizione.Size = new System.Drawing.Size(258, 120);
            lblDescrizione.TabIndex = 24;
            lblDescrizione.Text = "Premere tasto destro del mouse per mostrare la descrizione dei permessi";
            // 
            // chkVaccinazioni
            // 
            this.chkVaccinazioni.AutoSize = true;
            this.chkVaccinazioni.Location = new System.Drawing.Point(37, 75);
            this.chkVaccinazioni.Name = "chkVaccinazioni";
            this.chkVaccinazioni.Size = new System.Drawing.Size(125, 17);
            this.chkVaccinazioni.TabIndex = 20;
            this.chkVaccinazioni.Text = "Gestione vaccini";
            this.chkVaccinazioni.UseVisualStyleBackColor = true;
            this.chkVaccinazioni.Enter += new System.EventHandler(this.chkVaccinazioni_Enter);
            // 
            // chkAggiuntaDelega
            // 
            this.chkAggiuntaDelega.AutoSize = true;
            this.chkAggiuntaDelega.Location = new System.Drawing.Point(59, 171);
            this.chkAggiuntaDelega.Name = "chkAggiuntaDelega";
            this.chkAggiuntaDelega.Size = new System.Drawing.Size(103, 17);
            this.chkAggiuntaDelega.TabIndex = 6;
            this.chkAggiuntaDelega.Text = "Aggiunta delega";
            this.chkAggiuntaDelega.UseVisualStyleBackColor = true;
            this.chkAggiuntaDelega.CheckedChanged += new System.EventHandler(chkAggiuntaDelega_CheckedChanged);
            this.chkAggiuntaDelega.Enter += new System.EventHandler(this.chkPermissionManageDelegate_Enter);
            // 
            // chkVisualizzazione
            // 
            this.chkVisualizzazione.AutoSize = true;
            this.chkVisualizzazione.Location = new System.Drawing.Point(37, 111);
            this.chkVisualizzazione.Name = "chkVisualizzazione";
            this.chkVisualizzazione.Size = new System.Drawing.Size(138, 17);
            this.chkVisualizzazione.TabIndex = 3;
            this.chkVisualizzazione.Text = "Visualizza prescrizioni";
            this.chkVisualizzazione.UseVisualStyleBackColor = true;
            this.chkVisualizzazione.Enter += new System.EventHandler(this.chkPermissionShow_Enter);
            // 
            // chkLettura
            // 
            this.chkLettura.AutoSize = true;
            this.chkLettura.Location = new System.Drawing.Point(37, 147);
            this.chkLettura.Name = "chkLettura";
            this.chkLettura.Size = new System.Drawing.Size(97, 17);
            this.chkLettura.TabIndex = 2;
            this.chkLettura.Text = "Visualizza dati";
            this.chkLettura.UseVisualStyleBackColor = true;
            this.chkLettura.CheckedChanged += new System.EventHandler(this.chkLettura_CheckedChanged);
            this.chkLettura.Enter += new System.EventHandler(this.chkPermissionRead_Enter);
            // 
            // chkTutti
            // 
            this.chkTutti.AutoSize = true;
            this.chkTutti.Location = new System.Drawing.Point(37, 39);
            this.chkTutti.Name = "chkTutti";
            this.chkTutti.Size = new System.Drawing.Size(126, 17);
            this.chkTutti.TabIndex = 1;
            this.chkTutti.Text = "Generalizza";
            this.chkTutti.UseVisualStyleBackColor = true;
            this.chkTutti.Enter += new System.EventHandler(this.chkPermissionAll_Enter);
            // 
            // grbPermessi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gruppoPermessi);
            this.Name = "grbPermessi";
            this.Size = new System.Drawing.Size(487, 237);
            this.gruppoPermessi.ResumeLayout(false);
            this.gruppoPermessi.PerformLayout();
            grpModificaDescrizione.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
