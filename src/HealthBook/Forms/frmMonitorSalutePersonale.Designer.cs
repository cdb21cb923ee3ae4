using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Beans;

namespace HealthBook.Forms
{
    public partial class frmMonitorSalutePersonale
    {
        #region Windows Form Designer generated code

        ///<summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMonitorSalutePersonale));
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("MILLEWIN");
            this.imageListIconaPaziente = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_aggiorna = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_cartella = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_guardaMMG = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_nuovo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton_altro = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem_cerca = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_arruola = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_disattivaPazienti = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_invia_messaggi = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_reinviaConsenso = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_home = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_mhb = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_mhb_Pro = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_pds = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_recupera = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_priretor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cmd_video = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButton_cambiaPasswordSospettoRelogin = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBox_cerca = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_aggiorna = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_sincronzza = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_impostazioni = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_cartella = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_disattiva = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_riattiva = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.treeView = new System.Windows.Forms.TreeView();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.reloadManager = new System.ComponentModel.BackgroundWorker();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListIconaPaziente
            // 
            this.imageListIconaPaziente.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIconaPaziente.ImageStream")));
            this.imageListIconaPaziente.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListIconaPaziente.Images.SetKeyName(0, "UserFirstAid.ico");
            this.imageListIconaPaziente.Images.SetKeyName(1, "user1_pigtails.ico");
            this.imageListIconaPaziente.Images.SetKeyName(2, "user_low_secret.ico");
            this.imageListIconaPaziente.Images.SetKeyName(3, "user_doctor.ico");
            this.imageListIconaPaziente.Images.SetKeyName(4, "newLogo.png");
            this.imageListIconaPaziente.Images.SetKeyName(5, "newLogo.png");
            this.imageListIconaPaziente.Images.SetKeyName(6, "Logo_LIS.png");
            this.imageListIconaPaziente.Images.SetKeyName(7, "icon_education.png");
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_aggiorna,
            this.toolStripButton_cartella,
            this.toolStripSeparator4,
            this.toolStripButton_guardaMMG,
            this.toolStripButton_nuovo,
            this.toolStripSeparator6,
            this.toolStripSeparator15,
            this.toolStripDropDownButton_altro,
            this.toolStripTextBox1,
            this.toolStripButton_cambiaPasswordSospettoRelogin,
            this.toolStripTextBox_cerca,
            this.toolStripSeparator5,
            this.toolStripSeparator3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(834, 25);
            this.toolStrip1.TabIndex = 7;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton_aggiorna
            // 
            this.toolStripButton_aggiorna.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_aggiorna.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_aggiorna.Image")));
            this.toolStripButton_aggiorna.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_aggiorna.Name = "toolStripButton_aggiorna";
            this.toolStripButton_aggiorna.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_aggiorna.ToolTipText = "Salva";
            this.toolStripButton_aggiorna.Click += new System.EventHandler(this.toolStripButton_aggiornaElenco_Click);
            // 
            // toolStripButton_cartella
            // 
            this.toolStripButton_cartella.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_cartella.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_cartella.Image")));
            this.toolStripButton_cartella.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_cartella.Name = "toolStripButton_cartella";
            this.toolStripButton_cartella.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_cartella.Text = "toolStripButton6";
            this.toolStripButton_cartella.ToolTipText = "Apri Cartella";
            this.toolStripButton_cartella.Click += new System.EventHandler(this.toolStripMenuItem_cartella_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton_guardaMMG
            // 
            this.toolStripButton_guardaMMG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_guardaMMG.Image = global::HealthBook.Properties.Resources.agenda_cloud;
            this.toolStripButton_guardaMMG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_guardaMMG.Name = "toolStripButton_guardaMMG";
            this.toolStripButton_guardaMMG.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_guardaMMG.ToolTipText = "Salva";
            this.toolStripButton_guardaMMG.Click += new System.EventHandler(this.toolStripButton_guardaMMG_Click);
            // 
            // toolStripButton_nuovo
            // 
            this.toolStripButton_nuovo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_nuovo.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_nuovo.Image")));
            this.toolStripButton_nuovo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_nuovo.Name = "toolStripButton_nuovo";
            this.toolStripButton_nuovo.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_nuovo.ToolTipText = "Crea nuova cartella utente";
            this.toolStripButton_nuovo.Click += new System.EventHandler(this.toolStrip_btn_notifiche_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDropDownButton_altro
            // 
            this.toolStripDropDownButton_altro.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton_altro.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_cerca,
            this.toolStripMenuItem_arruola,
            this.toolStripMenuItem_disattivaPazienti,
            this.toolStripMenuItem_invia_messaggi,
            this.toolStripMenuItem_reinviaConsenso,
            this.toolStripMenuItem_cmd_home,
            this.toolStripMenuItem_cmd_mhb,
            this.toolStripMenuItem_cmd_mhb_Pro,
            this.toolStripMenuItem_cmd_pds,
            this.toolStripMenuItem_cmd_recupera,
            this.toolStripMenuItem_cmd_priretor,
            this.toolStripMenuItem_cmd_video});
            this.toolStripDropDownButton_altro.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton_altro.Image")));
            this.toolStripDropDownButton_altro.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton_altro.Name = "toolStripDropDownButton_altro";
            this.toolStripDropDownButton_altro.Size = new System.Drawing.Size(29, 22);
            this.toolStripDropDownButton_altro.ToolTipText = "Altre funzioni";
            // 
            // toolStripMenuItem_cerca
            // 
            this.toolStripMenuItem_cerca.Name = "toolStripMenuItem_cerca";
            this.toolStripMenuItem_cerca.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cerca.Text = "Cerca paziente";
            this.toolStripMenuItem_cerca.Click += new System.EventHandler(this.toolStripButton_cerca_Click);
            // 
            // toolStripMenuItem_arruola
            // 
            this.toolStripMenuItem_arruola.Name = "toolStripMenuItem_arruola";
            this.toolStripMenuItem_arruola.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_arruola.Text = "Arruola pazienti";
            this.toolStripMenuItem_arruola.Click += new System.EventHandler(this.aggiungiPazientiToolStripMenuItem_Click);
            // 
            // toolStripMenuItem_disattivaPazienti
            // 
            this.toolStripMenuItem_disattivaPazienti.Name = "toolStripMenuItem_disattivaPazienti";
            this.toolStripMenuItem_disattivaPazienti.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_disattivaPazienti.Text = "Disattiva pazienti";
            this.toolStripMenuItem_disattivaPazienti.Click += new System.EventHandler(this.disattivaPazienteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem_invia_messaggi
            // 
            this.toolStripMenuItem_invia_messaggi.Name = "toolStripMenuItem_invia_messaggi";
            this.toolStripMenuItem_invia_messaggi.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_invia_messaggi.Text = "Invia messaggio a tutti i pazienti";
            this.toolStripMenuItem_invia_messaggi.Click += new System.EventHandler(this.toolStripMenuItem_invia_messaggi_Click);
            // 
            // toolStripMenuItem_reinviaConsenso
            // 
            this.toolStripMenuItem_reinviaConsenso.Name = "toolStripMenuItem_reinviaConsenso";
            this.toolStripMenuItem_reinviaConsenso.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_reinviaConsenso.Text = "Reinvia consenso";
            this.toolStripMenuItem_reinviaConsenso.Click += new System.EventHandler(this.ResendHealthRecordConsentToolStripMenuItem_Click);
            // 
            // toolStripMenuItem_cmd_home
            // 
            this.toolStripMenuItem_cmd_home.Name = "toolStripMenuItem_cmd_home";
            this.toolStripMenuItem_cmd_home.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_home.Text = "Sito internet";
            this.toolStripMenuItem_cmd_home.Click += new System.EventHandler(this.toolStripMenuItem_cmd_home_Click);
            // 
            // toolStripMenuItem_cmd_mhb
            // 
            this.toolStripMenuItem_cmd_mhb.Name = "toolStripMenuItem_cmd_mhb";
            this.toolStripMenuItem_cmd_mhb.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_mhb.Text = "MyHealthBook paziente";
            this.toolStripMenuItem_cmd_mhb.Click += new System.EventHandler(this.toolStripMenuItem_cmd_mhb_Click);
            // 
            // toolStripMenuItem_cmd_mhb_Pro
            // 
            this.toolStripMenuItem_cmd_mhb_Pro.Name = "toolStripMenuItem_cmd_mhb_Pro";
            this.toolStripMenuItem_cmd_mhb_Pro.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_mhb_Pro.Text = "MyHealthBook medico";
            this.toolStripMenuItem_cmd_mhb_Pro.Click += new System.EventHandler(this.toolStripMenuItem_cmd_mhb_Pro_Click);
            // 
            // toolStripMenuItem_cmd_pds
            // 
            this.toolStripMenuItem_cmd_pds.Name = "toolStripMenuItem_cmd_pds";
            this.toolStripMenuItem_cmd_pds.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_pds.Text = "MyHealthBook PDS";
            this.toolStripMenuItem_cmd_pds.Click += new System.EventHandler(this.toolStripMenuItem_cmd_pds_seleziona_Click);
            // 
            // toolStripMenuItem_cmd_recupera
            // 
            this.toolStripMenuItem_cmd_recupera.Name = "toolStripMenuItem_cmd_recupera";
            this.toolStripMenuItem_cmd_recupera.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_recupera.Text = "Recupera credenziali";
            this.toolStripMenuItem_cmd_recupera.Click += new System.EventHandler(this.toolStripMenuItem_cmd_recupera_Click);
            // 
            // toolStripMenuItem_cmd_priretor
            // 
            this.toolStripMenuItem_cmd_priretor.Name = "toolStripMenuItem_cmd_priretor";
            this.toolStripMenuItem_cmd_priretor.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_priretor.Text = "Cyvilin";
            this.toolStripMenuItem_cmd_priretor.Click += new System.EventHandler(this.toolStripMenuItem_cmd_priretor_Click);
            // 
            // toolStripMenuItem_cmd_video
            // 
            this.toolStripMenuItem_cmd_video.Name = "toolStripMenuItem_cmd_video";
            this.toolStripMenuItem_cmd_video.Size = new System.Drawing.Size(285, 22);
            this.toolStripMenuItem_cmd_video.Text = "Video";
            this.toolStripMenuItem_cmd_video.Click += new System.EventHandler(this.toolStripMenuItem_cmd_video_Click);
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.Enabled = false;
            this.toolStripTextBox1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripTextBox1.ForeColor = System.Drawing.Color.Black;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.ReadOnly = true;
            this.toolStripTextBox1.Size = new System.Drawing.Size(200, 25);
            this.toolStripTextBox1.Text = "WORKSTATION01 - Millewin";
            // 
            // toolStripButton_cambiaPasswordSospettoRelogin
            // 
            this.toolStripButton_cambiaPasswordSospettoRelogin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_cambiaPasswordSospettoRelogin.Image = global::HealthBook.Properties.Resources.trova;
            this.toolStripButton_cambiaPasswordSospettoRelogin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_cambiaPasswordSospettoRelogin.Name = "toolStripButton_cambiaPasswordSospettoRelogin";
            this.toolStripButton_cambiaPasswordSospettoRelogin.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_cambiaPasswordSospettoRelogin.ToolTipText = "Esci e richiedi password";
            this.toolStripButton_cambiaPasswordSospettoRelogin.Click += new System.EventHandler(this.cambiaPassword_Click);
            // 
            // toolStripTextBox_cerca
            // 
            this.toolStripTextBox_cerca.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripTextBox_cerca.Name = "toolStripTextBox_cerca";
            this.toolStripTextBox_cerca.Size = new System.Drawing.Size(100, 25);
            this.toolStripTextBox_cerca.Visible = false;
            this.toolStripTextBox_cerca.Leave += new System.EventHandler(this.SearchBox_LostFocus);
            this.toolStripTextBox_cerca.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchBox_KeyDown);
            this.toolStripTextBox_cerca.TextChanged += new System.EventHandler(this.SearchBox_TextChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 550);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(834, 22);
            this.statusStrip.TabIndex = 8;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_aggiorna,
            this.toolStripMenuItem_sincronzza,
            this.toolStripMenuItem_impostazioni,
            this.toolStripMenuItem_cartella,
            this.toolStripSeparator2,
            this.toolStripMenuItem_disattiva,
            this.toolStripMenuItem_riattiva});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(198, 164);
            // 
            // toolStripMenuItem_aggiorna
            // 
            this.toolStripMenuItem_aggiorna.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_aggiorna.Image")));
            this.toolStripMenuItem_aggiorna.Name = "toolStripMenuItem_aggiorna";
            this.toolStripMenuItem_aggiorna.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_aggiorna.Text = "Aggiorna stato click servizio";
            this.toolStripMenuItem_aggiorna.Click += new System.EventHandler(this.toolStripMenuItem_aggiorna_Click);
            // 
            // toolStripMenuItem_sincronzza
            // 
            this.toolStripMenuItem_sincronzza.Image = global::HealthBook.Properties.Resources.user1_earth_32;
            this.toolStripMenuItem_sincronzza.Name = "toolStripMenuItem_sincronzza";
            this.toolStripMenuItem_sincronzza.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_sincronzza.Text = "Sincronizza per tutti gli account";
            this.toolStripMenuItem_sincronzza.Click += new System.EventHandler(this.toolStripMenuItem_sincronzza_Click);
            // 
            // toolStripMenuItem_impostazioni
            // 
            this.toolStripMenuItem_impostazioni.Image = global::HealthBook.Properties.Resources.SALUTEPERSONALEConfig;
            this.toolStripMenuItem_impostazioni.Name = "toolStripMenuItem_impostazioni";
            this.toolStripMenuItem_impostazioni.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_impostazioni.Text = "Impostazioni di sincronizzazione";
            this.toolStripMenuItem_impostazioni.Click += new System.EventHandler(this.toolStripMenuItem_impostazioni_Click);
            // 
            // toolStripMenuItem_cartella
            // 
            this.toolStripMenuItem_cartella.Image = global::HealthBook.Properties.Resources.HB0201;
            this.toolStripMenuItem_cartella.Name = "toolStripMenuItem_cartella";
            this.toolStripMenuItem_cartella.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_cartella.Text = "Cambia percorso cartella";
            this.toolStripMenuItem_cartella.Click += new System.EventHandler(this.toolStripMenuItem_cartella_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(194, 6);
            // 
            // toolStripMenuItem_disattiva
            // 
            this.toolStripMenuItem_disattiva.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_disattiva.Image")));
            this.toolStripMenuItem_disattiva.Name = "toolStripMenuItem_disattiva";
            this.toolStripMenuItem_disattiva.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_disattiva.Text = "Disattiva connessione MW";
            this.toolStripMenuItem_disattiva.Click += new System.EventHandler(this.toolStripMenuItem_disattiva_Click);
            // 
            // toolStripMenuItem_riattiva
            // 
            this.toolStripMenuItem_riattiva.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_riattiva.Image")));
            this.toolStripMenuItem_riattiva.Name = "toolStripMenuItem_riattiva";
            this.toolStripMenuItem_riattiva.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem_riattiva.Text = "Riattiva connessione MW";
            this.toolStripMenuItem_riattiva.Click += new System.EventHandler(this.toolStripMenuItem_riattiva_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 25);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.label2);
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.rightPanel);
            this.splitContainer.Size = new System.Drawing.Size(834, 525);
            this.splitContainer.SplitterDistance = 237;
            this.splitContainer.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(3, 443);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(214, 82);
            this.label2.TabIndex = 11;
            this.label2.Text = "Dati di alcuni medici non disponibili";
            this.label2.Visible = false;
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageListIconaPaziente;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            treeNode2.ImageKey = "user_low_secret.ico";
            treeNode2.Name = "mw_root";
            treeNode2.SelectedImageKey = "UserFirstAid.ico";
            treeNode2.Text = "MILLEWIN";
            this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new System.Drawing.Size(237, 525);
            this.treeView.TabIndex = 10;
            this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // rightPanel
            // 
            this.rightPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rightPanel.Location = new System.Drawing.Point(0, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(593, 532);
            this.rightPanel.TabIndex = 11;
            // 
            // reloadManager
            // 
            this.reloadManager.WorkerReportsProgress = true;
            this.reloadManager.WorkerSupportsCancellation = true;
            this.reloadManager.DoWork += new System.ComponentModel.DoWorkEventHandler(this.reloadManager_DoWork);
            this.reloadManager.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.reloadManager_RunWorkerCompleted);
            // 
            // frmMonitorSalutePersonale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 572);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMonitorSalutePersonale";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MONITOR DOCTOR";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMonitorSalutePersonale_FormClosing);
            this.Shown += new System.EventHandler(this.frmMonitorSalutePersonale_Shown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList imageListIconaPaziente;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton_aggiorna;
        private System.Windows.Forms.ToolStripButton toolStripButton_cartella;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton_guardaMMG;
        private System.Windows.Forms.ToolStripButton toolStripButton_nuovo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_altro;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cerca;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_arruola;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_disattivaPazienti;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_invia_messaggi;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_reinviaConsenso;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_home;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_mhb;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_mhb_Pro;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_pds;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_recupera;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_priretor;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cmd_video;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripButton toolStripButton_cambiaPasswordSospettoRelogin;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox_cerca;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_aggiorna;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_sincronzza;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_impostazioni;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_cartella;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_disattiva;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_riattiva;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.Panel rightPanel;
        private System.ComponentModel.BackgroundWorker reloadManager;
        private System.Windows.Forms.BindingSource bindingSource;
    }
}
