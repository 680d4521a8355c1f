using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using SolmeBex.Beans;
using SolmeBex.Business;
using SolmeBex.Utils;
using SolmeBex.Views;
using Xunit;

namespace SolmeBex.Tests
{
    /// <summary>
    /// Each job through the add-in as the Outlook stand-in loads it, over the socket to the 云会通
    /// stand-in. Bookings use days of their own, so that they never overlap.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void TheExplorerShowsTheMailRibbonButtons()
        {
            // Buttons walks the control tree depth first, so this is the order the two buttons sit
            // in among the explorer's controls.
            Assert.Equal(new[] { "安排会议", "发起会议" }, AddIn.Buttons(AddIn.Explorer).Select(button => button.Text));
        }

        [Fact]
        public void ArrangeMakesAMeetingItemAtTheNextHalfHourWithTheLinkAndNumbers()
        {
            AddIn.SignIn();
            DateTime before = DateTime.Now;
            Inspector inspector = AddIn.Arrange();
            var item = (AppointmentItem)inspector.CurrentItem;
            // Closing before the assertions means a failed check cannot leave this inspector open,
            // where later tests would take it as their first Inspector.
            AddIn.Close(inspector);

            Assert.Equal(OlMeetingStatus.olMeeting, item.MeetingStatus);
            // For example, started at 10:15:42 the item begins at 10:30:00, after before and
            // within 30 minutes of now.
            Assert.True(item.Start > before && item.Start <= DateTime.Now.AddMinutes(30));
            Assert.True(item.Start.Minute % 30 == 0 && item.Start.Second == 0 && item.Start.Millisecond == 0);
            Assert.Equal(item.Start.AddMinutes(30), item.End);
            Assert.Equal(AddIn.ShareUrl, item.Location);
            Assert.Contains("张三", item.Body);
            Assert.Contains(AddIn.ShareUrl, item.Body);
            Assert.Contains("云会议号：" + AddIn.Number, item.Body);
            Assert.Contains("电话会议号：" + AddIn.PstnNumber, item.Body);
        }

        [Fact]
        public void ArrangeWithoutLinkOrNumbersMakesNoItem()
        {
            // With empty link and numbers the add-in shows 获取会议信息失败！ rather than opening an item.
            AddIn.SignIn(number: "", shareUrl: "", pstnNumber: "");
            AddIn.Click(AddIn.Explorer, "安排会议");

            Assert.Equal("获取会议信息失败！", AddIn.AnswerMessageBox());
            // Settle runs whatever the explorer thread still has queued, so an inspector the click
            // might open would already be listed before the check for none.
            AddIn.Settle();
            Assert.Empty(AddIn.OpenForms<Inspector>());
        }

        [Fact]
        public void CancelMeetingClosesTheMeetingItemAfterAskingToSave()
        {
            AddIn.SignIn();
            Inspector inspector = AddIn.Arrange();
            // The 取消会议 button lives in the inspector, so Click searches the inspector's controls,
            // not the explorer's.
            AddIn.Click(inspector, "取消会议");

            // Answering No declines saving; only then does the inspector close and get disposed.
            Assert.Equal("是否保存对此项目所做的更改?", AddIn.AnswerMessageBox(DialogResult.No));
            AddIn.WaitFor(() => inspector.IsDisposed);
        }

        [Fact]
        public void StartMeetingClosesTheWaitDialogOnTheAnswer()
        {
            AddIn.SignIn();
            AddIn.Click(AddIn.Explorer, "发起会议");

            AddIn.WaitFor(() => AddIn.Printed.Contains("meeting started in room " + AddIn.Number) && !AddIn.OpenForms<LoadingFrm>().Any());
            Assert.DoesNotContain(AddIn.OpenForms<Form>(), form => form.GetType().Name == "MessageBoxForm");
        }

        [Fact]
        public void SendingAMeetingItemBooksTheMeeting()
        {
            AddIn.SignIn();
            // Day 40 from today at 10:00; the other booking tests use days 41 to 44, so no two
            // bookings overlap.
            DateTime start = DateTime.Today.AddDays(40).AddHours(10);
            Inspector inspector = AddIn.Arrange();
            AddIn.Send(inspector, "周例会", start, start.AddMinutes(30));

            // Send returns at once, so the disposed inspector is the sign that the send went
            // through.
            AddIn.WaitFor(() => inspector.IsDisposed);
            Assert.Contains("sent: Subject=周例会", AddIn.Printed);
            // The booking shows up in the add-in's meeting list, looked up by its title.
            Assert.NotNull(BusinessTorrera.FindMeetingInfo(meeting => meeting.title == "周例会"));
        }

        [Fact]
        public void AFailedBookingShowsTheMessageOfItsCode()
        {
            AddIn.SignIn();
            DateTime start = DateTime.Today.AddDays(41).AddHours(10);
            Inspector inspector = AddIn.Arrange();
            // The end lies 30 minutes before the start; the add-in refuses it with the time
            // message and the inspector stays open, hence the Close.
            AddIn.Send(inspector, "结束早于开始", start, start.AddMinutes(-30));
            Assert.Equal("非法的会议时间！请重新选择", AddIn.AnswerMessageBox());
            AddIn.Close(inspector);

            // A failed create reply with code 123456, for which the add-in falls back to the
            // generic 预约会议失败.
            var unlisted = new NamedPipeProtocol { messageId = "8000000000001", type = "SolmeBex", subtype = MessageType.CreateMeeting };
            unlisted.data = "{\"meeting\":{\"status\":false,\"errorCode\":123456}}";
            // Without AddMsg the id would not be pending and the reply would be dropped, as
            // RuleTests checks.
            BusinessTorrera.AddMsg(unlisted.messageId);
            // Processed on a thread of its own because the message box it raises blocks until
            // AnswerMessageBox answers it.
            new Thread(() => BusinessTorrera.OutlookPluginMessageProc(unlisted)).Start();
            Assert.Equal("预约会议失败", AddIn.AnswerMessageBox());
        }

