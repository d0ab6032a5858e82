// Stand-in for the Topobase client: LogIn does not check the user against the Topobase server,
// it only takes the user name, so that the session holds a logged-in client for Session_End.
using System;
using System.Web;

using log4net;

namespace Topobase.Web.App
{
    public class Client : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Client));
        private string userName;

        public bool IsLoggedIn
        {
            // Null name means logged out; LogIn refuses null or empty names, so any name that is
            // set counts as logged in.
            get { return userName != null; }
        }

        public void LogIn(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("User name is empty.", "userName");
            this.userName = userName;
            log.Info("User " + userName + " logged in.");
        }

        public void LogOut(HttpApplication application)
        {
            // Logs before clearing so the message still carries the user name.
            log.Info("User " + userName + " logged out.");
            userName = null;
        }

        public void Dispose()
        {
        }
    }
}
