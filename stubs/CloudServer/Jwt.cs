// Stand-in for the token issuers of the cloud (the Azure B2C sign-in and the MilleBook API's own
// tokens): JWTs signed with HS256 and the server's secret. The plug-in reads their claims without
// checking the signature; this server checks both signature and expiry on every call.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class Tokens
    {
        /// <summary>Lifetime of every token, in seconds.</summary>
        public const int Lifetime = 3600;

        private readonly byte[] _key;

        public Tokens(string secret)
        {
            _key = Encoding.UTF8.GetBytes(secret);
        }

        /// <summary>Access token of the sign-in service for an account.</summary>
        public string SignIn(Account account, DoctorRecord doctor)
        {
            JObject claims = new JObject();
            claims["sub"] = account.CodiceFiscale;
            claims["extension_CodiceFiscale"] = account.CodiceFiscale;
            claims["emails"] = new JArray(account.Email);
            claims["username"] = doctor?.MilleBookId;
            return Create(claims);
        }

        /// <summary>MilleBook token for a doctor, also when a secretary or substitute asks for it.</summary>
        public string MilleBook(DoctorRecord doctor)
        {
            JObject claims = new JObject();
            claims["sub"] = doctor.MilleBookId;
            claims["username"] = doctor.MilleBookId;
            claims["extension_CodiceFiscale"] = doctor.Dto.CodiceFiscale;
            claims["emails"] = new JArray(doctor.Dto.EMAIL);
            return Create(claims);
        }

        public string Create(JObject claims)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            claims["iat"] = now;
            claims["exp"] = now + Lifetime;
            string header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string payload = Base64Url(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        /// <summary>The token's claims, or null when the signature is wrong or the token expired.</summary>
        public JObject Check(string token)
        {
            string[] parts = (token ?? "").Split('.');
            if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
            {
                return null;
            }
            JObject claims = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
            if ((long)claims["exp"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return null;
            }
            return claims;
        }

        private string Sign(string text)
        {
            using (HMACSHA256 hmac = new HMACSHA256(_key))
            {
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        internal static string Base64Url(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] FromBase64Url(string text)
        {
            string s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }
}
