/*
 * Checks the rules the jobs depend on: the pending-id set deciding whether a reply is handled, the
 * meeting list's add, find and remove, Common.GetLastHalfHour's rounding, and TcpSocketClient's
 * reading, reconnecting and stopping. The socket test plays the app's side with a TcpListener on a
 * free loopback port; its replies reach the add-in loaded by AddIn, which raises the message boxes
 * and the item. Ids of their own keep these tests apart in BusinessTorrera's shared state.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using SolmeBex.Beans;
using SolmeBex.Business;
using SolmeBex.Service.MySocket;
using SolmeBex.Utils;
using Xunit;

namespace SolmeBex.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void AReplyIsHandledOnceAndOnlyWhileItsIdIsPending()
        {
            BusinessTorrera.AddMsg("7000000000001");
            BusinessTorrera.AddMsg("7000000000001");
            // Added twice, the id still gives true only once: the first NeedDo uses it up.
            Assert.True(BusinessTorrera.NeedDo("7000000000001"));
            Assert.False(BusinessTorrera.NeedDo("7000000000001"));

            var notPending = new NamedPipeProtocol { messageId = "7000000000002", type = "SolmeBex", subtype = MessageType.CreateMeeting };
            notPending.data = "{\"meeting\":{\"status\":true,\"data\":{\"scheduledMeetingId\":\"not-pending\"}}}";
            // Its id was never added, so this successful reply is dropped and its meeting never
            // enters the list.
            BusinessTorrera.OutlookPluginMessageProc(notPending);
            Assert.Null(BusinessTorrera.FindMeetingInfo(meeting => meeting.scheduledMeetingId == "not-pending"));
        }

        [Fact]
        public void TheMeetingListHoldsEachMeetingOnceAndFindsIt()
        {
            var meeting = new MeetingInfo { scheduledMeetingId = "list-rule" };
            BusinessTorrera.AddMeetingInfo(meeting);
            BusinessTorrera.AddMeetingInfo(meeting);
            // The repeated add and the null leave exactly one entry, so the first Remove answers
            // true and the second false.
            BusinessTorrera.AddMeetingInfo(null);

            Assert.Same(meeting, BusinessTorrera.FindMeetingInfo(m => m.scheduledMeetingId == "list-rule"));
            // A null predicate finds nothing rather than throwing.
            Assert.Null(BusinessTorrera.FindMeetingInfo(null));
            Assert.True(BusinessTorrera.RemoveMeetingInfo(meeting));
            Assert.False(BusinessTorrera.RemoveMeetingInfo(meeting));
            Assert.Null(BusinessTorrera.FindMeetingInfo(m => m.scheduledMeetingId == "list-rule"));
        }

        [Fact]
        public void GetLastHalfHourGivesTheNextHalfOrFullHourWithoutSeconds()
        {
            Assert.Equal(new DateTime(2026, 12, 13, 10, 30, 0), Common.GetLastHalfHour(new DateTime(2026, 12, 13, 10, 15, 42, 123)));
            // Exactly half past still moves on: 10:30:42.123 becomes 11:00:00, where 10:15:42.123
            // became 10:30:00.
            Assert.Equal(new DateTime(2026, 12, 13, 11, 0, 0), Common.GetLastHalfHour(new DateTime(2026, 12, 13, 10, 30, 42, 123)));
        }

        [Fact]
        public void TheSocketTakesRepliesInAnyPiecesConnectsAgainWhenTheAppClosesAndStops()
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Made through the non-public constructor, so this test has an instance of its own.
            var socket = (TcpSocketClient)Activator.CreateInstance(typeof(TcpSocketClient), true);
            socket.Init(((IPEndPoint)listener.LocalEndpoint).Port);
            TcpClient app = null, again = null;
            try
            {
                app = Accept(listener);
                BusinessTorrera.AddMsg("7000000000003");
                BusinessTorrera.AddMsg("7000000000004");
                BusinessTorrera.AddMsg("7000000000005");
                // Two replies in one write must be split into two messages, handled in order.
                Write(app, Reply("7000000000003", MessageType.CancelMeeting, new { meeting = new { status = true } })
                    + Reply("7000000000004", MessageType.CancelMeeting, new { meeting = new { status = false } }));
                Assert.Equal("取消会议成功", AddIn.AnswerMessageBox());
                Assert.Equal("取消会议失败", AddIn.AnswerMessageBox());

                byte[] share = Encoding.UTF8.GetBytes(Reply("7000000000005", MessageType.GetShareInfo, new { shareInfo = new { userName = "张三", shareUrl = AddIn.ShareUrl } }));
                // Cutting at the second UTF-8 byte of 张 leaves the first write ending
                // mid-character; the client must wait for the rest before decoding.
                int cut = Array.IndexOf(share, Encoding.UTF8.GetBytes("张")[1]);
                app.GetStream().Write(share, 0, cut);
                // The pause makes the two halves arrive as separate reads.
                Thread.Sleep(300);
                app.GetStream().Write(share, cut, share.Length - cut);
                Inspector inspector = AddIn.WaitFor(() => AddIn.OpenForms<Inspector>().FirstOrDefault());
                AddIn.Close(inspector);
                // The whole user name at the start of the body shows the split character came back
                // together.
                Assert.StartsWith("张三 邀请您", ((AppointmentItem)inspector.CurrentItem).Body);

                // Closing the app's side makes the client connect again, which the next Accept
                // sees.
                app.Close();
                again = Accept(listener);
                var stopping = new Thread(socket.UnInit);
                stopping.Start();
                // A five-second join proves UnInit returns while the client is connected.
                Assert.True(stopping.Join(5000));
            }
            finally
            {
                app?.Close();
                again?.Close();
                listener.Stop();
                // UnInit again here so a failed assertion still stops the client.
                socket.UnInit();
            }
        }

        private static TcpClient Accept(TcpListener listener)
        {
            Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
            // A client that never connects fails the test after five seconds rather than hanging.
            Assert.True(accepted.Wait(5000));
            return accepted.Result;
        }

        private static string Reply(string messageId, string subtype, object data)
        {
            // data is itself serialized JSON, carried as a string inside the outer message.
            return JsonConvert.SerializeObject(new NamedPipeProtocol { messageId = messageId, type = "SolmeBex", subtype = subtype, data = JsonConvert.SerializeObject(data) });
        }

        private static void Write(TcpClient app, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            app.GetStream().Write(bytes, 0, bytes.Length);
        }
    }
}
