/*
 * Holds the state kept for one managed patient and the data used to register a patient with
 * permissions. PazienteGestito bundles an identifier string, a display name, a patient DTO, and
 * the patient's pending requests with their summary. Its constructor fills the two pending-request
 * properties with new empty DTOs so they can be read at once. PazientePerRegistrazione pairs a
 * Beans.PazienteMW with a Permesso list and starts with both unset.
 */
using System.Collections.Generic;
using MyHealthBook.Web.Api.Dto;
namespace HealthBook {
    public class PazienteGestito {
        private string paziente;
        private string nominativo;
        private PatientDto4 datiPaziente;
        private PendingRequestsDto pendenzePaziente;
        private PendingRequestSummaryDto summaryPendenzePaziente;

        public string Paziente
        {
            get
            {
                return paziente;
            }

            set
            {
                paziente = value;
            }
        }
        public string Nominativo
        {
            get
            {
                return nominativo;
            }

            set
            {
                nominativo = value;
            }
        }        
        public PatientDto4 DatiPaziente
        {
            get
            {
                return datiPaziente;
            }

            set
            {
                datiPaziente = value;
            }
        }

        public PendingRequestsDto PendenzePaziente
        {
            get
            {
                return pendenzePaziente;
            }

            set
            {
                pendenzePaziente = value;
            }
        }

        public PendingRequestSummaryDto SummaryPendenzePaziente
        {
            get
            {
                return summaryPendenzePaziente;
            }

            set
            {
                summaryPendenzePaziente = value;
            }
        }

        /// <summary>
        /// Only the pending-request DTOs are created here; Paziente, Nominativo and DatiPaziente
        /// stay null until a caller assigns them.
        /// </summary>
        public PazienteGestito()
        {
            this.PendenzePaziente = new PendingRequestsDto();
            this.SummaryPendenzePaziente = new PendingRequestSummaryDto();
        }
    }


    /// <summary>
    /// No constructor sets its fields, so Paziente and Permessi are null until assigned, and
    /// callers must create the list before adding to it.
    /// </summary>
    public class PazientePerRegistrazione
    {
        private Beans.PazienteMW paziente;
        private List<Permesso> permessi;

        public Beans.PazienteMW Paziente
        {
            get
            {
                return paziente;
            }
            set
            {
                paziente = value;
            }
        }
        public List<Permesso> Permessi
        {
            get
            {
                return permessi;
            }
            set
            {
                permessi = value;
            }
        }
    }
}
