/*
 * Keeps a doctor's patients consistent between a remote portal, reached through MMGCrud and
 * MMGCheck with credentials from _mmgAuthList, and the local clinical system, reached through
 * _millewin and PazienteService. SetPatient loads the local record by fiscal code, reconciles its
 * problems with the portal's list and pushes it with its permissions to the portal. For a new
 * registration it then calls ElencoPazientiSalute, which makes the local registry match the
 * portal's patient list. The permission, activation and deactivation actions change the portal
 * first and then refresh local state, and most actions show a wait cursor that a finally block
 * restores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Millennium.Millewin.Contract;
using Beans;

using HealthBook.Utility;
using HealthBook.Manager.Services;
using Utility;

using log4net;
using MyHealthBook.Web.Api.Dto;
using HealthBook.Manager;
using MyHealthBook.Client;

namespace HealthBook.Forms
{
    public partial class frmMonitorSalutePersonale : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true only when the portal send in setPatient completes. A failed local lookup, a
        /// cancelled problem dialog, a local record without IdMw.IdEsa, a failed send or any other
        /// exception all leave the result false.
        /// </summary>
        private Boolean SetPatient(PatientDto3 patient, String selectedUser, Boolean isUpdate)
        {
            bool result = false;

            Cursor = Cursors.WaitCursor;


            // Created before the try so the catch block can still read pazEst.Paziente to name the
            // patient when the failure comes after the lookup.
            PazientePerRegistrazione pazEst = new PazientePerRegistrazione();

            try
            {
                toolStripStatusLabel.Text = "Aggiornamento Paziente";

                PazienteService pazService = new PazienteService(_connectionParams);
                try
                {
                    // The local record is found by fiscal code under the logged-in user's IdMw. A
                    // failure here returns false directly, bypassing the outer catch, after
                    // telling the user the portal side must be linked by hand.
                    pazEst.Paziente = pazService.GetPazienteByCodiceFiscale(_millewin.User.IdMw, patient.CodiceFiscale);
                }
                catch (Exception ex)
                {
                    _logger.Error("Impossibile salvare il paziente: " + patient.Cognome + " " + patient.Nome +"." + System.Environment.NewLine + ex);
                    MessageBox.Show("Impossibile salvare il paziente: " + patient.Cognome + " " + patient.Nome + System.Environment.NewLine +
                        "La registrazione del paziente e' avvenuta, ma bisogna associarlo manualmente su DedicatedPortalSocial.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }


                // A record with no IdMw, or with an empty IdEsa, counts as not linked locally: the
                // user is warned, nothing is sent to the portal, and result stays false.
                if (pazEst.Paziente.IdMw == null || string.IsNullOrEmpty(pazEst.Paziente.IdMw.IdEsa))
                {
                    _logger.Error(new Exception("Impossibile non e' stato possibile registrare il paziente: " + patient.Cognome + " " + patient.Nome + " sul p/c"));
                    MessageBox.Show("Impossibile salvare il paziente: " + patient.Cognome + " " + patient.Nome + System.Environment.NewLine +
                        "Sul DedicatedPortalSocial viene registrato, ma non viene associato aldottore selezionato.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Lets the form repaint the status text and cursor before the blocking calls
                    // that follow.
                    System.Windows.Forms.Application.DoEvents();

                    pazEst.Permessi = patient.Permessi;

                    // For a new registration the user picks which local problems go with the
                    // patient; the dialog is skipped entirely when the local record has no
                    // problems.
                    if (!isUpdate)
                    {
                        if (pazEst.Paziente.Problemi.Count > 0)
                            if (!GetUnknowProblems(pazEst.Paziente, pazEst, patient.Problemi))
                            {
                                MessageBox.Show("Registrazione annullata.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }
                    }
                    else
                    {
                        // On update the portal list decides: a null or empty list removes every
                        // local problem before sending.
                        if (patient.Problemi == null  || patient.Problemi.Count == 0) 
                            pazEst.Paziente.Problemi.Clear();
                        else
                        {
                            // Removals are collected first and applied afterwards, because
                            // removing from Problemi while enumerating it would make the foreach
                            // throw.
                            List<Beans.Problema> l_elimina = new List<Beans.Problema>();
                            foreach (Beans.Problema p in pazEst.Paziente.Problemi)
                            {
                                // Portal codes are converted with Convert.ToInt32 and compared to
                                // the local decoded codes. For example, local codes 5 and 7
                                // against portal code "7" mark only 5 for removal. A code that
                                // cannot be converted throws and ends in the outer catch.
                                if(patient.Problemi.Find(q => Convert.ToInt32(q.CodiceInterno) == p.ProblemaDecodificato.CodiceInterno) == null)
                                {
                                    l_elimina.Add(p);

                                }
                            }
                            foreach(Beans.Problema del in l_elimina)
                            {
                                pazEst.Paziente.Problemi.Remove(del);
                            }
                        }
                    }



                    MMGCrud mmgCrud = new MMGCrud();
                    string message;

                    try
                    {
                        // Sends with the selected doctor's credentials. A failure is not rethrown
                        // but becomes the message text, so result stays false and, on update, no
                        // dialog reports it.
                        mmgCrud.setPatient(_mmgAuthList[selectedUser], pazEst, _connectionParams, true);
                        message = "Il paziente è stato registrato correttamente" ;
                        result = true;
                    }
                    catch (Exception exc)
                    {
                        message = "Si è verificato un errore durante la registrazione del paziente";
                        message = message + System.Environment.NewLine + exc.Message;
                    }

                    // Only a new registration shows the outcome and resynchronises the registry;
                    // updates show no outcome message here.
                    if (!isUpdate)
                    {
                        MessageBox.Show(message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        
                        // Runs even when the send failed, and ElencoPazientiSalute then shows its
                        // own completion or error dialog after this one.
                        ElencoPazientiSalute();
                    }
                }
            }
            catch (Exception e)
            {
                // On update the error names the locally loaded patient when one was found;
                // otherwise it uses the portal DTO's details.
                if(isUpdate)
                {
                    if (pazEst.Paziente != null) 
                        MessageBox.Show("Paziente: " + pazEst.Paziente.Cognome + " " + pazEst.Paziente.Nome + " " + pazEst.Paziente.CodiceFiscale + System.Environment.NewLine +
                        "Impossibile aggiornare i dati di salute del paziente." + System.Environment.NewLine + "Messaggio Errore: " + e.Message + System.Environment.NewLine +
                        "Chiudere la finestra e attendere messaggio di conferma.",
                        SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else MessageBox.Show("Paziente: " + patient.Cognome + " " + patient.Nome + " " + patient.CodiceFiscale + System.Environment.NewLine +
                        "Impossibile aggiornare i dati di salute del paziente." + System.Environment.NewLine + "Messaggio Errore: " + e.Message + System.Environment.NewLine +
                        "Chiudere la finestra e attendere messaggio di conferma.",
                        SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                    MessageBox.Show("Impossibile salvare il paziente." + System.Environment.NewLine + "Messaggio Errore: " + e.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _logger.Error("Impossibile salvare il paziente:" + patient.CodiceFiscale);
                _logger.Error(e);
            }
            finally
            {
                toolStripStatusLabel.Text = "";
                Cursor = Cursors.Default;
            }
            return result;
        }


        /// <summary>
        /// funzione chiamata per l'associazione dei problemi del paziente 
        /// </summary>
        /// <param name="paziente"></param>
        /// <param name="pazEst"></param>
        /// <param name="Problemi"></param>
        /// <returns></returns>
        private Boolean GetUnknowProblems(PazienteMW paziente, PazientePerRegistrazione pazEst, List<MyHealthBook.Web.Api.Dto.Problema> Problemi)
        {
            // The dialog is seeded with the portal's problems. Only on OK are the local problems
            // replaced with the user's selection, and the return value tells SetPatient whether to
            // continue. The using block disposes the form once the modal dialog closes.
            using (frmProblemiPaziente fPr = new frmProblemiPaziente(paziente))
            {
                fPr.ProblemiAssociatiSulPortale = Problemi;
                fPr.ShowDialog();

                if (fPr.DialogResult == DialogResult.OK)
                {
                    pazEst.Paziente.Problemi = fPr.ProblemiSelezionati;
                }

                return fPr.DialogResult == DialogResult.OK;
            }
        }


        private void ApriPazienteInGestionaleClinico(String codiceFiscale)
        {
            // The managed patient is looked up before checking for the running process, so the
            // lookup happens even when nothing is opened.
            PazienteGestito paziente = GetPazienteGestito(codiceFiscale, CodFiscMedSelezionato);

            // When Millennium.Millegpi is not running, the method does nothing further and shows
            // no message.
            if (GenericUtility.IsProcessRunning(@"Millennium.Millegpi"))
            {
                IdMwUser idMwUser = _millewin.GetIdMwProfessionistaByCodiceFiscale(CodFiscMedSelezionato);

                // The local patient id is resolved from the managed patient and the selected
                // doctor's id; an empty result stops here with a message.
                String idMwPatient = _millewin.GetIdPazienteByCodiceFiscaleAndTitolare(paziente.Paziente, idMwUser);

                if (string.IsNullOrEmpty(idMwPatient))
                {
                    MessageBox.Show("Nessuna scheda paziente trovata per il paziente non correttamente registrato da questa interfaccia.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }


                // The form is minimised first, then the clinical system is told to make this
                // patient current.
                this.WindowState = FormWindowState.Minimized;
                _millewin.SetCurrentPatient(idMwPatient);
            }
        }



        private void ApriPermessiPaziente(String codiceFiscale, String utente)
        {
            PazienteGestito paziente = GetPazienteGestito(codiceFiscale, utente);

            DoctorDto dott = null;

            // Doctor data comes from the _datiMedicoList cache when present, otherwise from the
            // portal; a fetched value is not stored back into the cache here.
            if(_datiMedicoList.ContainsKey(utente))
                dott = _datiMedicoList[utente];
            else
            {
                MMGCrud mmgCrud = new MMGCrud();
                dott = mmgCrud.getDoctor(_mmgAuthList[utente]);
            }

            using (frmPermessiPaziente frmPP = new frmPermessiPaziente(paziente.Nominativo, _millewin))
            {
                frmPP.NuovoPaziente = false;
                // The dialog gets the doctor's permissions alongside the patient's current ones,
                // and NuovoPaziente false marks it as editing an existing patient.
                frmPP.PermessiMedico = dott.Permessi;
                frmPP.PermessiPaziente = paziente.DatiPaziente.Permessi;

                frmPP.ShowDialog();

                if (frmPP.DialogResult == DialogResult.OK)
                {
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        toolStripStatusLabel.Text = "Modifica Permessi";

                        // The edited permissions are written into DatiPaziente before the portal
                        // call, so after a failed call the in-memory object already holds the new
                        // values.
                        paziente.DatiPaziente.Permessi = frmPP.PermessiPaziente;

                        MMGCrud mmgCrud = new MMGCrud();

                        mmgCrud.setPatientToChangePermessi(_mmgAuthList[utente], paziente.DatiPaziente);

                        ElencoPazientiSalute();

                        System.Windows.Forms.Application.DoEvents();

                        // Returning inside try still runs the finally block, which clears the
                        // status text and restores the cursor.
                        return;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Modifica permessi non effettuata." + System.Environment.NewLine + "Messaggio Errore: " + e.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    finally
                    {
                        toolStripStatusLabel.Text = "";
                        Cursor = Cursors.Default;
                    }
                }
            }            
        }



        /// <summary>
        /// Two-way reconciliation in which the selected doctor's portal list drives the local
        /// registry. A failure inserting one patient is only logged and the loop goes on. A failure
        /// fetching either list, or removing an entry, aborts the rest of the sync with an error
        /// dialog.
        /// </summary>
        private void ElencoPazientiSalute()
        {
            MMGCheck mmgCheck = new MMGCheck();
            List<PatientDto4> lista_mw ;

            List<Paziente> lista_pp = new List<Paziente>();


            try
            {
                Cursor = Cursors.WaitCursor;
                lista_mw = mmgCheck.GetListaPazienti(_mmgAuthList[CodFiscMedSelezionato]);

                // Every registry call in this file passes the same string literal, so lookup,
                // insertion and removal all act on one registry.
                lista_pp = _millewin.GetPazientiPerRegistro(_millewin.User.IdMw, "USt5gQDj");

                //Registro il paziente su DP se non ce
                foreach (PatientDto4 pat in lista_mw)
                {
                    // Fiscal codes are compared case-insensitively through ToLower, so "abc" on
                    // the portal matches "ABC" locally. A patient missing locally is looked up by
                    // fiscal code and inserted by its IdMw.
                    if (lista_pp.Find(q => q.CodiceFiscale.ToLower() == pat.CodiceFiscale.ToLower()) == null)
                    {
                        try
                        {
                            PazienteService pazService = new PazienteService(_connectionParams);

                            Paziente paz = pazService.GetPazienteByCodiceFiscale(_millewin.User.IdMw, pat.CodiceFiscale);

                            _millewin.InserisciInRegistro(true, paz.IdMw, "USt5gQDj");
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Inserimento nuovo paziente nel Registro non riuscito. " + pat.CodiceFiscale + System.Environment.NewLine + ex);
                        }
                    }
                }

                //de registro il paziente su DP se non esiste su DP
                foreach (Paziente paz in lista_pp)
                {
                    // Present in the local registry but absent from the portal list, so the entry
                    // is removed.
                    if (lista_mw.Find(q => q.CodiceFiscale.ToLower() == paz.CodiceFiscale.ToLower()) == null)
                    {
                        _millewin.RimuoviDaRegistro(true, paz.IdMw, "USt5gQDj");
                    }
                }



                // Written only when both loops complete; any earlier exception skips it along with
                // the completion message.
                _millewin.SetOpzione(TipoOpzione.Utente, "PrimaCura", "no");


                MessageBox.Show("Aggiornamento completato.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception ex)
            {
                _logger.Error("Elenco Pazienti non scaricato" + System.Environment.NewLine + ex);
                MessageBox.Show("Elenco Pazienti non scaricato" + System.Environment.NewLine + "Messaggio Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Works on the currently selected patient and doctor fields rather than on parameters.
        /// </summary>
        private void DisattivaPaziente()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                PazienteGestito paziente = GetPazienteGestito(CodFiscPazSelezionato, CodFiscMedSelezionato);
                DialogResult dr = MessageBox.Show("Disattivare il paziente" + Environment.NewLine + paziente.Nominativo + Environment.NewLine + "visibile al gestionale Dedicated PortaleSociale?",
                        SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Answering No returns from inside try, so the finally block still restores the
                // cursor.
                if (dr == DialogResult.No) return;

                MMGCrud mmgCrud = new MMGCrud();
                // The portal call uses the credentials keyed by the logged-in user's fiscal code,
                // not by CodFiscMedSelezionato. If it throws, the registry is left untouched and
                // the error dialog is shown.
                mmgCrud.DeactivatePatient(_mmgAuthList[_millewin.User.CodiceFiscale], CodFiscPazSelezionato);

                // A failed registry removal is only logged, so the portal deactivation stands even
                // if the local registry still lists the patient.
                try
                {
                    PazienteService pazService = new PazienteService(_connectionParams);
                    Paziente pat = pazService.GetPazienteByCodiceFiscale(_millewin.User.IdMw, CodFiscPazSelezionato);

                    _millewin.RimuoviDaRegistro(true, pat.IdMw, "USt5gQDj");
                }
                catch (Exception ex)
                {
                    _logger.Error("Rimozione Paziente da Registro non riuscita. " + CodFiscPazSelezionato + System.Environment.NewLine + ex);
                }

                // Invokes the notifications button handler as if toolStripButton_nuovo had been
                // clicked, passing null event args.
                toolStrip_btn_notifiche_Click(toolStripButton_nuovo, null);
                MessageBox.Show("Paziente" + Environment.NewLine + paziente.Nominativo + Environment.NewLine + "disattivato" +
                    Environment.NewLine + Environment.NewLine + "Aggiornare elenco pazienti", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception e)
            {
                MessageBox.Show("Disattivazione paziente non riuscita."  + System.Environment.NewLine + "Messaggio Errore: " + e.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Mirrors DisattivaPaziente: after confirmation it activates on the portal, then inserts
        /// the patient into the same registry, where a failure is only logged.
        /// </summary>
        private void AttivaPaziente()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                PazienteGestito paziente = GetPazienteGestito(CodFiscPazSelezionato, CodFiscMedSelezionato);
                DialogResult dr = MessageBox.Show("Attivare il paziente" + Environment.NewLine + paziente.Nominativo + Environment.NewLine + "visibile al gestionale Dedicated PortaleSociale?",
                        SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.No) return;

                MMGCrud mmgCrud = new MMGCrud();
                // Uses the logged-in user's credentials, like the deactivation path, and an
                // exception here skips the registry step and shows the error dialog.
                mmgCrud.ActivatePatient(_mmgAuthList[_millewin.User.CodiceFiscale], CodFiscPazSelezionato);

                try
                {
                    PazienteService pazService = new PazienteService(_connectionParams);
                    Paziente pat = pazService.GetPazienteByCodiceFiscale(_millewin.User.IdMw, CodFiscPazSelezionato);

                    _millewin.InserisciInRegistro(true, pat.IdMw, "USt5gQDj");
                }
                catch (Exception ex)
                {
                    _logger.Error("Inserimento paziente in Registro non riuscito. " + CodFiscPazSelezionato + System.Environment.NewLine + ex);
                }

                // Refreshes through the same notifications handler before the confirmation dialog,
                // which asks the user to update the patient list.
                toolStrip_btn_notifiche_Click(toolStripButton_nuovo, null);
                MessageBox.Show("Paziente" + Environment.NewLine + paziente.Nominativo + Environment.NewLine + "attivato" +
                    Environment.NewLine + Environment.NewLine + "Aggiornare elenco pazienti", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception e)
            {
                MessageBox.Show("Attivazione paziente non riuscita." + System.Environment.NewLine + "Messaggio Errore: " + e.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
    }
}
