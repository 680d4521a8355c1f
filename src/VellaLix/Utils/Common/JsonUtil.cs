/*
 * Wraps two JSON libraries: Json.NET in toJson and toObject, and DataContractJsonSerializer in
 * toJson2 and toObject2. On failure, the two deserializers return null and toJson2 returns an
 * empty string, each logging at Debug level, while toJson lets exceptions through. TcpSocketClient
 * parses incoming messages with toObject2, and LoadingFrm serializes outgoing requests with
 * toJson.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace VellaLix.Utils.Common
{
    public class JsonUtil
    {
        private static log4net.ILog mLogger = log4net.LogManager.GetLogger("JsonUtil");
        public static String toJson(Object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
        public static Object toObject(String text, Type type)
        {
            try
            {
                // JSON null values are skipped, so the matching members keep the values the
                // constructor gave them.
                var jsonSetting = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                return JsonConvert.DeserializeObject(text, type, jsonSetting);
            }
            catch (Exception e)
            {
                mLogger.Debug(e.StackTrace);
                mLogger.Debug(String.Format("JsonConvert Text:{0},type:{1}", text, type?.Name));
            }
            return null;
        }
        #region System json
        public static string toJson2(Object obj)
        {
            string strResult = "";
            try
            {
                // A null obj throws here, which the catch turns into an empty string.
                DataContractJsonSerializer jsonSer = new DataContractJsonSerializer(obj.GetType());
                using (MemoryStream strm = new MemoryStream())
                {
                    jsonSer.WriteObject(strm, obj);
                    strResult = Encoding.UTF8.GetString(strm.ToArray());
                }
            }
            catch (Exception e)
            {
                mLogger.Debug(e.StackTrace);
            }
            return strResult;
        }

        public static Object toObject2(string text, Type type)
        {
            Object oj = null;
            try
            {
                // Member names follow the type's data contract, not Json.NET attributes, so the
                // same type can map differently in toObject.
                DataContractJsonSerializer deserializer = new DataContractJsonSerializer(type);

                using (MemoryStream msm = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                {
                    oj = deserializer.ReadObject(msm);
                }
            }
            catch (Exception e)
            {
                mLogger.Debug(e.StackTrace);
            }
            return oj;

        }
        #endregion
    }
}
