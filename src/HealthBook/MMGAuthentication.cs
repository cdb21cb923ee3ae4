/*
 * Holds the HealthBook connection settings (URL, timeout, proxy), the current user with account
 * credentials, and cached JWT and Azure tokens, and builds a fresh HealthBookClient from them for
 * each service call. Getting a token reuses a cached JWT while it is still valid. Otherwise it
 * takes the session SSO token, or exchanges an Azure token (acquired silently when invalid)
 * through Authorize, and writes the results back onto the passed instance. Static helpers turn the
 * user's registry data into DoctorDto and DoctorDto2 requests, which the SetDoctor methods send
 * with a timeout of at least 60000. Several methods read and write state on an MMGAuthentication
 * argument rather than on this instance.
 */
using System;
using System.Collections.Generic;
using MyHealthBook.Client;
using Beans;
using MyHealthBook.Web.Api.Dto;
using Utility;
using DAO;
using Eu.Dedalus.MilleCommons.Beans;
using System.Net;
using DAO_BASE;

namespace HealthBook
{
    public class MMGAuthentication
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string url;
        private string jwtToken;
        private User userMW;
        private UserAccount userAccount;
        /// <summary>
        /// Starts empty and is only filled by the SetDoctor methods, with the message of the
        /// exception they catch just before rethrowing it.
        /// </summary>
        private string error;
        private int timeout;
        private WebProxy _proxy;
        private string _cfMedico;
        private string _azureJwtToken;

        public string cfMedico
        {
            get { return _cfMedico; }
            set { _cfMedico = value; }
        }

        public WebProxy Proxy
        {
            get
            {
                return _proxy;
            }

            set
            {
                _proxy = value;
            }
        }

        public UserAccount UserAccount
        {
            get
            {
                return userAccount;
            }

            set
            {
                userAccount = value;
            }
        }

        public string JwtToken
        {
            get
            {
                return jwtToken;
            }

            set
            {
                jwtToken = value;
            }
        }

        public string AzureJwtToken
        {
            get
            {
                return _azureJwtToken;
            }
            set
            {
                _azureJwtToken = value;
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }

            set
            {
                url = value;
            }
        }

