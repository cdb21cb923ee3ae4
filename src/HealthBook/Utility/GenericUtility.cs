/*
 * Gathers the helpers the health-book client uses to reach its web service: settings lookups with
 * fallback defaults, proxy and timeout setup, sign-in, organization setup and conversion of a
 * patient record into the DTO sent online. Most settings are read from the "MilleBook" region of
 * the properties manager, and empty or non-numeric values fall back to a constant.
 * GetAuthentication uses ExistAccountForCF and then obtains a token, while
 * GetDoctorAndManageOrganization runs ManageOrganization before reading the doctor.
 * ManageOrganization stores a "1" flag that ManageOrganizationName later treats as a first
 * activation. isThisPatientDataToBeSend and StoreSendedPatientData pick the same storage column
 * from aggiornaValori, so a caller should pass the same flag to both.
 */
using DAO;
using DAO.Millewin;
using DAO_BASE;
using Eu.Teltaza.MilleCommons.Beans.Beans;
using HealthBook.Forms;
using log4net;
using MilleBridge;
using MilleBridge.DBModel;
using Millennium.Millewin.Contract;
using MyHealthBook.Manager;
using MyHealthBook.Web.Api.Dto;
using MyHealthBook.Web.Api.Dto.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Utility;
using static Beans.Beans;
using static Utility.GenericUtils;
using static Utility.MW_SessionParams;

namespace HealthBook.Utility
{
    /// <summary>
    /// Stateless static helpers; every member works only on its arguments, the configuration and
    /// the database or services it opens.
    /// </summary>
    public class GenericUtility
    {
        /// <summary>
        /// restituisce in minuti il tempo di check per la segretaria
        /// </summary>
        /// <returns></returns>
		public static int GetIntervalloCheckPerSegretaria()
		{
			// The setting is read per region, but the reset below writes it per nation.
			object obj = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "GetIntervalloCheckPerSegretaria", null);

            // Only a non-empty numeric string is used; null, empty or non-numeric text falls
            // through to the default of 600.
            if (!string.IsNullOrEmpty((string)obj) && (string)obj != "" && global::Utility.GenericUtils.IsNumeric((string)obj))
			{
				// A stored "0" is treated as unset: the setting is cleared and the default of 600
				// is returned, so "0" never reaches callers, while "15" returns 15.
				if (((string)obj).Equals("0"))
				{
					ManagerProxy.getInstance().PropertiesManager.setResourceForNation("MilleBook", "GetIntervalloCheckPerSegretaria", string.Empty);
					return 600;
				}
				return Convert.ToInt32((string)obj);
			}
			return 600;
		}

        /// <summary>
        /// Builds the proxy from the program's low-level options and returns null when USA_PROXY is
        /// not "S", so callers must accept a null proxy as a direct connection.
        /// </summary>
        public static WebProxy GetProxy(IMillewin millewin)
        {
            WebProxy proxy = null;
            if (millewin.GetOpzione(Beans.TipoOpzione.BASSO, "USA_PROXY") == "S")
            {
                string proxyserver = millewin.GetOpzione(Beans.TipoOpzione.BASSO, "NOME_PROXY");
                string proxyuid = millewin.GetOpzione(Beans.TipoOpzione.BASSO, "UID_PROXY");
                string proxypwd = millewin.GetOpzione(Beans.TipoOpzione.BASSO, "PASSWORD_PROXY");
                // The true argument makes the proxy bypass local addresses.
                proxy = new WebProxy(proxyserver, true);

                // Explicit credentials are used only when both user name and password are set;
                // otherwise the proxy uses the process's default credentials.
                if (!String.IsNullOrEmpty(proxypwd) && !String.IsNullOrEmpty(proxyuid))
                {
                    proxy.Credentials = new NetworkCredential(proxyuid, proxypwd);
                }
                else
                {
                    proxy.UseDefaultCredentials = true;
                }
            }
            return proxy;

        }

