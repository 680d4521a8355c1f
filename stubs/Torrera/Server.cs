// Stand-in for the 云会通 desktop app, the server that SolmeBex talks to over TCP on
// 127.0.0.1:10001; it is not that app. See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorreraStandIn
{
    /// <summary>
    /// Answers each JSON message with one message: the same messageId and subtype, type SolmeBex,
    /// and data a JSON string. The signed-in account is read from its file at each request; with
    /// no userName it is signed out.
    /// </summary>
    public class Server
    {
        public const int Port = 10001;

        private readonly string accountPath;
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        private readonly List<Meeting> meetings = new List<Meeting>();
        private long lastNumber = 900000000;

        private class Meeting
        {
            public long Start, End;
            public JObject Data;
        }

        public Server(string accountPath)
        {
            this.accountPath = accountPath;
        }

        /// <summary>
        /// Listens and serves each connection on its own thread. Throws SocketException when the
        /// port is taken.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var buffer = new byte[1048576];
                int count;
                try
                {
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Messages the add-in sent back to back may arrive in one read.
                        var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(buffer, 0, count))) { SupportMultipleContent = true };
                        while (reader.Read())
                        {
                            JObject request = JObject.Load(reader);
                            Console.WriteLine("request: " + request.ToString(Formatting.None));
                            string answer = Answer(request).ToString(Formatting.None);
                            Console.WriteLine("answer: " + answer);
                            byte[] bytes = Encoding.UTF8.GetBytes(answer);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (IOException)
                {
                    // the add-in closed the connection
                }
            }
        }

        private JObject Answer(JObject request)
        {
            string subtype = (string)request["subtype"];
            JObject account = JObject.Parse(File.ReadAllText(accountPath));
            var data = new JObject();
            if (string.IsNullOrEmpty((string)account["userName"]))
            {
                subtype = "TORRERA_WITHOUT_LOGIN";
            }
            else if (subtype == "OL_GET_SHAREINFO")
            {
                data["shareInfo"] = account;
            }
            else if (subtype == "OL_START_MEETING")
            {
                Console.WriteLine("meeting started in room {0} of {1}", account["number"], account["userName"]);
                data["shareInfo"] = account;
            }
            else if (subtype == "OL_CREATEMEETING")
            {
                data["meeting"] = Book(JObject.Parse((string)request["data"]));
            }
            else if (subtype == "OL_CANCEL_MEETING")
            {
                data["meeting"] = new JObject { ["status"] = Cancel(JsonConvert.DeserializeObject<string>((string)request["data"])) };
            }
            return new JObject
            {
                ["messageId"] = request["messageId"],
                ["type"] = "SolmeBex",
                ["subtype"] = subtype,
                ["data"] = data.ToString(Formatting.None)
            };
        }

        /// <summary>
        /// Books a meeting with a new number and id. An end not after the start gives 500002, a time
        /// that overlaps a booked meeting 500001.
        /// </summary>
        private JObject Book(JObject param)
        {
            long start = (long)param["startTime"], end = (long)param["endTime"];
            lock (meetings)
            {
                int errorCode = end <= start ? 500002 : meetings.Any(m => m.Start < end && start < m.End) ? 500001 : 0;
                if (errorCode != 0)
                    return new JObject { ["status"] = false, ["errorCode"] = errorCode, ["createPermission"] = true };
                var meeting = new Meeting
                {
                    Start = start,
                    End = end,
                    Data = new JObject
                    {
                        ["number"] = (++lastNumber).ToString(),
                        ["scheduledMeetingId"] = Guid.NewGuid().ToString("N"),
                        ["title"] = param["title"]
                    }
                };
                meetings.Add(meeting);
                Console.WriteLine("booked: {0} from {1:yyyy-MM-dd HH:mm} to {2:yyyy-MM-dd HH:mm}", meeting.Data.ToString(Formatting.None), LocalTime(start), LocalTime(end));
                return new JObject { ["status"] = true, ["createPermission"] = true, ["data"] = meeting.Data };
            }
        }

        private bool Cancel(string scheduledMeetingId)
        {
            lock (meetings)
            {
                int removed = meetings.RemoveAll(m => (string)m.Data["scheduledMeetingId"] == scheduledMeetingId);
                Console.WriteLine("cancelled {0}: {1}", scheduledMeetingId, removed > 0);
                return removed > 0;
            }
        }

        private static DateTime LocalTime(long milliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;
        }
    }
}
