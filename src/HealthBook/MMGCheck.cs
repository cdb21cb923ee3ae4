/*
 * Queries the HealthBook service for a doctor's pending requests, patient list and active
 * consents. Every token-based method first calls SetHealthBookClient on the passed
 * MMGAuthentication, which both builds the client and makes sure mmgAuth.JwtToken holds a usable
 * token. Only then does it read that token and pass it to the client call, so the order of the two
 * steps matters. The class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using HealthBook;
using MyHealthBook.Client;
using MyHealthBook.Web.Api.Dto;
using Beans;
using Eu.Dedalus.MilleCommons.Beans;
using System.Net.Configuration;

namespace HealthBook
{
    public class MMGCheck
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public MMGCheck()
        {

        }

        /// <summary>
        /// Recupera tutte le pendenze
        /// </summary>
        /// <param name="mmgAuth"></param>
        /// <param name="codiceFiscale"></param>
        /// <returns></returns>
        public PendingRequestsDto GetPendingRequests(MMGAuthentication mmgAuth, string codiceFiscale)
        {
            // The default argument sets a 15000 floor on the client timeout.
            IHealthBookClient mmg = mmgAuth.SetHealthBookClient(mmgAuth);
            return mmg.GetPendingRequests(mmgAuth.JwtToken, codiceFiscale);
        }


        /// <summary>
        /// Recupera pendenze per tipo
        /// </summary>
        /// <param name="mmgAuth"></param>
        /// <param name="codiceFiscale"></param>
        /// <param name="tipoPendenza">invito, iscrizione, recesso, diario, allegati</param>
        /// <param name="giorni"></param>
        /// <returns></returns>
        public PendingRequestsDto GetRequests(MMGAuthentication mmgAuth, string codiceFiscale, string tipoPendenza, int? giorni)
        {
            // Any unlisted or null type leaves 0, which is sent as is; for example, "diario" sends
            // 4 and "Diario" sends 0 because matching is case-sensitive.
            int tipoPendenzaInt = 0;

            switch (tipoPendenza)
            {
                case "invito":
                    tipoPendenzaInt = 1;
                    break;
                case "iscrizione":
                    tipoPendenzaInt = 2;
                    break;
                case "recesso":
                    tipoPendenzaInt = 3;
                    break;
                case "diario":
                    tipoPendenzaInt = 4;
                    break;
                case "allegati":
                    tipoPendenzaInt = 5;
                    break;
            }

            IHealthBookClient mmg = mmgAuth.SetHealthBookClient(mmgAuth);
            return mmg.GetRequests(mmgAuth.JwtToken, codiceFiscale, tipoPendenzaInt, giorni);
        }

        /// <summary>
        /// Recupera il numero delle pendenze per medico incluse le pendenze non manuali
        /// </summary>
        /// <param name="mmgAuth"></param>
        /// <returns></returns>
        public List<PendingRequestSummaryDto> CheckPendingRequests(MMGAuthentication mmgAuth)
        {
            // Passes 30 as the floor, so the client timeout is mmgAuth.Timeout unless that is
            // below 30.
            IHealthBookClient mmg = mmgAuth.SetHealthBookClient(mmgAuth, 30);

            List<PendingRequestSummaryDto> res = mmg.CheckPendingRequests(mmgAuth.JwtToken);
            // Trims each patient name; a null Paziente would throw here.
            res.ForEach(p => p.Paziente = p.Paziente.Trim());

            return res;
        }

        /// <summary>
        /// Recupera la lista dei pazienti agganciati ad un MMG
        /// </summary>
        /// <param name="mmgAuth"></param>
        /// <returns></returns>
        public List<PatientDto4> GetListaPazienti(MMGAuthentication mmgAuth)
        {
            // SetHealthBookClient takes the maximum again, so the result is the same: Timeout
            // 20000 gives 30000, and Timeout 45000 gives 45000.
            int newTimeout = mmgAuth.Timeout > 30000 ? mmgAuth.Timeout : 30000;
            IHealthBookClient mmg = mmgAuth.SetHealthBookClient(mmgAuth, newTimeout);

            List<PatientDto4> listaPazienti = mmg.GetPatientList(mmgAuth.JwtToken);
            // Trims each patient code so that later comparisons are not thrown off by padding; a
            // null CodiceFiscale would throw here.
            listaPazienti.ForEach(p => p.CodiceFiscale = p.CodiceFiscale.Trim());

            return listaPazienti;
        }

        public List<ConsensoDto> getConsensiAttivi(MMGAuthentication mmgAuth, TipoUtente tipoUtente)
        {
            try
            {
                string mmgEsterno = string.Empty;
                // Any other TipoUtente leaves an empty string as the type sent to the service.
                switch (tipoUtente)
                {
                    case TipoUtente.MEDICO_MMG_PLS:
                        mmgEsterno = "medico_mmg_pls";
                        break;
                    case TipoUtente.MEDICO_AMB:
                        mmgEsterno = "medico_amb_spec";
                        break;
                    case TipoUtente.MEDICO_SPEC_PS:
                        mmgEsterno = "medico_spec_ps";
                        break;
                }

                // Needs no JWT; the client is built from mmgAuth's settings with empty
                // credentials.
                HealthBookClient myClient = new HealthBookClient(mmgAuth.Url, string.Empty, string.Empty, mmgAuth.Timeout, mmgAuth.Proxy);
                return myClient.GetConsensiAttivi(mmgEsterno);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
