namespace HealthBook.Forms
{
    partial class frmPermessiUtente
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ture se le risorse gestite devono essere eliminate.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare il contenuto del metodo
        /// con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPermessiUtente));
            this.lblMessage = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.gbxOtherSettings = new System.Windows.Forms.GroupBox();
            this.chkEnableMsgCheckBox = new System.Windows.Forms.CheckBox();
            this.chkEnableCollabsToAddPatients = new System.Windows.Forms.CheckBox();
            this.chkEnableMsgToCollabs = new System.Windows.Forms.CheckBox();
            this.cmbDaysForShare = new System.Windows.Forms.ComboBox();
            this.chkEnableShareOptions = new System.Windows.Forms.CheckBox();
            this.chkEnableHealthFunc = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.grbPermessiUtente = new HealthBook.grbPermessi();
            this.grpMessaging = new System.Windows.Forms.GroupBox();
            this.theInfo = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.gbxOtherSettings.SuspendLayout();
            this.grpMessaging.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(61, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(505, 68);
            this.lblMessage.TabIndex = 9;
            this.lblMessage.Text = "Per gli utenti è possibile personalizzare gli accessi e le funzionalità disponibil" +
    "i. In caso di Familigliare è possibile decidere se far visualizzare al collabora" +
    "tore gli utenti delegati al paziente di pertinenza.";
            // 
            // picIcon
            // 
            this.picIcon.Image = ((System.Drawing.Image)(resources.GetObject("picIcon.Image")));
            this.picIcon.Location = new System.Drawing.Point(18, 12);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(37, 36);
            this.picIcon.TabIndex = 8;
            this.picIcon.TabStop = false;
            // 
            // gbxOtherSettings
            // 
            this.gbxOtherSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxOtherSettings.Controls.Add(this.chkEnableMsgCheckBox);
            this.gbxOtherSettings.Controls.Add(this.cmbDaysForShare);
            this.gbxOtherSettings.Controls.Add(this.chkEnableShareOptions);
            this.gbxOtherSettings.Controls.Add(this.chkEnableHealthFunc);
            this.gbxOtherSettings.Location = new System.Drawing.Point(18, 388);
            this.gbxOtherSettings.Name = "gbxOtherSettings";
            this.gbxOtherSettings.Size = new System.Drawing.Size(537, 115);
            this.gbxOtherSettings.TabIndex = 11;
            this.gbxOtherSettings.TabStop = false;
            this.gbxOtherSettings.Text = "Impostazioni aggiuntive abilitazioni";
            // 
            // chkEnableMsgCheckBox
            // 
            this.chkEnableMsgCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkEnableMsgCheckBox.AutoSize = true;
            this.chkEnableMsgCheckBox.Enabled = false;
            this.chkEnableMsgCheckBox.Location = new System.Drawing.Point(15, 80);
            this.chkEnableMsgCheckBox.Name = "chkEnableMsgCheckBox";
            this.chkEnableMsgCheckBox.Size = new System.Drawing.Size(353, 17);
            this.chkEnableMsgCheckBox.TabIndex = 17;
            this.chkEnableMsgCheckBox.Text = "Abilita la ricezione delle comunicazioni ASL";
            this.chkEnableMsgCheckBox.UseVisualStyleBackColor = true;
            // 
            // chkEnableCollabsToAddPatients
            // 
            this.chkEnableCollabsToAddPatients.AutoSize = true;
            this.chkEnableCollabsToAddPatients.Location = new System.Drawing.Point(15, 48);
            this.chkEnableCollabsToAddPatients.Name = "chkEnableCollabsToAddPatients";
            this.chkEnableCollabsToAddPatients.Size = new System.Drawing.Size(281, 17);
            this.chkEnableCollabsToAddPatients.TabIndex = 18;
            this.chkEnableCollabsToAddPatients.Text = "Consenti di abilitare i collaboratori all\'invio di inviti";
            this.chkEnableCollabsToAddPatients.UseVisualStyleBackColor = true;
            this.chkEnableCollabsToAddPatients.MouseHover += new System.EventHandler(this.chkEnableCollabsToAddPatients_MouseHover);
            // 
            // chkEnableMsgToCollabs
            // 
            this.chkEnableMsgToCollabs.AutoSize = true;
            this.chkEnableMsgToCollabs.Location = new System.Drawing.Point(15, 25);
            this.chkEnableMsgToCollabs.Name = "chkEnableMsgToCollabs";
            this.chkEnableMsgToCollabs.Size = new System.Drawing.Size(394, 17);
            this.chkEnableMsgToCollabs.TabIndex = 7;
            this.chkEnableMsgToCollabs.Text = "Consenti l\'invio di messaggi ai collaboratori abilitati per alcuni permessi per i" +
    "l paziente";
            this.chkEnableMsgToCollabs.UseVisualStyleBackColor = true;
            this.chkEnableMsgToCollabs.CheckedChanged += new System.EventHandler(this.chkEnableMsgToCollabs_CheckChanged);
            // 
            // cmbDaysForShare
            // 
            this.cmbDaysForShare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbDaysForShare.FormattingEnabled = true;
            this.cmbDaysForShare.Location = new System.Drawing.Point(143, 48);
            this.cmbDaysForShare.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDaysForShare.Name = "cmbDaysForShare";
            this.cmbDaysForShare.Size = new System.Drawing.Size(107, 21);
            this.cmbDaysForShare.TabIndex = 16;
            // 
            // chkEnableShareOptions
            // 
            this.chkEnableShareOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkEnableShareOptions.AutoSize = true;
            this.chkEnableShareOptions.Location = new System.Drawing.Point(15, 52);
            this.chkEnableShareOptions.Name = "chkEnableShareOptions";
            this.chkEnableShareOptions.Size = new System.Drawing.Size(123, 17);
            this.chkEnableShareOptions.TabIndex = 8;
            this.chkEnableShareOptions.Text = "Opzioni per Condidivi";
            this.chkEnableShareOptions.UseVisualStyleBackColor = true;
            this.chkEnableShareOptions.CheckedChanged += new System.EventHandler(this.chkEnableShareOptions_CheckedChanged);
            // 
            // chkEnableHealthFunc
            // 
            this.chkEnableHealthFunc.AutoSize = true;
            this.chkEnableHealthFunc.Location = new System.Drawing.Point(15, 25);
            this.chkEnableHealthFunc.Name = "chkEnableHealthFunc";
            this.chkEnableHealthFunc.Size = new System.Drawing.Size(180, 17);
            this.chkEnableHealthFunc.TabIndex = 7;
            this.chkEnableHealthFunc.Text = "Abilita Funzionalità Salute Mobile";
            this.chkEnableHealthFunc.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
            this.btnOk.Location = new System.Drawing.Point(483, 509);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(73, 42);
            this.btnOk.TabIndex = 15;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnAnnulla_Click);
            this.btnOk.MouseHover += new System.EventHandler(this.btnOk_MouseHover);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.Location = new System.Drawing.Point(408, 509);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(73, 42);
            this.btnSave.TabIndex = 14;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnSave.MouseHover += new System.EventHandler(this.btnSave_MouseHover);
            // 
            // grbPermessiUtente
            // 
            this.grbPermessiUtente.Location = new System.Drawing.Point(13, 84);
            this.grbPermessiUtente.Margin = new System.Windows.Forms.Padding(4);
            this.grbPermessiUtente.Name = "grbPermessiUtente";
            this.grbPermessiUtente.Size = new System.Drawing.Size(601, 240);
            this.grbPermessiUtente.TabIndex = 10;
            // 
            // grpMessaging
            // 
            this.grpMessaging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpMessaging.Controls.Add(this.chkEnableCollabsToAddPatients);
            this.grpMessaging.Controls.Add(this.chkEnableMsgToCollabs);
            this.grpMessaging.Location = new System.Drawing.Point(19, 309);
            this.grpMessaging.Name = "grpMessaging";
            this.grpMessaging.Size = new System.Drawing.Size(537, 73);
            this.grpMessaging.TabIndex = 16;
            this.grpMessaging.TabStop = false;
            this.grpMessaging.Text = "Permessi";
            // 
            // frmPermessiUtente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 563);
            this.Controls.Add(this.grpMessaging);
            this.Controls.Add(this.grbPermessiUtente);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.gbxOtherSettings);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.picIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPermessiUtente";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gestione Permessi Utente";
            this.Load += new System.EventHandler(this.frmPermessiUtente_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.gbxOtherSettings.ResumeLayout(false);
            this.gbxOtherSettings.PerformLayout();
            this.grpMessaging.ResumeLayout(false);
            this.grpMessaging.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.PictureBox picIcon;
        private grbPermessi grbPermessiUtente;
        private System.Windows.Forms.GroupBox gbxOtherSettings;
        private System.Windows.Forms.CheckBox chkEnableHealthFunc;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.ComboBox cmbDaysForShare;
        private System.Windows.Forms.CheckBox chkEnableShareOptions;
        private System.Windows.Forms.CheckBox chkEnableMsgCheckBox;
        private System.Windows.Forms.CheckBox chkEnableMsgToCollabs;
        private System.Windows.Forms.GroupBox grpMessaging;
        private System.Windows.Forms.CheckBox chkEnableCollabsToAddPatients;
        private System.Windows.Forms.ToolTip theInfo;
    }
}
