/*
 * Defines the data shapes carried as JSON in the message payloads. ScheduleMeetingResult pairs a
 * scheduling outcome with share details, ScheduleResult carries the status, error code and created
 * meeting, and CreateMeetingParams is serialized as the data of a create request.
 */
namespace SolmeBex.Beans
{
    public class ScheduleMeetingResult
    {
        public ScheduleResult meeting;
        public ShareInfo shareInfo;
    }

    public class ScheduleResult
    {
        public bool status;
        public int errorCode;
        public MeetingInfo data;
        public bool createPermission;
    }

    /// <summary>
    /// No Equals override, so list lookups of MeetingInfo compare by reference and two objects with
    /// the same id count as different.
    /// </summary>
    public class MeetingInfo
    {
        public string number;
        public string scheduledMeetingId;
        public string title;
    }

    public class ShareInfo
    {
        public string number;
        public string password;
        public string shareUrl;
        public string inviteUrl;
        public string invokSchema;
        public string displayName;
        public string linkNumber;
        public string pstnNumber;
        public string voiceNumber;
        public string userName;
        public string userAvatar;
        public string userProfileId;
    }

    public class CreateMeetingParams
    {
        public long startTime;
        public long endTime;
        public string title;
    }
}
