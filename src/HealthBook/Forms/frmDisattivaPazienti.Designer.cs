namespace HealthBook.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using MyHealthBook.Web.Api.Dto;
    using HealthBook.Properties;

    public partial class frmDisattivaPazienti : Form
    {
        bool selectAll = true;
        static log4net.ILog logger;
        private MMGAuthentication mmgAuthentication;
        private global::Utility.DBConnectionParams dbConnectionParams;
        private Millennium.Millewin.Contract.IMillewin millewin;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grbPazienti;
        private System.Windows.Forms.DataGridView dataGridViewPazienti;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblNome;
        private System.Windows.Forms.TextBox txtSurname;
        private System.Windows.Forms.Label lblCognome;
        private System.Windows.Forms.BindingSource patientMWBindingSource;
        private System.Windows.Forms.Button BtnSearch;
        private System.Windows.Forms.Button BtnDisattiva;
        private System.Windows.Forms.Button BtnChiudi;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.DataGridViewCheckBoxColumn frm_checked;
        private System.Windows.Forms.DataGridViewTextBoxColumn lblDeathData;
        private System.Windows.Forms.DataGridViewTextBoxColumn lblPatient;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtDataMorte;
        private System.Windows.Forms.DataGridViewTextBoxColumn fullName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataNascita;
        private System.Windows.Forms.DataGridViewTextBoxColumn mmgDataRevoca;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataUltimoAccessoUtenteNextPro;
        private System.Windows.Forms.DataGridViewTextBoxColumn indirizzoNonNormalizzato;
        private System.Windows.Forms.DataGridViewTextBoxColumn comuneDomicilioCodice;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtIdDb;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtCognome;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtNome;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtFiscalCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtGender;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtHealthCardNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn lblMmgRevocationData;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtSex;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtDataRevocaMedico;
        private System.Windows.Forms.DataGridViewTextBoxColumn indirizzo;
        private System.Windows.Forms.DataGridViewTextBoxColumn lblDataNascita;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataAccessioConsultazioneData;
        private System.Windows.Forms.DataGridViewTextBoxColumn telefono;
        private System.Windows.Forms.DataGridViewTextBoxColumn telefono2;
        private System.Windows.Forms.DataGridViewTextBoxColumn comuneDomicilioNonNormalizzato;
        private System.Windows.Forms.DataGridViewTextBoxColumn nazionalitaNonNormalizzata;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtNationality;
        private System.Windows.Forms.DataGridViewTextBoxColumn lblDomCity;
        private System.Windows.Forms.DataGridViewTextBoxColumn email;
        private System.Windows.Forms.DataGridViewCheckBoxColumn lblOccuparsiPazientee;
        private System.Windows.Forms.ToolTip infoPulsanti;
        #region Friendly methods
        /// <summary>
        /// frmDisattivaPazienti constructor
        /// </summary>
        /// <param name="mmgAuth">an instance of MMGAuthentication</param>
        /// <param name="connectionParams">the database connection parameters</param>
        /// <param name="dataManager">the Millewin data manager</param>
        public frmDisattivaPazienti(MMGAuthentication mmgAuth, global::Utility.DBConnectionParams connectionParams, Millennium.Millewin.Contract.IMillewin dataManager)
        {
            this.InitializeComponent();
            mmgAuthentication = mmgAuth;
            dbConnectionParams = connectionParams;
            millewin = dataManager;
        }
        #endregion

        #region Private Methods

        #region UI Event Handlers

        private void BtnSearch_Click(object sender, EventArgs e)
        {

            if (!SearchPatient())
            {
                MessageBox.Show(Resources.msgUnMatch, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        private void BtnChiudi_Click(object sender, EventArgs e)
        {
            Close();

        }
        private void frmDisattivaPazienti_Shown(object sender, EventArgs e)
        {
            dataGridViewPazienti.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewPazienti.MultiSelect = true;
            Cursor.Current = Cursors.WaitCursor;
            BindGrid();
            Cursor.Current = Cursors.Default;
        }
        private void BindGrid()
        {
            List<PatientDto4> list;
            MMGCheck check = new MMGCheck();
            List<Beans.Paziente> patients = new List<Beans.Paziente>();

            try
            {
                list = check.GetListaPazienti(mmgAuthentication);
                list = list.FindAll(item => !item.Disabilitato);
            }
            catch (Exception ex)
            {
                logger.Error("GetListaPazienti:" + ex);
                MessageBox.Show(Resources.ErroreAction + ex.Message,
                    SalutePersonale.programName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            foreach (var item in list)
            {
                try
                {
                    Beans.IPaziente p =
                        new Manager.Services.PazienteService(dbConnectionParams)
                        .GetPazienteLightByCodiceFiscale(
                            millewin.User.IdMw,
                            item.CodiceFiscale
                        );

                    if (p != null && (p.Decesso != null || p.MmgDataRevoca != null))
                    {
                        Beans.Paziente bean = new Beans.Paziente();
                        bean.IdMw = p.IdMw;
                        bean.Cognome = p.Cognome;
                        bean.Nome = p.Nome;
                        bean.CodiceFiscale = p.CodiceFiscale;
                        bean.DataNascita = p.DataNascita;
                        bean.Decesso = p.Decesso;
                        bean.MmgDataRevoca = p.MmgDataRevoca;

                        patients.Add(bean);
                    }
                }
                catch (Exception ex)
                {
                    if (!ex.Message.ToLower().Contains("not found"))
                    {
                        MessageBox.Show(Resources.ErroreAction + ex.Message,
                            SalutePersonale.programName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    logger.Error("BindGrid:" + item.CodiceFiscale + " " + ex);
                }
            }
            patientMWBindingSource.DataSource = patients;
            
            if (patients.Count <= 0)
            {
                MessageBox.Show(Resources.msgNoPatientAssigned,
                    SalutePersonale.programName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }
        private void BtnDisattiva_MouseHover(object sender, EventArgs e)
        {
            infoPulsanti.SetToolTip(BtnDisattiva, Resources.btnDisattivaPazienti);
        }
        private void BtnChiudi_MouseHover(object sender, EventArgs e)
        {
            infoPulsanti.SetToolTip(BtnChiudi, Resources.btnCancel);
        }

        private void txtSurname_TextChanged(object sender, EventArgs e)
        {
            SearchPatient();
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            SearchPatient();
        }
        private bool SearchPatient()
        {
            foreach (DataGridViewRow row in dataGridViewPazienti.Rows)
            {
                if (row.Cells[txtCognome.Name].Value.ToString().ToLower().StartsWith(txtSurname.Text.ToLower())
                    && (row.Cells[txtNome.Name].Value.ToString().ToLower().StartsWith(txtName.Text.ToLower())))
                {
                    dataGridViewPazienti.CurrentCell = dataGridViewPazienti.Rows[row.Index].Cells[txtCognome.Name];
                    row.Selected = true;
                    return true;
                }
            }
            return false;
        }
        private void BtnDisattiva_Click(object sender, EventArgs e)
        {
            if (dataGridViewPazienti.SelectedRows.Count <= 0)
            {
                MessageBox.Show(Resources.msgSelectRow, SalutePersonale.programName, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }

            var msg = Resources.msgDisassociatePatient +
                      (dataGridViewPazienti.SelectedRows.Count == 1
                          ? String.Empty
                          : String.Format(Resources.msgAllel, dataGridViewPazienti.SelectedRows.Count)
                      ) +
                      "?" +
                      Environment.NewLine +
                      Resources.msgChiediConferma;

            if (MessageBox.Show(msg, SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                DialogResult.No)
                return;

            this.Cursor = Cursors.WaitCursor;
            bool errore = false;

            foreach (DataGridViewRow dataGridViewRow in dataGridViewPazienti.SelectedRows)
            {
                try
                {
                    String cF = dataGridViewRow.Cells[txtFiscalCode.Name].Value.ToString();
                    
                    MMGCrud crud = new MMGCrud();
                    crud.DeactivatePatient(mmgAuthentication, cF);
                    try
                    {
                        var idMw = ((Beans.IdMwPatient)dataGridViewRow.Cells[lblPatient.Name].Value);
                        millewin.RimuoviDaRegistro(true, idMw, "Radio lock");

                    }
                    catch (Exception ex)
                    {
                        logger.Error("RemovePatientFromRegistro " + cF + " " + ex);
                    }
                    
                }
                catch (Exception ex)
                {
                    errore = true;
                    MessageBox.Show(Resources.ErroreAction + Environment.NewLine + 
                                    Resources.msgErrElimina +
                                    ex.Message +
                                    Resources.msgRiprova, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            if (!errore)
                MessageBox.Show((dataGridViewPazienti.SelectedRows.Count == 1 ? Resources.msgDisassociatePatientSuccess : Resources.msgDeactivateMultipleSucc) +
                                Resources.msgEffectiva +
                                (dataGridViewPazienti.SelectedRows.Count == 1 ? Resources.msgRicorda: Resources.msgRicordaPlur) + 
                                Resources.msgDopo24h, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Cursor = Cursors.Default;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridViewPazienti.Rows)
            {
                row.Selected = selectAll;
            }
            selectAll = !selectAll;
            btnSelect.Text = selectAll ? Resources.btnCheckAll : Resources.btnUncheckAll;
        }

        private void dataGridViewPazienti_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            try
            {
                if (e.ColumnIndex == ((System.Windows.Forms.DataGridView)sender).Columns[lblDeathData.Name].Index)
                {
                    e.Value =
                        ((Beans.Morte)((System.Windows.Forms.DataGridView)sender)
                            .Rows[e.RowIndex].Cells[txtDataMorte.Name].Value).Data.ToShortDateString();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        void patientMWBindingSource_CurrentChanged(object sender, EventArgs e)
        {
        }
        #endregion
        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDisattivaPazienti));
            this.grbPazienti = new System.Windows.Forms.GroupBox();
            this.BtnSearch = new System.Windows.Forms.Button();
            this.dataGridViewPazienti = new System.Windows.Forms.DataGridView();
            this.frm_checked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lblDeathData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblPatient = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtDataMorte = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.patientMWBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.infoPulsanti = new System.Windows.Forms.ToolTip(this.components);
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblNome = new System.Windows.Forms.Label();
            this.txtSurname = new System.Windows.Forms.TextBox();
            this.lblCognome = new System.Windows.Forms.Label();
            this.BtnDisattiva = new System.Windows.Forms.Button();
            this.BtnChiudi = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.txtIdDb = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comuneDomicilioCodice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.indirizzoNonNormalizzato = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataUltimoAccessoUtenteNextPro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mmgDataRevoca = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataNascita = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fullName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblOccuparsiPazientee = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.email = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblDomCity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtNationality = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nazionalitaNonNormalizzata = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comuneDomicilioNonNormalizzato = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.telefono2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.telefono = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataAccessioConsultazioneData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblDataNascita = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.indirizzo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtDataRevocaMedico = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtSex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblMmgRevocationData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtHealthCardNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtGender = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtFiscalCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtNome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtCognome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grbPazienti.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPazienti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientMWBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // grbPazienti
            // 
            this.grbPazienti.Controls.Add(this.BtnSearch);
            this.grbPazienti.Controls.Add(this.dataGridViewPazienti);
            this.grbPazienti.Controls.Add(this.txtName);
            this.grbPazienti.Controls.Add(this.lblNome);
            this.grbPazienti.Controls.Add(this.txtSurname);
            this.grbPazienti.Controls.Add(this.lblCognome);
            this.grbPazienti.Dock = System.Windows.Forms.DockStyle.Top;
            this.grbPazienti.Location = new System.Drawing.Point(0, 0);
            this.grbPazienti.Name = "grbPazienti";
            this.grbPazienti.Size = new System.Drawing.Size(773, 328);
            this.grbPazienti.TabIndex = 2;
            this.grbPazienti.TabStop = false;
            // 
            // BtnSearch
            // 
            this.BtnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnSearch.Image = ((System.Drawing.Image)(resources.GetObject("BtnSearch.Image")));
            this.BtnSearch.Location = new System.Drawing.Point(535, 19);
            this.BtnSearch.Name = "BtnSearch";
            this.BtnSearch.Size = new System.Drawing.Size(34, 30);
            this.BtnSearch.TabIndex = 5;
            this.BtnSearch.TabStop = false;
            this.BtnSearch.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnSearch.UseVisualStyleBackColor = true;
            this.BtnSearch.Click += new System.EventHandler(this.BtnSearch_Click);
            // 
            // dataGridViewPazienti
            // 
            this.dataGridViewPazienti.AllowUserToAddRows = false;
            this.dataGridViewPazienti.AllowUserToDeleteRows = false;
            this.dataGridViewPazienti.AllowUserToOrderColumns = true;
            this.dataGridViewPazienti.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewPazienti.AutoGenerateColumns = false;
            this.dataGridViewPazienti.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPazienti.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fullName,
            this.dataNascita,
            this.mmgDataRevoca,
            this.dataUltimoAccessoUtenteNextPro,
            this.indirizzoNonNormalizzato,
            this.comuneDomicilioCodice,
            this.txtIdDb,
            this.txtCognome,
            this.txtNome,
            this.txtFiscalCode,
            this.txtGender,
            this.frm_checked,
            this.txtHealthCardNumber,
            this.lblDeathData,
            this.lblMmgRevocationData,
            this.lblPatient,
            this.txtSex,
            this.txtDataMorte,
            this.txtDataRevocaMedico,
            this.indirizzo,
            this.lblDataNascita,
            this.dataAccessioConsultazioneData,
            this.telefono,
            this.telefono2,
            this.comuneDomicilioNonNormalizzato,
            this.nazionalitaNonNormalizzata,
            this.txtNationality,
            this.lblDomCity,
            this.email,
            this.lblOccuparsiPazientee});
            this.dataGridViewPazienti.DataSource = this.patientMWBindingSource;
            this.dataGridViewPazienti.Location = new System.Drawing.Point(9, 73);
            this.dataGridViewPazienti.MultiSelect = false;
            this.dataGridViewPazienti.Name = "dataGridViewPazienti";
            this.dataGridViewPazienti.Size = new System.Drawing.Size(754, 252);
            this.dataGridViewPazienti.TabIndex = 4;
            this.dataGridViewPazienti.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewPazienti_CellFormatting);
            // 
            // frm_checked
            // 
            this.frm_checked.HeaderText = "";
            this.frm_checked.Name = "frm_checked";
            this.frm_checked.Visible = false;
            this.frm_checked.Width = 30;
            // 
            // lblDeathData
            // 
            this.lblDeathData.HeaderText = "Data Morte";
            this.lblDeathData.Name = "lblDeathData";
            // 
            // lblPatient
            // 
            this.lblPatient.DataPropertyName = "IdMw";
            this.lblPatient.HeaderText = "IdMw";
            this.lblPatient.Name = "lblPatient";
            this.lblPatient.Visible = false;
            // 
            // txtDataMorte
            // 
            this.txtDataMorte.DataPropertyName = "Decesso";
            this.txtDataMorte.HeaderText = "txtDataMorte";
            this.txtDataMorte.Name = "txtDataMorte";
            this.txtDataMorte.Visible = false;
            // 
            // patientMWBindingSource
            // 
            this.patientMWBindingSource.DataSource = typeof(Beans.Paziente);
            this.patientMWBindingSource.CurrentChanged += new System.EventHandler(this.patientMWBindingSource_CurrentChanged);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(326, 26);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(188, 20);
            this.txtName.TabIndex = 3;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblNome
            // 
            this.lblNome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNome.AutoSize = true;
            this.lblNome.Location = new System.Drawing.Point(285, 29);
            this.lblNome.Name = "lblNome";
            this.lblNome.Size = new System.Drawing.Size(35, 13);
            this.lblNome.TabIndex = 2;
            this.lblNome.Text = "Nome";
            // 
            // txtSurname
            // 
            this.txtSurname.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSurname.Location = new System.Drawing.Point(72, 26);
            this.txtSurname.Name = "txtSurname";
            this.txtSurname.Size = new System.Drawing.Size(195, 20);
            this.txtSurname.TabIndex = 1;
            this.txtSurname.TextChanged += new System.EventHandler(this.txtSurname_TextChanged);
            // 
            // lblCognome
            // 
            this.lblCognome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCognome.AutoSize = true;
            this.lblCognome.Location = new System.Drawing.Point(9, 29);
            this.lblCognome.Name = "lblCognome";
            this.lblCognome.Size = new System.Drawing.Size(52, 13);
            this.lblCognome.TabIndex = 0;
            this.lblCognome.Text = "Cognome";
            // 
            // BtnDisattiva
            // 
            this.BtnDisattiva.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnDisattiva.Image = ((System.Drawing.Image)(resources.GetObject("BtnDisattiva.Image")));
            this.BtnDisattiva.Location = new System.Drawing.Point(610, 335);
            this.BtnDisattiva.Name = "BtnDisattiva";
            this.BtnDisattiva.Size = new System.Drawing.Size(73, 42);
            this.BtnDisattiva.TabIndex = 3;
            this.BtnDisattiva.UseVisualStyleBackColor = true;
            this.BtnDisattiva.Click += new System.EventHandler(this.BtnDisattiva_Click);
            this.BtnDisattiva.MouseHover += new System.EventHandler(this.BtnDisattiva_MouseHover);
            // 
            // BtnChiudi
            // 
            this.BtnChiudi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnChiudi.Image = ((System.Drawing.Image)(resources.GetObject("BtnChiudi.Image")));
            this.BtnChiudi.Location = new System.Drawing.Point(690, 335);
            this.BtnChiudi.Name = "BtnChiudi";
            this.BtnChiudi.Size = new System.Drawing.Size(73, 42);
            this.BtnChiudi.TabIndex = 4;
            this.BtnChiudi.UseVisualStyleBackColor = true;
            this.BtnChiudi.Click += new System.EventHandler(this.BtnChiudi_Click);
            this.BtnChiudi.MouseHover += new System.EventHandler(this.BtnChiudi_MouseHover);
            // 
            // btnSelect
            // 
            this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelect.Location = new System.Drawing.Point(9, 331);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(104, 21);
            this.btnSelect.TabIndex = 20;
            this.btnSelect.Text = "Deseleziona Tutti";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // txtIdDb
            // 
            this.txtIdDb.DataPropertyName = "IdPazienteDB";
            this.txtIdDb.HeaderText = "IdDb";
            this.txtIdDb.Name = "txtIdDb";
            this.txtIdDb.Visible = false;
            // 
            // comuneDomicilioCodice
            // 
            this.comuneDomicilioCodice.DataPropertyName = "ComuneDomicilioCodice";
            this.comuneDomicilioCodice.HeaderText = "comuneDomicilioCodice";
            this.comuneDomicilioCodice.Name = "comuneDomicilioCodice";
            this.comuneDomicilioCodice.Visible = false;
            // 
            // indirizzoNonNormalizzato
            // 
            this.indirizzoNonNormalizzato.DataPropertyName = "indirizzoNonNormalizzato";
            this.indirizzoNonNormalizzato.HeaderText = "indirizzoNonNormalizzato";
            this.indirizzoNonNormalizzato.Name = "indirizzoNonNormalizzato";
            this.indirizzoNonNormalizzato.Visible = false;
            // 
            // dataUltimoAccessoUtenteNextPro
            // 
            this.dataUltimoAccessoUtenteNextPro.DataPropertyName = "DataUltimoAccessoUtenteNextPro";
            this.dataUltimoAccessoUtenteNextPro.HeaderText = "DataUltimoAccessoUtenteNextPro";
            this.dataUltimoAccessoUtenteNextPro.Name = "dataUltimoAccessoUtenteNextPro";
            this.dataUltimoAccessoUtenteNextPro.Visible = false;
            // 
            // mmgDataRevoca
            // 
            this.mmgDataRevoca.DataPropertyName = "MmgDataRevoca";
            this.mmgDataRevoca.HeaderText = "MmgDataRevoca";
            this.mmgDataRevoca.Name = "mmgDataRevoca";
            this.mmgDataRevoca.Visible = false;
            // 
            // dataNascita
            // 
            this.dataNascita.DataPropertyName = "DataNascita";
            this.dataNascita.HeaderText = "dataNascita";
            this.dataNascita.Name = "dataNascita";
            this.dataNascita.Visible = false;
            // 
            // fullName
            // 
            this.fullName.DataPropertyName = "FullName";
            this.fullName.HeaderText = "FullName";
            this.fullName.Name = "fullName";
            this.fullName.Visible = false;
            // 
            // lblOccuparsiPazientee
            // 
            this.lblOccuparsiPazientee.DataPropertyName = "OccuparsiPazientee";
            this.lblOccuparsiPazientee.HeaderText = "lblOccuparsiPazientee";
            this.lblOccuparsiPazientee.Name = "lblOccuparsiPazientee";
            this.lblOccuparsiPazientee.Visible = false;
            // 
            // email
            // 
            this.email.DataPropertyName = "Email";
            this.email.HeaderText = "E-Mail";
            this.email.Name = "email";
            this.email.Visible = false;
            // 
            // lblDomCity
            // 
            this.lblDomCity.DataPropertyName = "Descrizione";
            this.lblDomCity.HeaderText = "Domicilio";
            this.lblDomCity.Name = "lblDomCity";
            this.lblDomCity.Visible = false;
            // 
            // txtNationality
            // 
            this.txtNationality.DataPropertyName = "Nazionalita";
            this.txtNationality.HeaderText = "Nationality";
            this.txtNationality.Name = "txtNationality";
            this.txtNationality.Visible = false;
            // 
            // nazionalitaNonNormalizzata
            // 
            this.nazionalitaNonNormalizzata.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nazionalitaNonNormalizzata.DataPropertyName = "NazionalitaNonNormalizzato";
            this.nazionalitaNonNormalizzata.HeaderText = "nazionalitaNonNormalizzata";
            this.nazionalitaNonNormalizzata.Name = "nazionalitaNonNormalizzata";
            this.nazionalitaNonNormalizzata.ReadOnly = true;
            this.nazionalitaNonNormalizzata.Visible = false;
            // 
            // comuneDomicilioNonNormalizzato
            // 
            this.comuneDomicilioNonNormalizzato.DataPropertyName = "ComuneDomicilioNonNormalizzato";
            this.comuneDomicilioNonNormalizzato.HeaderText = "Domcity";
            this.comuneDomicilioNonNormalizzato.Name = "comuneDomicilioNonNormalizzato";
            this.comuneDomicilioNonNormalizzato.Visible = false;
            // 
            // telefono2
            // 
            this.telefono2.DataPropertyName = "Telefono2";
            this.telefono2.HeaderText = "Secondary Phone";
            this.telefono2.Name = "telefono2";
            this.telefono2.Visible = false;
            // 
            // telefono
            // 
            this.telefono.DataPropertyName = "Telefono";
            this.telefono.HeaderText = "Phone";
            this.telefono.Name = "telefono";
            this.telefono.Visible = false;
            // 
            // dataAccessioConsultazioneData
            // 
            this.dataAccessioConsultazioneData.DataPropertyName = "Data";
            this.dataAccessioConsultazioneData.HeaderText = "dataAccessioConsultazioneData";
            this.dataAccessioConsultazioneData.Name = "dataAccessioConsultazioneData";
            this.dataAccessioConsultazioneData.Visible = false;
            // 
            // lblDataNascita
            // 
            this.lblDataNascita.DataPropertyName = "Data";
            this.lblDataNascita.HeaderText = "Data di Nascita";
            this.lblDataNascita.Name = "lblDataNascita";
            this.lblDataNascita.Visible = false;
            // 
            // indirizzo
            // 
            this.indirizzo.DataPropertyName = "Indirizzo";
            this.indirizzo.HeaderText = "indirizzo";
            this.indirizzo.Name = "indirizzo";
            this.indirizzo.Visible = false;
            // 
            // txtDataRevocaMedico
            // 
            this.txtDataRevocaMedico.DataPropertyName = "DataRevocaMedico";
            this.txtDataRevocaMedico.HeaderText = "txtDataRevocaMedico";
            this.txtDataRevocaMedico.Name = "txtDataRevocaMedico";
            this.txtDataRevocaMedico.Visible = false;
            // 
            // txtSex
            // 
            this.txtSex.DataPropertyName = "Sesso";
            this.txtSex.HeaderText = "Gender";
            this.txtSex.Name = "txtSex";
            this.txtSex.Visible = false;
            // 
            // lblMmgRevocationData
            // 
            this.lblMmgRevocationData.DataPropertyName = "Data";
            this.lblMmgRevocationData.HeaderText = "Data Revoca";
            this.lblMmgRevocationData.Name = "lblMmgRevocationData";
            // 
            // txtHealthCardNumber
            // 
            this.txtHealthCardNumber.DataPropertyName = "NumeroTesseraSanitaria";
            this.txtHealthCardNumber.HeaderText = "Numero di Tessera Sanitaria";
            this.txtHealthCardNumber.Name = "txtHealthCardNumber";
            this.txtHealthCardNumber.ReadOnly = true;
            this.txtHealthCardNumber.Width = 80;
            // 
            // txtGender
            // 
            this.txtGender.DataPropertyName = "Sesso";
            this.txtGender.HeaderText = "txtGender";
            this.txtGender.Name = "txtGender";
            this.txtGender.ReadOnly = true;
            this.txtGender.Visible = false;
            // 
            // txtFiscalCode
            // 
            this.txtFiscalCode.DataPropertyName = "CodiceFiscale";
            this.txtFiscalCode.HeaderText = "txtFiscalCode";
            this.txtFiscalCode.Name = "txtFiscalCode";
            this.txtFiscalCode.ReadOnly = true;
            this.txtFiscalCode.Width = 120;
            // 
            // txtNome
            // 
            this.txtNome.DataPropertyName = "Nome";
            this.txtNome.HeaderText = "Nome";
            this.txtNome.Name = "txtNome";
            this.txtNome.ReadOnly = true;
            this.txtNome.Width = 140;
            // 
            // txtCognome
            // 
            this.txtCognome.DataPropertyName = "Cognome";
            this.txtCognome.HeaderText = "Cognome";
            this.txtCognome.Name = "txtCognome";
            this.txtCognome.ReadOnly = true;
            this.txtCognome.Width = 150;
            // 
            // frmDisattivaPazienti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(773, 384);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.BtnChiudi);
            this.Controls.Add(this.BtnDisattiva);
            this.Controls.Add(this.grbPazienti);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDisattivaPazienti";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Disassociate / Reactivate Patients";
            this.Shown += new System.EventHandler(this.frmDisattivaPazienti_Shown);
            this.grbPazienti.ResumeLayout(false);
            this.grbPazienti.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPazienti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientMWBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
