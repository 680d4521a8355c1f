// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), written from the calls that
// SolmeBex makes; it is not Outlook. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Outlook;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olAppointmentItem = 1
    }

    public enum OlMeetingStatus
    {
        olNonMeeting = 0,
        olMeeting = 1
    }

    public enum OlInspectorClose
    {
        olPromptForSave = 2
    }

    public enum OlFormRegionMode
    {
        olFormRegionCompose = 1
    }

    public enum OlFormRegionSize
    {
        olFormRegionTypeAdjoining = 1
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);

    public class Application
    {
        internal readonly List<Inspector> inspectors = new List<Inspector>();
        internal OutlookWindow activeWindow;
        internal Explorer explorer;
        internal OutlookAddInBase addIn;

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

        public object CreateItem(OlItemType ItemType)
        {
            return new AppointmentItem(this);
        }

        /// <summary>
        /// The open appointment window that was active last, or null.
        /// </summary>
        public Inspector ActiveInspector()
        {
            return inspectors.LastOrDefault();
        }

        internal void Activate(OutlookWindow window)
        {
            activeWindow = window;
            var inspector = window as Inspector;
            if (inspector != null)
            {
                inspectors.Remove(inspector);
                inspectors.Add(inspector);
            }
        }

        /// <summary>
        /// Raises ItemSend; true unless a handler cancels the send.
        /// </summary>
        internal bool Send(AppointmentItem item)
        {
            bool cancel = false;
            ItemSend?.Invoke(new MeetingItem(item), ref cancel);
            return !cancel;
        }
    }

    public class AppointmentItem
    {
        private readonly Application application;
        private Inspector inspector;

        internal AppointmentItem(Application application)
        {
            this.application = application;
            Start = DateTime.Now;
            End = Start.AddMinutes(30);
        }

        public string Subject { get; set; } = "";
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; } = "";
        public string Body { get; set; } = "";
        public OlMeetingStatus MeetingStatus { get; set; }

        /// <summary>
        /// Opens the item's window on the window thread, from whichever thread calls it.
        /// </summary>
        public void Display()
        {
            application.explorer.Invoke((MethodInvoker)delegate
            {
                if (inspector == null || inspector.IsDisposed)
                {
                    inspector = new Inspector(application, this);
                    Print("displayed");
                }
                inspector.Show();
                application.Activate(inspector);
            });
        }

        /// <summary>
        /// Sends the item unless an ItemSend handler cancels it; a sent item's window closes.
        /// </summary>
        public void Send()
        {
            if (!application.Send(this))
            {
                Print("send cancelled");
                return;
            }
            Print("sent");
            inspector?.Close();
        }

        public void Save()
        {
            Print("saved");
        }

        internal void Print(string what)
        {
            Console.WriteLine("{0}: Subject={1}; Start={2:yyyy-MM-dd HH:mm:ss}; End={3:yyyy-MM-dd HH:mm:ss}; Location={4}; MeetingStatus={5}; Body={6}",
                what, Subject, Start, End, Location, MeetingStatus, Body.Replace("\r", "").Replace("\n", "\\n"));
        }
    }

    /// <summary>
    /// What ItemSend is handed for a meeting: the invitation of its appointment.
    /// </summary>
    public class MeetingItem
    {
        private readonly AppointmentItem appointment;

        internal MeetingItem(AppointmentItem appointment)
        {
            this.appointment = appointment;
        }

        public AppointmentItem GetAssociatedAppointment(bool AddToCalendar)
        {
            return appointment;
        }
    }

    /// <summary>
    /// Outlook's side of a form region; the add-in's FormRegionBase is handed one.
    /// </summary>
    public class FormRegion
    {
        internal FormRegion()
        {
        }
    }
}
