/*
 * Holds static helpers for creating the log folder; reading, writing and checking registry values,
 * with errors logged and returned as empty or false; taking the first quoted part of a string;
 * making a millisecond timestamp; and rounding a time up to the next half hour. It also declares a
 * native crash-handler entry point in WinXYSDK.dll.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using SolmeBex.Service.MySocket;

namespace SolmeBex.Utils
{
    public class Common
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(Common).Name);

        /// <summary>
        /// The DLL is loaded on the first call, and that call throws DllNotFoundException if the
        /// DLL cannot be found.
        /// </summary>
        [DllImport("WinXYSDK.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void setup_crash_handler(String appPath);

        public static void CheckLogPath(string logpath)
        {
            if (!Directory.Exists(logpath))
            {
                // A file with the same name would block CreateDirectory, so it is deleted first.
                if (File.Exists(logpath))
                    File.Delete(logpath);

                Directory.CreateDirectory(logpath);
            }
        }

        /// <summary>
        /// Returns an empty string when the subkey is missing, or when the value is missing.
        /// </summary>
        public static String ReadRegedit(RegistryKey key, string path, string readKey)
        {
            string value = string.Empty;
            try
            {
                RegistryKey localKey = key.OpenSubKey(path);
                if (localKey != null)
                {
                    value = localKey.GetValue(readKey, string.Empty).ToString();
                    localKey.Close();
                }
            }
            catch(Exception e)
            {
                log.Error("ReadRegedit, e: " + e);
            }
            return value;
        }

        /// <summary>
        /// Opens the subkey writable and never creates it, so a missing subkey gives false, as does
        /// any exception from SetValue.
        /// </summary>
        public static Boolean WriteRegedit(RegistryKey rkey, string path, string key, Object value, RegistryValueKind vKind)
        {
            Boolean b = false;
            try
            {
                RegistryKey localKey = rkey.OpenSubKey(path,true);
                if (localKey != null)
                {
                    localKey.SetValue(key, value, vKind);
                    b = true;
                    localKey.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("WriteRegedit, e: " + e);
            }
            return b;
        }

        public static bool CheckRegeditKeyExist(RegistryKey rkey, string path, string Key)
        {
            bool b = false;
            try
            {
                RegistryKey localKey = rkey.OpenSubKey(path);
                if (localKey != null)
                {
                    String [] names = localKey.GetValueNames();
                    foreach (String name in names)
                    {
                        // The names are compared with ==, so case must match exactly.
                        if (name == Key)
                        {
                            b = true; 
                            break;
                        }
                    }
                    localKey.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("CheckRegeditKeyExist, e: " + e);
            }
            return b;
        }

        /// <summary>
        /// Returns the text between the first two double quotes. With no quote, or only one, the
        /// length passed to Substring is negative and it throws ArgumentOutOfRangeException.
        /// </summary>
        public static string getSubStringMid(string sContent)
        {
            if (sContent == null || string.IsNullOrEmpty(sContent))
            {
                return string.Empty;
            }

            int firstNum = sContent.IndexOf("\"");
            int nextNum = sContent.IndexOf("\"", firstNum + 1);
            return sContent.Substring(firstNum+1, nextNum -firstNum -1);
        }

        //获取时间戳
       
        public static long GetTimeStamp(DateTime dt)
        {

            // ToLocalTime treats the unspecified 1970-01-01 as UTC, so dt is taken as local time.
            // At UTC+8, dateStart is 08:00 local, and dt of 08:00:01 that day gives 1000.
            DateTime dateStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            return (long)(dt - dateStart).TotalMilliseconds;

        }
        //获取最近的半点或整点
        public static DateTime GetLastHalfHour(DateTime dt)
        {
            DateTime lastTime;
            // Drops seconds and smaller units, so dt.Second is 0 below. For example, 10:17:45
            // becomes 10:17 and then 10:30, and 10:45:20 becomes 11:45 minus 45 minutes, which is
            // 11:00. An exact 10:30 gives 11:00, so the result is always later than dt.
            dt = dt.AddTicks(-(dt.Ticks % TimeSpan.TicksPerMinute));
            if (dt.Minute < 30)
            {
                lastTime = dt.AddMinutes(30 - dt.Minute);
            }
            else
            {
                lastTime = dt.AddHours(1);
                lastTime -= new TimeSpan(0, dt.Minute, dt.Second);
            }
            return lastTime;
        }
    }
}
