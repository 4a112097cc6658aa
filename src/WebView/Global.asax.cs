/*
 * Prepares the web application at start. It creates the event log source that warnings are written
 * under, if it is missing, and then initializes Pilot from the pilotFilePath app setting as
 * "WebView". Application_End does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Configuration;
using System.Diagnostics;
using VellevanX.Core;
using VellevanX.Core.Helpers;
using VellevanX.Core.Logger;
using VellevanX.Core.Utility;


namespace WebView
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            if (!EventLog.SourceExists("Vellevan Server, Version 0.1.0"))
                EventLog.CreateEventSource("Vellevan Server, Version 0.1.0", "Application");

            Pilot.Initialize(ConfigurationManager.AppSettings["pilotFilePath"], "WebView", false);
            
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
