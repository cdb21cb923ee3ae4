using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using HostStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The host's other calls on ISalutePersonale.</summary>
    public class HostCallsTests
    {
        private const string Doctor = "1";
        /// <summary>
        /// A new plugin per test, because xUnit creates a new instance of the class for each Fact.
        /// </summary>
        private readonly SalutePersonale plugin = Cloud.Start();

        [Fact]
        public void SessionStartTellsTheRedirectService()
        {
            plugin.Start("mario.rossi", "", "MEDICO", "101");

            // Looks for a call to the redirect service in which any parameter contains the host
            // patient id 101.
            Assert.Contains(Cloud.Server.State.RecallCalls, call => call.Any(p => p.Contains("101")));
            // Parses each parameter as JSON and requires 101 in its pazienteId field, not just
            // somewhere in the text.
            Assert.Contains(Cloud.Server.State.RecallCalls, call => call.Any(p => JObject.Parse(p).Value<string>("pazienteId")?.Contains("101") == true));
            Assert.True(plugin.Stop());
        }

        [Fact]
        public void EveryConstructorReadsTheHostSettings()
        {
            string url = Cloud.Server.Url + "apiportal/v2/milleBook";
            Assert.Equal(url, new SalutePersonale().Url);
            // The second constructor takes the parameters read for the milledb data source and
            // must end up with the same Url.
            Assert.Equal(url, new SalutePersonale(global::Utility.GenericUtils.GetParamsFromMillePs_dsn("milledb")).Url);
            Assert.Equal(15000, plugin.Timeout);
            Assert.Equal(Cloud.Server.Url + "site", plugin.SiteUrl);
        }

        [Fact]
        public void PendingIndicatorFollowsTheCloud()
        {
            Assert.True(plugin.SegnalaPendenze("", "", "", "", "", "", "", "", ""));
            // Before the clearing below, the seeded patients have pending items, so both the
            // indicator and the thread check are true.
            Assert.True(plugin.Thread_CheckPendingRequest_Function());

            // Empties every kind of pending item on every cloud patient: messages, prescriptions,
            // appointments and measures.
            foreach (CloudServer.PatientRecord patient in Cloud.Server.State.Patients)
            {
                patient.Messaggi.Clear();
                patient.Prescrizioni.Clear();
                patient.Appuntamenti.Clear();
                patient.AppMeasures = new MyHealthBook.Web.Api.Dto.MisuraDto();
            }
            Assert.False(plugin.SegnalaPendenze("", "", "", "", "", "", "", "", ""));
            Assert.False(plugin.Thread_CheckPendingRequest_Function());
        }

        [Fact]
        public void SecretaryPollingInterval()
        {
            // Traced: with no setting the interval is 600; setting 120 gives 120; setting 0 gives
            // 600 again.
            Assert.Equal(600, HealthBook.Utility.GenericUtility.GetIntervalloCheckPerSegretaria());
            HostData.Current.Region["MilleBook|GetIntervalloCheckPerSegretaria"] = "120";
            Assert.Equal(120, HealthBook.Utility.GenericUtility.GetIntervalloCheckPerSegretaria());
            HostData.Current.Region["MilleBook|GetIntervalloCheckPerSegretaria"] = "0";
            Assert.Equal(600, HealthBook.Utility.GenericUtility.GetIntervalloCheckPerSegretaria());
        }

        [Fact]
        public void TokensAndIdsForTheHost()
        {
            // The result must parse as a JWT, whose claims include the doctor's fiscal code.
            JwtSecurityToken signIn = new JwtSecurityToken(plugin.GetJWTFromUserID(Doctor));
            Assert.Equal("RSSMRA70A01H501S", signIn.Claims.First(c => c.Type == "extension_CodiceFiscale").Value);
            Assert.Equal(plugin.GetJWTFromUserID(Doctor), plugin.GetJwtTokenByUserid(Doctor));

            string milleBook = plugin.GetMilleBookTokenByAzureAccount(Doctor, "RSSMRA70A01H501S");
            // The MilleBook token is a different string from the sign-in token.
            Assert.NotEqual(signIn.RawData, milleBook);
            // Three dot-separated parts is the header.payload.signature form of a compact JWT.
            Assert.Equal(3, plugin.GetMilleBookToken_ByMWAzureAccount_ForMBUser(Doctor, Doctor).Split('.').Length);

            MMGAuthentication auth = plugin.GetMMGAuthenticationByAzureAccount(Doctor);
            // The second call returns the same object, not a new one.
            Assert.Same(auth, plugin.GetMMGAuthenticationByAzureAccount(Doctor));
            Assert.Equal("RSSMRA70A01H501S", plugin.GetDoctor(Doctor, auth).CodiceFiscale);
            Assert.Equal("pract-rossi", plugin.GetFHIRIDFromUserID(Doctor, Doctor));
            Assert.Equal("mb-rossi", plugin.GetDoctorId(Doctor));
            Assert.Equal("org-1", plugin.GetLocalOrganization(Doctor));
        }

        [Fact]
        public void AUserWithoutAccountGetsNoToken()
        {
            // User 9 exists in the host but has no cloud account.
            HostData.Current.Users.Add(new Beans.User { IdMw = new Beans.IdMwUser("9"), CodiceFiscale = "NSSNSS80A01H501N", Tipo = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO });

            Assert.Null(plugin.GetMMGAuthenticationByAzureAccount("9"));
            Assert.Equal("", plugin.GetJWTFromUserID("9"));
        }

        [Fact]
        public void MailGoesThroughTheHostMailer()
        {
            // A new folder named with a Guid, so Single() below sees only the mail from this test.
            HostData.Current.MailPickupFolder = Path.Combine(Path.GetTempPath(), "healthbook-tests-mail-" + Guid.NewGuid());

            // A recipient given with a mailto: prefix is still sent and gives 0.
            Assert.Equal(0, plugin.SendMail("mailto:mario.rossi@example.it", "giuseppe.verdi@example.it", "Esami", "Porti gli esami."));
            Assert.Contains("Subject: Esami", File.ReadAllText(Directory.GetFiles(HostData.Current.MailPickupFolder).Single()));
            // A recipient that is not a mail address gives 3 instead of 0.
            Assert.Equal(3, plugin.SendMail("mario.rossi@example.it", "non-un-indirizzo", "Esami", "Porti gli esami.", "RSSMRA70A01H501S", "referto"));
        }

        [Fact]
        public void Information()
        {
            Assert.Equal("20.0.51", plugin.VersioneCalendar());
            Assert.Equal("127", plugin.GetAmbient());

            // The Guid makes the line unique, so it cannot match text left in the log by an
            // earlier run.
            string line = "riga di prova " + Guid.NewGuid();
            plugin.LogLine(line, SalutePersonale.DebugLevel.Warning);
            // FileShare.ReadWrite lets the log be read while another handle still has it open for
            // writing.
            using (StreamReader log = new StreamReader(new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "HealthBook.txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains("WARN  MyHealthBook - SalutePersonale - " + line, log.ReadToEnd());
            }
        }
    }
}
