/*
 * Holds a user name and a password as two plain settable string properties, with no behaviour of
 * its own.
 */
namespace HealthBook
{
    public class UserAccount
    {
        private string _userName;

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        private string _password;

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
