/*
 * A modal dialog that collects a clinic's name, address, description, telephone and fax, and
 * returns them as a MilleLocation through the Ambulatorio property. The description box shows a
 * grey hint until the user focuses it. The Enter and Leave handlers swap the hint for real text
 * and back. The confirm handler then uses the text colour to tell a typed description from the
 * hint. Within this form, Ambulatorio is assigned only by the confirm handler, just before
 * DialogResult becomes OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HealthBook.Forms
{
    public class frmAggiungiAmbulatorio : System.Windows.Forms.Form
    {
        /// <summary>
        /// Keeps its previous value when the user cancels or validation fails, so read it only
        /// after an OK result.
        /// </summary>
        public MilleLocation Ambulatorio
        {
            get;
            set;
        }
        private System.ComponentModel.IContainer components;
        private Button btnConferma;
        private Button btnAnnulla;
        private TextBox txtFax;
        private TextBox txtTelefono;
        private TextBox txtDescrizione;
        private TextBox txtNome;
        private PictureBox picInserisciAmb;
        private Label LabAmbuNome;
        private Label lblAmbuIndirizzo;
        private TextBox txtIndirizzo;
        private Label lblAmbuDescrizione;
        private Label lblAmbuTelefono;
        private Label lblAmbuFax;
        public frmAggiungiAmbulatorio()
        {
            InitializeComponent();
        }
        private void ConfermaClick(object sender, System.EventArgs e)
        {
            // Only name and address are required. A value of spaces alone passes, because
            // IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(txtNome.Text) || string.IsNullOrEmpty(txtIndirizzo.Text))
            {
                MessageBox.Show("The following fields are mandatory: Name, Address", SalutePersonale.programName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            Ambulatorio = new MilleLocation();
            Ambulatorio.name = txtNome.Text;
            Ambulatorio.address = txtIndirizzo.Text;
            // Black text was typed by the user, while grey means the hint "Descrizione
            // ambulatorio" is still showing, which is stored as an empty string.
            Ambulatorio.description = txtDescrizione.ForeColor == Color.Black ? txtDescrizione.Text : string.Empty;
            Ambulatorio.telephone = txtTelefono.Text;
            Ambulatorio.fax = txtFax.Text;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
        private void AnnullaClick(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        private void txtDescrizione_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        private void txtDescrizione_Enter(object sender, System.EventArgs e)
        {
            // Clears only while the hint is showing, so text the user typed survives when they
            // re-enter the field.
            if (txtDescrizione.ForeColor != Color.Black)
            {
                txtDescrizione.Text = string.Empty;
                txtDescrizione.ForeColor = Color.Black;
            }
        }
        private void txtDescrizione_Leave(object sender, System.EventArgs e)
        {
            // Restores the hint and grey colour when the field is left empty. The text must match
            // the designer's initial hint, since ConfermaClick relies on the colour pairing.
            if (string.IsNullOrEmpty(txtDescrizione.Text))
            {
                txtDescrizione.Text = "Descrizione ambulatorio";
                txtDescrizione.ForeColor = Color.DarkGray;
            }
        }
        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">true se le risorse gestite devono essere eliminate; false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The tab order runs name, address, description, telephone, fax, cancel, then confirm. The
        /// description starts with the same grey hint that the Leave handler restores.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAggiungiAmbulatorio));
            btnConferma = new Button();
            btnAnnulla = new Button();
            txtFax = new TextBox();
            txtTelefono = new TextBox();
            txtDescrizione = new TextBox();
            txtNome = new TextBox();
            picInserisciAmb = new PictureBox();
            LabAmbuNome = new Label();
            lblAmbuIndirizzo = new Label();
            txtIndirizzo = new TextBox();
            lblAmbuDescrizione = new Label();
            lblAmbuTelefono = new Label();
            lblAmbuFax = new Label();
            ((System.ComponentModel.ISupportInitialize)(picInserisciAmb)).BeginInit();
            this.SuspendLayout();
            btnConferma.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnConferma.Image = (System.Drawing.Image)(resources.GetObject("btnConferma.Image"));
            btnConferma.Location = new System.Drawing.Point(460, 136);
            btnConferma.Name = "btnConferma";
            btnConferma.Size = new System.Drawing.Size(73, 42);
            btnConferma.TabIndex = 6;
            btnConferma.UseVisualStyleBackColor = true;
            btnConferma.Click += new System.EventHandler(this.ConfermaClick);
            btnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnAnnulla.Image = (System.Drawing.Image)(resources.GetObject("btnAnnulla.Image"));
            btnAnnulla.Location = new System.Drawing.Point(381, 136);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Size = new System.Drawing.Size(73, 42);
            btnAnnulla.TabIndex = 5;
            btnAnnulla.UseVisualStyleBackColor = true;
            btnAnnulla.Click += new System.EventHandler(this.AnnullaClick);
            txtFax.Location = new System.Drawing.Point(351, 99);
            txtFax.MaxLength = 20;
            txtFax.Name = "txtFax";
            txtFax.Size = new System.Drawing.Size(182, 20);
            txtFax.TabIndex = 4;
            txtTelefono.Location = new System.Drawing.Point(128, 99);
            txtTelefono.MaxLength = 20;
            txtTelefono.Name = "txtTelefono";
            txtTelefono.Size = new System.Drawing.Size(182, 20);
            txtTelefono.TabIndex = 3;
            txtDescrizione.ForeColor = System.Drawing.Color.DarkGray;
            txtDescrizione.Location = new System.Drawing.Point(128, 74);
            txtDescrizione.MaxLength = 100;
            txtDescrizione.Name = "txtDescrizione";
            txtDescrizione.Size = new System.Drawing.Size(405, 20);
            txtDescrizione.TabIndex = 2;
            txtDescrizione.Text = "Descrizione ambulatorio";
            txtDescrizione.Enter += new System.EventHandler(this.txtDescrizione_Enter);
            txtDescrizione.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDescrizione_KeyPress);
            txtDescrizione.Leave += new System.EventHandler(this.txtDescrizione_Leave);
            txtNome.Location = new System.Drawing.Point(128, 24);
            txtNome.MaxLength = 50;
            txtNome.Name = "txtNome";
            txtNome.Size = new System.Drawing.Size(405, 20);
            txtNome.TabIndex = 0;
            picInserisciAmb.Image = (System.Drawing.Image)(resources.GetObject("picInserisciAmb.Image"));
            picInserisciAmb.Location = new System.Drawing.Point(12, 22);
            picInserisciAmb.Name = "picInserisciAmb";
            picInserisciAmb.Size = new System.Drawing.Size(29, 29);
            picInserisciAmb.TabIndex = 47;
            picInserisciAmb.TabStop = false;
            LabAmbuNome.AutoSize = true;
            LabAmbuNome.Location = new System.Drawing.Point(59, 28);
            LabAmbuNome.Name = "LabAmbuNome";
            LabAmbuNome.Size = new System.Drawing.Size(65, 13);
            LabAmbuNome.TabIndex = 48;
            LabAmbuNome.Text = "Nome clinica";
            lblAmbuIndirizzo.AutoSize = true;
            lblAmbuIndirizzo.Location = new System.Drawing.Point(76, 52);
            lblAmbuIndirizzo.Name = "lblAmbuIndirizzo";
            lblAmbuIndirizzo.Size = new System.Drawing.Size(48, 13);
            lblAmbuIndirizzo.TabIndex = 50;
            lblAmbuIndirizzo.Text = "Indirizzo";
            txtIndirizzo.Location = new System.Drawing.Point(128, 49);
            txtIndirizzo.MaxLength = 50;
            txtIndirizzo.Name = "txtIndirizzo";
            txtIndirizzo.Size = new System.Drawing.Size(405, 20);
            txtIndirizzo.TabIndex = 1;
            lblAmbuDescrizione.AutoSize = true;
            lblAmbuDescrizione.Location = new System.Drawing.Point(86, 76);
            lblAmbuDescrizione.Name = "lblAmbuDescrizione";
            lblAmbuDescrizione.Size = new System.Drawing.Size(38, 13);
            lblAmbuDescrizione.TabIndex = 51;
            lblAmbuDescrizione.Text = "Descr.";
            lblAmbuTelefono.AutoSize = true;
            lblAmbuTelefono.Location = new System.Drawing.Point(72, 100);
            lblAmbuTelefono.Name = "lblAmbuTelefono";
            lblAmbuTelefono.Size = new System.Drawing.Size(52, 13);
            lblAmbuTelefono.TabIndex = 52;
            lblAmbuTelefono.Text = "Telefono";
            lblAmbuFax.AutoSize = true;
            lblAmbuFax.Location = new System.Drawing.Point(318, 100);
            lblAmbuFax.Name = "lblAmbuFax";
            lblAmbuFax.Size = new System.Drawing.Size(27, 13);
            lblAmbuFax.TabIndex = 53;
            lblAmbuFax.Text = "Fax";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 190);
            this.Controls.Add(this.lblAmbuFax);
            this.Controls.Add(this.lblAmbuTelefono);
            this.Controls.Add(this.lblAmbuDescrizione);
            this.Controls.Add(this.lblAmbuIndirizzo);
            this.Controls.Add(this.txtIndirizzo);
            this.Controls.Add(this.LabAmbuNome);
            this.Controls.Add(this.picInserisciAmb);
            this.Controls.Add(this.txtFax);
            this.Controls.Add(this.txtTelefono);
            this.Controls.Add(this.txtDescrizione);
            this.Controls.Add(this.txtNome);
            this.Controls.Add(this.btnConferma);
            this.Controls.Add(this.btnAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAggiungiAmbulatorio";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Inserisci ambulatorio";
            ((System.ComponentModel.ISupportInitialize)(picInserisciAmb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
