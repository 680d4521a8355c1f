/*
 * Holds the meeting link, the cloud and phone meeting numbers and the user name used to fill a new
 * appointment, and checks whether any meeting detail arrived.
 */
namespace SolmeBex.Beans
{
    public class AppointmentPARAM
    {
        public string meetingUrl;
        public string cloudMeetingNum;
        public string phoneMeetingNum;
        public string userName;

        public AppointmentPARAM()
        {
            // Every field starts as an empty string, so a fresh instance reports empty.
            meetingUrl = string.Empty;
            cloudMeetingNum = string.Empty;
            phoneMeetingNum = string.Empty;
            userName = string.Empty;
        }

        /// <summary>
        /// One non-empty meeting field makes this false, and userName plays no part in it.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            return string.IsNullOrEmpty(meetingUrl) && string.IsNullOrEmpty(cloudMeetingNum) &&
    string.IsNullOrEmpty(phoneMeetingNum);
        }
    }
}
