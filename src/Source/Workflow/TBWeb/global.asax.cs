using System;
using System.Web;
using System.Web.SessionState;
using Topobase.License;
using Topobase.Web.App;
using System.Web.Security;

using log4net;
using Topobase.Config;

namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
        #region Event Hander
        private void Application_Start(Object sender, EventArgs e)
        {
            // Initialize log4net with log4net.conf file in web app root directory.
            System.IO.FileInfo logconf = new System.IO.FileInfo(Server.MapPath("log4net.conf"));
            // ConfigureAndWatch reloads logging settings when log4net.conf changes, without a
            // restart.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(logconf);
            // Log layouts can include this value through %property{PRODUCT}.
            log4net.GlobalContext.Properties["PRODUCT"] = ProductInfo.WebProductName;


            AppDomain licAppDomain;
            string workPath = System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath;
            // Plain concatenation assumes the physical path already ends with a backslash.
            workPath += @"bin\Topobase.License.WebWrapper.dll";

            licAppDomain = AppDomain.CreateDomain("TBWeb_License");
            // The license wrapper lives in its own AppDomain; both the wrapper and its domain are
            // kept so Application_End can unload the domain it was created in.
            Topobase.License.WebWrapper WebLicense = ((Topobase.License.WebWrapper)(licAppDomain.CreateInstanceFromAndUnwrap(workPath, typeof(Topobase.License.WebWrapper).FullName)));
            if (WebLicense != null)
            {
                Application["TBWeb_License"] = WebLicense;
                Application["TBWeb_License_Domain"] = licAppDomain;
            }

        }

        private void Application_End(Object sender, EventArgs e)
        {
            AppDomain licAppDomain = (AppDomain)Application["TBWeb_License_Domain"];
            if (licAppDomain != null)
            {
                // The domain is stored only when the wrapper was created, so a failed start leaves
                // nothing to unload here.
                AppDomain.Unload(licAppDomain);
            }
        }

        private void Application_Error(Object sender, EventArgs e)
        {
            ILog log = null;
            try
            {
                // Get logger that will be used to log the exception, not for all sort of Http exception, but just for ours.
                log = LogManager.GetLogger(this.GetType());

                // Set session id to thread call context only for acceptable caller who is running in ASP.NET running context.
                // The reason is 
                // 1. The async call for application_error only captures session context in ASP.NET context by default, 
                //    meanwhile, there can give another otter method to set the call context by ourselves. But, whatever.
                // 2. Sometimes Session id (session context) can be lost somehow in async invokation. 
                //    Read about: http://support.microsoft.com/kb/309640.
                //    In this situation, we set it manaully in the asynced calls with the correct session id within http context, 
                //    which is a two-ways method by our logic design.
                if (!object.ReferenceEquals(null, Context))
                {
                    HttpSessionState session = Context.Session;
                    if (!object.ReferenceEquals(null, session))
                        System.Runtime.Remoting.Messaging.CallContext.SetData("SESSION", session.SessionID);
                }

                // Get last exception, and then clear it.
                HttpServerUtility server = Server;
                Exception ex = null;
                // In any cases, the last exception should be cleared if here it is not in exception handler, either to cause more exceptions.
                try
                {
                    ex = server.GetLastError();
                    // ASP.NET wraps page exceptions in HttpUnhandledException; unwrapping logs the
                    // page's own exception instead.
                    if (ex is HttpUnhandledException)
                        if (!object.ReferenceEquals(null, ex.InnerException))
                            ex = ex.InnerException;
                }
                finally{
                    // Clear all by ASP.NET.
                    server.ClearError();
                }

                if (!object.ReferenceEquals(null, ex))
                {
                    try
                    {
                        // Log exception by log4net.
                        log.Fatal(Resources.Resource.ExceptionUnhandleEx, ex);
                    }
                    finally
                    {
                        // Save exception in session.
                        try
                        {
                            // Session throws HttpException when session state is unavailable for
                            // this request; the catch below then skips the redirect, but the
                            // exception has already been logged.
                            Session["ExceptionContent"] = string.Format("{0}\r\n{1}\r\n{2}", ex.Message, ex.Source, ex.StackTrace);

                            // Send the top window to the page showing info.
                            string script = "&lt;script language='javascript' type='text/javascript'&gt;" +
                                            "top.location.href='Exception.aspx';&lt;/script&gt;";
                            // The entity-encoded tags are turned back into real angle brackets
                            // before writing the script.
                            script = script.Replace("&lt;", "<");
                            script = script.Replace("&gt;", ">");
                            Response.Write(script);            
                        }
                        catch (HttpException) { }
                    }
                }
            }
            catch (Exception handlerEx)
            {
                // Discard any exceptions occurred while log or else.
                if (!object.ReferenceEquals(null, log))
                {
                    try
                    {
                        // Failures while logging the handler's own error are swallowed so
                        // Application_Error never throws.
                        log.Fatal("Error in Topobase Web global exception handler.", handlerEx);
                    }
                    catch { }
                }
            }
        }

        private void Session_Start(Object sender, EventArgs e)
        {

        }

        private void Session_End(Object sender, EventArgs e)
        {
            Client client = (Client)Session["TBWeb"];
            // Only a logged-in client is logged out and disposed; LogOut runs before Dispose.
            // Session_End is raised only for in-process session state.
            if (client != null && client.IsLoggedIn)
            {
                client.LogOut(this);
                client.Dispose();
            }
        }

        #endregion
    }
}
