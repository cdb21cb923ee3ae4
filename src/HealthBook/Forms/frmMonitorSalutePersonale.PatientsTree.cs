/*
 * Builds and drives the patient tree of the personal-health monitor form. SetPazientiGestiti
 * fetches one doctor's patients and pending-request summaries, filters them by the checked menu
 * items and caches the result per doctor in _pazienti_gestiti. CheckForPendingRequests then
 * rebuilds the tree from that cache: one node per doctor, one per patient and one per pending
 * type. It also restores the previous selection and widens the form to fit the longest label.
 * Clicks, external patient selection and LoadPatientPanel all find the patient through the node
 * tags and GetPazienteGestito, and LoadPatientPanel shows the patient's panel on the right.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Beans;
using Beans.Utility;
using Eu.Dedalus.MilleCommons.Beans;
using HealthBook.Utility;
using log4net;
using MilleBridge;
using Millennium.Millewin.Contract;
using MyHealthBook;
using MyHealthBook.Manager;
using MyHealthBook.Web.Api.Dto;
using Newtonsoft.Json;
using Utility;

namespace HealthBook.Forms
{
    public partial class frmMonitorSalutePersonale : Form
    {
        /// <summary>
        /// Fills _pazienti_gestiti[_idMedico] for one doctor, which _mmgAuthList must already hold
        /// credentials for. Patients already in the cached list are skipped, not refreshed, so
        /// their earlier data and summaries stay as they were. On any error it logs, shows a
        /// message box and returns, leaving whatever the list held by then.
        /// </summary>
        private void SetPazientiGestiti(string _idMedico, List<PendingRequestSummaryDto> pendingRequests)
        {
            string idMedico = _idMedico;

            MMGCheck mmgCheck = new MMGCheck();
            // The empty list is created before any call can fail, so later lookups by this doctor
            // find an entry even when loading aborts.
            if (!_pazienti_gestiti.ContainsKey(idMedico))
            {
                _pazienti_gestiti.Add(idMedico, new List<PazienteGestito>());
            }

            List<PatientDto4> patients;
            List<PendingRequestSummaryDto> summaries;

            try
            {
                // Recupero dati pazienti 
                // ora tutti i dati paziente sono su mmg quindi nessun controllo sul bridge
                patients = mmgCheck.GetListaPazienti(_mmgAuthList[idMedico]);


                // firstBaseView can only go from true to false here: it turns false the first time
                // a load returns no patients, and a later non-empty load does not set it back.
                if (firstBaseView)
                {
                    firstBaseView = patients.Count > 0;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("CheckForPendingRequests: " + ex);
                MessageBox.Show("Si è verificato un errore durante la communicazione con il server\r\n\r\nErrore " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            summaries = new List<PendingRequestSummaryDto>();
            // A caller that already has the summaries passes them in, which skips the second
            // server call. With null they are fetched with the same doctor's credentials.
            if (pendingRequests != null) // Eventuale recupero informazioni pendenze effettuato nella versione mobile a startup
            {
                summaries = pendingRequests;
            }
            else
            {
                // Recupero pendenze pazienti
                try
                {
                    summaries = mmgCheck.CheckPendingRequests(_mmgAuthList[idMedico]);
                }
                catch (Exception ex)
                {
                    _logger.Error("CheckForPendingRequests: " + ex);
                    MessageBox.Show("Si è verificato un errore durante la communicazione con il server\r\n\r\nErrore " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            try
            {
                // With any of these five filters checked, the patient list drives the load and
                // every remaining patient is added even with no pending requests. Otherwise only
                // patients that appear in the summaries are loaded. The first three branches below
                // are exclusive, checked in this order, and mnxPendenze alone applies no
                // narrowing.
                if (mnxPendenze.Checked || mnxDisabilitato.Checked || mnxUtenteNonCreato.Checked || mnxMieiPazienti.Checked|| mnxMieiPazientiCovid.Checked)
                {
                    // carico eventuali pazienti disabilitati o creati da un'altra app trovati durante username checking
                    // o che non hanno l'username -> sempre carica tutti i pazienti
                    if (mnxUtenteNonCreato.Checked)
                    {
                        patients = patients.FindAll(x => !x.UtenteCreato);
                    }
                    else if (mnxDisabilitato.Checked)
                    {
                        patients = patients.FindAll(x => x.Disabilitato);
                    }
                    else if (mnxMieiPazienti.Checked || mnxMieiPazientiCovid.Checked) //filtra quelli visualizzabili dal medico
                    {
                        // Narrows the list by the patient codes LoadPatientsFromPaMedi returns for
                        // this doctor's IdMw. Any exception here, including a doctor that is not
                        // in _medici, ends in the catch below with the message box.
                        using (MilleDbStorage db = new MilleDbStorage(_connectionParams))
                        {

                            User medicoLoggato = _medici.FirstOrDefault(m => m.CodiceFiscale == _idMedico);

                            List<string> cfMedici = new List<string>() { medicoLoggato.IdMw.IdStr };

                            List<string> pazientiFromPaMedi = db.LoadPatientsFromPaMedi(cfMedici);

                            if (mnxMieiPazienti.Checked)
                            {
                                // Drops the patients whose code is in the returned list and keeps
                                // the rest.
                                patients.RemoveAll(x => pazientiFromPaMedi.Contains(x.CodiceFiscale));
                            }
                            else if (mnxMieiPazientiCovid.Checked)
                            {
                                // Keeps only the patients whose code is in the returned list.
                                patients.RemoveAll(x => !pazientiFromPaMedi.Contains(x.CodiceFiscale));
                            }
                        }
                    }

                    // Caricamento pazienti e relative pendenze ("null preso da risposta api (sotto)")
                    foreach (var patient in patients)
                    {
                        if (_pazienti_gestiti[idMedico].Find(x => x.Paziente == patient.CodiceFiscale) == null)
                        {
                            PazienteGestito pl = new PazienteGestito();

                            pl.Paziente = patient.CodiceFiscale;
                            pl.DatiPaziente = patient;
                            pl.Nominativo = patient.Cognome + @" " + patient.Nome;
                            // Starts from a fresh summary so the tree can always read the counts.
                            // It is replaced below when the server reported pending requests for
                            // this code.
                            pl.SummaryPendenzePaziente = new PendingRequestSummaryDto();

                            PendingRequestSummaryDto summary = summaries.Find(x => x.CodiceFiscale == patient.CodiceFiscale);
                            if (summary != null)
                            {
                                pl.SummaryPendenzePaziente = summary;
                            }

                            _pazienti_gestiti[idMedico].Add(pl);
                        }
                    }
                }
                else
                {
                    // Caricamento pazienti e relative pendenze (restituite da api recupero pendenze)
                    foreach (PendingRequestSummaryDto summary in summaries)
                    {
                        // Under mnxPrescrizioni only patients with at least one new prescription
                        // request are kept.
                        if (mnxPrescrizioni.Checked && summary.Prescrizioni == 0)
                        {
                            continue;
                        }
                        // Under mnxPrescrizioniSA a patient is skipped only when all four counts
                        // are zero, e.g. 0 messages, 0 requests, 0 appointments and 1 measure is
                        // still loaded.
                        if (mnxPrescrizioniSA.Checked && summary.Appuntamenti==0 && summary.Messaggi==0 && summary.Misure==0 && summary.Prescrizioni==0)
                        {
                            continue;
                        }

                        if (_pazienti_gestiti[idMedico].Find(x => x.Paziente == summary.CodiceFiscale) == null)
                        {
                            // A summary whose code is not in the patient list fetched above is
                            // dropped, because the tree needs the patient's name and flags.
                            PatientDto4 patient = patients.Find(x => x.CodiceFiscale == summary.CodiceFiscale);
                            if (patient != null)
                            {
                                PazienteGestito pl = new PazienteGestito();

                                pl.Paziente = patient.CodiceFiscale;
                                pl.DatiPaziente = patient;
                                pl.Nominativo = patient.Cognome + @" " + patient.Nome;
                                pl.SummaryPendenzePaziente = summary;

                                _pazienti_gestiti[idMedico].Add(pl);
                            }
                        }
                    }
                }

                //query di ordinamento pazienti gestiti in ordine alfabetico
                if (_pazienti_gestiti.Count > 0)
                {
                    // Ordinal comparison is case-sensitive and goes by character code. "De Luca"
                    // sorts before "Del Monte" because a space comes before 'l', and any name
                    // starting with an upper-case letter comes before one starting in lower case.
                    _pazienti_gestiti[idMedico].Sort(
                      delegate (PazienteGestito p1, PazienteGestito p2)
                      {
                          return string.Compare(p1.Nominativo, p2.Nominativo, StringComparison.Ordinal);
                      });
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Si è verificato un errore durante la communicazione con il server\r\n\r\nErrore " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from _pazienti_gestiti. When called from another thread it
        /// re-queues itself on the UI thread with BeginInvoke and returns at once, without waiting
        /// for the rebuild.
        /// </summary>
        private void CheckForPendingRequests()
        {
            if (treeView.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)CheckForPendingRequests);
                return;
            }

            // Clearing also drops the current selection, so the selected patient and doctor are
            // saved just below and put back after the rebuild.
            treeView.Nodes.Clear();
            string maxText = string.Empty;
            // The three fonts are made on the first build and serve every later one.
            _bold = _bold ?? new Font(treeView.Font, FontStyle.Bold);
            _italic = _italic ?? new Font(treeView.Font, FontStyle.Italic);
            _strike = _strike ?? new Font(treeView.Font, FontStyle.Strikeout);
            string save_pazienteSelezionato = this.CodFiscPazSelezionato;
            string save_medicoSelezionato = CodFiscMedSelezionato;
            foreach (Beans.User _medico in _medici)
            {
                bool showPatientsMsgs = false; // flag per visualizzare sempre le pendenze messaggi v8.5.1
                try
                {
                    // A secretary sees message and measure counts only for doctors who granted it
                    // in _authToPatientsMsgList. A doctor missing from that dictionary throws,
                    // gets logged and leaves the flag false. A doctor user always sees them.
                    if (this._millewin.User.Tipo == Eu.Dedalus.MilleCommons.Beans.TipoUtente.SEGRETARIA)
                        showPatientsMsgs = _authToPatientsMsgList[_medico.CodiceFiscale];
                }
                catch(Exception ex)
                {
                    _logger.Error("_authToPatientsMsgList: medico non presente in dizionario -> " + _medico.CodiceFiscale+"   |"+ex.Message);
                }
                // Nodo medico
                //v3.0

                TreeNode tn = new TreeNode(_medico.Cognome + @" " + _medico.Nome, 0, 0);
                // Tag formats: "M|doctor", "P|patient|doctor" and "<pending type>|patient|doctor".
                // The selection handler and expandPatientNode parse them by prefix and by
                // splitting on '|'.
                tn.Tag = @"M|" + _medico.CodiceFiscale;
                treeView.Nodes.Add(tn);
                treeView.ShowNodeToolTips = true;

                // Nodi paziente
                if (_pazienti_gestiti.ContainsKey(_medico.CodiceFiscale))
                {
                    foreach (PazienteGestito paziente in _pazienti_gestiti[_medico.CodiceFiscale])
                    {
                        int numeroPendenze;

                        // Example: with 2 messages, 1 request, 0 appointments and 3 measures, a
                        // doctor sees (6). A secretary without message rights sees (1), the
                        // requests plus the appointments.
                        if ((this._millewin.User.Tipo == Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO) || showPatientsMsgs)
                            numeroPendenze = paziente.SummaryPendenzePaziente.Messaggi + paziente.SummaryPendenzePaziente.Prescrizioni + paziente.SummaryPendenzePaziente.Appuntamenti + paziente.SummaryPendenzePaziente.Misure;
                        else
                            numeroPendenze = paziente.SummaryPendenzePaziente.Prescrizioni + paziente.SummaryPendenzePaziente.Appuntamenti;

                        // Disabled patients show no count in brackets.
                        TreeNode tn2 = new TreeNode(paziente.Nominativo + (!paziente.DatiPaziente.Disabilitato ? " (" + numeroPendenze + ")" : ""), 1, 1);
                        tn2.Tag = @"P|" + paziente.Paziente + @"|" + _medico.CodiceFiscale; //v3.0
                        // The order of these checks sets the style. Any pending count makes the
                        // node bold, even for a disabled or never-activated patient. Otherwise
                        // disabled patients are struck through, and patients without an account
                        // are italic, each in gray with a tooltip.
                        if (numeroPendenze > 0)
                        {
                            tn2.NodeFont = _bold;
                        }
                        else if (paziente.DatiPaziente.Disabilitato)
                        {
                            tn2.NodeFont = _strike;
                            tn2.ForeColor = Color.Gray;
                            tn2.ToolTipText = "Paziente disabilitato da App Paziente";
                        }
                        else if (!paziente.DatiPaziente.UtenteCreato)
                        {
                            tn2.NodeFont = _italic;
                            tn2.ForeColor = Color.Gray;
                            tn2.ToolTipText = "Utenza non creata, invia invito per attivazione";
                        }

                        // Keeps the longest label seen across all doctors; it sets the width check
                        // at the end.
                        if (tn2.Text.Length > maxText.Length)
                            maxText = tn2.Text;

                        // Disabled patients get no child nodes, so they cannot be expanded to
                        // their pending items.
                        if (paziente.DatiPaziente.Disabilitato == false) //non gestisco tutte le notifiche per paz disabilitati
                        {
                            // messaggi
                            if ((this._millewin.User.Tipo == Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO) || showPatientsMsgs)
                            {
                                numeroPendenze = paziente.SummaryPendenzePaziente.Messaggi;
                                TreeNode tn2_1 = new TreeNode("Messaggi: " + numeroPendenze.ToString() + " nuovi", 2, 2);
                                tn2_1.Tag = @"messaggio|" + paziente.Paziente + @"|" + _medico.CodiceFiscale;
                                tn2.Nodes.Add(tn2_1);
                            }
                            // richieste
                            numeroPendenze = paziente.SummaryPendenzePaziente.Prescrizioni;
                            TreeNode tn2_2 = new TreeNode("Richieste: " + numeroPendenze.ToString() + " nuove", 3, 3);
                            tn2_2.Tag = @"prescrizione|" + paziente.Paziente + @"|" + _medico.CodiceFiscale;
                            tn2.Nodes.Add(tn2_2);
                            // appuntamenti
                            numeroPendenze = paziente.SummaryPendenzePaziente.Appuntamenti;
                            TreeNode tn2_3 = new TreeNode("Appuntamenti: " + numeroPendenze.ToString() + " nuovi", 4, 4);
                            tn2_3.Tag = @"appuntamento|" + paziente.Paziente + @"|" + _medico.CodiceFiscale;
                            tn2.Nodes.Add(tn2_3);
                            // misure
                            if ((this._millewin.User.Tipo == Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO) || showPatientsMsgs)
                            {
                                numeroPendenze = paziente.SummaryPendenzePaziente.Misure;
                                TreeNode tn2_4 = new TreeNode("Misure: " + numeroPendenze.ToString() + " nuove", 5, 5);
                                tn2_4.Tag = @"misura|" + paziente.Paziente + @"|" + _medico.CodiceFiscale;
                                tn2.Nodes.Add(tn2_4);
                            }
                        }

                        tn.Nodes.Add(tn2);
                    }
                }
            }

            // With a single doctor, his node is opened and selected, and a left click is replayed
            // through the click handler, which hides label2 and the context menu.
            if (_medici.Count == 1)
            {
                treeView.Nodes[0].Expand();
                treeView.SelectedNode = treeView.Nodes[0];
                TreeNodeMouseClickEventArgs ee = new TreeNodeMouseClickEventArgs(treeView.SelectedNode, System.Windows.Forms.MouseButtons.Left, 1, 0, 0);
                treeView_NodeMouseClick(null, ee);
            }

            SizeF textSize;
            // The text is measured with the bold font, the widest of the three. Example: a
            // 230-pixel label in a 200-pixel tree adds 230 + 50 - 200 = 80 pixels to the form and
            // puts the splitter at 280.
            using (Graphics grafica = Graphics.FromHwnd(treeView.Handle))
                textSize = grafica.MeasureString(maxText, _bold);
            if (treeView.Width < textSize.Width + 50)
            {
                Width += (int)textSize.Width + 50 - treeView.Width;
                this.splitContainer.SplitterDistance = (int)textSize.Width + 50;
            }
            this.CodFiscPazSelezionato = save_pazienteSelezionato;
            // On the first build no doctor was selected yet: the one the single-doctor selection
            // above just showed stays selected, so his page's commands find him.
            this.CodFiscMedSelezionato = save_medicoSelezionato ?? CodFiscMedSelezionato;
            // Re-selecting the saved patient by its "P|" tag reopens that patient's node after
            // every rebuild.
            if (!string.IsNullOrEmpty(CodFiscPazSelezionato))
            {
                expandPatientNode(CodFiscPazSelezionato,true);
            }

            // When minimized, the taskbar button is flashed so the user sees that the tree was
            // refreshed.
            if (this.WindowState == FormWindowState.Minimized)
            {
                WindowsHelper.FlashWindow(Handle, WindowsHelper.FlashWindowFlags.FLASHW_TRAY, 1000, 1000);
            }


            // Resets the wait cursor set by LoadPatientPanel and similar callers.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Also used with a null sender and a synthetic left click to select nodes from code. Every
        /// click hides label2. A right click on a patient node opens the menu, and any click other
        /// than a right click hides it.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            label2.Visible = false;
            if (e.Button == MouseButtons.Right)
            {
                // Only patient nodes open the menu. An existing CodFiscPazSelezionato takes priority over
                // the clicked node's tag. The doctor always comes from CodFiscMedSelezionato.
                if (e.Node.Tag.ToString().StartsWith(@"P|"))
                {
                    if (string.IsNullOrEmpty(CodFiscPazSelezionato))
                    {
                        // A patient tag "P|patient|doctor" splits into three parts; index 1 is the
                        // patient code.
                        string[] array = e.Node.Tag.ToString().Split(new string[] { @"|" }, StringSplitOptions.None);
                        CodFiscPazSelezionato = array[1];
                    }
                    PazienteGestito selectedPaziente = this.GetPazienteGestito(CodFiscPazSelezionato, CodFiscMedSelezionato);

                    // No menu is shown when the pair is not in the cache, e.g. when
                    // CodFiscMedSelezionato is a different doctor from the clicked node's.
                    if (selectedPaziente == null)
                    {
                        return;
                    }

                    // Exactly one of disable and re-enable is offered, chosen by the patient's
                    // current state.
                    toolStripMenuItem_disattiva.Visible = !selectedPaziente.DatiPaziente.Disabilitato;
                    toolStripMenuItem_riattiva.Visible = selectedPaziente.DatiPaziente.Disabilitato;
                    if (selectedPaziente.DatiPaziente.Disabilitato)
                    {
                        //v3.0 se paziente disabilitato non possibile fare modifiche
                    }

                    contextMenuStrip1.Show(treeView, e.X, e.Y);
                    return;
                }
            }
            else
            {
                contextMenuStrip1.Visible = false;
            }
        }

        /// <summary>
        /// Records the code in _selectPatientId for SelectPatient_checkFocus and always reports
        /// success, whether or not a matching node is found.
        /// </summary>
        public bool SelectPatient(string codice)
        {
            _selectPatientId = codice;
            SelectPatient_checkFocus();

            return true;
        }

        /// <summary>
        /// Has two modes. While a panelPendenze is waiting for a patient to send prescriptions to,
        /// it only checks that the tree selection matches the patient selected in Millewin.
        /// Otherwise it moves the tree to _selectPatientId.
        /// </summary>
        private void SelectPatient_checkFocus()
        {
            bool waitSelectPatientToSendPrescriptions = false;
            //controllo se pannellopendezne per sezione prescrizioni è attiva
            if (rightPanel.Controls.Count>0 && rightPanel.Controls[0].GetType() == typeof(panelPendenze))
            {
                ((panelPendenze)rightPanel.Controls[0]).StoptWaitForSelectPatient();
                if (((panelPendenze)rightPanel.Controls[0]).SelectPatientForSendPrescriptions)
                {
                    waitSelectPatientToSendPrescriptions= true;
                }
            }

            //se waitSelectPatientToSendPrescriptions è true occorre solo fare focus sul paziente corretto
            if (waitSelectPatientToSendPrescriptions)
            {
                //verifico se paziente da finestra focus è giusto
                Paziente p = _millewin.GetUltimoPazienteSelezionatoLight();

                // The match is a substring test of the selected node's tag against the Millewin
                // patient's code. Only on a match is the waiting flag cleared and the form
                // re-shown and refreshed.
                if (p != null && treeView.SelectedNode.Tag.ToString().Contains(p.CodiceFiscale))
                {
                    ((panelPendenze)rightPanel.Controls[0]).SelectPatientForSendPrescriptions = false;
                    SalutePersonale_Shown();
                    // Lets pending UI messages run before AggiornaDati.
                    Application.DoEvents();

                    AggiornaDati();
                }
            }
            else
            {
                //chiamata async la prima volta , se si apre finestra gruppi
                if (this.InvokeRequired)
                {
                    // Unlike the tree rebuild, this marshals with Invoke, so the caller waits
                    // until the selection is done.
                    this.Invoke((MethodInvoker)SelectPatient_checkFocus);
                    return;
                }

                if (string.IsNullOrEmpty(_selectPatientId))
                    return;

                //v7.8
                Paziente p = _millewin.GetPazientePerFlussi(_selectPatientId);
                if (p == null)
                    return;

                // The tree only moves when nothing is selected or the selected node's tag does not
                // contain the patient's code. A selected node with a null tag leaves the tree as
                // it is.
                if (treeView.SelectedNode == null || (treeView.SelectedNode != null && treeView.SelectedNode.Tag != null && !treeView.SelectedNode.Tag.ToString().Contains(p.CodiceFiscale)))
                {
                    expandPatientNode(p.CodiceFiscale,true);
                }
            }
        }
        /// <summary>
        /// Scans only the second tree level, the patient nodes under each doctor, and stops at the
        /// first match in tree order. A patient under several doctors is found under the first of
        /// them. With searchByTag the tag must start with "P|" plus the code. Otherwise the node
        /// text must start with the given string, ignoring case.
        /// </summary>
        private void expandPatientNode(string cfPatient, Boolean searchByTag)
        {
            bool trovato = false;
            {
                foreach (TreeNode tn in treeView.Nodes)
                {
                    foreach (TreeNode child in tn.Nodes)
                    {
                        if ((searchByTag && child.Tag.ToString().StartsWith(@"P|" + cfPatient))||
                            (!searchByTag && child.Text.ToLower().StartsWith(cfPatient.ToLower())))
                        {
                            // The match is opened, selected and passed through the click handler
                            // as a left click, the same as the single-doctor case in
                            // CheckForPendingRequests.
                            tn.Expand();
                            treeView.SelectedNode = child;
                            child.Expand();
                            TreeNodeMouseClickEventArgs ee = new TreeNodeMouseClickEventArgs(treeView.SelectedNode, System.Windows.Forms.MouseButtons.Left, 1, 0, 0);
                            treeView_NodeMouseClick(null, ee);
                            trovato = true;
                            break;
                        }
                    }
                    if (trovato)
                        break;
                }
            }
        }
        /// <summary>
        /// Returns null when the doctor has no cached list or when the list has no entry with that
        /// patient code.
        /// </summary>
        public PazienteGestito GetPazienteGestito(string idPaziente, string idMedico)
        {
            if (!_pazienti_gestiti.ContainsKey(idMedico))
            {
                return null;
            }
            return _pazienti_gestiti[idMedico].Find(x => x.Paziente == idPaziente);
        }

        /// <summary>
        /// Shows a patient's panel in rightPanel and fetches fresh patient data from the server
        /// when needed. When the pair is not in the cache it returns right after setting the wait
        /// cursor and status text.
        /// </summary>
        private void LoadPatientPanel(string patientCID, string medicCID, bool forceReload)
        {
            this.Cursor = Cursors.WaitCursor;
            toolStripStatusLabel.Text = @"Caricamento informazioni relative al paziente per " + SalutePersonale.programName + @", attendere prego...";
            // Lets the cursor and status text paint before the slower work below.
            Application.DoEvents();

            // Verifica dati paziente
            PazienteGestito pazienteGestito = GetPazienteGestito(patientCID, medicCID);
            if (pazienteGestito == null)
            {
                return;
            }

            // Recupero aggiornamenti paziente

            if ((pazienteGestito.DatiPaziente == null || pazienteGestito.DatiPaziente.Permessi == null) || forceReload)
            {
                MMGCrud mms = new MMGCrud();
                pazienteGestito.DatiPaziente = mms.getPaziente(_mmgAuthList[medicCID],patientCID);
                
            }
            
            // Crea sezione pazienti
            User selectedMedico = _medici.FirstOrDefault(m => m.CodiceFiscale == medicCID);


            // selectedMedico may be null when medicCID is not in _medici; it is passed on as
            // found.
            panelPaziente panelPaziente = new panelPaziente(pazienteGestito,_millewin, selectedMedico);
            panelPaziente.Owner = this;

            // The old panel is disposed and removed before the new one is added, so
            // rightPanel.Controls[0] is always the current panel.
            if (this.rightPanel.Controls.Count > 0)
                this.rightPanel.Controls[0].Dispose();
            this.rightPanel.Controls.Clear();
            Application.DoEvents();

            try
            {
                // A failure while adding the panel is shown in a plain message box. The status
                // text and cursor are still reset below.
                this.rightPanel.Controls.Add(panelPaziente);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            Application.DoEvents();

            toolStripStatusLabel.Text = string.Empty;
            this.Cursor = Cursors.Default;
        }
    }
}