        public int Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                timeout = value;
            }
        }

        public User MMGUser
        {
            get
            {
                return userMW;
            }
        }

        /// <summary>
        /// UserAccount starts as a new empty object, so code that needs its UserName and Password
        /// relies on a caller having set them.
        /// </summary>
        public MMGAuthentication(string url, User userMw, int timeout, WebProxy proxy)
        {
            this.error = string.Empty;
            this.url = url;
            this.userMW = userMw;
            this.userAccount = new UserAccount();
            this.timeout = timeout;
            this._proxy = proxy;
        }

        /// <summary>
        /// The client gets the larger of mmgAuth.Timeout and the parameter: Timeout 10000 with the
        /// default gives 15000, Timeout 20000 gives 20000. The client carries no credentials.
        /// GetJwtToken is called for its side effect of filling mmgAuth.JwtToken, which callers
        /// then read and pass to each client call; its return value is discarded here.
        /// </summary>
        public IHealthBookClient SetHealthBookClient(MMGAuthentication mmgAuth, int timeout = 15000)
        {
            int newTimeout = mmgAuth.Timeout > timeout ? mmgAuth.Timeout : timeout;
            var healthBookClient = new HealthBookClient(mmgAuth.Url, newTimeout, mmgAuth.Proxy);
            GetJwtToken(mmgAuth);
            return healthBookClient;
        }

        /// <summary>
        /// Builds the client from this instance's url, timeout and proxy, not from mmgAuth's.
        /// Authorize exchanges the Azure token and doctor code for a service JWT. The JWT, the
        /// Azure token and the code are then stored on mmgAuth so that later GetJwtToken calls can
        /// reuse them.
        /// </summary>
        public string GetJwtToken_ByAzureToken(MMGAuthentication mmgAuth, string azureToken, string cfMedico)
        {
            IHealthBookClient rilasciaJwtToken = new HealthBookClient(url, string.Empty, string.Empty, timeout, _proxy);
            var token = rilasciaJwtToken.Authorize(azureToken, cfMedico);
            mmgAuth.JwtToken = token;
            mmgAuth.AzureJwtToken = azureToken;
            mmgAuth.cfMedico = cfMedico;
            return token;
        }

        /// <summary>
        /// Returns the cached mmgAuth.JwtToken while it is non-empty and passes
        /// GenericUtils.IsValidJwt; otherwise it obtains a new token and caches it on mmgAuth.
        /// </summary>
        public string GetJwtToken(MMGAuthentication mmgAuth)
        {
            string token;
            if (!String.IsNullOrEmpty(mmgAuth.JwtToken) && GenericUtils.IsValidJwt(mmgAuth.JwtToken))
            {
                token = mmgAuth.JwtToken;
            }
            else
            {
                // When the FSE/MedMGUser AD setting equals the properties manager's nation
                // resource, the token comes from the session SSO token and no Azure exchange
                // happens. The AD value is cast to string and Equals is called on it, so a null
                // setting throws here.
                if (((string)AdUtility.GetADConfig("FSE", "MedMGUser")).Equals(DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation()))
                {
                    token = MW_SessionParams.GetSSOToken();
                }
                else
                {
                    // An Azure token that fails validation is replaced by one acquired silently
                    // through an account manager keyed by the user's IdMw.IdStr; the manager is
                    // disposed as soon as the token is read.
                    if (!GenericUtils.IsValidJwt(mmgAuth.AzureJwtToken))
                    {
                        using (manageUserAccounts sSOAccountManager = new manageUserAccounts(mmgAuth.MMGUser.IdMw.IdStr))
                        {
                            mmgAuth.AzureJwtToken = sSOAccountManager.GetAccessTokenSilent();
                        }
                    }
                    // Sends mmgAuth.cfMedico exactly as stored, so the doctor code is whatever a
                    // caller or an earlier GetJwtToken_ByAzureToken call left there.
                    token = GetJwtToken_ByAzureToken(mmgAuth, mmgAuth.AzureJwtToken, mmgAuth.cfMedico);
                }
                // Caches the token for both branches; in the Azure branch GetJwtToken_ByAzureToken
                // has already stored the same value.
                mmgAuth.JwtToken = token;
            }

            return token;
        }

        /// <summary>
        /// Username and password login with the fixed role string "medico_mmg_pls"; the result is
        /// returned but not stored in JwtToken.
        /// </summary>
        public string GetJwtToken(string userName, string password)
        {
            IHealthBookClient myClient = new HealthBookClient(url, userName, password, timeout, _proxy);
            return myClient.JwtLogin(userName, password, "medico_mmg_pls");
        }

        /**
         * Dati per inserimento nuovo medico da dati di Anagrafica Utente
         */
        public static DoctorDto2 retrieveDatiUtente2_request(User user, string userName, string userPassword, string idOrganizzazione)
        {
            DoctorDto2 dto2 = new DoctorDto2();
            // The empty DoctorDto2 created just above is replaced at once by the conversion of the
            // DoctorDto built from the user.
            dto2 = Utility.GenericUtility.DocToDto2(retrieveDatiUtente_request(user, userName, userPassword));

            // With a null or empty organization id, OrganizationId keeps whatever DocToDto2
            // produced; otherwise it becomes a one-element list.
            if (!String.IsNullOrEmpty(idOrganizzazione))
            {
                dto2.OrganizationId = new List<string>();
                dto2.OrganizationId.Add(idOrganizzazione);
            }

            // Maps the user type to the service's type string; any other TipoUtente sends an empty
            // string.
            switch (user.Tipo)
            {
                case TipoUtente.MEDICO_MMG_PLS:
                    dto2.TipoUtente = "medico_mmg_pls";
                    break;
                case TipoUtente.MEDICO_AMB:
                    dto2.TipoUtente = "medico_amb_spec";
                    break;
                case TipoUtente.MEDICO_SPEC_PS:
                    dto2.TipoUtente = "medico_spec_ps";
                    break;
                default:
                    dto2.TipoUtente = string.Empty;
                    break;
            }
            return dto2;
        }

        public static DoctorDto retrieveDatiUtente_request(User user, string userName, string userPassword)
        {
            DoctorDto medico = new DoctorDto();
            medico.CodiceFiscale = user.CodiceFiscale;
            medico.Asl = user.CodiceAsl;
            medico.Cognome = user.Cognome;
            medico.Nome = user.Nome;
            medico.Specializzazione = user.GetDescrizioneContratto();
            // A null mobile number, or one longer than 50 characters, is sent as an empty string;
            // for example, a 51-character value becomes "".
            medico.Cellulare = user.Cellulare != null && user.Cellulare.Length <= 50 ? user.Cellulare : "";
            medico.EMAIL = user.Email != null ? user.Email : "";
            // Without a Domicilio, Cap and Provincia keep the DoctorDto defaults.
            if (user.Domicilio != null)
            {
                medico.Cap = user.Domicilio.Cap;
                medico.Provincia = user.Domicilio.Provincia != null ? user.Domicilio.Provincia : "";
            }
            // The studio list always starts empty.
            medico.studio = new List<Studio>();
            return medico;
        }

        /// <summary>
        /// Authenticates with the account credentials. An exception whose message contains "not
        /// found", in any letter case, means no doctor exists and yields null; every other
        /// exception propagates.
        /// </summary>
        public DoctorDto GetDoctorByCf(string cfMedico)
        {
            try
            {
                IHealthBookClient myClient = new HealthBookClient(url, userAccount.UserName, userAccount.Password, timeout, _proxy);

                return myClient.GetDoctorByCf(cfMedico, "medico", "mw");
            }
            catch (Exception ex)
            {
                if (ex.Message.ToLower().Contains("not found"))
                {
                    return null;
                }
                else
                {
                    throw ex;
                }
            }
        }

        public void SetDoctor()
        {
            try
            {
                // Raises the timeout to at least 60000: 15000 becomes 60000, while 90000 stays
                // 90000.
                int newTimeout = timeout < 60000 ? 60000 : timeout;
                DoctorDto medico = retrieveDatiUtente_request(userMW, userAccount.UserName, userAccount.Password);
                // The account username and password travel inside the DTO as well as in the client
                // credentials.
                medico.Username = this.userAccount.UserName;
                medico.Password = this.userAccount.Password;
                HealthBookClient myClient = new HealthBookClient(url, userAccount.UserName, userAccount.Password, newTimeout, _proxy);
                myClient.SetDoctor(Utility.GenericUtility.DocToDto2(medico), "medico", "mw");
            }
            catch (Exception ex)
            {
                // Stores the message in Error before rethrowing, so callers can read it after
                // catching.
                this.error = ex.Message;
                throw ex;
            }
        }

        public void SetDoctor2(string idOrganizzazione, bool creaAccount = true)
        {
            try
            {
                int newTimeout = timeout < 60000 ? 60000 : timeout;
                DoctorDto2 medico = retrieveDatiUtente2_request(userMW, userAccount.UserName, userAccount.Password, idOrganizzazione);
                // When creaAccount is false, the DTO is sent without Username and Password,
                // although the client still authenticates with the account credentials.
                if (creaAccount)
                {
                    medico.Username = this.userAccount.UserName;
                    medico.Password = this.userAccount.Password;
                }
                HealthBookClient myClient = new HealthBookClient(url, userAccount.UserName, userAccount.Password, newTimeout, _proxy);
                myClient.SetDoctor(medico, "medico", "mw");
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                throw ex;
            }
        }

        public void SetDoctor2(string idOrganizzazione, string email)
        {
            try
            {
                int newTimeout = timeout < 60000 ? 60000 : timeout;
                // Both the request and the client use empty credentials, and the given email
                // replaces the one copied from the user's registry data.
                DoctorDto2 medico = retrieveDatiUtente2_request(userMW, string.Empty, string.Empty, idOrganizzazione);
                medico.EMAIL = email;
                HealthBookClient myClient = new HealthBookClient(url, string.Empty, string.Empty, newTimeout, _proxy);
                myClient.SetDoctor(medico, "medico", "mw");
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                throw ex;
            }
        }

        public void SetConsenso(MMGAuthentication mmgAuth, List<ConsensoRegistratoDetailDto> consensiDaRegistrare)
        {
            // Registers the consents under mmgAuth.MMGUser.CodiceFiscale, using mmgAuth's
            // connection settings and a client without credentials.
            HealthBookClient myClient = new HealthBookClient(mmgAuth.Url, string.Empty, string.Empty, mmgAuth.Timeout, mmgAuth.Proxy);
            myClient.SetConsent(mmgAuth.MMGUser.CodiceFiscale, consensiDaRegistrare, "medico", "mw");
        }

        public List<ConsensoRegistratoDto> GetConsensiForUser(MMGAuthentication mmgAuth, string codiceFiscale)
        {
            // Reads consents for any given code, using a client without credentials and without a
            // JWT.
            HealthBookClient myClient = new HealthBookClient(mmgAuth.Url, string.Empty, string.Empty, mmgAuth.Timeout, mmgAuth.Proxy);
            return myClient.GetConsent(codiceFiscale, "medico", "mw");
        }

    }
}
