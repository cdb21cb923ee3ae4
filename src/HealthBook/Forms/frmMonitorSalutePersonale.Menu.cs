/*
 * Menu and toolbar handlers for the personal-health monitor form. Startup code stores website
 * addresses in the link items' Tag values and highlights one item based on the user's registration
 * option. Other handlers collect consents, enrol patients under the selected doctor, re-activate
 * all enrolled patients, and sync, refresh or open the selected patient. Most handlers read the
 * shared selection fields CodFiscMedSelezionato and CodFiscPazSelezionato and the per-doctor maps
 * _mmgAuthList, _datiMedicoList and _pazienti_gestiti. Many of them wrap their work between
 * PingTimerActivity(false) and PingTimerActivity(true).
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Millennium.Millewin.Contract;
using Beans;
using System.Xml;
using Eu.Teltaza.MilleCommons.Beans;
using Eu.Teltaza.MilleCommons.Utility;
using MyHealthBook.Web.Api.Dto;
using System.Linq;
using Hl7.Fhir.Rest;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using log4net;


namespace HealthBook.Forms
{
	public partial class frmMonitorSalutePersonale : System.Windows.Forms.Form
	{
        /// <summary>
        /// Stores each link item's target address in its Tag, where a handler that opens the
        /// sender's Tag with Process.Start, such as toolStripMenuItem_cmd_corpo_Click, reads it.
        /// Then it reads the user's registration option and marks the matching menu item.
        /// </summary>
        private void inizializzaVariabiliPulsanti()
        {
            toolStripMenuItem_cmd_home.Tag = ApplicationParams.SITO_INTERNET;
            toolStripMenuItem_cmd_mhb.Tag = ApplicationParams.SITO_INTERNET_MHB_PAZIENTE;
            toolStripMenuItem_cmd_mhb_Pro.Tag = ApplicationParams.SITO_INTERNET_MHB_MEDICO;
            toolStripMenuItem_cmd_pds.Tag = ApplicationParams.SITO_INTERNET_MHB_PDS;
            toolStripMenuItem_cmd_recupera.Tag = ApplicationParams.SITO_INTERNET_MHB_RECUPERA;
            toolStripMenuItem_cmd_priretor.Tag = ApplicationParams.SITO_INTERNET_CYVILIN;
            toolStripMenuItem_cmd_video.Tag = ApplicationParams.SITO_INTERNET_MHB_VIDEO;

            // The option is looked up by the logged-in user's tax code and kept in the
            // opzioneRegistrazione field, so other code can read it after this call.
            opzioneRegistrazione = _millewin.GetOpzionePerAssociante(_millewin.User.CodiceFiscale, Constants.OPZIONE_REGISTRAZ);

            // Each known code picks the item passed to UnHighlightBtnsMenu with false. Any other
            // value, including null, which a string switch sends to default, marks the mhb item,
            // the same item as "RHMHYOUP".
            switch (opzioneRegistrazione)
            {
                case "RHMHOMEP":
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_home, false);
                    break;
                case "RHMHYOUP":
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_mhb, false);
                    break;
                case "RHMHPROP":
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_mhb_Pro, false);
                    break;
                case "RHPDSP":
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_pds, false);
                    break;
                case "RHRECUPERAP":
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_recupera, false);
                    break;
                default:
                    UnHighlightBtnsMenu(toolStripMenuItem_cmd_mhb, false);
                    break;
            }
        }


		/// <summary>
		/// Shows the consent dialog and returns false only when the user cancels it. It returns
		/// true when the dialog is confirmed and also when there is nothing to show, in which case
		/// consensiDaRegistrare stays an empty list. Non-collaborators get the active consents for
		/// their user type. Collaborators get their already registered consents, converted to
		/// ConsensoDto.
		/// </summary>
		private bool registraConsenso(bool collaborator, bool isTake, MMGAuthentication MMGAuth, bool isAdult, out List<ConsensoRegistratoDetailDto> consensiDaRegistrare)
        {
            List<ConsensoDto> consensiList = new List<ConsensoDto>();
            List<ConsensoRegistratoDto> consensiRegistratiList = new List<ConsensoRegistratoDto>();
            consensiDaRegistrare = new List<ConsensoRegistratoDetailDto>();

            if (!collaborator)
            {
				MMGCheck mMGCheck = new MMGCheck();
				consensiList = mMGCheck.getConsensiAttivi(MMGAuth, _millewin.User.Tipo);
            }
            else
            {
                // The cast fails with InvalidCastException if the current user does not implement
                // IPdsUser, so this branch assumes a PDS user.
                consensiRegistratiList = MMGAuth.GetConsensiForUser(MMGAuth, ((IPdsUser)_millewin.User).CodiceFiscale);
                if (isAdult)
                {
                    // Only adult consents are kept, and this filtered list is also the one handed
                    // to the dialog below.
                    consensiRegistratiList = consensiRegistratiList.Where(x => x.ConsensoDetail.IsAdult).ToList();
                    // Imposta il campo RegDataSet usando DataRegistrazione se è null
                    consensiRegistratiList.ForEach(x => x.RegDataSet = x.RegDataSet ?? x.DataRegistrazione);
                }
                // With no registered consents the conversion is skipped, consensiList stays empty
                // and no dialog is shown.
                if (consensiRegistratiList.Count > 0)
                {
                    consensiList = ConvertiConsensiRegistrati(consensiRegistratiList);
                }
            }

            if (consensiList.Count > 0)
            {
                // ConsensiDaRegistrare is copied out inside the using block, before the dialog is
                // disposed.
                using (frmConsensoPaziente consenso = new frmConsensoPaziente(consensiList, consensiRegistratiList, isAdult, collaborator, isTake))
                {
                    consenso.TopMost = true;
                    // Closing the dialog from its title bar also yields Cancel, so it counts as a
                    // refusal just like the Cancel button.
                    if (consenso.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return false;
                    }
                    consensiDaRegistrare = consenso.ConsensiDaRegistrare;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the user-permissions dialog as a new user. The dialog result is not checked here.
        /// </summary>
        private void toolStripMenuItem_cmd_pds_Click(object sender, EventArgs e)
        {
            using (frmPermessiUtente frm = new frmPermessiUtente(_millewin, true, false))
            {
                frm.NuovoUtente = true;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Runs only when a doctor is selected and the authentication map is non-empty. A doctor
        /// without permissions who is logged in as MEDICO is first asked for default permissions.
        /// The enrolment form is then opened, and the patients it returns are added to that
        /// doctor's managed list.
        /// </summary>
        private void aggiungiPazientiToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(CodFiscMedSelezionato))
			{
				return;
			}

			if (_mmgAuthList != null && _mmgAuthList.Count > 0)
			{
                DoctorDto2 medico = _datiMedicoList[CodFiscMedSelezionato];
                //Nessun permesso quindi impostare quelli di default
                if (medico.Permessi.Count == 0 && _millewin.User.Tipo == TipoUtente.MEDICO)
                {
                    using (frmPermessiUtente frm = new frmPermessiUtente(_millewin, false, false))
                    {
                        frm.TopMost = true;
                        frm.NuovoUtente = true;
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                MMGCrud mMGCrud = new MMGCrud();

                                // Permissions are assigned before the save call. If setDatiMedico
                                // throws, medico.Permessi still holds the new values when they are
                                // passed on to the enrolment form below.
                                medico.Permessi = frm.PermessiMedico;
								medico.OrganizationId = new List<string>();//setto la lista a zero così da evitare il doppio aggancio del medico all'aggiornameno permessi
                                mMGCrud.setDatiMedico(_mmgAuthList[CodFiscMedSelezionato], medico);

                                // Removing and re-adding stores the updated object under the
                                // doctor's tax code.
                                _datiMedicoList.Remove(medico.CodiceFiscale);
                                _datiMedicoList.Add(medico.CodiceFiscale, medico);

                                // Optionally broadcasts a notice to all collaborators, valid from
                                // now until the fixed end date given.
                                if (frm.EnableMsgToCollabs)
                                {
                                    mMGCrud.InsertMessaggioATutti(_mmgAuthList[CodFiscMedSelezionato], "Registrazione abilitata dal medico.", System.DateTime.Now, new System.DateTime(2099, 1, 1));
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Errore salvataggio dati medico!" + Environment.NewLine + "Errore::" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                _logger.Error(ex);
                            }
                        }
                    }
                }

                // The form receives the logged-in user's authentication, while the patients it
                // returns are filed under CodFiscMedSelezionato.
                frmArruolaPaziente frmArruolaPaziente = new frmArruolaPaziente(_mmgAuthList[_millewin.User.CodiceFiscale], _connectionParams, _millewin, lang, _medici, _datiMedicoList, _mmgAuthList);
                frmArruolaPaziente.PermessiMedico = medico.Permessi;
                frmArruolaPaziente.ShowDialog();
               
                // A null PazientiDto means the form returned no patients, so the list and pending
                // counts are left untouched.
                if (frmArruolaPaziente.PazientiDto != null)
                {
                    foreach (PatientDto4 item in frmArruolaPaziente.PazientiDto)
                    {
                        var paziente = new PazienteGestito();

                        paziente.Paziente = item.CodiceFiscale;
                        paziente.DatiPaziente = item;

                        paziente.Nominativo = item.Cognome + " " + item.Nome;
                        // New entries start with all pending counters at zero.
                        // CheckForPendingRequests runs after the loop.
                        paziente.SummaryPendenzePaziente = new PendingRequestSummaryDto();
                        paziente.SummaryPendenzePaziente.Appuntamenti = 0;
                        paziente.SummaryPendenzePaziente.Messaggi = 0;
                        paziente.SummaryPendenzePaziente.Misure = 0;
                        paziente.SummaryPendenzePaziente.Prescrizioni = 0;

                        _pazienti_gestiti[CodFiscMedSelezionato].Add(paziente);
                        // After the loop the selected patient is the last one enrolled.
                        CodFiscPazSelezionato = item.CodiceFiscale;
                    }

                    // Sorts by "Surname Name" using the culture-aware string.CompareTo, so "Rossi
                    // Mario" comes before "Verdi Anna". Nominativo is built by concatenation, so
                    // it is never null here.
                    _pazienti_gestiti[CodFiscMedSelezionato].Sort(delegate(PazienteGestito c1, PazienteGestito c2) { return c1.Nominativo.CompareTo(c2.Nominativo); });
                    CheckForPendingRequests();
                }
                // The form was not created in a using block, so it is disposed explicitly here.
                frmArruolaPaziente.Dispose();
			}
		}

		/// <summary>
		/// Re-runs the handler of the first checked item, in the order home, mhb, mhb_Pro, pds,
		/// recupera. The item is passed as sender because those handlers hand the sender to
		/// UnHighlightBtnsMenu. The pds item is routed to
		/// toolStripMenuItem_cmd_pds_seleziona_Click, not to the handler that opens the permissions
		/// dialog. If no item is checked, nothing happens.
		/// </summary>
		public void toolStrip_btn_notifiche_Click(object sender, EventArgs e)
		{
			if (toolStripMenuItem_cmd_home.Checked)
			{
				toolStripMenuItem_cmd_home_Click(toolStripMenuItem_cmd_home, null);
				return;
			}

			if (toolStripMenuItem_cmd_mhb.Checked)
			{
				toolStripMenuItem_cmd_mhb_Click(toolStripMenuItem_cmd_mhb, null);
				return;
			}

			if (toolStripMenuItem_cmd_mhb_Pro.Checked)
			{
				toolStripMenuItem_cmd_mhb_Pro_Click(toolStripMenuItem_cmd_mhb_Pro, null);
				return;
			}

			if (toolStripMenuItem_cmd_pds.Checked)
			{
				toolStripMenuItem_cmd_pds_seleziona_Click(toolStripMenuItem_cmd_pds, null);
				return;
			}

			if (toolStripMenuItem_cmd_recupera.Checked)
			{
				toolStripMenuItem_cmd_recupera_Click(toolStripMenuItem_cmd_recupera, null);
			}
		}

		public void toolStripMenuItem_sincronzza_Click(object sender, EventArgs e)
		{
			this.PingTimerActivity(false);

            // Patients are looked up under the selected doctor's tax code, the key of his list.
            PazienteGestito pazienteGestito = GetPazienteGestito(CodFiscPazSelezionato, CodFiscMedSelezionato);
            // Unlike toolStripButton_aggiornaElenco_Click, this passes the logged-in user's tax
            // code and false to SetPatient.
            this.SetPatient(pazienteGestito.DatiPaziente, _millewin.User.CodiceFiscale, false);

            this.PingTimerActivity(true);
		}

		public void toolStripMenuItem_impostazioni_Click(object sender, EventArgs e)
		{
			this.PingTimerActivity(false);
            ApriPermessiPaziente(CodFiscPazSelezionato, CodFiscMedSelezionato);
            this.PingTimerActivity(true);
		}

		public void toolStripMenuItem_cartella_Click(object sender, EventArgs e)
		{
			this.PingTimerActivity(false);
            ApriPazienteInGestionaleClinico(CodFiscPazSelezionato);
            this.PingTimerActivity(true);
		}

		public void toolStripMenuItem_aggiorna_Click(object sender, EventArgs e)
		{
			this.PingTimerActivity(false);
            LoadPatientPanel(CodFiscPazSelezionato, CodFiscMedSelezionato, true);
            this.PingTimerActivity(true);
		}

        /// <summary>
        /// Shows and focuses the search box. DoEvents lets pending window messages run so the
        /// change appears before the handler returns.
        /// </summary>
        private void toolStripButton_cerca_Click(object sender, EventArgs e)
        {
            toolStripTextBox_cerca.Visible = true;
            toolStripTextBox_cerca.Focus();
            Application.DoEvents();
        }

		/// <summary>
		/// After sending, the message list is refreshed only if the first right-panel control is
		/// exactly a panelMedico; a subclass would not match the GetType comparison.
		/// </summary>
		private void toolStripMenuItem_invia_messaggi_Click(object sender, EventArgs e)
		{
			frmInviaMessaggio frmInviaMessaggio = new frmInviaMessaggio(_mmgAuthList[_millewin.User.CodiceFiscale], this, _millewin);
            frmInviaMessaggio.ShowDialog();
            if(rightPanel.Controls.Count > 0)
            {
                if (rightPanel.Controls[0].GetType() == typeof(panelMedico))
                {
                    ((panelMedico)rightPanel.Controls[0]).RefreshMessaggi();
                }
            }
        }

        /// <summary>
        /// Opens whatever the clicked item's Tag holds. A null Tag or a sender that is not a
        /// ToolStripMenuItem throws, and the catch shows that error in a message box.
        /// </summary>
        private void toolStripMenuItem_cmd_corpo_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(((ToolStripMenuItem)sender).Tag.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// After a confirmation, loads the selected doctor's patient list and calls SetPatient with
        /// true for every patient enrolled for MMG or PDS. It also runs after the extra
        /// confirmation in riattivazioneAutomaticaDellaCategoriaScarichiToolStripMenuItem_Click.
        /// </summary>
        private void toolStripMenuItem_cmd_esci_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CodFiscMedSelezionato))
			{
				return;
			}

			if (System.Windows.Forms.MessageBox.Show("Confermi la disconnessione forzata di tutti i pazienti arruolati?" + System.Environment.NewLine + "I pazienti dovranno rieseguire l'associazione al proprio medico.", "Avviso", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
			{
				return;
			}

			this.Cursor = Cursors.WaitCursor;

			List<PatientDto4> listaPazienti = null;

			try
			{
				MMGCheck mMGCheck = new MMGCheck();
				listaPazienti = mMGCheck.GetListaPazienti(_mmgAuthList[CodFiscMedSelezionato]);
            }
			catch (Exception ex)
			{
				_logger.Error("MMGCheck().getElencoPazientiArruolatiPrepAssoluta::" + ex);
				MessageBox.Show("Errore::" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			finally
			{
				// This finally block restores the cursor even when the catch returns early.
				this.Cursor = Cursors.Default;
			}

            try
            {
                // If GetListaPazienti returned null, FindAll throws and the second catch reports
                // it.
                List<PatientDto4> pazientiArruolati = listaPazienti.FindAll(x => x.ArruolatoMMG == true || x.ArruolatoPDS == true);

                PingTimerActivity(false);
                // The foreach casts each PatientDto4 to PatientDto3 when passing it to SetPatient.
                foreach (PatientDto3 item in pazientiArruolati)
                {
                    // An exception here stops the loop, skips the remaining patients, and sends
                    // control to the catch, which calls PingTimerActivity(true) again.
                    SetPatient(item, _millewin.User.CodiceFiscale, true);
                }
                PingTimerActivity(true);
                MessageBox.Show("Riattivazione terminata.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                _logger.Error("getElencoPazientiArruolatiPrepAssoluta->catch()::" + ex);
                MessageBox.Show("Errore nella riattivazione automatica::" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                PingTimerActivity(true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Re-syncs the selected patient under the selected doctor. The confirmation message
        /// appears only when SetPatient returns true, and PingTimerActivity(true) is called on both
        /// the success and the error path.
        /// </summary>
        private void toolStripButton_aggiornaElenco_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.PingTimerActivity(false);
                PazienteGestito pazienteGestito = GetPazienteGestito(CodFiscPazSelezionato, CodFiscMedSelezionato);
                if (SetPatient(pazienteGestito.DatiPaziente, CodFiscMedSelezionato, true))
                {
                    MessageBox.Show("Sincronizzazione effettuata.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                this.PingTimerActivity(true);
            }
            catch (Exception ex)
            {
                _logger.Error("sincronizzaPazienteByMMG->catch()::" + ex);
                MessageBox.Show("Errore sincronizzando il paziente::" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.PingTimerActivity(true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for a first confirmation and then delegates to toolStripMenuItem_cmd_esci_Click,
        /// which asks again before doing anything.
        /// </summary>
        private void riattivazioneAutomaticaDellaCategoriaScarichiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Sei sicuro di voler procedere con la riattivazione automatica dei pazienti" + System.Environment.NewLine +
                   "Cliccando SI effettui le attività nell'ambito della privacy del FSE (privacy di medio livello)." + System.Environment.NewLine +
                  "Se non è richiesto il consenso al trattamento dei dati sanitari nell'FSE acconsentire pure alla riattivazione, ma deve esserti chiaro che gli operatori che operano nell'ambito del FSE visualizzeranno i dati." + System.Environment.NewLine +
                  "La casistica più ricorrente riguardano i pazienti che hanno perso le credenziali e lo stato di arruolato, per i quali è necessario riattivare il paziente ripetendo la procedura di invio password dopo la riattivazione del profilo sanitario. " +
                  System.Environment.NewLine + System.Environment.NewLine + "Continuare?", SalutePersonale.programName,
                  MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                toolStripMenuItem_cmd_esci_Click(sender, e);
            }

        }

        public void toolStripMenuItem_riattiva_Click(object sender, EventArgs e)
        {
            this.PingTimerActivity(false);
            AttivaPaziente();
            this.PingTimerActivity(true);
        }


        /// <summary>
        /// Each website and section item handler only calls UnHighlightBtnsMenu with its sender and
        /// true.
        /// </summary>
        private void toolStripMenuItem_cmd_home_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_mhb_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_mhb_Pro_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_pds_seleziona_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_recupera_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_priretor_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_cmd_video_Click(object sender, EventArgs e)
        {
            UnHighlightBtnsMenu(sender, true);
        }

        private void toolStripMenuItem_procedura_Click(object sender, EventArgs e)
        {
            this.PingTimerActivity(false);
            ElencoPazientiSalute();
            this.PingTimerActivity(true);
        }

        /// <summary>
        /// After the deactivation dialog closes, toolStrip_btn_notifiche_Click refreshes the
        /// checked section. It ignores the toolStripButton_nuovo sender it receives.
        /// </summary>
        private void disattivaPazienteToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if (string.IsNullOrEmpty(CodFiscMedSelezionato))
			{
				return;
			}

			if (_mmgAuthList != null && _mmgAuthList.Count > 0)
			{
				frmDisattivaPazienti frmDisattivaPazienti = new frmDisattivaPazienti(_mmgAuthList[_millewin.User.CodiceFiscale], _connectionParams, _millewin);
				frmDisattivaPazienti.ShowDialog();
                toolStrip_btn_notifiche_Click(toolStripButton_nuovo, null);
            }
		}

		/// <summary>
		/// On OK the new Azure token is copied into _MmgAuthentication and into the _mmgAuthList
		/// entry of each user in _medici. Handlers that read those entries then use the new token.
		/// </summary>
		private void cambiaPassword_Click(object sender, EventArgs e)
		{
			frmCambiaPassword frmCambiaPassword = new frmCambiaPassword(_millewin.User.IdMw, _connectionParams, _wp);
			if (frmCambiaPassword.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{   
                //update a tutti gli utenti. 
                //Nel caso un user gestisca più condizioni portatore di pazienti nel pds.
                _MmgAuthentication.AzureJwtToken = frmCambiaPassword.AzureToken;
				_medici.ForEach(delegate(User u) { _mmgAuthList[u.CodiceFiscale].AzureJwtToken = frmCambiaPassword.AzureToken; });
            }
		}
	}
}