        [Fact]
        public void ABookingThatSucceedsAfterTheWaitWasCancelledIsCancelledAgain()
        {
            AddIn.SignIn();
            DateTime start = DateTime.Today.AddDays(42).AddHours(10);
            var param = new CreateMeetingParams { startTime = Common.GetTimeStamp(start), endTime = Common.GetTimeStamp(start.AddMinutes(30)), title = "迟到的预约" };
            var late = JsonConvert.DeserializeObject<NamedPipeProtocol>(Request(new NamedPipeProtocol
            {
                messageId = "8000000000002",
                type = "SolmeBex",
                subtype = MessageType.CreateMeeting,
                data = JsonConvert.SerializeObject(param)
            }));
            string id = JsonConvert.DeserializeObject<ScheduleMeetingResult>(late.data).meeting.data.scheduledMeetingId;
            // Marking the wait as cancelled makes the add-in, on a successful reply, cancel the
            // booked meeting again.
            Globals.ThisAddIn.IsCancelMeeting = true;
            BusinessTorrera.AddMsg(late.messageId);
            new Thread(() => BusinessTorrera.OutlookPluginMessageProc(late)).Start();

            Assert.Equal("取消会议成功", AddIn.AnswerMessageBox());
            Assert.Null(BusinessTorrera.FindMeetingInfo(meeting => meeting.scheduledMeetingId == id));
            Assert.Contains("cancelled " + id + ": True", AddIn.Printed);
        }

        [Fact]
        public void CancellingAMeetingAnswersWhetherItWasBooked()
        {
            AddIn.SignIn();
            DateTime start = DateTime.Today.AddDays(43).AddHours(10);
            AddIn.Send(AddIn.Arrange(), "待取消的会议", start, start.AddMinutes(30));
            // Send returns at once, so this waits until the booking reaches the meeting list.
            MeetingInfo info = AddIn.WaitFor(() => BusinessTorrera.FindMeetingInfo(meeting => meeting.title == "待取消的会议"));

            BusinessTorrera.getInstance().CancelMeeting(info);
            Assert.Equal("取消会议成功", AddIn.AnswerMessageBox());
            // The same meeting a second time is answered 取消会议失败, since it is no longer booked.
            BusinessTorrera.getInstance().CancelMeeting(info);
            Assert.Equal("取消会议失败", AddIn.AnswerMessageBox());
        }

        [Fact]
        public void SignedOutTheRegisteredAppIsLaunchedAndACancelledWaitCancelsTheSend()
        {
            string dir = Path.Combine(Path.GetTempPath(), "solmebex-tests-app");
            string marker = Path.Combine(dir, "launched"), app = Path.Combine(dir, "app.sh");
            Directory.CreateDirectory(dir);
            File.Delete(marker);
            // The script stands in for the registered app: it writes its first argument to the
            // marker, then sleeps two seconds; the marker was deleted first so only this launch
            // can satisfy the wait.
            File.WriteAllText(app, "#!/bin/sh\necho \"$1\" > '" + marker + "'\nsleep 2\n");
            Process.Start("chmod", "+x " + app).WaitForExit();

            // The open command quotes the script's path and passes the URL as "%1".
            AddIn.WithRegisteredApp("\"" + app + "\" \"%1\"", () =>
            {
                AddIn.SignIn();
                Inspector inspector = AddIn.Arrange();
                // Blanking the user name after the item opened makes the add-in find no signed-in
                // user when it sends.
                AddIn.SignIn(userName: "");
                DateTime start = DateTime.Today.AddDays(44).AddHours(10);
                AddIn.Send(inspector, "未登录时的会议", start, start.AddMinutes(30));

                // echo adds the newline after the URL the add-in launched the app with.
                AddIn.WaitFor(() => File.Exists(marker) && File.ReadAllText(marker) == "torrera://OutlookAddin\n");
                // Under Mono, WaitForInputIdle answers false, so StartTorreraApp shows this box
                // although the launch worked.
                Assert.Equal("启动视讯会议App异常，请确认已安装应用或者手动启动应用。", AddIn.AnswerMessageBox());
                AddIn.Click(AddIn.WaitFor(() => AddIn.OpenForms<LoadingFrm>().FirstOrDefault()), "取消");
                AddIn.WaitFor(() => !AddIn.OpenForms<LoadingFrm>().Any());
                AddIn.Settle();

                Assert.True(Globals.ThisAddIn.IsCancelMeeting);
                Assert.False(inspector.IsDisposed);
                Assert.DoesNotContain("sent: Subject=未登录时的会议", AddIn.Printed);
                AddIn.Close(inspector);
            });
        }

        [Fact]
        public void WithNothingRegisteredTheAppCannotBeStarted()
        {
            // With the command key removed, StartTorreraApp answers -1.
            AddIn.WithRegisteredApp(null, () => Assert.Equal(-1, AppHelper.getInstance().StartTorreraApp()));
        }

        /// <summary>
        /// One request to the 云会通 stand-in on a connection of its own, and its answer.
        /// </summary>
        private static string Request(NamedPipeProtocol request)
        {
            using (var client = new TcpClient("127.0.0.1", 10001))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));
                stream.Write(bytes, 0, bytes.Length);
                var buffer = new byte[65536];
                // A single Read of up to 65536 bytes is taken as the whole answer.
                return Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            }
        }
    }
}
