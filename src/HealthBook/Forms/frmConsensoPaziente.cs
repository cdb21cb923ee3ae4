/*
 * A consent dialog that shows a page in an embedded browser and reports the outcome through
 * DialogResult and ConsensiDaRegistrare. The OK button works only while the accept box is checked.
 * Accepting turns the details of every consent passed in into recorded details with Valore true.
 * Every other way out leaves DialogResult as Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HealthBook.Utility;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook.Forms
{
  public class frmConsensoPaziente : Form
  {
    private string m_SiteUrl;
    private List<ConsensoDto> m_Consensi;

    /// <summary>
    /// The details of the consents shown, given, once the user accepts them.
    /// </summary>
    public List<ConsensoRegistratoDetailDto> ConsensiDaRegistrare { get; private set; } = new List<ConsensoRegistratoDetailDto>();
    private System.ComponentModel.IContainer components = null;
    private WebBrowser webBrowserConsensoPaziente;
    private Button pictureBoxOk;
    private CheckBox checkBoxAccetto;
    private Button pictureBoxExit;
    private PictureBox pictureBoxLogo;
    private LinkLabel linkLabelOrganizzazione;
    private Label labelSoggetto;
    private ToolTip toolTip;

    public frmConsensoPaziente(string siteUrl)
    {
      InitializeComponent();
      // This must be set before Load_Form runs, because the page address is built from it.
      m_SiteUrl = siteUrl;
      Load_Form(this, EventArgs.Empty);
      this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// The consents a user is asked to accept; the page of the first one is shown.
    /// </summary>
    public frmConsensoPaziente(List<ConsensoDto> consensi, List<ConsensoRegistratoDto> consensiRegistrati, bool isAdult, bool collaborator, bool isTake)
      : this(consensi[0].Url)
    {
      // The chained constructor reads consensi[0], so consensi must hold at least one item.
      m_Consensi = consensi;
    }

    private void pictureBoxOk_Click(object sender, EventArgs e)
    {
      if (checkBoxAccetto.Checked)
      {
        // With the URL-only constructor m_Consensi stays null, so accepting leaves
        // ConsensiDaRegistrare empty.
        if (m_Consensi != null)
        {
          // The details of all consents are flattened into one list, so consents with 2 and 3
          // details give 5 records, each stamped with the local time.
          ConsensiDaRegistrare = m_Consensi.SelectMany(c => c.Detail).Select(d => new ConsensoRegistratoDetailDto { Id = d.Id, Ordine = d.Ordine, Label = d.Label, Obbligatorio = d.Obbligatorio, DefaultValue = d.DefaultValue, MandatoryDate = d.MandatoryDate, Valore = true, DataRegistrazione = DateTime.Now }).ToList();
        }
        this.DialogResult = DialogResult.OK;
        Close();
      }
      else
      {
        this.DialogResult = DialogResult.Cancel;
        Close();
      }
    }

    private void pictureBoxOk_MouseHover(object sender, EventArgs e)
    {
      toolTip.SetToolTip(pictureBoxOk, "Accetta Privacy");
    }

    private void pictureBoxExit_MouseHover(object sender, EventArgs e)
    {
      toolTip.SetToolTip(pictureBoxExit, "Non Accetta Privacy");
    }
    
    private void pictureBoxExit_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }

    private void frmConsensoPaziente_Load(object sender, EventArgs e)
    {
      // OK starts disabled, and only checkBoxAccetto_CheckedChanged turns it back on.
      pictureBoxOk.Enabled = false;
    }

    private void checkBoxAccetto_CheckedChanged(object sender, EventArgs e)
    {
      pictureBoxOk.Enabled = checkBoxAccetto.Checked;
    }

    private void Load_Form(object sender, EventArgs e)
    {
      // The header controls stay hidden while the page is shown.
      pictureBoxLogo.Visible = false;
      labelSoggetto.Visible = false;
      linkLabelOrganizzazione.Visible = false;
      try
      {
        // The address is the site URL, then "/manuale/", then the file name; a malformed result
        // makes the Uri constructor throw to whoever called this.
        string _sFileName = m_SiteUrl + @"/manuale/" + GenericUtility.GetPDFConsensoPaziente();
        webBrowserConsensoPaziente.Navigate(new Uri(_sFileName));
      }
      catch (Exception ex)
      { 
        throw ex; 
      }
    }

    private void linkLabelOrganizzazione_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {

    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The organisation link's Click event is also wired to Load_Form, which reloads the page.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConsensoPaziente));
      this.webBrowserConsensoPaziente = new System.Windows.Forms.WebBrowser();
      this.checkBoxAccetto = new System.Windows.Forms.CheckBox();
      this.pictureBoxExit = new System.Windows.Forms.Button();
      this.pictureBoxOk = new System.Windows.Forms.Button();
      this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
      this.linkLabelOrganizzazione = new System.Windows.Forms.LinkLabel();
      this.labelSoggetto = new System.Windows.Forms.Label();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
      this.SuspendLayout();
      // 
      // webBrowserConsensoPaziente
      // 
      this.webBrowserConsensoPaziente.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.webBrowserConsensoPaziente.Location = new System.Drawing.Point(0, 0);
      this.webBrowserConsensoPaziente.MinimumSize = new System.Drawing.Size(673, 154);
      this.webBrowserConsensoPaziente.Name = "webBrowserConsensoPaziente";
      this.webBrowserConsensoPaziente.Size = new System.Drawing.Size(697, 307);
      this.webBrowserConsensoPaziente.TabIndex = 0;
      // 
      // checkBoxAccetto
      // 
      this.checkBoxAccetto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.checkBoxAccetto.AutoSize = true;
      this.checkBoxAccetto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.checkBoxAccetto.Location = new System.Drawing.Point(13, 332);
      this.checkBoxAccetto.MinimumSize = new System.Drawing.Size(379, 20);
      this.checkBoxAccetto.Name = "checkBoxAccetto";
      this.checkBoxAccetto.Size = new System.Drawing.Size(484, 20);
      this.checkBoxAccetto.TabIndex = 3;
      this.checkBoxAccetto.Text = "Accetto il consenso al trattamento dei dati personali";
      this.checkBoxAccetto.UseVisualStyleBackColor = true;
      this.checkBoxAccetto.CheckedChanged += new System.EventHandler(this.checkBoxAccetto_CheckedChanged);
      // 
      // pictureBoxExit
      // 
      this.pictureBoxExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBoxExit.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxExit.Image")));
      this.pictureBoxExit.Location = new System.Drawing.Point(619, 316);
      this.pictureBoxExit.MaximumSize = new System.Drawing.Size(73, 42);
      this.pictureBoxExit.MinimumSize = new System.Drawing.Size(73, 42);
      this.pictureBoxExit.Name = "pictureBoxExit";
      this.pictureBoxExit.Size = new System.Drawing.Size(73, 42);
      this.pictureBoxExit.TabIndex = 22;
      this.pictureBoxExit.UseVisualStyleBackColor = true;
      this.pictureBoxExit.Click += new System.EventHandler(this.pictureBoxExit_Click);
      this.pictureBoxExit.MouseHover += new System.EventHandler(this.pictureBoxExit_MouseHover);
      // 
      // pictureBoxOk
      // 
      this.pictureBoxOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBoxOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOk.Image")));
      this.pictureBoxOk.Location = new System.Drawing.Point(539, 316);
      this.pictureBoxOk.MaximumSize = new System.Drawing.Size(73, 42);
      this.pictureBoxOk.MinimumSize = new System.Drawing.Size(73, 42);
      this.pictureBoxOk.Name = "pictureBoxOk";
      this.pictureBoxOk.Size = new System.Drawing.Size(73, 42);
      this.pictureBoxOk.TabIndex = 1;
      this.pictureBoxOk.UseVisualStyleBackColor = true;
      this.pictureBoxOk.Click += new System.EventHandler(this.pictureBoxOk_Click);
      this.pictureBoxOk.MouseHover += new System.EventHandler(this.pictureBoxOk_MouseHover);
      // 
      // pictureBoxLogo
      // 
      this.pictureBoxLogo.BackColor = System.Drawing.Color.White;
      this.pictureBoxLogo.Image = global::HealthBook.Properties.Resources.SALUTEPERSONALELOGO;
      this.pictureBoxLogo.Location = new System.Drawing.Point(12, 12);
      this.pictureBoxLogo.Name = "pictureBoxLogo";
      this.pictureBoxLogo.Size = new System.Drawing.Size(234, 50);
      this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBoxLogo.TabIndex = 35;
      this.pictureBoxLogo.TabStop = false;
      // 
      // linkLabelOrganizzazione
      // 
      this.linkLabelOrganizzazione.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.linkLabelOrganizzazione.AutoSize = true;
      this.linkLabelOrganizzazione.BackColor = System.Drawing.SystemColors.Window;
      this.linkLabelOrganizzazione.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
      this.linkLabelOrganizzazione.Location = new System.Drawing.Point(11, 105);
      this.linkLabelOrganizzazione.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.linkLabelOrganizzazione.MinimumSize = new System.Drawing.Size(149, 16);
      this.linkLabelOrganizzazione.Name = "linkLabelOrganizzazione";
      this.linkLabelOrganizzazione.Size = new System.Drawing.Size(261, 16);
      this.linkLabelOrganizzazione.TabIndex = 34;
      this.linkLabelOrganizzazione.TabStop = true;
      this.linkLabelOrganizzazione.Text = "Organizzazione";
      this.linkLabelOrganizzazione.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOrganizzazione_LinkClicked);
      this.linkLabelOrganizzazione.Click += new System.EventHandler(this.Load_Form);
      // 
      // labelSoggetto
      // 
      this.labelSoggetto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelSoggetto.AutoSize = true;
      this.labelSoggetto.BackColor = System.Drawing.SystemColors.Window;
      this.labelSoggetto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
      this.labelSoggetto.Location = new System.Drawing.Point(11, 76);
      this.labelSoggetto.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.labelSoggetto.MinimumSize = new System.Drawing.Size(288, 16);
      this.labelSoggetto.Name = "labelSoggetto";
      this.labelSoggetto.Size = new System.Drawing.Size(528, 16);
      this.labelSoggetto.TabIndex = 33;
      this.labelSoggetto.Text = "Soggetto";
      // 
      // frmConsensoPaziente
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(698, 368);
      this.Controls.Add(this.pictureBoxLogo);
      this.Controls.Add(this.linkLabelOrganizzazione);
      this.Controls.Add(this.labelSoggetto);
      this.Controls.Add(this.pictureBoxExit);
      this.Controls.Add(this.checkBoxAccetto);
      this.Controls.Add(this.pictureBoxOk);
      this.Controls.Add(this.webBrowserConsensoPaziente);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(680, 250);
      this.Name = "frmConsensoPaziente";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Consenso Paziente";
      this.Load += new System.EventHandler(this.frmConsensoPaziente_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
