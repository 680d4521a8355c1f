using System;
using System.IO;
using log4net;
using SolmeBex.Beans;
using SolmeBex.Business;
using SolmeBex.Utils;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SolmeBex
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Seconds the wait dialog waits for a reply, as LoadingFrm's default.
        /// </summary>
        public int timeOutSeconds = 30;

        /// <summary>
        /// True while the wait dialog covers a booking (CreateMeeting).
        /// </summary>
        public bool IsRequestMeeting = false;

        /// <summary>
        /// Set when a booking's wait dialog closed by 取消 or by timeout.
        /// </summary>
        public bool IsCancelMeeting = false;

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            string logDir = AppPathUtils.GetLogDir();
            Common.CheckLogPath(logDir);
            var appender = new log4net.Appender.FileAppender
            {
                File = Path.Combine(logDir, "SolmeBex.log"),
                Layout = new log4net.Layout.PatternLayout("%date [%thread] %-5level %logger - %message%newline")
            };
            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(LogManager.GetRepository(typeof(ThisAddIn).Assembly), appender);

            BusinessTorrera.createMeetingFunc = CreateMeetingCallback;
            this.Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(Application_ItemSend);
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 安排会议: a meeting item at the next half hour, 30 minutes long, that invites to the
        /// user's meeting.
        /// </summary>
        public void CreateAppointmentItem(AppointmentPARAM param)
        {
            var item = (Outlook.AppointmentItem)this.Application.CreateItem(Outlook.OlItemType.olAppointmentItem);
            item.MeetingStatus = Outlook.OlMeetingStatus.olMeeting;
            item.Start = Common.GetLastHalfHour(DateTime.Now);
            item.End = item.Start.AddMinutes(30);
            item.Location = param.meetingUrl;
            item.Body = string.Format("{0} 邀请您参加云会通视频会议。\r\n会议链接：{1}\r\n云会议号：{2}\r\n电话会议号：{3}\r\n",
                param.userName, param.meetingUrl, param.cloudMeetingNum, param.phoneMeetingNum);
            item.Display();
        }

        /// <summary>
        /// Books each meeting that is sent. The send is cancelled when the booking's wait dialog
        /// closed by 取消 or by timeout.
        /// </summary>
        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            var meetingItem = Item as Outlook.MeetingItem;
            if (meetingItem == null)
                return;
            Outlook.AppointmentItem appointment = meetingItem.GetAssociatedAppointment(false);
            var param = new CreateMeetingParams();
            param.startTime = Common.GetTimeStamp(appointment.Start);
            param.endTime = Common.GetTimeStamp(appointment.End);
            param.title = appointment.Subject;
            BusinessTorrera.getInstance().CreateMeeting(param);
            if (IsCancelMeeting)
            {
                Cancel = true;
            }
        }

        /// <summary>
        /// Runs on the socket thread once BusinessTorrera has recorded the booked meeting. A meeting
        /// booked after the user gave up on it is cancelled again.
        /// </summary>
        private void CreateMeetingCallback(ScheduleMeetingResult smr)
        {
            if (smr?.meeting == null || !smr.meeting.status)
            {
                string message;
                if (smr?.meeting == null || !H5Result.dicErrorCode.TryGetValue(smr.meeting.errorCode, out message))
                    message = "预约会议失败";
                AppHelper.getInstance().OpenMessageBox(message);
                return;
            }
            if (IsCancelMeeting)
            {
                string id = smr.meeting.data.scheduledMeetingId;
                MeetingInfo info = BusinessTorrera.FindMeetingInfo(m => m.scheduledMeetingId == id);
                BusinessTorrera.getInstance().CancelMeeting(info);
                BusinessTorrera.RemoveMeetingInfo(info);
            }
        }
    }
}
