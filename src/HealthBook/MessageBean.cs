/*
 * Describes a message as nine string fields and turns it into text in two ways. GetXML runs the
 * .NET XmlSerializer, which reads the XmlRoot and XmlElement attributes to write a message element
 * with snake_case children. GetJSON passes the object to Newtonsoft.Json, which does not read
 * those attributes and uses the C# property names instead. Every field, including flags such as
 * CanBeDisabled and AllowContinue, is a raw string, so no value is checked or parsed.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace HealthBook
{
    
    [XmlRoot("message")]
    public class MessageBean
    {
        private string _id;
        [XmlElement("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _recipient;
        [XmlElement("recipient")]
        public string Recipient
        {
            get { return _recipient; }
            set { _recipient = value; }
        }
        private string _show_on;
        [XmlElement("show_on")]
        public string ShowOn 
        {
            get { return _show_on; }
            set { _show_on = value; }
        }
        private string _type;
        [XmlElement("type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        private string _on_yes_operation;
        [XmlElement("on_yes_operation")]
        public string OnYesOperation
        {
            get { return _on_yes_operation; }
            set { _on_yes_operation = value; }
        }
        private string _can_be_disabled;
        [XmlElement("can_be_disabled")]
        public string CanBeDisabled
        {
            get { return _can_be_disabled; }
            set { _can_be_disabled = value; }
        }
        private string _allow_continue;
        [XmlElement("allow_continue")]
        public string AllowContinue
        {
            get { return _allow_continue; }
            set { _allow_continue = value; }
        }
        private string _title;
        [XmlElement("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        private string _internalLink;
        [XmlElement("internal_link")]
        public string InternalLink
        {
            get { return _internalLink; }
            set { _internalLink = value; }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, so this one must stay even
        /// though its body is empty.
        /// </summary>
        public MessageBean()
        {

        }
        public string GetXML()
        {
            string lsXML = "";
            // A new serializer is built on each call. Because a StringWriter is used, the XML
            // declaration names utf-16 as the encoding. The default xsi and xsd namespace
            // declarations are added to the root, and null properties produce no element.
            System.Xml.Serialization.XmlSerializer xmlserializer = new System.Xml.Serialization.XmlSerializer(typeof(MessageBean));
            using (System.IO.TextWriter textwriter = new System.IO.StringWriter())
            {
                xmlserializer.Serialize(textwriter, this);
                lsXML = textwriter.ToString();
            }
            return lsXML;
        }
        public string GetJSON(string sMode)
        {
            // Null properties are written as JSON nulls, since Newtonsoft.Json includes them by
            // default.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
