namespace HealthBook.Forms
{
    partial class frmCredenzialiMedicoOnAzure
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCredenzialiMedicoOnAzure));
            this.txtEMail = new System.Windows.Forms.TextBox();
            this.lblEMail = new System.Windows.Forms.Label();
            this.btnRichiediCodice = new System.Windows.Forms.Button();
            this.txtCodice = new System.Windows.Forms.TextBox();
            this.pnlEMail = new System.Windows.Forms.Panel();
            this.lblCodice = new System.Windows.Forms.Label();
            this.lblInfoCodice = new System.Windows.Forms.Label();
            this.lblInfoEMail = new System.Windows.Forms.Label();
            this.lblTitoloEMail = new System.Windows.Forms.Label();
            this.btnVerificaCodice = new System.Windows.Forms.Button();
            this.pnlInsDati = new System.Windows.Forms.Panel();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.btnAvanti = new System.Windows.Forms.Button();
            this.txtCell = new System.Windows.Forms.TextBox();
            this.lblCell = new System.Windows.Forms.Label();
            this.txtCF = new System.Windows.Forms.TextBox();
            this.lblCF = new System.Windows.Forms.Label();
            this.txtCognome = new System.Windows.Forms.TextBox();
            this.lblCognome = new System.Windows.Forms.Label();
            this.lblTitoloDati = new System.Windows.Forms.Label();
            this.txtNome = new System.Windows.Forms.TextBox();
            this.lblNome = new System.Windows.Forms.Label();
            this.lblInfoDati = new System.Windows.Forms.Label();
            this.pnlNuoveCredenziali = new System.Windows.Forms.Panel();
            this.btnAttivaCredenziali = new System.Windows.Forms.Button();
            this.lblInfoStampa = new System.Windows.Forms.Label();
            this.btnStampa = new System.Windows.Forms.Button();
            this.lblInfoCredenziali = new System.Windows.Forms.Label();
            this.lblTitoloCredenziali = new System.Windows.Forms.Label();
            this.chkMostraPwd = new System.Windows.Forms.CheckBox();
            this.lblSpazio = new System.Windows.Forms.Label();
            this.txtPwd2 = new System.Windows.Forms.TextBox();
            this.lblPwd2 = new System.Windows.Forms.Label();
            this.txtPwd1 = new System.Windows.Forms.TextBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblPwd1 = new System.Windows.Forms.Label();
            this.lblInfoPassword = new System.Windows.Forms.Label();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.pnlEMail.SuspendLayout();
            this.pnlInsDati.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.pnlNuoveCredenziali.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtEMail
            // 
            this.txtEMail.BackColor = System.Drawing.Color.White;
            this.txtEMail.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEMail.Location = new System.Drawing.Point(95, 101);
            this.txtEMail.MaxLength = 50;
            this.txtEMail.Name = "txtEMail";
            this.txtEMail.Size = new System.Drawing.Size(305, 21);
            this.txtEMail.TabIndex = 38;
            this.txtEMail.TextChanged += new System.EventHandler(this.txtEMail_TextChanged);
            // 
            // lblEMail
            // 
            this.lblEMail.AutoSize = true;
            this.lblEMail.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEMail.Location = new System.Drawing.Point(44, 104);
            this.lblEMail.Name = "lblEMail";
            this.lblEMail.Size = new System.Drawing.Size(44, 16);
            this.lblEMail.TabIndex = 37;
            this.lblEMail.Text = "EMail";
            // 
            // btnRichiediCodice
            // 
            this.btnRichiediCodice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRichiediCodice.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRichiediCodice.Location = new System.Drawing.Point(7, 225);
            this.btnRichiediCodice.Name = "btnRichiediCodice";
            this.btnRichiediCodice.Size = new System.Drawing.Size(154, 27);
            this.btnRichiediCodice.TabIndex = 39;
            this.btnRichiediCodice.Text = "Richiedi codice";
            this.btnRichiediCodice.UseVisualStyleBackColor = true;
            this.btnRichiediCodice.Click += new System.EventHandler(this.btnRichiediCodice_Click);
            // 
            // txtCodice
            // 
            this.txtCodice.BackColor = System.Drawing.Color.White;
            this.txtCodice.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodice.Location = new System.Drawing.Point(227, 227);
            this.txtCodice.MaxLength = 20;
            this.txtCodice.Name = "txtCodice";
            this.txtCodice.Size = new System.Drawing.Size(97, 21);
            this.txtCodice.TabIndex = 40;
            // 
            // pnlEMail
            // 
            this.pnlEMail.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlEMail.Controls.Add(this.lblCodice);
            this.pnlEMail.Controls.Add(this.lblInfoCodice);
            this.pnlEMail.Controls.Add(this.lblInfoEMail);
            this.pnlEMail.Controls.Add(this.lblTitoloEMail);
            this.pnlEMail.Controls.Add(this.txtEMail);
            this.pnlEMail.Controls.Add(this.btnVerificaCodice);
            this.pnlEMail.Controls.Add(this.lblEMail);
            this.pnlEMail.Controls.Add(this.txtCodice);
            this.pnlEMail.Controls.Add(this.btnRichiediCodice);
            this.pnlEMail.Location = new System.Drawing.Point(12, 12);
            this.pnlEMail.Name = "pnlEMail";
            this.pnlEMail.Size = new System.Drawing.Size(486, 327);
            this.pnlEMail.TabIndex = 43;
            // 
            // lblCodice
            // 
            this.lblCodice.AutoSize = true;
            this.lblCodice.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCodice.Location = new System.Drawing.Point(167, 230);
            this.lblCodice.Name = "lblCodice";
            this.lblCodice.Size = new System.Drawing.Size(53, 16);
            this.lblCodice.TabIndex = 54;
            this.lblCodice.Text = "Codice";
            // 
            // lblInfoCodice
            // 
            this.lblInfoCodice.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoCodice.Location = new System.Drawing.Point(8, 156);
            this.lblInfoCodice.Name = "lblInfoCodice";
            this.lblInfoCodice.Size = new System.Drawing.Size(481, 49);
            this.lblInfoCodice.TabIndex = 53;
            this.lblInfoCodice.Text = "Inserire il codice di controllo ricevuto via mail oppure richiederne uno nuovo.";
            // 
            // lblInfoEMail
            // 
            this.lblInfoEMail.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoEMail.Location = new System.Drawing.Point(8, 53);
            this.lblInfoEMail.Name = "lblInfoEMail";
            this.lblInfoEMail.Size = new System.Drawing.Size(481, 34);
            this.lblInfoEMail.TabIndex = 52;
            this.lblInfoEMail.Text = "Indicare l'indirizzo EMail da utilizzare per l'accesso.";
            // 
            // lblTitoloEMail
            // 
            this.lblTitoloEMail.AutoSize = true;
            this.lblTitoloEMail.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitoloEMail.Location = new System.Drawing.Point(12, 9);
            this.lblTitoloEMail.Name = "lblTitoloEMail";
            this.lblTitoloEMail.Size = new System.Drawing.Size(103, 16);
            this.lblTitoloEMail.TabIndex = 43;
            this.lblTitoloEMail.Text = "Verifica EMail";
            // 
            // btnVerificaCodice
            // 
            this.btnVerificaCodice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVerificaCodice.Image = global::HealthBook.Properties.Resources.ok;
            this.btnVerificaCodice.Location = new System.Drawing.Point(406, 279);
            this.btnVerificaCodice.Name = "btnVerificaCodice";
            this.btnVerificaCodice.Size = new System.Drawing.Size(73, 42);
            this.btnVerificaCodice.TabIndex = 42;
            this.btnVerificaCodice.UseVisualStyleBackColor = true;
            this.btnVerificaCodice.Click += new System.EventHandler(this.btnVerificaCodice_Click);
            // 
            // pnlInsDati
            // 
            this.pnlInsDati.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlInsDati.Controls.Add(this.picLogo);
            this.pnlInsDati.Controls.Add(this.btnAvanti);
            this.pnlInsDati.Controls.Add(this.txtCell);
            this.pnlInsDati.Controls.Add(this.lblCell);
            this.pnlInsDati.Controls.Add(this.txtCF);
            this.pnlInsDati.Controls.Add(this.lblCF);
            this.pnlInsDati.Controls.Add(this.txtCognome);
            this.pnlInsDati.Controls.Add(this.lblCognome);
            this.pnlInsDati.Controls.Add(this.lblTitoloDati);
            this.pnlInsDati.Controls.Add(this.txtNome);
            this.pnlInsDati.Controls.Add(this.lblNome);
            this.pnlInsDati.Controls.Add(this.lblInfoDati);
            this.pnlInsDati.Enabled = false;
            this.pnlInsDati.Location = new System.Drawing.Point(12, 268);
            this.pnlInsDati.Name = "pnlInsDati";
            this.pnlInsDati.Size = new System.Drawing.Size(486, 327);
            this.pnlInsDati.TabIndex = 44;
            // 
            // picLogo
            // 
            this.picLogo.ErrorImage = null;
            this.picLogo.Image = global::HealthBook.Properties.Resources.millebook_icon_32x32;
            this.picLogo.InitialImage = null;
            this.picLogo.Location = new System.Drawing.Point(300, 88);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(26, 23);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 53;
            this.picLogo.TabStop = false;
            // 
            // btnAvanti
            // 
            this.btnAvanti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAvanti.Image = ((System.Drawing.Image)(resources.GetObject("btnAvanti.Image")));
            this.btnAvanti.Location = new System.Drawing.Point(406, 278);
            this.btnAvanti.MaximumSize = new System.Drawing.Size(73, 42);
            this.btnAvanti.MinimumSize = new System.Drawing.Size(73, 42);
            this.btnAvanti.Name = "btnAvanti";
            this.btnAvanti.Size = new System.Drawing.Size(73, 42);
            this.btnAvanti.TabIndex = 52;
            this.btnAvanti.UseVisualStyleBackColor = true;
            this.btnAvanti.Click += new System.EventHandler(this.btnAvanti_Click);
            // 
            // txtCell
            // 
            this.txtCell.BackColor = System.Drawing.SystemColors.Control;
            this.txtCell.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCell.Location = new System.Drawing.Point(125, 220);
            this.txtCell.MaxLength = 20;
            this.txtCell.Name = "txtCell";
            this.txtCell.ReadOnly = true;
            this.txtCell.Size = new System.Drawing.Size(305, 21);
            this.txtCell.TabIndex = 50;
            this.txtCell.TabStop = false;
            // 
            // lblCell
            // 
            this.lblCell.AutoSize = true;
            this.lblCell.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCell.Location = new System.Drawing.Point(18, 223);
            this.lblCell.Name = "lblCell";
            this.lblCell.Size = new System.Drawing.Size(63, 16);
            this.lblCell.TabIndex = 49;
            this.lblCell.Text = "Cellulare";
            // 
            // txtCF
            // 
            this.txtCF.BackColor = System.Drawing.SystemColors.Control;
            this.txtCF.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCF.Location = new System.Drawing.Point(125, 193);
            this.txtCF.MaxLength = 20;
            this.txtCF.Name = "txtCF";
            this.txtCF.ReadOnly = true;
            this.txtCF.Size = new System.Drawing.Size(305, 21);
            this.txtCF.TabIndex = 48;
            this.txtCF.TabStop = false;
            // 
            // lblCF
            // 
            this.lblCF.AutoSize = true;
            this.lblCF.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCF.Location = new System.Drawing.Point(18, 196);
            this.lblCF.Name = "lblCF";
            this.lblCF.Size = new System.Drawing.Size(100, 16);
            this.lblCF.TabIndex = 47;
            this.lblCF.Text = "Codice Fiscale";
            // 
            // txtCognome
            // 
            this.txtCognome.BackColor = System.Drawing.SystemColors.Control;
            this.txtCognome.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCognome.Location = new System.Drawing.Point(125, 166);
            this.txtCognome.MaxLength = 20;
            this.txtCognome.Name = "txtCognome";
            this.txtCognome.ReadOnly = true;
            this.txtCognome.Size = new System.Drawing.Size(305, 21);
            this.txtCognome.TabIndex = 46;
            this.txtCognome.TabStop = false;
            // 
            // lblCognome
            // 
            this.lblCognome.AutoSize = true;
            this.lblCognome.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCognome.Location = new System.Drawing.Point(18, 169);
            this.lblCognome.Name = "lblCognome";
            this.lblCognome.Size = new System.Drawing.Size(69, 16);
            this.lblCognome.TabIndex = 45;
            this.lblCognome.Text = "Cognome";
            // 
            // lblTitoloDati
            // 
            this.lblTitoloDati.AutoSize = true;
            this.lblTitoloDati.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitoloDati.Location = new System.Drawing.Point(13, 15);
            this.lblTitoloDati.Name = "lblTitoloDati";
            this.lblTitoloDati.Size = new System.Drawing.Size(166, 16);
            this.lblTitoloDati.TabIndex = 44;
            this.lblTitoloDati.Text = "Dati anagrafici";
            // 
            // txtNome
            // 
            this.txtNome.BackColor = System.Drawing.SystemColors.Control;
            this.txtNome.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNome.Location = new System.Drawing.Point(125, 139);
            this.txtNome.MaxLength = 20;
            this.txtNome.Name = "txtNome";
            this.txtNome.ReadOnly = true;
            this.txtNome.Size = new System.Drawing.Size(305, 21);
            this.txtNome.TabIndex = 38;
            this.txtNome.TabStop = false;
            // 
            // lblNome
            // 
            this.lblNome.AutoSize = true;
            this.lblNome.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNome.Location = new System.Drawing.Point(18, 142);
            this.lblNome.Name = "lblNome";
            this.lblNome.Size = new System.Drawing.Size(47, 16);
            this.lblNome.TabIndex = 37;
            this.lblNome.Text = "Nome";
            // 
            // lblInfoDati
            // 
            this.lblInfoDati.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoDati.Location = new System.Drawing.Point(12, 41);
            this.lblInfoDati.Name = "lblInfoDati";
            this.lblInfoDati.Size = new System.Drawing.Size(437, 66);
            this.lblInfoDati.TabIndex = 51;
            this.lblInfoDati.Text = resources.GetString("lblInfoDati.Text");
            // 
            // pnlNuoveCredenziali
            // 
            this.pnlNuoveCredenziali.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlNuoveCredenziali.Controls.Add(this.btnAttivaCredenziali);
            this.pnlNuoveCredenziali.Controls.Add(this.lblInfoStampa);
            this.pnlNuoveCredenziali.Controls.Add(this.btnStampa);
            this.pnlNuoveCredenziali.Controls.Add(this.lblInfoCredenziali);
            this.pnlNuoveCredenziali.Controls.Add(this.lblTitoloCredenziali);
            this.pnlNuoveCredenziali.Controls.Add(this.chkMostraPwd);
            this.pnlNuoveCredenziali.Controls.Add(this.lblSpazio);
            this.pnlNuoveCredenziali.Controls.Add(this.txtPwd2);
            this.pnlNuoveCredenziali.Controls.Add(this.lblPwd2);
            this.pnlNuoveCredenziali.Controls.Add(this.txtPwd1);
            this.pnlNuoveCredenziali.Controls.Add(this.txtUsername);
            this.pnlNuoveCredenziali.Controls.Add(this.lblUsername);
            this.pnlNuoveCredenziali.Controls.Add(this.lblPwd1);
            this.pnlNuoveCredenziali.Controls.Add(this.lblInfoPassword);
            this.pnlNuoveCredenziali.Enabled = false;
            this.pnlNuoveCredenziali.Location = new System.Drawing.Point(12, 524);
            this.pnlNuoveCredenziali.Name = "pnlNuoveCredenziali";
            this.pnlNuoveCredenziali.Size = new System.Drawing.Size(486, 327);
            this.pnlNuoveCredenziali.TabIndex = 54;
            // 
            // btnAttivaCredenziali
            // 
            this.btnAttivaCredenziali.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAttivaCredenziali.Image = ((System.Drawing.Image)(resources.GetObject("btnAttivaCredenziali.Image")));
            this.btnAttivaCredenziali.Location = new System.Drawing.Point(406, 278);
            this.btnAttivaCredenziali.MaximumSize = new System.Drawing.Size(73, 42);
            this.btnAttivaCredenziali.MinimumSize = new System.Drawing.Size(73, 42);
            this.btnAttivaCredenziali.Name = "btnAttivaCredenziali";
            this.btnAttivaCredenziali.Size = new System.Drawing.Size(73, 42);
            this.btnAttivaCredenziali.TabIndex = 43;
            this.btnAttivaCredenziali.UseVisualStyleBackColor = true;
            this.btnAttivaCredenziali.Click += new System.EventHandler(this.btnAttivaCredenziali_Click);
            // 
            // lblInfoStampa
            // 
            this.lblInfoStampa.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoStampa.Location = new System.Drawing.Point(13, 259);
            this.lblInfoStampa.Name = "lblInfoStampa";
            this.lblInfoStampa.Size = new System.Drawing.Size(445, 24);
            this.lblInfoStampa.TabIndex = 55;
            this.lblInfoStampa.Text = "E' possibile stampare le credenziali.";
            // 
            // btnStampa
            // 
            this.btnStampa.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStampa.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStampa.Location = new System.Drawing.Point(16, 286);
            this.btnStampa.Name = "btnStampa";
            this.btnStampa.Size = new System.Drawing.Size(140, 27);
            this.btnStampa.TabIndex = 54;
            this.btnStampa.Text = "Stampa";
            this.btnStampa.UseVisualStyleBackColor = true;
            this.btnStampa.Click += new System.EventHandler(this.btnStampa_Click);
            // 
            // lblInfoCredenziali
            // 
            this.lblInfoCredenziali.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoCredenziali.Location = new System.Drawing.Point(13, 32);
            this.lblInfoCredenziali.Name = "lblInfoCredenziali";
            this.lblInfoCredenziali.Size = new System.Drawing.Size(447, 69);
            this.lblInfoCredenziali.TabIndex = 53;
            this.lblInfoCredenziali.Text = resources.GetString("lblInfoCredenziali.Text");
            // 
            // lblTitoloCredenziali
            // 
            this.lblTitoloCredenziali.AutoSize = true;
            this.lblTitoloCredenziali.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitoloCredenziali.Location = new System.Drawing.Point(13, 12);
            this.lblTitoloCredenziali.Name = "lblTitoloCredenziali";
            this.lblTitoloCredenziali.Size = new System.Drawing.Size(176, 16);
            this.lblTitoloCredenziali.TabIndex = 47;
            this.lblTitoloCredenziali.Text = "Nuove credenziali";
            // 
            // chkMostraPwd
            // 
            this.chkMostraPwd.AutoSize = true;
            this.chkMostraPwd.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkMostraPwd.Location = new System.Drawing.Point(145, 228);
            this.chkMostraPwd.Name = "chkMostraPwd";
            this.chkMostraPwd.Size = new System.Drawing.Size(99, 17);
            this.chkMostraPwd.TabIndex = 46;
            this.chkMostraPwd.Text = "Mostra password";
            this.chkMostraPwd.UseVisualStyleBackColor = true;
            this.chkMostraPwd.CheckedChanged += new System.EventHandler(this.chkMostraPwd_CheckedChanged);
            // 
            // lblSpazio
            // 
            this.lblSpazio.AutoSize = true;
            this.lblSpazio.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpazio.Location = new System.Drawing.Point(12, 29);
            this.lblSpazio.Name = "lblSpazio";
            this.lblSpazio.Size = new System.Drawing.Size(0, 16);
            this.lblSpazio.TabIndex = 45;
            // 
            // txtPwd2
            // 
            this.txtPwd2.BackColor = System.Drawing.Color.White;
            this.txtPwd2.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPwd2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPwd2.Location = new System.Drawing.Point(145, 204);
            this.txtPwd2.Name = "txtPwd2";
            this.txtPwd2.PasswordChar = '*';
            this.txtPwd2.Size = new System.Drawing.Size(305, 21);
            this.txtPwd2.TabIndex = 42;
            // 
            // lblPwd2
            // 
            this.lblPwd2.AutoSize = true;
            this.lblPwd2.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPwd2.Location = new System.Drawing.Point(13, 206);
            this.lblPwd2.Name = "lblPwd2";
            this.lblPwd2.Size = new System.Drawing.Size(131, 16);
            this.lblPwd2.TabIndex = 41;
            this.lblPwd2.Text = "Conferma password";
            // 
            // txtPwd1
            // 
            this.txtPwd1.BackColor = System.Drawing.Color.White;
            this.txtPwd1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPwd1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPwd1.Location = new System.Drawing.Point(145, 180);
            this.txtPwd1.Name = "txtPwd1";
            this.txtPwd1.PasswordChar = '*';
            this.txtPwd1.Size = new System.Drawing.Size(305, 21);
            this.txtPwd1.TabIndex = 40;
            // 
            // txtUsername
            // 
            this.txtUsername.BackColor = System.Drawing.SystemColors.Control;
            this.txtUsername.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtUsername.ForeColor = System.Drawing.Color.Black;
            this.txtUsername.Location = new System.Drawing.Point(95, 104);
            this.txtUsername.MaxLength = 20;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.ReadOnly = true;
            this.txtUsername.Size = new System.Drawing.Size(355, 21);
            this.txtUsername.TabIndex = 39;
            this.txtUsername.TabStop = false;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUsername.Location = new System.Drawing.Point(13, 107);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(73, 16);
            this.lblUsername.TabIndex = 38;
            this.lblUsername.Text = "Username";
            // 
            // lblPwd1
            // 
            this.lblPwd1.AutoSize = true;
            this.lblPwd1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPwd1.Location = new System.Drawing.Point(74, 182);
            this.lblPwd1.Name = "lblPwd1";
            this.lblPwd1.Size = new System.Drawing.Size(70, 16);
            this.lblPwd1.TabIndex = 37;
            this.lblPwd1.Text = "Password";
            // 
            // lblInfoPassword
            // 
            this.lblInfoPassword.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoPassword.Location = new System.Drawing.Point(13, 142);
            this.lblInfoPassword.Name = "lblInfoPassword";
            this.lblInfoPassword.Size = new System.Drawing.Size(443, 40);
            this.lblInfoPassword.TabIndex = 44;
            this.lblInfoPassword.Text = "La password deve avere almeno 8 caratteri, una lettera maiuscola, una minuscola e un numero.";
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnnulla.Image = ((System.Drawing.Image)(resources.GetObject("btnAnnulla.Image")));
            this.btnAnnulla.Location = new System.Drawing.Point(439, 862);
            this.btnAnnulla.MaximumSize = new System.Drawing.Size(73, 42);
            this.btnAnnulla.MinimumSize = new System.Drawing.Size(73, 42);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(73, 42);
            this.btnAnnulla.TabIndex = 31;
            this.btnAnnulla.UseVisualStyleBackColor = true;
            this.btnAnnulla.Click += new System.EventHandler(this.btnAnnulla_Click);
            // 
            // frmCredenzialiMedicoOnAzure
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 916);
            this.Controls.Add(this.pnlEMail);
            this.Controls.Add(this.pnlInsDati);
            this.Controls.Add(this.pnlNuoveCredenziali);
            this.Controls.Add(this.btnAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCredenzialiMedicoOnAzure";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Credenziali Medico";
            this.Load += new System.EventHandler(this.frmCredenzialiMedicoOnAzure_Load);
            this.pnlEMail.ResumeLayout(false);
            this.pnlEMail.PerformLayout();
            this.pnlInsDati.ResumeLayout(false);
            this.pnlInsDati.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.pnlNuoveCredenziali.ResumeLayout(false);
            this.pnlNuoveCredenziali.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnAnnulla;
        private System.Windows.Forms.TextBox txtEMail;
        private System.Windows.Forms.Label lblEMail;
        private System.Windows.Forms.Button btnRichiediCodice;
        private System.Windows.Forms.TextBox txtCodice;
        private System.Windows.Forms.Button btnVerificaCodice;
        private System.Windows.Forms.Panel pnlEMail;
        private System.Windows.Forms.Panel pnlInsDati;
        private System.Windows.Forms.TextBox txtNome;
        private System.Windows.Forms.Label lblNome;
        private System.Windows.Forms.Label lblTitoloEMail;
        private System.Windows.Forms.TextBox txtCell;
        private System.Windows.Forms.Label lblCell;
        private System.Windows.Forms.TextBox txtCF;
        private System.Windows.Forms.Label lblCF;
        private System.Windows.Forms.TextBox txtCognome;
        private System.Windows.Forms.Label lblCognome;
        private System.Windows.Forms.Label lblTitoloDati;
        private System.Windows.Forms.Label lblInfoDati;
        private System.Windows.Forms.Panel pnlNuoveCredenziali;
        private System.Windows.Forms.CheckBox chkMostraPwd;
        private System.Windows.Forms.Label lblSpazio;
        private System.Windows.Forms.Label lblInfoPassword;
        private System.Windows.Forms.Button btnAttivaCredenziali;
        private System.Windows.Forms.TextBox txtPwd2;
        private System.Windows.Forms.Label lblPwd2;
        private System.Windows.Forms.TextBox txtPwd1;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPwd1;
        private System.Windows.Forms.Button btnAvanti;
        private System.Windows.Forms.Label lblInfoEMail;
        private System.Windows.Forms.Label lblCodice;
        private System.Windows.Forms.Label lblInfoCodice;
        private System.Windows.Forms.Label lblTitoloCredenziali;
        private System.Windows.Forms.Label lblInfoCredenziali;
        private System.Windows.Forms.Button btnStampa;
        private System.Windows.Forms.Label lblInfoStampa;
        private System.Windows.Forms.PictureBox picLogo;
    }
}
