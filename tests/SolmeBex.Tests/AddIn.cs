using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Newtonsoft.Json;
using TorreraStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeBex.Tests
{
    /// <summary>
    /// The add-in as the Outlook stand-in's start loads it, with the 云会通 stand-in listening as
    /// its peer; started once, since an add-in is loaded once a process.
    /// </summary>
    internal static class AddIn
    {
        public const string ShareUrl = "https://meeting.example.com/j/910012345";
        public const string Number = "910012345";
        public const string PstnNumber = "4008001234";
        private const string CommandKey = @"SOFTWARE\Classes\torrera\shell\open\command";
        private static readonly string AccountPath = Path.Combine(Path.GetTempPath(), "solmebex-tests-account.json");
        private static readonly StringWriter printed = new StringWriter();
        private static readonly TextWriter printing = TextWriter.Synchronized(printed);

        public static readonly Explorer Explorer;

        static AddIn()
        {
            SignIn();
            new Server(AccountPath).Start();
            var outlook = new Thread(() => OutlookStandIn.Program.Main(new[] { typeof(ThisAddIn).Assembly.Location })) { IsBackground = true };
            outlook.SetApartmentState(ApartmentState.STA);
            outlook.Start();
            Explorer = WaitFor(() => OpenForms<Explorer>().FirstOrDefault(explorer => explorer.IsHandleCreated));
            Console.SetOut(printing);
        }

        /// <summary>
        /// What both stand-ins have printed since the add-in started.
        /// </summary>
        public static string Printed
        {
            get
            {
                // The synchronized writer locks on itself while it writes.
                lock (printing)
                    return printed.ToString();
            }
        }

        public static void SignIn(string userName = "张三", string number = Number, string shareUrl = ShareUrl, string pstnNumber = PstnNumber)
        {
            File.WriteAllText(AccountPath, JsonConvert.SerializeObject(new { userName, number, shareUrl, pstnNumber }));
        }

        public static T WaitFor<T>(Func<T> found, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                T value = found();
                if (!EqualityComparer<T>.Default.Equals(value, default(T)))
                    return value;
                Thread.Sleep(50);
            }
            throw new TimeoutException();
        }

        public static List<T> OpenForms<T>()
        {
            while (true)
            {
                try
                {
                    return System.Windows.Forms.Application.OpenForms.Cast<Form>().OfType<T>().ToList();
                }
                catch (InvalidOperationException)
                {
                    // a window opened or closed meanwhile
                }
            }
        }

        /// <summary>
        /// Clicks the button with this text in the window, on its thread, without waiting.
        /// </summary>
        public static void Click(Control window, string text)
        {
            Button button = WaitFor(() => Buttons(window).FirstOrDefault(b => b.Text == text));
            window.BeginInvoke((MethodInvoker)button.PerformClick);
        }

        public static IEnumerable<Button> Buttons(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => Buttons(child).Prepend(child as Button)).Where(button => button != null);
        }

        /// <summary>
        /// Waits for a message box, answers it and gives its text.
        /// </summary>
        public static string AnswerMessageBox(DialogResult answer = DialogResult.OK)
        {
            Form box = WaitFor(() => OpenForms<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm" && form.Visible));
            // Mono's message box keeps its text in this field.
            var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            box.Invoke((MethodInvoker)(() => box.DialogResult = answer));
            return text;
        }

        /// <summary>
        /// Clicks 安排会议 and gives the meeting item's window.
        /// </summary>
        public static Inspector Arrange()
        {
            Click(Explorer, "安排会议");
            return WaitFor(() => OpenForms<Inspector>().FirstOrDefault());
        }

        /// <summary>
        /// Sends the window's item on the window thread, with this subject and time, without waiting.
        /// </summary>
        public static AppointmentItem Send(Inspector inspector, string subject, DateTime start, DateTime end)
        {
            var item = (AppointmentItem)inspector.CurrentItem;
            item.Subject = subject;
            item.Start = start;
            item.End = end;
            Explorer.BeginInvoke((MethodInvoker)item.Send);
            return item;
        }

        /// <summary>
        /// Runs what the window thread has been handed so far.
        /// </summary>
        public static void Settle()
        {
            Explorer.Invoke((MethodInvoker)delegate { });
        }

        public static void Close(Form window)
        {
            if (!window.IsDisposed)
                window.Invoke((MethodInvoker)window.Close);
        }

        /// <summary>
        /// Runs the test with the torrera: protocol's open command set to command, or removed when
        /// it is null, and puts the user's back after.
        /// </summary>
        public static void WithRegisteredApp(string command, Action test)
        {
            var saved = (string)Registry.CurrentUser.OpenSubKey(CommandKey)?.GetValue("");
            SetCommand(command);
            try
            {
                test();
            }
            finally
            {
                SetCommand(saved);
            }
        }

        private static void SetCommand(string command)
        {
            if (command == null)
                Registry.CurrentUser.DeleteSubKeyTree(CommandKey, false);
            else
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CommandKey))
                    key.SetValue("", command);
        }
    }
}
