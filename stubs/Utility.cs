// Stand-in for the host's utility library (namespace Utility): connection parameters, string and
// token helpers, the HTTP helper, RC4, the attachments' encryption, the session's single sign-on
// token and mail addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using HostStandIn;
using Newtonsoft.Json.Linq;

namespace Utility
{
    /// <summary>Where the host's database is; the stand-in keeps its data in memory.</summary>
    public class DBConnectionParams
    {
        public string ConnectionString { get; set; }
    }

    public static class GenericUtils
    {
        public static string MilleDbCnnString()
        {
            return HostData.Current.Setting(HostData.Current.Nation, "", "MilleDbCnnString") ?? "milledb";
        }

        /// <summary>The folder of the host's attachments.</summary>
        public static string GetDirImmagini()
        {
            string folder = HostData.Current.Setting(HostData.Current.Nation, "", "DirImmagini") ?? Path.Combine(Path.GetTempPath(), "healthbook-immagini");
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static DBConnectionParams GetParamsFromMillePs_dsn(string dsn)
        {
            return new DBConnectionParams { ConnectionString = dsn };
        }

        public static bool IsNumeric(string value)
        {
            long number;
            return long.TryParse(value, out number);
        }

        /// <summary>A JWT whose "exp" claim is still in the future.</summary>
        public static bool IsValidJwt(string jwt)
        {
            try
            {
                string[] parts = jwt.Split('.');
                string payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                JObject claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                long exp = (long)claims["exp"];
                return DateTimeOffset.FromUnixTimeSeconds(exp) > DateTimeOffset.UtcNow;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetMD5HashFromString(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
            }
        }

        public static string HexToString(this string hex)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i + 1 < hex.Length; i += 2)
            {
                sb.Append((char)Convert.ToInt32(hex.Substring(i, 2), 16));
            }
            return sb.ToString();
        }

        public static bool string2logic(string value)
        {
            return "true".Equals(value, StringComparison.OrdinalIgnoreCase) || "S".Equals(value, StringComparison.OrdinalIgnoreCase) || "1".Equals(value);
        }

        public static string Truncate(this string text, int length)
        {
            return text == null || text.Length <= length ? text : text.Substring(0, length);
        }
    }

    public static class MW_SessionParams
    {
        /// <summary>The token of the host's single sign-on session.</summary>
        public static string GetSSOToken(bool refresh = false)
        {
            return HostData.Current.SSOToken;
        }

        /// <summary>Keeps a value for the rest of the host's session.</summary>
        public static void Put(string key, string value)
        {
            HostData.Current.Session[key] = value;
        }
    }

    /// <summary>RC4 over the characters of a string, and its hexadecimal form.</summary>
    public class clsRC4
    {
        private readonly string _key;
        private readonly string _data;

        public clsRC4(string key, string data)
        {
            _key = key;
            _data = data;
        }

        public string EnDeCrypt()
        {
            if (string.IsNullOrEmpty(_key))
            {
                return _data;
            }
            int[] s = new int[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = i;
            }
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + _key[i % _key.Length]) % 256;
                int t = s[i]; s[i] = s[j]; s[j] = t;
            }
            StringBuilder sb = new StringBuilder();
            for (int n = 0, i = 0, j = 0; n < _data.Length; n++)
            {
                i = (i + 1) % 256;
                j = (j + s[i]) % 256;
                int t = s[i]; s[i] = s[j]; s[j] = t;
                sb.Append((char)(_data[n] ^ s[(s[i] + s[j]) % 256]));
            }
            return sb.ToString();
        }

        public static string StrToHexStr(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                sb.Append(((int)c).ToString("X2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>The host's encryption of the attachment files. The stand-in only marks the file
    /// with a header, so that the marked file tells itself apart.</summary>
    public class CryptoAttachment
    {
        private static readonly byte[] Header = Encoding.ASCII.GetBytes("MWCRYPT1");

        public bool IsEncrypted(Stream stream)
        {
            byte[] start = new byte[Header.Length];
            return stream.Read(start, 0, start.Length) == start.Length && Encoding.ASCII.GetString(start) == Encoding.ASCII.GetString(Header);
        }

        public void EncryptFile(string inFile, string outFile)
        {
            byte[] data = File.ReadAllBytes(inFile);
            using (FileStream output = File.Create(outFile))
            {
                output.Write(Header, 0, Header.Length);
                output.Write(data, 0, data.Length);
            }
        }
    }

    /// <summary>The host's HTTP helper.</summary>
    public class BReq
    {
        public string HttpPost(string uri, string body, string method, string contentType, Cookie cookie, int timeout, WebProxy proxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Timeout = timeout;
            request.ContentType = string.IsNullOrEmpty(contentType) ? "application/json" : contentType;
            if (proxy != null)
            {
                request.Proxy = proxy;
            }
            if (cookie != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(new Uri(uri), cookie);
            }
            byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }

    public static class AdUtility
    {
        /// <summary>A value of the workstation's directory configuration.</summary>
        public static object GetADConfig(string section, string key)
        {
            return HostData.Current.Setting(HostData.Current.Nation, "AD-" + section, key) ?? string.Empty;
        }
    }
}

namespace Utility.SMTPEmail
{
    public class EmailAddress
    {
        public string Address { get; private set; }

        public bool IsValid { get; private set; }

        public EmailAddress() { }

        public EmailAddress(string text)
        {
            IsValid = Parse(text);
        }

        public bool Parse(string text)
        {
            try
            {
                Address = new System.Net.Mail.MailAddress((text ?? string.Empty).Replace("mailto:", string.Empty)).Address;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class MailProperties
    {
        public string Practitioner { get; set; }
        public string Country { get; set; }
        public Dictionary<string, string> KeyValues { get; set; }
    }
}

namespace Utility
{
    /// <summary>The host's timer: raises Elapsed at each interval.</summary>
    public class Timer : System.Timers.Timer
    {
        public Timer(double interval) : base(interval)
        {
        }
    }
}
