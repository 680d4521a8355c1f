// Stand-in for Outlook as the host program of a VSTO add-in; it is not Outlook. See README.md.
// mono Outlook.exe <path of the add-in's dll>
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;

namespace OutlookStandIn
{
    public static class Program
    {
        /// <summary>
        /// Loads the add-in, creates its OutlookAddInBase class with a Factory, runs its
        /// initialisation and Startup, then shows the explorer until it is closed, which raises the
        /// add-in's Shutdown and ends the process.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Type addInType = Assembly.LoadFrom(args[0]).GetTypes().First(type => type.IsSubclassOf(typeof(OutlookAddInBase)));
            var application = new Application();
            var addIn = (OutlookAddInBase)Activator.CreateInstance(addInType, new Factory(application));
            application.addIn = addIn;
            addIn.Begin(application);
            application.explorer = new Explorer(application);
            application.activeWindow = application.explorer;
            application.explorer.FormClosed += (sender, e) => addIn.End();
            System.Windows.Forms.Application.Run(application.explorer);
            Environment.Exit(0);
        }
    }
}
