using System;
using SolmeBex.Beans;
using SolmeBex.Business;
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
            Assert.True(BusinessTorrera.NeedDo("7000000000001"));
            Assert.False(BusinessTorrera.NeedDo("7000000000001"));

            var notPending = new NamedPipeProtocol { messageId = "7000000000002", type = "SolmeBex", subtype = MessageType.CreateMeeting };
            notPending.data = "{\"meeting\":{\"status\":true,\"data\":{\"scheduledMeetingId\":\"not-pending\"}}}";
            BusinessTorrera.OutlookPluginMessageProc(notPending);
            Assert.Null(BusinessTorrera.FindMeetingInfo(meeting => meeting.scheduledMeetingId == "not-pending"));
        }

        [Fact]
        public void TheMeetingListHoldsEachMeetingOnceAndFindsIt()
        {
            var meeting = new MeetingInfo { scheduledMeetingId = "list-rule" };
            BusinessTorrera.AddMeetingInfo(meeting);
            BusinessTorrera.AddMeetingInfo(meeting);
            BusinessTorrera.AddMeetingInfo(null);

            Assert.Same(meeting, BusinessTorrera.FindMeetingInfo(m => m.scheduledMeetingId == "list-rule"));
            Assert.Null(BusinessTorrera.FindMeetingInfo(null));
            Assert.True(BusinessTorrera.RemoveMeetingInfo(meeting));
            Assert.False(BusinessTorrera.RemoveMeetingInfo(meeting));
            Assert.Null(BusinessTorrera.FindMeetingInfo(m => m.scheduledMeetingId == "list-rule"));
        }

        [Fact]
        public void GetLastHalfHourGivesTheNextHalfOrFullHourWithoutSeconds()
        {
            Assert.Equal(new DateTime(2026, 12, 13, 10, 30, 0), Common.GetLastHalfHour(new DateTime(2026, 12, 13, 10, 15, 42, 123)));
            Assert.Equal(new DateTime(2026, 12, 13, 11, 0, 0), Common.GetLastHalfHour(new DateTime(2026, 12, 13, 10, 30, 42, 123)));
        }
    }
}
