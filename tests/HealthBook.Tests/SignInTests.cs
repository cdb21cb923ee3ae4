using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Xunit;

namespace HealthBook.Tests
{
    public class SignInTests
    {
        [Fact]
        public void PasswordSignInIsKeptForTheSilentOne()
        {
            // Reloads the seeded data and clears the plug-in's kept sign-ins, so none carries over
            // from an earlier test.
            Cloud.Start();
            using (manageUserAccounts accounts = new manageUserAccounts("1"))
            {
                string message;
                string token = accounts.GetAccessTokenByUserAndPwd("mario.rossi@example.it", "Password1!", manageUserAccounts.CachingMode.Force_cleaning, out message);
                Assert.Equal("RSSMRA70A01H501S", new JwtSecurityToken(token).Claims.First(c => c.Type == "extension_CodiceFiscale").Value);
                Assert.NotEmpty(accounts.GetAccessTokenSilent());
                Assert.Null(accounts.GetAccessTokenByUserAndPwd("mario.rossi@example.it", "sbagliata", manageUserAccounts.CachingMode.ChechOnline, out message));
                Assert.Contains("AADB2C90225", message);
            }
        }
    }
}
