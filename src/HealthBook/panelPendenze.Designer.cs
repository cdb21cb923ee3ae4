namespace HealthBook
{
    partial class panelPendenze
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelPendenze));
            this.dgvPendenze = new System.Windows.Forms.DataGridView();
            this.bsPendenze = new System.Windows.Forms.BindingSource(this.components);
            this.pnlComandi = new System.Windows.Forms.Panel();
            this.cmbTipoMisura = new System.Windows.Forms.ComboBox();
            this.rbAssegnazioni = new System.Windows.Forms.RadioButton();
            this.btnSelezionaTutto = new System.Windows.Forms.Button();
            this.rbPendenti = new System.Windows.Forms.RadioButton();
            this.rbStorico = new System.Windows.Forms.RadioButton();
            this.gbMessaggio = new System.Windows.Forms.GroupBox();
            this.btnInviaMessaggio = new System.Windows.Forms.Button();
            this.chkRicettaBianca = new System.Windows.Forms.CheckBox();
            this.lblRisposta = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.txtRisposta = new System.Windows.Forms.TextBox();
            this.txtNota = new System.Windows.Forms.TextBox();
            this.txtMessaggio = new System.Windows.Forms.TextBox();
            this.bsPanelPendenze = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPendenze)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsPendenze)).BeginInit();
            this.pnlComandi.SuspendLayout();
            this.gbMessaggio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsPanelPendenze)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvPendenze
            // 
            this.dgvPendenze.AllowUserToAddRows = false;
            this.dgvPendenze.AllowUserToDeleteRows = false;
            this.dgvPendenze.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPendenze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPendenze.Location = new System.Drawing.Point(0, 0);
            this.dgvPendenze.MultiSelect = false;
            this.dgvPendenze.Name = "dgvPendenze";
            this.dgvPendenze.ReadOnly = true;
            this.dgvPendenze.RowHeadersVisible = false;
            this.dgvPendenze.Size = new System.Drawing.Size(580, 333);
            this.dgvPendenze.TabIndex = 7;
            this.dgvPendenze.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.apriAllegato);
            this.dgvPendenze.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnCellFormatting_ColoraRighe);
            this.dgvPendenze.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnCellPainting_IconaAllegato);
            this.dgvPendenze.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnColumnHeaderMouseClick_Ordina);
            // 
            // bsPendenze
            // 
            this.bsPendenze.DataSource = typeof(MyHealthBook.Web.Api.Dto.PendingRequestsDto);
            // 
            // pnlComandi
            // 
            this.pnlComandi.Controls.Add(this.cmbTipoMisura);
            this.pnlComandi.Controls.Add(this.rbAssegnazioni);
            this.pnlComandi.Controls.Add(this.btnSelezionaTutto);
            this.pnlComandi.Controls.Add(this.rbPendenti);
            this.pnlComandi.Controls.Add(this.rbStorico);
            this.pnlComandi.Controls.Add(this.gbMessaggio);
            this.pnlComandi.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlComandi.Location = new System.Drawing.Point(0, 333);
            this.pnlComandi.Name = "pnlComandi";
            this.pnlComandi.Size = new System.Drawing.Size(580, 187);
            this.pnlComandi.TabIndex = 8;
            // 
            // cmbTipoMisura
            // 
            this.cmbTipoMisura.FormattingEnabled = true;
            this.cmbTipoMisura.Location = new System.Drawing.Point(122, 6);
            this.cmbTipoMisura.Name = "cmbTipoMisura";
            this.cmbTipoMisura.Size = new System.Drawing.Size(130, 21);
            this.cmbTipoMisura.TabIndex = 39;
            this.cmbTipoMisura.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged_FiltraMisure);
            // 
            // rbAssegnazioni
            // 
            this.rbAssegnazioni.Location = new System.Drawing.Point(274, 6);
            this.rbAssegnazioni.Name = "rbAssegnazioni";
            this.rbAssegnazioni.Size = new System.Drawing.Size(110, 19);
            this.rbAssegnazioni.TabIndex = 20;
            this.rbAssegnazioni.Text = "Assegnazioni";
            this.rbAssegnazioni.UseVisualStyleBackColor = true;
            this.rbAssegnazioni.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_Filtro);
            // 
            // btnSelezionaTutto
            // 
            this.btnSelezionaTutto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelezionaTutto.Location = new System.Drawing.Point(3, 5);
            this.btnSelezionaTutto.Name = "btnSelezionaTutto";
            this.btnSelezionaTutto.Size = new System.Drawing.Size(104, 21);
            this.btnSelezionaTutto.TabIndex = 19;
            this.btnSelezionaTutto.Text = "Seleziona tutto";
            this.btnSelezionaTutto.UseVisualStyleBackColor = true;
            this.btnSelezionaTutto.Click += new System.EventHandler(this.OnCLick_SelectAll);
            // 
            // rbPendenti
            // 
            this.rbPendenti.AutoSize = true;
            this.rbPendenti.Checked = true;
            this.rbPendenti.Location = new System.Drawing.Point(499, 7);
            this.rbPendenti.Name = "rbPendenti";
            this.rbPendenti.Size = new System.Drawing.Size(68, 17);
            this.rbPendenti.TabIndex = 18;
            this.rbPendenti.TabStop = true;
            this.rbPendenti.Text = "Pendenti";
            this.rbPendenti.UseVisualStyleBackColor = true;
            this.rbPendenti.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_Filtro);
            // 
            // rbStorico
            // 
            this.rbStorico.Location = new System.Drawing.Point(386, 7);
            this.rbStorico.Name = "rbStorico";
            this.rbStorico.Size = new System.Drawing.Size(107, 17);
            this.rbStorico.TabIndex = 17;
            this.rbStorico.Text = "Storico";
            this.rbStorico.UseVisualStyleBackColor = true;
            this.rbStorico.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_Filtro);
            // 
            // gbMessaggio
            // 
            this.gbMessaggio.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMessaggio.Controls.Add(this.btnInviaMessaggio);
            this.gbMessaggio.Controls.Add(this.chkRicettaBianca);
            this.gbMessaggio.Controls.Add(this.lblRisposta);
            this.gbMessaggio.Controls.Add(this.btnOK);
            this.gbMessaggio.Controls.Add(this.btnAnnulla);
            this.gbMessaggio.Controls.Add(this.txtRisposta);
            this.gbMessaggio.Controls.Add(this.txtNota);
            this.gbMessaggio.Controls.Add(this.txtMessaggio);
            this.gbMessaggio.Location = new System.Drawing.Point(0, 30);
            this.gbMessaggio.Name = "gbMessaggio";
            this.gbMessaggio.Size = new System.Drawing.Size(580, 157);
            this.gbMessaggio.TabIndex = 7;
            this.gbMessaggio.TabStop = false;
            this.gbMessaggio.Text = "Messaggio";
            // 
            // btnInviaMessaggio
            // 
            this.btnInviaMessaggio.Image = ((System.Drawing.Image)(resources.GetObject("btnInviaMessaggio.Image")));
            this.btnInviaMessaggio.Location = new System.Drawing.Point(344, 111);
            this.btnInviaMessaggio.Name = "btnInviaMessaggio";
            this.btnInviaMessaggio.Size = new System.Drawing.Size(73, 42);
            this.btnInviaMessaggio.TabIndex = 38;
            this.btnInviaMessaggio.UseVisualStyleBackColor = true;
            this.btnInviaMessaggio.Click += new System.EventHandler(this.OnClick_InviaMessaggio);
            this.btnInviaMessaggio.MouseHover += new System.EventHandler(this.inviaMessaggioTooltip);
            // 
            // chkRicettaBianca
            // 
            this.chkRicettaBianca.AutoSize = true;
            this.chkRicettaBianca.BackColor = System.Drawing.SystemColors.Window;
            this.chkRicettaBianca.Location = new System.Drawing.Point(274, 91);
            this.chkRicettaBianca.Name = "chkRicettaBianca";
            this.chkRicettaBianca.Size = new System.Drawing.Size(169, 17);
            this.chkRicettaBianca.TabIndex = 18;
            this.chkRicettaBianca.Text = "Prescrivi su ricetta bianca";
            this.chkRicettaBianca.UseVisualStyleBackColor = false;
            this.chkRicettaBianca.Visible = false;
            this.chkRicettaBianca.MouseHover += new System.EventHandler(this.ricettaBiancaTooltip);
            // 
            // lblRisposta
            // 
            this.lblRisposta.AutoSize = true;
            this.lblRisposta.Location = new System.Drawing.Point(271, 16);
            this.lblRisposta.Name = "lblRisposta";
            this.lblRisposta.Size = new System.Drawing.Size(164, 13);
            this.lblRisposta.TabIndex = 17;
            this.lblRisposta.Text = "Risposta al paziente";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Image = global::HealthBook.Properties.Resources.ok;
            this.btnOK.Location = new System.Drawing.Point(423, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 42);
            this.btnOK.TabIndex = 15;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnClick_Conferma);
            this.btnOK.MouseHover += new System.EventHandler(this.confermaTooltip);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAnnulla.Image = global::HealthBook.Properties.Resources.annulla;
            this.btnAnnulla.Location = new System.Drawing.Point(502, 112);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(73, 42);
            this.btnAnnulla.TabIndex = 14;
            this.btnAnnulla.UseVisualStyleBackColor = true;
            this.btnAnnulla.Click += new System.EventHandler(this.OnClick_Rifiuta);
            this.btnAnnulla.MouseHover += new System.EventHandler(this.annullaTooltip);
            // 
            // txtRisposta
            // 
            this.txtRisposta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.txtRisposta.Location = new System.Drawing.Point(270, 34);
            this.txtRisposta.MaxLength = 200;
            this.txtRisposta.Multiline = true;
            this.txtRisposta.Name = "txtRisposta";
            this.txtRisposta.Size = new System.Drawing.Size(305, 74);
            this.txtRisposta.TabIndex = 12;
            this.txtRisposta.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRisposta_KeyPress);
            // 
            // txtNota
            // 
            this.txtNota.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtNota.Location = new System.Drawing.Point(8, 111);
            this.txtNota.Multiline = true;
            this.txtNota.Name = "txtNota";
            this.txtNota.ReadOnly = true;
            this.txtNota.Size = new System.Drawing.Size(244, 37);
            this.txtNota.TabIndex = 8;
            // 
            // txtMessaggio
            // 
            this.txtMessaggio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.txtMessaggio.Location = new System.Drawing.Point(8, 19);
            this.txtMessaggio.Multiline = true;
            this.txtMessaggio.Name = "txtMessaggio";
            this.txtMessaggio.ReadOnly = true;
            this.txtMessaggio.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessaggio.Size = new System.Drawing.Size(260, 89);
            this.txtMessaggio.TabIndex = 7;
            // 
            // bsPanelPendenze
            // 
            this.bsPanelPendenze.DataSource = typeof(HealthBook.panelPendenze);
            // 
            // panelPendenze
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvPendenze);
            this.Controls.Add(this.pnlComandi);
            this.Name = "panelPendenze";
            this.Size = new System.Drawing.Size(580, 520);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPendenze)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsPendenze)).EndInit();
            this.pnlComandi.ResumeLayout(false);
            this.pnlComandi.PerformLayout();
            this.gbMessaggio.ResumeLayout(false);
            this.gbMessaggio.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsPanelPendenze)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvPendenze;
        private System.Windows.Forms.BindingSource bsPendenze;
        private System.Windows.Forms.Panel pnlComandi;
        private System.Windows.Forms.GroupBox gbMessaggio;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnnulla;
        private System.Windows.Forms.TextBox txtRisposta;
        private System.Windows.Forms.TextBox txtNota;
        private System.Windows.Forms.TextBox txtMessaggio;
        private System.Windows.Forms.RadioButton rbPendenti;
        private System.Windows.Forms.RadioButton rbStorico;
        private System.Windows.Forms.BindingSource bsPanelPendenze;
        private System.Windows.Forms.Label lblRisposta;
        private System.Windows.Forms.CheckBox chkRicettaBianca;
        private System.Windows.Forms.Button btnSelezionaTutto;
        private System.Windows.Forms.Button btnInviaMessaggio;
        private System.Windows.Forms.RadioButton rbAssegnazioni;
        private System.Windows.Forms.ComboBox cmbTipoMisura;
    }
}
