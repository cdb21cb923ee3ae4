// Stand-in for the host's common library (namespaces Eu.Teltaza.MilleCommons.Utility,
// Eu.Teltaza.MilleCommons.Beans.Beans, Common.Utility, Miele): XSLT over a string, string helpers,
// the tags of the measures' kinds, and the resource paths of the calendar's licence and location
// services.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace Eu.Teltaza.MilleCommons.Utility
{
    public static class XmlExtensions
    {
        /// <summary>Applies the stylesheet to the XML text; an empty text stays empty.</summary>
        public static string TransformXml(this string xml, string xsl, XmlResolver resolver)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return xml;
            }
            XslCompiledTransform transform = new XslCompiledTransform();
            using (XmlReader xslReader = XmlReader.Create(new StringReader(xsl)))
            {
                transform.Load(xslReader, XsltSettings.Default, resolver);
            }
            StringBuilder result = new StringBuilder();
            XmlWriterSettings settings = transform.OutputSettings.Clone();
            settings.OmitXmlDeclaration = true;
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml)))
            using (XmlWriter writer = XmlWriter.Create(result, settings))
            {
                transform.Transform(xmlReader, null, writer, resolver);
            }
            return result.ToString();
        }
    }
}

namespace Eu.Teltaza.MilleCommons.Beans.Beans
{
    public static class StringExtensions
    {
        /// <summary>The hexadecimal form of the string's characters.</summary>
        public static string StringToHex(this string text)
        {
            return global::Utility.clsRC4.StrToHexStr(text);
        }

        /// <summary>An option's text as a yes or no: "S", "SI", "Y", "YES", "TRUE" or "1" are yes.</summary>
        public static bool StringToLogic(this string text)
        {
            switch ((text ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "S":
                case "SI":
                case "Y":
                case "YES":
                case "TRUE":
                case "1":
                    return true;
                default:
                    return false;
            }
        }
    }
}

namespace Common.Utility
{
    /// <summary>The kinds of measure: the tag that starts a measure's note ("PA: 120/80"),
    /// several joined by '|', and the name shown for it.</summary>
    public static class GenericCommon
    {
        public static class imageTags
        {
            public const string manualBloodPressureTag = "PA";
            public const string manualWeightTag = "PESO|BMI";
            public const string manualInrTag = "INR";
            public const string glycemiaCatchedTag = "GLICEMIA";
            public const string heightTag = "ALTEZZA";
            public const string respirationsCatchedTag = "FR";
            public const string heartbeatCatchedTag = "FC";
            public const string bloodOxygenCatchedTag = "SPO2";
        }

        public const string nameonTagBloodPressure = "Pressione arteriosa";
        public const string nameonTagWeight = "Peso";
        public const string nameonTagInr = "INR";
        public const string nameonTagGlycemiaCatched = "Glicemia";
        public const string nameonTagHeight = "Altezza";
        public const string nameonTagRespirationCatched = "Frequenza respiratoria";
        public const string nameonTagHeartbeatCatched = "Frequenza cardiaca";
        public const string nameonTagOxygenSpO2 = "Saturazione SpO2";
    }
}

namespace Miele
{
    /// <summary>Resource paths and log texts of the calendar's licence, organization and
    /// location services, relative to the calendar URL.</summary>
    public static class CoreManager
    {
        public const string RES_CALENDAR_USER = "gp-api/calendar-user/";
        public const string RES_CALENDAR_REGION = "/region/";
        public const string RES_ORGANIZATION_ALIAS = "gp-api/organization-alias/";
        public const string RES_ORGANIZATION_ENCODING = "/get";
        public const string RES_ORGANIZATION_DECODING = "/set";
        public const string RES_LOCATION_CREATE = "gp-api/locations/create";
        public const string RES_LOCATION_LIST = "gp-api/locations/practitioner/";
        public const string RES_LOCATION_DECODING = "/list";
        public const string RES_LOCATION_DELETE = "gp-api/locations/";
        public const string RES_LOCATION_UPDATE = "/delete";
        public const string LOG_RUN_API_MMG_URL = "MMG API: ";
        public const string LOG_RUN_API_MMG_REQUEST = "MMG API request: ";
        public const string LOG_RUN_API_MMG_RESPONSE_OK = "MMG API response OK: ";
    }
}