        /// <summary>
        /// restituisce la lista di path separati da ;
        /// </summary>
        /// <returns></returns>
        public static string GetPDFCondizioniMedico()
        {
            // A missing or empty setting falls back to a single default path that keeps its
            // placeholder root token as is, with no expansion here.
            object obj = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "ListaNomiFilePDF", null);
            if (string.IsNullOrEmpty((string)obj))
            {
                obj = "<RESOURCES_ROOT_DIR>\\iBook_pdf\\Regolamento.pdf";
            }
            return (string)obj;
        }
        /// <summary>
        /// restituisce la lista di path separati da ;
        /// </summary>
        /// <returns></returns>
        public static string GetPDFConsensoPaziente()
        {
            // Same lookup as GetPDFCondizioniMedico but under its own key; the fallback path is
            // the same.
            object obj = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "ListaNomiFilePDFConsensoPaziente", null);
            if (string.IsNullOrEmpty((string)obj))
            {
                obj = "<RESOURCES_ROOT_DIR>\\iBook_pdf\\Regolamento.pdf";
            }
            return (string)obj;

        }

        /// <summary>
        /// Returns the index of the first column bound to the given property name.
        /// </summary>
        public static int GetColIndex(string dataPropertyName, DataGridViewColumnCollection columns)
        {
            // 0 is also the result when no column matches, so a caller can't tell a miss from a
            // match on the first column.
            int returnedIndex = 0;

            foreach (DataGridViewColumn column in columns)
            {

                if (column.DataPropertyName == dataPropertyName)
                {
                    returnedIndex = column.Index;
                    break;
                }
            }


            return returnedIndex;

        }

        /// <summary>
        /// Returns null for null input and throws InvalidCastException when a non-null value isn't
        /// a T.
        /// </summary>
        public static T DirectCast<T>(object o) where T : class
        {
            T result = o as T;
            // if we get null from the attempted cast
            // and the original wasn't null to start with...
            if (result == null && o != null)
            {
                // Throw the same kind of exception that a normal invalid
                // cast would give.
                throw new InvalidCastException();
            }
            // Otherwise just return the result - we're finished.
            return result;
        }

        /// <summary>
        /// Matches case-insensitively on a substring of each process name, so "note" would match
        /// any process whose name contains those letters.
        /// </summary>
        public static bool IsProcessRunning(string name)
        {
            //here we're going to get a list of all running processes on
            //the computer

            foreach (Process clsProcess in Process.GetProcesses())
            {
                // Returns at the first match and does not check the rest.
                if (clsProcess.ProcessName.ToLower().Contains(name.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the hex text back into a string with HexToString, hands it to clsRC4 and returns
        /// what EnDeCrypt gives back.
        /// </summary>
        public static string Decrypt(string encryptedString)
        {
            string stringToDecrypt = encryptedString.HexToString();

            string strPWD = "";

            clsRC4 r = new clsRC4(strPWD, stringToDecrypt);

            return r.EnDeCrypt();
        }

        /// <summary>
        /// Crea un Oggetto di tipo X con i valori di un oggetto Y
        /// </summary>
        /// <param name="obJSource"></param>
        /// <param name="objDestination"></param>
        /// <returns></returns>
        public static object setObjValue(object obJSource, object objDestination)
        {
            // Copies into objDestination every public property value whose name also exists on the
            // source, matching by name only; a type mismatch or a read-only destination property
            // makes SetValue throw.
            List<PropertyInfo> sourceProperties = new List<PropertyInfo>(obJSource.GetType().GetProperties());
            IList<PropertyInfo> destinationProperties = new List<PropertyInfo>(objDestination.GetType().GetProperties());

            foreach (PropertyInfo p in sourceProperties)
            {
                foreach (PropertyInfo s in destinationProperties)
                {
                    if (p.Name.Equals(s.Name))
                    {
                        // The destination instance is changed in place and the same reference is
                        // returned.
                        s.SetValue(objDestination, p.GetValue(obJSource, null), null);
                        continue;
                    }

                }

            }
            return objDestination;
        }

        public static bool PermessoConcesso(List<Permesso> permessi, string nomePermesso)
        {
            // Exact, case-sensitive match on the permission name; an empty list gives false.
            return permessi.Find(p => p.Nome == nomePermesso) != null;
        }

        /// <summary>
        /// Maps the program's patient into the DTO sent online. Each clinical list is rebuilt from
        /// scratch and entries missing required data are silently left out.
        /// </summary>
        public static PatientDto4 convertPatientToMilleBook(PazientePerRegistrazione paziente)
        {
            PatientDto4 pazienteDto = new PatientDto4();
            var pazMw = paziente.Paziente;


            pazienteDto.Cognome = pazMw.Cognome;
            pazienteDto.Nome = pazMw.Nome;
            pazienteDto.CodiceFiscale = pazMw.CodiceFiscale;

            if (pazMw.DataNascita != null)
            {
                // A null birth date leaves Datanascita at its default value.
                pazienteDto.Datanascita = Convert.ToDateTime(pazMw.DataNascita);
            }

            // Any value other than Maschile, including an unset one, becomes "F".
            pazienteDto.Sesso = pazMw.Sesso == Eu.Teltaza.MilleCommons.Beans.Sesso.Maschile ? "M" : "F";
            pazienteDto.AslAssistenza = pazMw.Assistenza.Codice;
            pazienteDto.AslResidenza = pazMw.Appartenenza.Codice;


            pazienteDto.Indirizzi = new List<Indirizzo>();
            // An address is sent only when its town has a name. Residence takes postcode and
            // province from the address itself, while domicile takes them from its town.
            if (!string.IsNullOrEmpty(pazMw.Residenza.Comune?.Nome))
                pazienteDto.Indirizzi.Add(new Indirizzo(pazMw.Residenza.Via, pazMw.Residenza.Numero, pazMw.Residenza.Comune.Nome, pazMw.Residenza.Cap, pazMw.Residenza.Provincia, TipoIndirizzoDto.Residenza, pazMw.Residenza.Comune.CodiceIstat));
            if (!string.IsNullOrEmpty(pazMw.Domicilio.Comune?.Nome))
                pazienteDto.Indirizzi.Add(new Indirizzo(pazMw.Domicilio.Via, pazMw.Domicilio.Numero, pazMw.Domicilio.Comune.Nome, pazMw.Domicilio.Comune.Cap, pazMw.Domicilio.Comune.Provincia, TipoIndirizzoDto.Domicilo, pazMw.Domicilio.Comune.CodiceIstat));

            pazienteDto.Telefono = pazMw.Telefono;
            pazienteDto.Cellulare = pazMw.Cellulare;
            pazienteDto.EMail = pazMw.Email;
            // Blood group is cut to at most 10 characters.
            pazienteDto.GruppoSanguigno = pazMw.GruppoSanguigno.Truncate(10);
            pazienteDto.Urgenze = string.Empty;
            pazienteDto.Permessi = paziente.Permessi;


            pazienteDto.Allergie = new List<Allergia>();
            foreach (var allergia in pazMw.Allergie)
            {
                // An allergy with no detection date keeps the default DateTime (year 1).
                DateTime date = new DateTime();
                if (allergia.DataRilievo != null)
                {
                    date = allergia.DataRilievo.Value;
                }

                // Allergia maps to the allergy code and every other type to intolerance.
                pazienteDto.Allergie.Add(new Allergia(allergia.Id, date, allergia.Tipo == Beans.TipoAllergia.Allergia ? (int)TipoAllergiaDto.Allergia : (int)TipoAllergiaDto.Intolleranza, allergia.Nome, allergia.Reazione));
            }

            pazienteDto.Problemi = new List<Problema>();
            foreach (var problema in pazMw.Problemi)
            {
                DateTime date = new DateTime();
                if (problema.DataInizio != null)
                {
                    date = problema.DataInizio.Value;
                }

                // Ids are sent as hex via StrToHexStr and the start date is reduced to its day.
                // Every problem is sent as active, and only the exact text "CERTO" counts as
                // certain; anything else is suspected.
                pazienteDto.Problemi.Add(new Problema(clsRC4.StrToHexStr(problema.Id), new DateTime(date.Year, date.Month, date.Day), problema.Icd9, problema.Descrizione, (int)StatoProblemaDto.Attivo, problema.Certezza == "CERTO" ? (int)CertezzaProblemaDto.Certo : (int)CertezzaProblemaDto.Sospetto));
            }

            pazienteDto.Esenzioni = new List<TipoEsenzione>();
            foreach (var esenzione in pazMw.Esenzioni)
            {
                // An exemption with neither code is skipped, and the external code is preferred
                // when present.
                if (!string.IsNullOrEmpty(esenzione.CodiceEsterno) || !string.IsNullOrEmpty(esenzione.Codice))
                {
                    pazienteDto.Esenzioni.Add(new TipoEsenzione(esenzione.Nome, string.IsNullOrEmpty(esenzione.CodiceEsterno) ? esenzione.Codice : esenzione.CodiceEsterno, clsRC4.StrToHexStr(esenzione.Id), esenzione.DataScadenza));
                }
            }

            pazienteDto.Vaccinazioni = new List<Vaccinazione>();
            foreach (var vaccino in pazMw.Vaccini)
            {
                DateTime date = new DateTime();
                // A vaccination needs at least one date and a name; its date is the execution
                // date, or the expiry date when it was never executed.
                if (vaccino.DataEsecuzione == null && vaccino.DataScadenza == null)
                    continue;
                if (!string.IsNullOrEmpty(vaccino.Nome))
                {
                    date = vaccino.DataEsecuzione == null ? vaccino.DataScadenza.Value : vaccino.DataEsecuzione.Value;
                    pazienteDto.Vaccinazioni.Add(new Vaccinazione(clsRC4.StrToHexStr(vaccino.Id), date, vaccino.Nome, vaccino.CodiceCatRischio, vaccino.Note, vaccino.DataScadenza));
                }
            }

            pazienteDto.TerapieCroniche = new List<TerapiaCronica>();
            foreach (var terapia in pazMw.Terapie)
            {
                // Only therapies with a Minsan code are sent, and a missing ATC code is sent as
                // empty.
                if (!string.IsNullOrEmpty(terapia.CodiceMinsan))
                {
                    pazienteDto.TerapieCroniche.Add(new TerapiaCronica(string.IsNullOrEmpty(terapia.CodiceAtc) ? string.Empty : terapia.CodiceAtc, terapia.Quantita, terapia.CodiceMinsan, terapia.Nome, terapia.Posologia, clsRC4.StrToHexStr(terapia.Id), string.Empty));
                }
            }

            pazienteDto.Misure = new MisuraDto();
            pazienteDto.Misure.BMIS = new List<BMI>();

            foreach (var bmi in pazMw.RilevazioniBMI)
            {
                // A BMI reading is paired with the height and weight recorded at exactly the same
                // DataEsecuzione; if either is missing the reading is dropped.
                var altezza = pazMw.RilevazioniAltezza.Find(item => item.DataEsecuzione == bmi.DataEsecuzione);
                var peso = pazMw.RilevazioniPeso.Find(item => item.DataEsecuzione == bmi.DataEsecuzione);

                float bmiValue;
                float altezzaValue;
                float pesoValue;
                // The numbers are parsed with "." as the decimal separator whatever the machine
                // culture, so "24.5" reads as 24.5; if any of the three values fails to parse, the
                // reading is dropped.
                NumberFormatInfo provider = new CultureInfo("it-IT", true).NumberFormat;
                provider.NumberDecimalSeparator = ".";

                if (altezza != null && peso != null &&
                    float.TryParse(bmi.Valore, System.Globalization.NumberStyles.Number, provider, out bmiValue) &&
                    float.TryParse(altezza.Valore, System.Globalization.NumberStyles.Number, provider, out altezzaValue) &&
                    float.TryParse(peso.Valore, System.Globalization.NumberStyles.Number, provider, out pesoValue))
                {
                    BMI bmiItem = new BMI();
                    DateTime date = new DateTime();
                    if (bmi.DataEsecuzione != null)
                    {
                        date = bmi.DataEsecuzione.Value;
                    }

                    bmiItem.InitializeMeasure(date, clsRC4.StrToHexStr(bmi.Id), string.Empty, string.Empty);
                    bmiItem.IndiceBMI = bmiValue;
                    bmiItem.Altezza = altezzaValue;
                    bmiItem.Peso = pesoValue;
                    pazienteDto.Misure.BMIS.Add(bmiItem);
                }
            }

            pazienteDto.Misure.FCS = new List<FC>();
            // Heart rate is taken from the blood pressure readings and parsed with the current
            // culture; readings without a usable rate are skipped.
            foreach (var fc in pazMw.Pressioni)
            {
                float value;
                if (!string.IsNullOrEmpty(fc.FrequenzaCardiaca) && float.TryParse(fc.FrequenzaCardiaca, out value))
                {
                    FC fcItem = new FC();
                    DateTime date = new DateTime();
                    if (fc.DataEsecuzione != null)
                    {
                        date = fc.DataEsecuzione.Value;
                    }

                    fcItem.InitializeMeasure(date, clsRC4.StrToHexStr(fc.Id), fc.Nota, string.Empty);
                    // Every heart rate is sent as not arrhythmic.
                    fcItem.Aritmico = false;
                    fcItem.Frequenza = value;
                    pazienteDto.Misure.FCS.Add(fcItem);
                }
            }


            pazienteDto.Misure.PAS = new List<PA>();
            // Loops over the same blood pressure list again and keeps only readings where both
            // maximum and minimum parse.
            foreach (var pa in pazMw.Pressioni)
            {
                float massima;
                float minima;
                if (!string.IsNullOrEmpty(pa.Massima) && !string.IsNullOrEmpty(pa.Minima) && float.TryParse(pa.Massima, out massima) && float.TryParse(pa.Minima, out minima))
                {
                    PA paItem = new PA();
                    DateTime date = new DateTime();
                    if (pa.DataEsecuzione != null)
                    {
                        date = pa.DataEsecuzione.Value;
                    }

                    paItem.InitializeMeasure(date, clsRC4.StrToHexStr(pa.Id), pa.Nota, string.Empty);
                    paItem.Massima = massima;
                    paItem.Minima = minima;
                    pazienteDto.Misure.PAS.Add(paItem);
                }
            }

            pazienteDto.Misure.Glicemie = new List<Glicemia>();
            // Glucose readings are parsed with the current culture; empty or unparsable values are
            // dropped.
            foreach (var glicemia in pazMw.RilevazioniGlicemia)
            {
                float value;
                if (!string.IsNullOrEmpty(glicemia.Valore) && float.TryParse(glicemia.Valore, out value))
                {
                    Glicemia glicemiaItem = new Glicemia();
                    DateTime date = new DateTime();
                    if (glicemia.DataEsecuzione != null)
                    {
                        date = glicemia.DataEsecuzione.Value;
                    }

                    glicemiaItem.InitializeMeasure(date, clsRC4.StrToHexStr(glicemia.Id), string.Empty, string.Empty);
                    glicemiaItem.Glucosio = value;
                    pazienteDto.Misure.Glicemie.Add(glicemiaItem);
                }
            }

            pazienteDto.Misure.INRS = new List<INR>();
            // Every test result with a numeric short value becomes an INR entry, and its date
            // comes from DataRegistrazione rather than an execution date.
            foreach (var inr in pazMw.Accertamenti)
            {
                float value;
                // "." is swapped for "," before parsing with the current culture, so "2.5" becomes
                // "2,5", which reads as 2.5 under a comma-decimal culture such as it-IT.
                if (!string.IsNullOrEmpty(inr.ValoreBreve) && float.TryParse(inr.ValoreBreve.Replace(".", ","), out value))
                {
                    INR inrItem = new INR();
                    DateTime date = new DateTime();
                    if (inr.DataRegistrazione != null)
                    {
                        date = inr.DataRegistrazione.Value;
                    }

                    // A missing Risultato is sent as an empty note.
                    inrItem.InitializeMeasure(date, clsRC4.StrToHexStr(inr.Id), string.IsNullOrEmpty(inr.Risultato) ? string.Empty : inr.Risultato, string.Empty);
                    inrItem.Valore = value;
                    pazienteDto.Misure.INRS.Add(inrItem);
                }
            }

            // Temperature, respiratory rate and oxygen saturation are always sent as empty lists,
            // since nothing fills them.
            pazienteDto.Misure.Temperature = new List<Temperatura>();
            pazienteDto.Misure.FRS = new List<FR>();
            pazienteDto.Misure.SPO2S = new List<SPO2>();

            return pazienteDto;
        }


        /// <summary>
        /// Asks the user to confirm the address for a temporary password and then sends a
        /// password-forgot request for the doctor's tax code.
        /// </summary>
        public static void SendPwdProvvisoria(MMGAuthentication mmgAuth, string emailPerPwdProvvisoria)
        {
            string EMAIL_ADDRESS;
            using (frmImpostaMail imposta = new frmImpostaMail(emailPerPwdProvvisoria, true))
            {
                // If the dialog is not closed with OK, the method returns and no request is made.
                if (imposta.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                EMAIL_ADDRESS = imposta.email_address;
            }
            MMGCrud mmgcrud = new MMGCrud();
            UserPwdForgotDto dto = new UserPwdForgotDto();
            dto.Codicefiscale = mmgAuth.MMGUser.CodiceFiscale;
            dto.Email = EMAIL_ADDRESS;
            mmgcrud.UsernamePasswordForgot(mmgAuth, dto);
        }

        /// <summary>
        /// Makes sure an organization exists, then reads the doctor from the service and returns
        /// it.
        /// </summary>
        public static DoctorDto2 GetDoctorAndManageOrganization(Beans.User utente, DBConnectionParams connectionParams, MMGAuthentication mmgAuth)
        {
            DoctorDto2 doctorDto = null;
            MMGCrud mmgcrud = new MMGCrud();
            // Runs first so that a new organization id exists before the doctor's list is compared
            // with it.
            string idOrg = GenericUtility.ManageOrganization(utente, connectionParams, mmgAuth);
            doctorDto = mmgcrud.getDoctorDto2(mmgAuth);
		    // When the doctor has an organization list that lacks this id, the list is replaced by
		    // this id alone and saved. A null list is left as it is and not saved.
		    if (doctorDto.OrganizationId != null && !doctorDto.OrganizationId.Contains(idOrg))
			{
				doctorDto.OrganizationId = new List<string>();
				doctorDto.OrganizationId.Add(idOrg);
				mmgcrud.setDatiMedico(mmgAuth, doctorDto);
			}
            return doctorDto;
        }

        /// <summary>
        /// Reads the per-user option "azure-username" and returns its first value, or an empty
        /// string when the option is absent.
        /// </summary>
        public static string GetAzureUsername(DBConnectionParams connectionParams, Beans.IdMwUser userid)
        {
            using (MilleDbStorage dbStorage = new MilleDbStorage(connectionParams))
            {
                var listOpz = dbStorage.GetGenericUserOpzioni(userid.IdStr, "azure-username");
                if (listOpz.Count > 0)
                {
                    return listOpz[0].valore;
                }
            }
            return string.Empty;
        }

        public static void SetAzureUsername(DBConnectionParams connectionParams, Beans.IdMwUser userid, string value)
        {
            using (MilleDbStorage dbStorage = new MilleDbStorage(connectionParams))
            {
                // Writes the value under the same option key that GetAzureUsername reads.
                dbStorage.SetUserOpzioni_WithRes(userid.IdStr, value, "azure-username");
            }
        }

        /// <summary>
        /// Returns the organization id stored locally and creates one on the service only when none
        /// is stored.
        /// </summary>
        public static string ManageOrganization(Beans.User utente, DBConnectionParams connectionParams, MMGAuthentication mmgAuth)
        {
            string idOrganization;

            using (MilleDbStorage storage = new MilleDbStorage(connectionParams))
            {
                idOrganization = storage.getOrganization();
                if (string.IsNullOrEmpty(idOrganization))
                {
                    // The name combines a fixed phrase, the user's surname and today's date as
                    // dd-MM-yyyy.
                    string organizationName = " dell'ambulatorio del dott. " + utente.Cognome + " creato il " + DateTime.Now.ToString("dd-MM-yyyy");
                    MMGCrud mmgcrud = new MMGCrud();
                    idOrganization = mmgcrud.setOrganization(mmgAuth, organizationName).Id;
                    // The "1" flag stored next to the new id is what ManageOrganizationName later
                    // reads as a first activation.
                    storage.setOrganization(idOrganization, "1");
                }
            }
            return idOrganization;

        }

        /// <summary>
        /// Returns true when no organization name has to be set or when it gets set. Only on first
        /// activation may it return false, when the user does not confirm the name dialog.
        /// </summary>
        public static bool ManageOrganizationName(string jwtToken)
        {
            bool result;

            // Uses the connection parameters taken from the program's DSN string rather than ones
            // passed by the caller.
            DBConnectionParams cnnParams = GenericUtils.GetParamsFromMillePs_dsn(GenericUtils.MilleDbCnnString());

            using (MilleDbStorage storage = new MilleDbStorage(cnnParams))
            {
                string toSet = storage.getOrganizationAlias();
                // Only the exact flag "1" written by ManageOrganization starts the naming step;
                // any other value means the step is already done.
                if (!string.IsNullOrEmpty(toSet) && toSet.Equals("1")) //prima attivazione dell'utente
                {
                    WebProxy proxy = GenericUtility.GetProxy(cnnParams);
                    MMGCalendarInfo calendarInfo = new MMGCalendarInfo(GenericUtility.GetCalendarUrl(), GenericUtility.GetTimeout(), proxy);

                    string idOrganization = storage.getOrganization();
				    // Reads the organization's display name from the calendar service, using the
				    // configured URL, timeout and proxy.
				    Organization org = calendarInfo.GetOrganizationAlias(idOrganization, jwtToken);
                    // A null organization or one with an empty display name opens the naming form,
                    // which gets the organization as read, even when it is null.
                    if (string.IsNullOrEmpty(org?.display))
                    {
                        using (HealthBook.Forms.frmSetOrganizationName form = new HealthBook.Forms.frmSetOrganizationName(org, jwtToken, cnnParams, proxy) { TopMost = true })
                        {
                            result = form.ShowDialog() == DialogResult.OK;
                        }
                    }
                    else
                    {
                        // If a name already exists on the service, the local flag is cleared so
                        // the check does not run again.
                        storage.updateOrganization(org.id, string.Empty);
                        result = true;
                    }

                }
                else
                {
                    result = true;
                }
            }

            return result;

        }


        public static string GetCalendarUrl()
        {
            // Falls back to a fixed default URL when the setting is empty.
            object obj = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "GoogleWebClientCalendarUrl", null);
            if (string.IsNullOrEmpty((string)obj))
            {
                obj = "https://closeit.teltaza.eu";
            }
            return (string)obj;
        }


        /// <summary>
        /// Copies only the listed fields; every other DoctorDto2 member, such as OrganizationId,
        /// keeps its default.
        /// </summary>
        public static DoctorDto2 DocToDto2(DoctorDto d)

        {
            return new DoctorDto2()
            {
                CodiceFiscale = d.CodiceFiscale,
                Nome = d.Nome,
                Cognome = d.Cognome,
                Cap = d.Cap,
                Provincia = d.Provincia,
                Asl = d.Asl,
                Specializzazione = d.Specializzazione,
                Cellulare = d.Cellulare,
                EMAIL = d.EMAIL,
                Username = d.Username,
                Password = d.Password,
                studio = d.studio,
                Permessi = d.Permessi
            };
        }

        /// <summary>
        /// Reads the token's claims and returns the value of the first "username" claim, or null
        /// when there is none.
        /// </summary>
        public static string GetDoctorIdFromToken(string jwtToken)
        {
            var token = new JwtSecurityToken(jwtToken);


            return token.Claims?.FirstOrDefault(e => e.Type.Equals("username"))?.Value;
        }


        /// <summary>
        /// Returns a ready authentication, or null when the user has no account, no access token
        /// can be obtained, a mandatory consent is overdue, or a later call throws.
        /// </summary>
        public static MMGAuthentication GetAuthentication(Beans.User utente, string url, int timeout, WebProxy proxy, Dictionary<string, bool> userExistence = null)
        {
            MMGAuthentication auth = null;

            using (manageUserAccounts mngAcc = new manageUserAccounts(utente.IdMw.IdStr))
            {
                auth = new MMGAuthentication(url, utente, timeout, proxy);

                // The account check goes through ExistAccountForCF, so a dictionary passed by the
                // caller caches the answer for each tax code across calls.
                if (!ExistAccountForCF(userExistence, utente.CodiceFiscale, proxy))
                    return null;

                string azureAccessToken = string.Empty;

                try
                {
                    // With SIDEBAR_TYPE set to "DBSYNC" the token comes from the session's SSO
                    // token; otherwise the account manager fetches it silently. Any exception
                    // leaves the token empty, which leads to null below.
                    azureAccessToken = "DBSYNC".Equals(ManagerProxy.getInstance().PropertiesManager.getResourceForNation(string.Empty, "SIDEBAR_TYPE")) ? global::Utility.MW_SessionParams.GetSSOToken(true) : mngAcc.GetAccessTokenSilent();
                }
                catch (Exception)
                {

                }

                if (string.IsNullOrEmpty(azureAccessToken))
                    return null;
                try
                {
                    // Blocks sign-in when any consent has an unregistered detail whose mandatory
                    // date is already past.
                    if (auth.GetConsensiForUser(auth, utente.CodiceFiscale).Where(x => x.Detail.Exists(d => !d.DataRegistrazione.HasValue && d.MandatoryDate <= DateTime.Now)).ToList().Count > 0)
                    {
                        return null;
                    }
                    // A doctor exchanges the access token for a service JWT; any other user type
                    // keeps the access token itself as AzureJwtToken.
                    if (utente.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Medico)
                    {
                        auth.GetJwtToken_ByAzureToken(auth, azureAccessToken, string.Empty);
                    }
                    else
                    {
                        auth.AzureJwtToken = azureAccessToken;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
            return auth;
        }
		/// <summary>
		/// Answers from the dictionary when the tax code is already in it; otherwise it asks the
		/// account manager once and stores the answer. A null dictionary is replaced by a local
		/// one, so nothing is cached for later calls.
		/// </summary>
		public static bool ExistAccountForCF(Dictionary<string, bool> userExistence, string cfUser, WebProxy proxy)
		{
			if (userExistence == null)
			{
				userExistence = new Dictionary<string, bool>();
			}
			if (!userExistence.ContainsKey(cfUser))
			{
				using (manageUserAccounts ssoaccountManager = new manageUserAccounts())
				{
					userExistence.Add(cfUser, ssoaccountManager.ExistAccountForCF(cfUser, proxy));
				}
			}
			return userExistence[cfUser];
		}

        /// <summary>
        /// Returns false only when the MD5 of the serialized DTO equals the value stored for this
        /// user and patient.
        /// </summary>
        public static bool isThisPatientDataToBeSend(PatientDto4 pazienteDto, DBConnectionParams connectionParams, string userId, string patientId, bool aggiornaValori, ILog Logger)
        {
            try
            {
                using (MilleBookDao dao = new MilleBookDao(connectionParams))
                {
                    // The column chosen from aggiornaValori must match the one
                    // StoreSendedPatientData writes with the same flag.
                    string historyMediallPresent = aggiornaValori ? "history_mediall" : "last_mediall_data";
                    string jsonObjFromDb = dao.GetPatientMD5Data(userId, patientId, historyMediallPresent);
                    string jsonObjFromController = GetMD5HashFromString(JsonConvert.SerializeObject(pazienteDto));
                    if (jsonObjFromDb.Equals(jsonObjFromController))
                    {
                        return false;
                    }
                }
            }
            catch(Exception ex) 
            {
                // Any failure, including a null stored value, is logged and counts as changed, so
                // the data is sent.
                Logger.Error(ex);
            }
            return true;

        }

        public static void StoreSendedPatientData(PatientDto4 pazienteDto, DBConnectionParams connectionParams, String userId, string patientId, bool aggiornaValori)
        {
            // Saves the serialized DTO in the column chosen from aggiornaValori, which is the same
            // choice isThisPatientDataToBeSend makes.
            string historyMediallPresent = aggiornaValori ? "history_mediall" : "last_mediall_data";
            using (MilleBookDao dao = new MilleBookDao(connectionParams))
            {
                dao.StoreData(userId, patientId, JsonConvert.SerializeObject(pazienteDto), historyMediallPresent);
            }
        }

        /// <summary>
        /// True only when the user's "enableMillebook" option exists and its first value converts
        /// to true, such as "True"; text that is not a boolean makes Convert.ToBoolean throw.
        /// </summary>
        public static bool IsMilleBookAttivo(string idstr, DBConnectionParams connectionParams)
        {
            bool result = false;

            using (MilleBridge.MilleDbStorage storage = new MilleDbStorage(connectionParams))
            {
                var objects = storage.GetGenericUserOpzioni(idstr, "enableMillebook");
                if (objects.Count > 0 && Convert.ToBoolean(objects[0].valore))
                {
                    result = true;
                }
            }

            return result;
        }

        public static System.Net.WebProxy GetProxy(DBConnectionParams connectionParams)
        {
            // Passes the call on to MillepatPorting.GetProxy; this overload takes the connection
            // parameters instead of the program interface.
            return MillepatPorting.GetProxy(connectionParams);
        }

        public static int GetTimeout()
        {            
            // The setting is read as seconds and returned in milliseconds, so "30" gives 30000; an
            // empty or non-numeric value gives 15000.
            object value = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "Timeout", null);
            if (!string.IsNullOrEmpty((string)value) && (string)value != "" && global::Utility.GenericUtils.IsNumeric((string)value))
                return Convert.ToInt32((string)value) * 1000;
            return 15000;
        }


    }
}
