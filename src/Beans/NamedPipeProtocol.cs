/*
 * Defines the envelope for messages exchanged with the meeting app: an id, a type, a subtype
 * naming the operation and a data payload. It also holds the subtype constants that the reply
 * handler compares against.
 */
using System;
using SolmeBex.Utils;

namespace SolmeBex.Beans
{
    public class NamedPipeProtocol
    {
        public string messageId;
        public string type;
        public string subtype;
        public string data;

        public NamedPipeProtocol()
        {
            // The id comes from the current time, so each new request gets an id that its reply
            // can be matched against.
            messageId = Common.GetTimeStamp(DateTime.Now).ToString();
        }
    }

    public class MessageType
    {
        public static string TorreraWithoutLogin = "TORRERA_WITHOUT_LOGIN";
        public static string GetShareInfo = "OL_GET_SHAREINFO";
        public static string CreateMeeting = "OL_CREATEMEETING";
        public static string StartMeeting = "OL_START_MEETING";
        public static string CancelMeeting = "OL_CANCEL_MEETING";

    }
}
