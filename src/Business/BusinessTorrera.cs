/*
 * Sends meeting requests to a local app and acts on its replies. Each request gets a time-based id
 * that is added to a shared pending list before the request goes out, and OutlookPluginMessageProc
 * handles a reply only if its id is still pending, removing the id so it is handled once.
 * Depending on the subtype, a reply fills a new appointment, records the created meeting and runs
 * the create callback, or reports the result of a cancellation. Created meetings are kept in a
 * locked list for later lookup and cancellation.
 */
using log4net;
using Newtonsoft.Json;
using VellaLix.Utils.Common;
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using SolmeBex.Beans;
using SolmeBex.Service.MySocket;
using SolmeBex.Utils;
using static SolmeBex.Utils.AppHelper;

namespace SolmeBex.Business
{
    public class BusinessTorrera

    {
        private static ILog log = LogManager.GetLogger(typeof(BusinessTorrera).Name);
        public static string EXIT_KEYWORD = "exit";
        public static string TYPE_SOLMEBEX = "SolmeBex";
        private static BusinessTorrera businessTorrera = null;
        /// <summary>
        /// Set by the caller before a create request, and run with the parsed reply, which may be
        /// null if the payload did not parse.
        /// </summary>
        public static CreateMeetingCallbackFunction createMeetingFunc = null;
        /// <summary>
        /// Ids of requests still awaiting a reply, guarded by a lock because replies and requests
        /// can touch it from different threads.
        /// </summary>
        private static List<string> msgList = new List<string>();
        private static List<MeetingInfo> meetingList = new List<MeetingInfo>();

        public delegate void CreateMeetingCallbackFunction(ScheduleMeetingResult smr);

        /// <summary>
        /// The first call creates the instance and points the TCP client at port 10001 on the
        /// loopback address, and later calls return the same instance without initializing the
        /// client again.
        /// </summary>
        public static BusinessTorrera getInstance()
        {
            if (businessTorrera == null)
            {
                businessTorrera = new BusinessTorrera();
                TcpSocketClient.GetInstance().Init(10001, "127.0.0.1");
            }

            return businessTorrera;
        }

        public static void OutlookPluginMessageProc(NamedPipeProtocol msg)
        {
            // A reply whose id was never registered, or was already handled, is dropped here, and
            // the check removes the id.
            if (!NeedDo(msg.messageId))
                return;
            if (msg.subtype.Equals(MessageType.TorreraWithoutLogin))
            {
                // A nonzero result counts as failure, and only then are the loading form closed
                // and the user told.
                var result = AppHelper.getInstance().StartTorreraApp();
                if (result != 0)
                {
                    AppHelper.getInstance().CloseLoadingFrm(true);
                    AppHelper.getInstance().OpenMessageBox("启动云会通App异常，请确认已安装应用或者手动启动应用。");
                    return;
                }
            }
            else if (msg.subtype.Equals(MessageType.GetShareInfo))
            {
                var jsonResult = JsonUtil.toObject(msg.data, typeof(ScheduleMeetingResult)) as ScheduleMeetingResult;
                var appointmentParam = new AppointmentPARAM();
                // The null-conditionals leave a field null when shareInfo is missing, and
                // IsNullOrEmpty treats null as empty.
                appointmentParam.meetingUrl = jsonResult?.shareInfo?.shareUrl;
                appointmentParam.phoneMeetingNum = jsonResult?.shareInfo?.pstnNumber;
                appointmentParam.cloudMeetingNum = jsonResult?.shareInfo?.number;
                appointmentParam.userName = jsonResult?.shareInfo?.userName;

                // This fails only when the URL, the cloud number and the phone number are all
                // empty, as in a reply with no shareInfo. The user name is not checked.
                if (appointmentParam.IsNullOrEmpty())
                {
                    AppHelper.getInstance().CloseLoadingFrm(true);
                    AppHelper.getInstance().OpenMessageBox("获取会议信息失败！");
                    return;
                }
                AppHelper.getInstance().CloseLoadingFrm(true);
                Globals.ThisAddIn.CreateAppointmentItem(appointmentParam);

            }
            else if (msg.subtype.Equals(MessageType.CreateMeeting))
            {
                ScheduleMeetingResult jsonResult = JsonUtil.toObject(msg.data, typeof(ScheduleMeetingResult)) as ScheduleMeetingResult;
                AppHelper.getInstance().CloseLoadingFrm(true);
                // AddMeetingInfo ignores a null meeting, so a failed or unparsed reply records
                // nothing but still reaches the callback.
                AddMeetingInfo(jsonResult?.meeting?.data);
                //outlook回调函数,创建会议条目
                if (createMeetingFunc != null)
                {
                    createMeetingFunc(jsonResult);
                }
            }
            else if (msg.subtype.Equals(MessageType.StartMeeting))
            {
                AppHelper.getInstance().CloseLoadingFrm(true);
            }
            else if (msg.subtype.Equals(MessageType.CancelMeeting))
            {
                AppHelper.getInstance().CloseLoadingFrm(true);
                // The loading form is closed before parsing, so it closes whether or not the reply
                // is valid.
                ScheduleMeetingResult jsonResult = JsonUtil.toObject(msg.data, typeof(ScheduleMeetingResult)) as ScheduleMeetingResult;
                // A reply that cannot be parsed, or has no meeting, counts as a failure.
                if (jsonResult != null && jsonResult.meeting != null && jsonResult.meeting.status)
                {
                    AppHelper.getInstance().OpenMessageBox("取消会议成功");
                    return;
                }
                else
                {
                    AppHelper.getInstance().OpenMessageBox("取消会议失败");
                    return;
                }
            }
        }

