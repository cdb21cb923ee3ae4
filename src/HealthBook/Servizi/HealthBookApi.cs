/*
 * Fetches schedule lists from a remote API for a caller holding a JWT and returns each result as a
 * string. The legacy path goes through ChiamaApi and TrasformaOutput. The FHIR path builds a
 * RestSharp request against FHIRBaseURL and sends it through EseguiRichiesta, Verificastato and
 * Osservabilità. It then parses the JSON body as a Bundle and turns each Schedule entry into an
 * XML child element with three attributes. The dispatchers pick a path through
 * FunzionalitaAbilitata, and every public method hands its result to Logga4Plain before returning
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using RestSharp;
using RestSharp.Authenticators;
using static Protezione.Stringhe;

namespace HealthBook.Servizi
{
	internal static partial class HealthBookApi
	{
		/// <summary>
		/// Calls the legacy API with an empty parameter list and returns the transformed response,
		/// which is also logged.
		/// </summary>
		public static string RecuperaLista(string sJWTToken)
		{
			string sReturn = "";
			bool bFunziona = true;
			string sOperation = Decodifica(-839786534 ^ -839804002);
			string sResponse = "";
			string sResource = Decodifica(-785630011 >> 6 ^ -12270647);
			List<ApiParametri.Parametro> lstParameters = new List<ApiParametri.Parametro>();

			sResponse = ChiamaApi(sJWTToken, sOperation, "", sResource, lstParameters);

			if (bFunziona != false)
			{
				sReturn = TrasformaOutput(sResponse, sOperation, "");
			}

			Logga4Plain(sResource, sOperation, "", sReturn, false);

			return sReturn;
		}
		/// <summary>
		/// Only the FHIR branch uses sFHIRRefPractitioner; the legacy branch sends the surgery ID
		/// alone.
		/// </summary>
		public static string ListaAgendePerAmbulatorio(string sJWTToken, string sSurgeryID, string sFHIRRefPractitioner = "")
		{
			string sOutput = "";

			if (FunzionalitaAbilitata(Decodifica(1094188016 ^ -1783620855 ^ -729308001)))
			{
				sOutput = ListaAgendePerAmbulatorioFhir(sJWTToken, sSurgeryID, sFHIRRefPractitioner);
			}
			else
			{
				sOutput = ListaAgendePerAmbulatorioLegacy(sJWTToken, sSurgeryID);
			}

			return sOutput;
		}

		public static string ListaAgendePerAmbulatorioFhir(string sJWTToken, string sSurgeryID, string sFHIRRefPractitioner)
		{
			string sOutput = "";
			string sOperation = Decodifica(1713713826 ^ 1713731268);

			XmlDocument xDoc = new XmlDocument();
			XmlElement root = xDoc.CreateElement(Decodifica(-446786409 ^ -446765259));
			xDoc.AppendChild(root);

			RestClient myRestClient = new RestClient();
			myRestClient.Options.BaseUrl = new Uri(FHIRBaseURL);
			myRestClient.Authenticator = new JwtAuthenticator(sJWTToken);
			// RestSharp reads MaxTimeout in milliseconds, so each request here may wait up to 60
			// seconds.
			myRestClient.Options.MaxTimeout = 60000;

			string sResource = Decodifica(-1069598305 << 2 ^ 16553422);
			RestRequest myRestRequest = new RestRequest();
			myRestRequest.Method = Method.Get;

			// A single GetOrPost parameter on a GET request is sent in the query string. Its value
			// joins the practitioner reference and the surgery ID with fixed fragments, so the
			// fragments are still sent when the practitioner is left at its empty default.
			myRestRequest.AddParameter(Decodifica(1089954623 ^ 1089933561), new FhirString(Decodifica(-2114785683 ^ -2114806751) + sFHIRRefPractitioner + Decodifica(-1706055405 ^ -1706042065) + sSurgeryID), ParameterType.GetOrPost);
			myRestRequest.Resource = sResource; 
			myRestRequest.RequestFormat = DataFormat.Json;

			// Takes the first two and last two characters of the surgery ID, so "AB1234" gives
			// "AB34" and "XYZ" gives "XYYZ". An ID shorter than two characters makes Substring
			// throw.
			string sPostFix = sSurgeryID.Substring(0, 2) + sSurgeryID.Substring(sSurgeryID.Length - 2);

			RestResponse myRestResponse = EseguiRichiesta(ref myRestClient, ref myRestRequest, sResource, sOperation, sPostFix, true);

			// The status check runs before the body is read, so parsing only follows a completed
			// request.
			Verificastato(myRestResponse, false);

			Osservabilità(sResource, sOperation, sPostFix, myRestClient, myRestRequest, myRestResponse, true);

			FhirJsonParser parser = new FhirJsonParser();

			string content = myRestResponse.Content;

			// Nothing here catches a Parse failure, so content that can't be read as a Bundle
			// propagates as an exception.
			Bundle parsed = parser.Parse<Bundle>(content);

			foreach (Bundle.EntryComponent bec in parsed.Entry)
			{
				// Entries that are not Schedules are skipped, and the XML children keep the
				// Bundle's entry order.
				if (bec.Resource is Schedule)
				{
					Schedule schedule = (Schedule)bec.Resource;
					string schID = schedule.Id;
					string schSpeciality = schedule.Comment;
					string sPrefisso = Decodifica(1025507396 >> 6 ^ 16053205);
					string schPractitioner = "";
					// Find keeps the first actor whose reference contains the prefix; the
					// doctor-based list uses FindLast, so a schedule with several matching actors
					// can report a different doctor in each list. An actor with a null Reference
					// is skipped.
					ResourceReference actor = schedule.Actor.Find(reference => reference.Reference?.Contains(sPrefisso) == true);

					if (actor != null)
					{
						// Replace strips every occurrence of the prefix, not just a leading one.
						// If no actor matches, the attribute stays an empty string.
						schPractitioner = actor.Reference.Replace(sPrefisso, "");
					}

					XmlElement node = xDoc.CreateElement(Decodifica(unchecked(-652439545 + -2004679357) ^ 1637867846));
					node.SetAttribute(Decodifica(-1355429105 >> 6 ^ -21178958), schID);
					node.SetAttribute(Decodifica(-713951599 >> 5 ^ -22282992), schSpeciality);
					node.SetAttribute(Decodifica(-56523481 ^ -56495813), schPractitioner);

					root.AppendChild(node);
				}
			}
			// The result is always a single root element, which is empty when the Bundle holds no
			// Schedules.
			sOutput = xDoc.InnerXml;

			// Recomputes the same two-plus-two character suffix as sPostFix, with the same length
			// requirement.
			Logga4Plain(sResource, sOperation, sSurgeryID.Substring(0, 2) + sSurgeryID.Substring(sSurgeryID.Length - 2), sOutput, true);

			return sOutput;
		}

		/// <summary>
		/// Sends the surgery ID as the only request parameter and returns TrasformaOutput's
		/// rendering of the raw response.
		/// </summary>
		public static string ListaAgendePerAmbulatorioLegacy(string sJWTToken, string sSurgeryID)
		{
			string sOutput = "";
			bool bFunziona = true;
			string sOperation = Decodifica(-637704930 ^ -637722248);
			string sResource = Decodifica(~-507314482 ^ 507344229);
			List<ApiParametri.Parametro> lstParameters = new List<ApiParametri.Parametro>();
			AggiungiParametro(lstParameters, Decodifica(~1521654984 ^ -1521674307), sSurgeryID, ParameterType.GetOrPost);

			string rawOutput = ChiamaApi(sJWTToken, sOperation, "", sResource, lstParameters);

			if (bFunziona != false)
			{
				sOutput = TrasformaOutput(rawOutput, sOperation, "");
			}

			Logga4Plain(sResource, sOperation, "", sOutput, false);

			return sOutput;
		}

		/// <summary>
		/// Unlike the ambulatory list, there is no legacy fallback, so an empty string comes back
		/// when the feature check fails.
		/// </summary>
		public static string ListaAgendePerMedico(string sJWTToken, string sFHIRRefOrganization = "", string sFHIRRefPractitioner = "")
		{
			string sOutput = "";

			if (FunzionalitaAbilitata(Decodifica(1546422989 ^ 1546440273)))
			{
				sOutput = ListaAgendePerMedicoFhir(sJWTToken, sFHIRRefOrganization, sFHIRRefPractitioner);
			}

			return sOutput;
		}
		/// <summary>
		/// Uses POST with a FHIR Parameters resource in the body instead of a query parameter. The
		/// response is then handled like the ambulatory list, but practitioners are matched with
		/// FindLast.
		/// </summary>
		public static string ListaAgendePerMedicoFhir(string sJWTToken, string sFHIRRefOrganization, string sFHIRRefPractitioner)
		{
			string sOutput = "";
			string sOperation = Decodifica(-446786409 ^ -446771189);
			string sParameters = "";

			XmlDocument xDoc = new XmlDocument();
			XmlElement root = xDoc.CreateElement(Decodifica(~-1317549155 ^ 1317554112));
			xDoc.AppendChild(root);

			Parameters parames = new Parameters();
			// The Parameters resource carries one reference, made of a fixed prefix followed by
			// the practitioner value.
			parames.Add(Decodifica(-1457298451 ^ -1457319439), new ResourceReference(Decodifica(1713713826 ^ 1713717486) + sFHIRRefPractitioner));

			RestClient myRestClient = new RestClient();
			myRestClient.Options.BaseUrl = new Uri(FHIRBaseURL);

			myRestClient.Authenticator = new JwtAuthenticator(sJWTToken);
			myRestClient.Options.MaxTimeout = 60000;

			string sResource = Decodifica(unchecked(-1910607386 - -666755932) ^ -1243864606);
			RestRequest myRestRequest = new RestRequest();
			myRestRequest.Method = Method.Post;

			// The serialized JSON becomes the request body in the next step.
			sParameters = Hl7.Fhir.Serialization.PocoSerializationExtensions.ToJson(parames);

			myRestRequest.AddParameter(Decodifica(1756000694 >> 5 ^ 54855143), sParameters, ParameterType.RequestBody);
			
			myRestRequest.Resource = sResource;
			myRestRequest.RequestFormat = DataFormat.Json;

			// An empty suffix is passed here, unlike the ambulatory path, so the request and the
			// log carry no surgery fragment.
			RestResponse myRestResponse = EseguiRichiesta(ref myRestClient, ref myRestRequest, sResource, sOperation, "", true);

			Verificastato(myRestResponse, false);

			Osservabilità(sResource, sOperation, "", myRestClient, myRestRequest, myRestResponse, true);

			FhirJsonParser parser = new FhirJsonParser();

			string content = myRestResponse.Content;
			Bundle parsed = parser.Parse<Bundle>(content);

			foreach (Bundle.EntryComponent bec in parsed.Entry)
			{
				if (bec.Resource is Schedule)
				{
					string sPrefisso = Decodifica(-2114785683 ^ -2114806343);
					string practitioner = "";
					Schedule schedule = (Schedule)bec.Resource;
					string schID = schedule.Id;
					string schSpeciality = schedule.Comment;
					ResourceReference actor = schedule.Actor.FindLast(reference => reference.Reference?.Contains(sPrefisso) == true);

					if (actor != null)
					{
						practitioner = actor.Reference.Replace(sPrefisso, "");
					}

					XmlElement node = xDoc.CreateElement(Decodifica(444453431 ^ 444442171));
					node.SetAttribute(Decodifica(1713713826 ^ 1713713212), schID);
					node.SetAttribute(Decodifica(964095634 ^ 964074550), schSpeciality);
					node.SetAttribute(Decodifica(-446786409 ^ -446766965), practitioner);

					root.AppendChild(node);
				}
			}
			sOutput = xDoc.InnerXml;

			// The log call gets the same empty suffix as the request did.
			Logga4Plain(sResource, sOperation, "", sOutput, true);

			return sOutput;
		}
	}
}
