using System;
using System.IO;
using System.Reflection;

namespace SolmeBex
{
    public class AppPathUtils
    {
        // appdata目录路径
        private static string gUserAppDataPath = GetUserAppDataPath();

        private const string DevPostfix = "Dev";
        private const string portraitPath = "portrait";
        private const string logPath = "log";

        private static string GetUserAppDataPath()
        {
            // The add-in's own assembly: an add-in is never the entry assembly, its host is.
            var assembly = typeof(AppPathUtils).Assembly;
            var type = typeof(AssemblyCompanyAttribute);
            // Throws when the assembly has no AssemblyCompany attribute, and because this runs
            // from a static initializer, any use of the class then fails.
            var attribute = (AssemblyCompanyAttribute)(assembly.GetCustomAttributes(type, false))[0];
            var companyName = attribute.Company;
            // "Dev" is appended straight to the assembly name with no separator, e.g.
            // %APPDATA%\Company\AppDev.
            return Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), companyName), assembly.GetName().Name)+ DevPostfix;
        }

        public static string GetAppDataPath()
        {
            return gUserAppDataPath;
        }

        public static string GetPortraitDir()
        {
            return gUserAppDataPath + @"\" + portraitPath;
        }

        public static string GetLogDir()
        {
            return gUserAppDataPath + @"\" + logPath;
        }
    }
}