        public void Appointment()
        {
            try
            {
                NamedPipeProtocol npp = new NamedPipeProtocol();
                npp.type = TYPE_SOLMEBEX;
                npp.subtype = MessageType.GetShareInfo;
                npp.data = null;
                // The id is registered before the request is handed on, so the reply can pass
                // NeedDo.
                AddMsg(npp.messageId);
                Globals.ThisAddIn.IsRequestMeeting = false;
                // The request and this singleton go to OpenLoadingFrm, which shows the loading
                // form while the request is in progress.
                AppHelper.getInstance().OpenLoadingFrm(npp, getInstance());
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so the ribbon click handler never sees
                // them.
                log.Error("Appointment : " + e.Message);
            }
        }

        public void CreateMeeting(CreateMeetingParams param)
        {
            try
            {
                NamedPipeProtocol npp = new NamedPipeProtocol();
                npp.type = TYPE_SOLMEBEX;
                npp.subtype = MessageType.CreateMeeting;
                // The create parameters go as the JSON data, and the reply is handled by the
                // CreateMeeting branch above.
                npp.data = JsonUtil.toJson(param);
                AddMsg(npp.messageId);
                // Marks that a meeting is being requested and not cancelled before the request
                // leaves.
                Globals.ThisAddIn.IsRequestMeeting = true;
                Globals.ThisAddIn.IsCancelMeeting = false;
                AppHelper.getInstance().OpenLoadingFrm(npp, getInstance());
            }
            catch (Exception e)
            {
                log.Error("CreateMeeting : " + e.Message);
            }
        }

        public void StartMeeting()
        {
            try
            {
                NamedPipeProtocol npp = new NamedPipeProtocol();
                npp.type = TYPE_SOLMEBEX;
                npp.subtype = MessageType.StartMeeting;
                npp.data = null;
                AddMsg(npp.messageId);
                Globals.ThisAddIn.IsRequestMeeting = false;
                AppHelper.getInstance().OpenLoadingFrm(npp, getInstance());
            }
            catch (Exception e)
            {
                log.Error("StartMeeting : " + e.Message);
            }
        }

        public void CloseLoadingFrm()
        {
            AppHelper.getInstance().CloseLoadingFrm(true);
        }

        public void CancelMeeting(MeetingInfo info)
        {
            try
            {
                // A null meeting sends nothing and shows no message.
                if (info == null)
                    return;
                NamedPipeProtocol npp = new NamedPipeProtocol();
                npp.type = TYPE_SOLMEBEX;
                npp.subtype = MessageType.CancelMeeting;
                // The payload is only the scheduled meeting id, serialized as a JSON string.
                npp.data = JsonUtil.toJson(info.scheduledMeetingId);
                AddMsg(npp.messageId);

                // A cancel request goes straight to the TCP client without a loading form, and a
                // false return is reported and logged with the meeting's details.
                if (!TcpSocketClient.GetInstance().SendData(JsonUtil.toJson(npp), getInstance()))
                {
                    AppHelper.getInstance().OpenMessageBox("取消会议请求失败");
                    log.Error(string.Format("取消会议请求失败!MeetingNumber:{0};scheduledMeetingID:{1};MeetingTitle:{2};", info.number, info.scheduledMeetingId, info.title));
                }
            }
            catch (Exception e)
            {
                log.Error(string.Format("CancelMeeting : {0} ; MeetingID is {1}", e.Message, info.scheduledMeetingId));
            }
        }

        public static void AddMsg(string msgId)
        {
            lock (msgList)
            {
                if (!msgList.Contains(msgId))
                    msgList.Add(msgId);
            }
        }

        public static void RemoveMsg(string msgId)
        {
            lock (msgList)
            {
                if (msgList.Contains(msgId))
                    msgList.Remove(msgId);
            }
        }

        public static void ClearMsg()
        {
            lock (msgList)
            {
                msgList.Clear();
            }
        }

        /// <summary>
        /// Registered ids are consumed here: with 'a' pending, the first call returns true and
        /// removes it, and a second call returns false.
        /// </summary>
        public static bool NeedDo(string msgId)
        {
            lock (msgList)
            {
                if (msgList.Contains(msgId))
                {
                    msgList.Remove(msgId);
                    return true;
                }

                return false;
            }
        }

        public static void AddMeetingInfo(MeetingInfo info)
        {
            lock (meetingList)
            {
                // Null is ignored and duplicates are skipped, comparing by reference.
                if (info != null && !meetingList.Contains(info))
                    meetingList.Add(info);
            }
        }

        public static bool RemoveMeetingInfo(MeetingInfo info)
        {
            lock (meetingList)
            {
                // Returns false for null or a meeting that is not stored, and otherwise the result
                // of the removal.
                if (info == null || !meetingList.Contains(info))
                    return false;
                return meetingList.Remove(info);
            }
        }

        public static MeetingInfo FindMeetingInfo(Predicate<MeetingInfo> match)
        {
            lock (meetingList)
            {
                // A null predicate yields null, and otherwise the first stored meeting that
                // matches is returned.
                if (match == null)
                    return null;
                return meetingList.Find(match);
            }
        }

        public static MeetingInfo GetMeetingInfo(int index = 0)
        {
            lock (meetingList)
            {
                // An empty list or an index at or past the end yields null.
                if (index >= meetingList.Count || meetingList.Count == 0)
                    return null;
                if (index < 0 && meetingList.Count > 0)
                {
                    // A negative index counts from the end: with 3 meetings, -1 gives index 2, and
                    // -5 is clamped to 0.
                    index = Math.Max(meetingList.Count + index, 0);
                }
                return meetingList[index];
            }
        }
    }
}
