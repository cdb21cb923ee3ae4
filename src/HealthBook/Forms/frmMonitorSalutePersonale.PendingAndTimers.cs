/*
 * Keeps a per-doctor count of pending patient requests in _pendenzeTotaliPerMedico, rebuilt
 * through MMGCheck either for a whole doctor or for one patient. A polling timer compares the
 * server's summary totals with that cache and starts reloadManager when they differ. Selecting a
 * tree node goes through UpdateSelectedMedicoDatiMedici, which reads the node tag and puts a
 * doctor panel, a patient panel or a pending-items panel into rightPanel. The dictionaries keyed
 * by codice fiscale (_mmgAuthList, _pazienti_gestiti, _pendenzeTotaliPerMedico,
 * _authToPatientsMsgList) need entries for the same ids before these methods run. The remaining
 * handlers cover closing to the tray, monitor modes, search, opening an external calendar URL,
 * resending consent and editing a doctor's permissions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using HealthBook.Properties;
using MyHealthBook.Web.Api.Dto;
using MilleBridge;
using DAO_BASE;

namespace HealthBook.Forms
{
	public partial class frmMonitorSalutePersonale: Form
	{
        /// <summary>
        /// Update the forms info about user
        /// </summary>
        private void UpdateNumberOfPendingNotificationsByUser(string id)
        {
            // Any exception, such as a missing key in _pazienti_gestiti or _authToPatientsMsgList,
            // is logged and shown in a message box, and the total keeps whatever was summed before
            // the failure.
            try
            {
                // An id with no authentication entry is skipped silently, and its previous total
                // is left as it was.
                if (_mmgAuthList != null && _mmgAuthList.ContainsKey(id))
                {
                    var mmgCrud = new MMGCheck();
                    //aggiorno totale request utente
                    if (!_pendenzeTotaliPerMedico.ContainsKey(id))
                        _pendenzeTotaliPerMedico.Add(id, 0);
                    // The total is zeroed before the loop, so this method rebuilds it from scratch
                    // instead of adding to the old value.
                    _pendenzeTotaliPerMedico[id] = 0;
                    // _pazienti_gestiti must hold a patient list for every id found in _mmgAuthList; a
                    // missing key throws and ends up in the catch below.
                    foreach (PazienteGestito pz in _pazienti_gestiti[id])
                    {

                        //controllo le prescrizioni e gli appuntamenti
                        if (pz.SummaryPendenzePaziente.Appuntamenti > 0 || pz.SummaryPendenzePaziente.Messaggi > 0 || pz.SummaryPendenzePaziente.Misure > 0 || pz.SummaryPendenzePaziente.Prescrizioni > 0)
                        {
                            // Details are fetched only for patients whose summary shows at least
                            // one pending item. A patient with an all-zero summary keeps the
                            // PendenzePaziente it had and adds nothing. Messages and measures
                            // count in this check even when the rule below hides them, so such a
                            // patient can be fetched and still add zero.
                            pz.PendenzePaziente = mmgCrud.GetPendingRequests(_mmgAuthList[id], pz.Paziente);
                            int ntotalereqcount = 0;
                            // An MMG counts all four kinds. A collaborator counts them only when
                            // _authToPatientsMsgList[id] is true. Every other user type counts
                            // only prescriptions and appointments. For an MMG the flag is not
                            // read, because of short-circuit evaluation.
                            if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MMG || ((_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Collaboratore) && _authToPatientsMsgList[id]))
                            {
                                // Example: 2 messages, 1 prescription, 0 appointments and 3
                                // measures give 6 here, but only 1 under the restricted rule
                                // below.
                                ntotalereqcount = pz.PendenzePaziente.Messaggi.Count + pz.PendenzePaziente.Prescrizioni.Count + pz.PendenzePaziente.Appuntamenti.Count + pz.PendenzePaziente.Misure.Count;
                            }
                            else
                            {
                                //nascondo le notifiche x tutti
                                ntotalereqcount = pz.PendenzePaziente.Prescrizioni.Count + pz.PendenzePaziente.Appuntamenti.Count;
                            }
                            _pendenzeTotaliPerMedico[id] += ntotalereqcount;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex + Environment.NewLine + Resources.Resource_frmMonitorSalutePersonale_Error_During_Data_Processing);
                MessageBox.Show(Resources.Resource_frmMonitorSalutePersonale_Error_During_Data_Processing + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Update the forms info about user and patient
        /// </summary>
        private void UpdateNumberOfPendingNotificationsByUserAndPatient(string id, PazienteGestito paziente)
        {
            // Errors are handled as in the per-user method. If a server call throws after the old
            // share was subtracted, the total stays lowered by that share.
            try
            {
                if (_mmgAuthList != null && _mmgAuthList.ContainsKey(id))
                {
                    var mmgCrud = new MMGCheck();
                    //aggiorno totale request utente
                    if (!_pendenzeTotaliPerMedico.ContainsKey(id))
                        _pendenzeTotaliPerMedico.Add(id, 0);
                    // The rule is computed once, so the old share is subtracted and the new share
                    // added under the same visibility rule.
                    bool tutteLePendenze = _millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MMG || ((_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Collaboratore) && _authToPatientsMsgList[id]);
                    // Only this patient's share of the user's total is replaced: the items its
                    // details held (none when never fetched) are taken off here, and its new ones
                    // are added below.
                    if (paziente.PendenzePaziente != null)
                        _pendenzeTotaliPerMedico[id] -= paziente.PendenzePaziente.Prescrizioni.Count + paziente.PendenzePaziente.Appuntamenti.Count + (tutteLePendenze ? paziente.PendenzePaziente.Messaggi.Count + paziente.PendenzePaziente.Misure.Count : 0);

                    // The summary is matched on the patient's codice fiscale. When the server
                    // returns no entry for this patient, the previous summary is kept unchanged.
                    var pnd = mmgCrud.CheckPendingRequests(_mmgAuthList[id]).Find(p => p.CodiceFiscale == paziente.Paziente);
                    if (pnd != null)
                        paziente.SummaryPendenzePaziente = pnd;

                    // Unlike the per-user method, details are fetched whatever the summary says.
                    // After a successful call PendenzePaziente is non-null, so the next call
                    // subtracts it.
                    paziente.PendenzePaziente = mmgCrud.GetPendingRequests(_mmgAuthList[id], paziente.Paziente);
                    int ntotalereqcount = 0;
                    if (tutteLePendenze)
                    {
                        ntotalereqcount = paziente.PendenzePaziente.Messaggi.Count + paziente.PendenzePaziente.Prescrizioni.Count + paziente.PendenzePaziente.Appuntamenti.Count + paziente.PendenzePaziente.Misure.Count;
                    }
                    else
                    {
                        //nascondo le notifiche x tutti
                        ntotalereqcount = paziente.PendenzePaziente.Prescrizioni.Count + paziente.PendenzePaziente.Appuntamenti.Count;
                    }
                    // Example with all kinds visible: old details of 1 prescription, 2
                    // appointments and 3 messages subtract 6, and new details of 1 prescription
                    // and 1 appointment add 2, so the doctor's total drops by 4.
                    _pendenzeTotaliPerMedico[id] += ntotalereqcount;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex + Environment.NewLine + Resources.Resource_frmMonitorSalutePersonale_Error_During_Data_Processing);
                MessageBox.Show(Resources.Resource_frmMonitorSalutePersonale_Error_During_Data_Processing + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Reached from the last branch of UpdateSelectedMedicoDatiMedici, whose catch handles
        /// exceptions thrown here, such as a doctor key missing from _pazienti_gestiti or
        /// _mmgAuthList, or a patient not found.
        /// </summary>
        private void ShowPatientPendencies(string tipoPendenza, string cfPaziente, string cfMedico)
        {
            this.Cursor = Cursors.WaitCursor;

            //aggiorno il sommario appuntamenti utente
            var pz = _pazienti_gestiti[cfMedico].Find(p => p.Paziente.Equals(cfPaziente));

            // userDetail is null when no user has this codice fiscale, and it is passed on to the
            // panel as it is.
            var userDetail = _medici.Find(u => u.CodiceFiscale == cfMedico);

            var pendenzePanel = new panelPendenze(cfPaziente, cfMedico, tipoPendenza, pz.PendenzePaziente, _mmgAuthList[cfMedico], _siteUrl, _millewin, userDetail);
            pendenzePanel.AggiornaPendenzePaziente += Pendenze_UpdatePendencies;

            pendenzePanel.Owner = this;

            // DoEvents lets the wait cursor and the cleared panel paint before the new panel is
            // built into the container. The old panel is disposed as it goes.
            Application.DoEvents();
            // Only the first child is disposed before Clear, so the container is expected to hold
            // one panel at a time.
            if (rightPanel.Controls.Count > 0)
                rightPanel.Controls[0].Dispose();
            rightPanel.Controls.Clear();
            Application.DoEvents();
            rightPanel.Controls.Add(pendenzePanel);
            Application.DoEvents();
            //gestore stato connessione
            toolStripStatusLabel.Text = "";

            this.Cursor = Cursors.Default;
        }

        private void Pendenze_UpdatePendencies(Object a, panelPendenze.AggiornaPendenzePazienteEventArgs e)
        {
        }

        /// <summary>
        /// This patient's counts are refreshed before the selected node is redrawn, so the panel
        /// built from the node reads the new PendenzePaziente.
        /// </summary>
        private void ShowPatientForms(string cf, string id)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                toolStripStatusLabel.Text = "conferma consenso....";

                // A failure inside UpdateNumberOfPendingNotificationsByUserAndPatient shows that
                // method's own message and does not reach the catch below.
                PazienteGestito pz = GetPazienteGestito(cf, id);

                // A patient not found has no counts to update; the null check below skips him too.
                if (pz != null)
                    UpdateNumberOfPendingNotificationsByUserAndPatient(id, pz);

                // UpdateSelectedMedicoDatiMedici catches its own exceptions, so its failures show
                // its message box, not the one in this method.
                UpdateSelectedMedicoDatiMedici(treeView.SelectedNode);

                if (pz != null)
                {
                    // The patient key is passed with true, while the search box passes typed text
                    // with false.
                    expandPatientNode(pz.Paziente, true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Details: " + Environment.NewLine + "Messaggio:  " + ex.Message + ".", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The finally block clears the status text and restores the cursor, whether or not
                // an error was shown.
                toolStripStatusLabel.Text = "";
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A new timer is created and started on each call with the value 2000. The tick handler
        /// stops it, so it works as a one-shot delay before SalutePersonale_Shown.
        /// </summary>
        private void StartPopUpRefreshTimer()
        {

            _closePopUpTimer = new global::Utility.Timer(2000);
            _closePopUpTimer.Elapsed += ClosePopUpTimer_Tick;
            _closePopUpTimer.Start();
        }

        private void ClosePopUpTimer_Tick(Object sender, EventArgs ev)
        {
            // Elapsed may be raised off the UI thread. In that case the handler calls itself again
            // through Invoke, so the work runs on the form's thread, and the outer call returns.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    ClosePopUpTimer_Tick(sender, EventArgs.Empty);
                });
                return;
            }
            try
            {
                // The timer is stopped first, so the tick runs once per start even when
                // SalutePersonale_Shown throws. That exception is only logged.
                _closePopUpTimer.Stop();
                SalutePersonale_Shown();
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
        }


        /// <summary>
        /// This stops notification polling and, when message is true, calls CloseConnection. It
        /// returns true, so FormClosing never cancels on this path.
        /// </summary>
        private bool Exit_Click(bool message)
        {
            PingTimerActivity(false);
            if (message)
                CloseConnection();
            return true;
        }

        private void CloseConnection()
        {
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// Aggiorna lista delle notifiche
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer prevents overlapping checks. It is restarted at the end only when
            // no reload was requested, so after a reload request this method leaves it stopped.
            _timer.Stop();
            var result = false;

            //label info
            toolStripStatusLabel.Text = "Verifica notifiche in corso...";
            // DoEvents lets the status text paint before the blocking server calls.
            Application.DoEvents();
            //se in background sto lavorando non faccio nessuna checkPending
            try
            {
                foreach (Beans.User u in _medici)
                {
                    MMGCheck mmgChk = new MMGCheck();
                    // Every user in _medici needs entries in _mmgAuthList, _pendenzeTotaliPerMedico and, for
                    // collaborators, _authToPatientsMsgList. A missing key throws, is logged by
                    // the catch, and leaves result false so polling resumes.
                    var pendenzeList = mmgChk.CheckPendingRequests(_mmgAuthList[u.CodiceFiscale]);
                    // tot sums one doctor's summary over all of his patients, to compare with the
                    // cached detailed total.
                    var tot = 0;
                    foreach (var pnd in pendenzeList)
                    {
                        // The same visibility rule is used as in the detailed counts, so the
                        // server summary total is comparable with the cached _pendenzeTotaliPerMedico value.
                        if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MMG || ((_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Collaboratore) && _authToPatientsMsgList[u.CodiceFiscale]))
                        {
                            tot += pnd.Messaggi + pnd.Appuntamenti + pnd.Prescrizioni + pnd.Misure;
                        }
                        else
                        {
                            //nascondo le notifiche x tutti
                            tot += pnd.Appuntamenti + pnd.Prescrizioni;
                        }
                    }
                    // Example for an MMG: the cached total is 5, and the server reports 2
                    // appointments, 1 prescription and 2 messages, which is 5, so nothing happens.
                    // One new message makes 6 and triggers a reload.
                    if (tot != _pendenzeTotaliPerMedico[u.CodiceFiscale])
                    {
                        result = true;
                        // When the worker is already busy, the loop stops with result true. The
                        // timer is then not restarted and _reloadRequested is not set.
                        if (reloadManager.IsBusy) break;
                        _reloadRequested = true;
                        // An MMG hands the summary list to the worker. Other users start it with
                        // no argument.
                        if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MMG)
                        {
                            //Utilizzo esistente
                            reloadManager.RunWorkerAsync(pendenzeList);
                        }
                        else
                        {
                            reloadManager.RunWorkerAsync();
                        }

                        // Only the first doctor whose totals differ starts a reload, and the
                        // remaining doctors are not checked on this tick.
                        break;
                    }
                }
            }
            catch (Exception excpt)
            {
                _logger.Error("Error in main task dispatcher timer : " + excpt);
            }
            // This branch is also reached after an exception, so polling resumes. When a reload
            // was started, the status text keeps showing the check in progress.
            if (!result)
            {
                _timer.Start();
                //label info
                toolStripStatusLabel.Text = string.Empty;
                Application.DoEvents();
            }
        }

        public void PingTimerActivity(bool run)
        {
            try
            {
                // When _tempoRefreshNotifiche is zero, the timer is neither started nor stopped. Any exception
                // here is swallowed.
                if (_tempoRefreshNotifiche == 0) return;
                // A null _timer is skipped, so this method can be called before the timer exists.
                if (this._timer != null)
                {
                    if (run)
                        _timer.Start();
                    else
                        _timer.Stop();
                }
            }
            catch { }
        }

        /// <summary>
        /// Aggiorna i dati del medico
        /// </summary>
        /// <param name="node"></param>
        private void UpdateSelectedMedicoDatiMedici(TreeNode node)
        {
            // This catch covers all three branches, including exceptions thrown by
            // LoadPatientPanel and ShowPatientPendencies.
            try
            {
                // The node is grayed before the tag check, so nodes without a tag also turn gray.
                // treeView_BeforeSelect and TreeView1AfterLabelEdit set the previously selected
                // node back to white.
                node.BackColor = Color.LightGray;
                if (node.Tag == null) return;

                //dati medico
                if (node.Tag.ToString().StartsWith("M|"))
                {
                    // The tag formats are "M|doctor", "P|patient|doctor", and otherwise "type|patient|doctor"
                    // for a patient's pending items of one type.
                    var tag = node.Tag.ToString().Split('|')[1];
                    // An empty patient key marks that a doctor is selected. CodFiscMedSelezionato
                    // is later read by ConfigureNotificationsToolStripMenuItem_Click and
                    // SavePractitionerSettings.
                    CodFiscPazSelezionato = String.Empty;
                    CodFiscMedSelezionato = tag;
                    DoctorDto2 dati;
                    // Cached doctor data is used when present. Otherwise it is fetched from the
                    // server for this panel only, and the result is not stored in _datiMedicoList.
                    if (_datiMedicoList.ContainsKey(tag))
                        dati = _datiMedicoList[tag];
                    else
                    {
                        MMGCrud mmgCrud = new MMGCrud();
                        dati = mmgCrud.getDoctorDto2(_mmgAuthList[tag]);
                    }
                    // _ambulatoriMedicoList and _mmgAuthList need this doctor's key. A missing key
                    // throws, and the catch below handles it.
                    panelMedico pan = new panelMedico(_medici.Find(u => u.CodiceFiscale == tag), _mmgAuthList[tag], dati, _ambulatoriMedicoList[tag], _millewin, _connectionParams, _usrMsgForPatientsList);
                    pan.Owner = this;
                    // The old panel is disposed as it goes.
                    if (rightPanel.Controls.Count > 0)
                        rightPanel.Controls[0].Dispose();
                    rightPanel.Controls.Clear();
                    rightPanel.Controls.Add(pan);
                }
                else if (node.Tag.ToString().StartsWith("P|"))
                {
                    var tag = node.Tag.ToString().Split('|');
                    var cfPaziente = tag[1];
                    var cfMedico = tag[2];
                    CodFiscPazSelezionato = cfPaziente;
                    CodFiscMedSelezionato = cfMedico;
                    LoadPatientPanel(cfPaziente, cfMedico, false);
                }
                else
                { //paziente delegato
                    // Any tag that starts with neither "M|" nor "P|" is read as three fields. A
                    // tag with fewer fields throws an index exception, which the catch below
                    // handles.
                    var tag = node.Tag.ToString().Split('|');
                    var tipoPendenza = tag[0];
                    var cfPaziente = tag[1];
                    var cfMedico = tag[2];
                    CodFiscPazSelezionato = cfPaziente;
                    CodFiscMedSelezionato = cfMedico;
                    // Arguments map to ShowPatientPendencies(tipoPendenza, cfPaziente, cfMedico): the
                    // pending type, then the patient key, then the doctor key.
                    ShowPatientPendencies(tipoPendenza, cfPaziente, cfMedico);
                }
            }
            catch (Exception excpt)
            {
                MessageBox.Show(Resources.ResourceManager.GetString("_00_generic_error") + " " + excpt.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _logger.Error(excpt + Environment.NewLine + Resources.Resource_frmMonitorSalutePersonale_Error_During_Data_Processing);
            }
        }

        /// <summary>
        /// This handler takes TreeViewCancelEventArgs and, like treeView_BeforeSelect, only resets
        /// the selected node's background to white and repaints the tree.
        /// </summary>
        void TreeView1AfterLabelEdit(object sender, TreeViewCancelEventArgs e)
        {
            if (treeView.SelectedNode != null)
            {
                treeView.SelectedNode.BackColor = System.Drawing.Color.White;
                treeView.Refresh();
            }
        }

        void frmMonitorSalutePersonale_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // A user close only minimizes the window. The form actually closes only when
            // _istErrorExit is true.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // The window is minimized even when _istErrorExit lets the close go ahead.
                this.WindowState = FormWindowState.Minimized;

                if (_istErrorExit)
                {
                    e.Cancel = false;
                    return;
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // For any other close reason, Exit_Click stops polling and returns true, so the
                // close is allowed.
                e.Cancel = (!Exit_Click(true));
            }
        }


        void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (treeView.SelectedNode != null)
            {
                treeView.SelectedNode.BackColor = System.Drawing.Color.White;
                treeView.Refresh();
            }
        }

        private void VersionToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// sender must be a ToolStripMenuItem with a non-null Tag. There is no try/catch, so a bad
        /// cast or a null Tag throws to the caller.
        /// </summary>
        private void versioneModificataToolStripMenuItem_Click(object sender, bool changeMonitorMode)
        {
            mnxModalitaMonitor1.Checked = false;
            mnxModalitaMonitor2.Checked = false;
            mnxModalitaMonitor3.Checked = false;
            mnxModalitaMonitor4.Checked = false;
            mnxModalitaMonitor5.Checked = false;
            mnxModalitaMonitor6.Checked = false;
            mnxModalitaMonitor7.Checked = false;
            // The status bar shows the chosen mode taken from the item's Tag.
            toolStripStatusLabel_modalitaMonitor.Text = Resources.Resource_frmMonitorSalutePersonale_MonitorMode + ((ToolStripMenuItem)sender).Tag;
            ((ToolStripMenuItem)sender).Checked = true;

            if (changeMonitorMode)
            {
                // A reload starts only when changeMonitorMode is set and the worker is idle. If
                // the worker is busy, the request is dropped.
                if (!reloadManager.IsBusy) { reloadManager.RunWorkerAsync(); }
            }

            var writeParameterOnOptions = true;
            // Choosing "Portable" after a mode has been set asks the user and saves only on Yes.
            // Choosing "Portable" as the first mode, or choosing "Tot", never saves. Any other tag
            // saves. Example: choosing "Tot" first is not saved and sets _modalitaMonitor to
            // "Tot". A later "Portable" then shows the prompt.
            if (_modalitaMonitor != null && ((ToolStripMenuItem)sender).Tag.ToString().Equals("Portable"))
            {
                if (MessageBox.Show(Resources.Resource_frmMonitorSalutePersonale_CloseApplication_Q + Environment.NewLine + Resources.Resource_frmMonitorSalutePersonale_PortableModeAppChange + Environment.NewLine + Resources.Resource_frmMonitorSalutePersonale_Apply_Q, SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    writeParameterOnOptions = false;
                }
            }
            else if (((ToolStripMenuItem)sender).Tag.ToString().Equals("Portable") || ((ToolStripMenuItem)sender).Tag.ToString().Equals("Tot"))
            {
                writeParameterOnOptions = false;
            }

            if (writeParameterOnOptions)
            {
                _millewin.SetOpzione(Beans.TipoOpzione.UTENTE, "modalita_monitor", ((ToolStripMenuItem)sender).Tag.ToString());
            }
            // The in-memory mode changes even when the user answered No, so it can differ from the
            // saved option.
            _modalitaMonitor = ((ToolStripMenuItem)sender).Tag.ToString();
        }

        void SearchBox_TextChanged(object sender, EventArgs e)
        {
            // The search runs on each change once the text is longer than two characters.
            if (toolStripTextBox_cerca.Text.Length > 2)
            {
                expandPatientNode(toolStripTextBox_cerca.Text, false);
            }
        }

        void SearchBox_LostFocus(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, and with a length of zero no search runs.
            toolStripTextBox_cerca.Text = String.Empty;
            toolStripTextBox_cerca.Visible = false;
        }

        void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // null is passed as the event args because SearchBox_LostFocus does not read them.
                SearchBox_LostFocus(sender, null);
            }
        }

        void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Each tree selection rebuilds the right panel through this call.
            UpdateSelectedMedicoDatiMedici(e.Node);
        }

        private void toolStripButton_guardaMMG_Click(Object sender, EventArgs e)
        {
            using (MilleDbStorage mDs = new MilleDbStorage(_connectionParams))
            {
                // The organization name is read inside the using block, and the storage object is
                // disposed after the URL is opened.
                String organizationName = mDs.getOrganization();
                // A new token is obtained only when the stored one is not a valid JWT. The source
                // of the new token depends on isIntegrato.
                if (!global::Utility.GenericUtils.IsValidJwt(_MmgAuthentication.AzureJwtToken))
                {
                    // When integrated, the token comes from the session's SSO call. Otherwise it
                    // comes from a silent token request for the user's Mw id, and that account
                    // manager is disposed right away.
                    if (isIntegrato) { _MmgAuthentication.AzureJwtToken = global::Utility.MW_SessionParams.GetSSOToken(true); }
                    else
                    {
                        using (var ssoManager = new manageUserAccounts(_MmgAuthentication.MMGUser.IdMw.IdStr))
                        {
                            _MmgAuthentication.AzureJwtToken = ssoManager.GetAccessTokenSilent();
                        }
                    }
                }
                // The URL is built from the token, the organization, an empty string and the
                // logged-in user's codice fiscale. It is opened with the system's default handler,
                // and only when it is not empty.
                String url = MilleCalendar_Service.GetUrlForContestSwap(_MmgAuthentication.AzureJwtToken, organizationName, string.Empty, ((Beans.IPdsUser)_millewin.User).CodiceFiscale);
                if (!String.IsNullOrEmpty(url))
                {
                    System.Diagnostics.Process.Start(url);
                }
            }

        }

        private void browser_Navigating(object sender, EventArgs e)
        {
        }

        private void ResendHealthRecordConsentToolStripMenuItem_Click(System.Object sender, EventArgs e)
        {
            // This empty list is replaced through the out parameter of registraConsenso.
            var consensi = new List<ConsensoRegistratoDetailDto>();
            var mMGAuthentication = new MMGAuthentication(this._redirect_uri, this._millewin.User, this._timeoutpost, this._wp);
            bool flag = this.registraConsenso(true, false, mMGAuthentication, false, out consensi);
            if (flag)
            {
                // Consents are sent only when registraConsenso returns true and gives back at
                // least one consent. The same authentication object is both the target and the
                // first argument.
                if (consensi.Count > 0)
                {
                    mMGAuthentication.SetConsenso(mMGAuthentication, consensi);
                }
            }
        }

        private void ConfigureNotificationsToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            // Notifications are loaded once per doctor and cached for the rest of the session; the
            // settings below are the selected doctor's.
            if (!_usrMsgForPatientsList.ContainsKey(CodFiscMedSelezionato))
            {
                var mmgC = new MMGCrud();
                // The fetched list may be null. SavePractitionerSettings allows for that with the
                // null-conditional Find.
                _usrMsgForPatientsList.Add(CodFiscMedSelezionato, mmgC.GetNotifications(_mmgAuthList[CodFiscMedSelezionato], true));
            }
            SavePractitionerSettings();
        }

        public void SavePractitionerSettings()
        {
            // CodFiscMedSelezionato is set by selecting a tree node and must be a key in both dictionaries.
            // The result is saved for that doctor, under his key and with his sign-in.
            var dtoD = _datiMedicoList[CodFiscMedSelezionato];
            // Messaging to collaborators counts as enabled when a notification with this exact
            // text exists. Enabling or disabling it below inserts or deletes a message with that
            // same text.
            var msg = _usrMsgForPatientsList[CodFiscMedSelezionato]?.Find(m => m.Message == "Comunicazione a tutti i collaboratori");
            var msgToCollabsEnabled = msg != null;
            // Editing all patients needs a permission for every ambulatory ("*") with the function
            // MOD_PERM_ALL_PATIENTS. Only the function name is compared case-insensitively.
            var canEditAllPatients = dtoD.Permessi.Exists(p => p.Ambulatorio == "*" && p.Funzione.ToUpper() == "MOD_PERM_ALL_PATIENTS");
            using (frmPermessiUtente utenti = new frmPermessiUtente(_millewin, msgToCollabsEnabled, canEditAllPatients))
            {
                utenti.NuovoUtente = false;
                utenti.PermessiMedico = dtoD.Permessi;
                // Nothing is saved unless the dialog returns OK.
                if (utenti.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        dtoD.Permessi = utenti.PermessiMedico;
                        var mmgC = new MMGCrud();

                        dtoD.OrganizationId = new List<string>(); //<-- TEMPORANEO PER COMPATIBILITà CON MODULI CLIENT PRECEDENTI
                        // The doctor's data is sent to the server first. The cache is updated only
                        // if that call returns without throwing.
                        mmgC.setDatiMedico(_mmgAuthList[CodFiscMedSelezionato], dtoD);
                        //aggiorno il medico nella lista dei medici
                        _datiMedicoList.Remove(CodFiscMedSelezionato);
                        // Remove followed by Add replaces the cached entry. Remove does nothing
                        // when the key is missing.
                        _datiMedicoList.Add(CodFiscMedSelezionato, dtoD);

                        // aggiorno la lista dei pazienti se ho modificato il tipo di permessi sui pazienti cofirmati
                        if (utenti.ModificaPermessiPazienti)
                        {
                            // The notifications toolbar handler is reused with a null sender and
                            // null args.
                            toolStrip_btn_notifiche_Click(null, null);
                        }

                        // The server message is touched only when the collaborator setting
                        // actually changed in the dialog.
                        if (utenti.EnableMsgToCollabs != msgToCollabsEnabled)
                        {
                            if (utenti.EnableMsgToCollabs)
                            {
                                mmgC.InsertMessaggioATutti(_mmgAuthList[CodFiscMedSelezionato], "Comunicazione a tutti i collaboratori",
                                    DateTime.Now, new DateTime(2099, 1, 1));
                            }
                            else
                            {
                                // msg is non-null here, because this branch runs only when
                                // msgToCollabsEnabled was true, which means msg was found.
                                mmgC.DeleteMessaggioATutti(_mmgAuthList[CodFiscMedSelezionato], msg.Id);
                            }

                            // Only a panel whose type is exactly panelMedico has its messages
                            // refreshed.
                            if (rightPanel.Controls.Count > 0 && rightPanel.Controls[0].GetType() == typeof(panelMedico))
                            {
                                ((panelMedico)rightPanel.Controls[0]).RefreshMessaggi();
                            }
                        }

                        MessageBox.Show("Modifica dei permessi eseguita correttamente", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show("Errore durante la modifica dei permessi." + Environment.NewLine + " - Messaggio: " + x.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal, not during finalization.
            if (disposing && components != null)
            {
                // components holds the designer-created components and is disposed together with
                // the form.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
