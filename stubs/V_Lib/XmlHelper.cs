// Stand-in for V_Lib's XML helpers (outside package): files read and written with System.IO.
using System;
using System.IO;

namespace V_Lib
{
    /// <summary>Outcome of CreateXML: error is true when writing failed, Message says why (or the path written).</summary>
    public class XmlReturn
    {
        public bool error;
        public string Message;
    }

    public static class XmlHelper
    {
        /// <summary>The file's text, or "" when it is missing or unreadable.</summary>
        public static string LoadXML(string path)
        {
            try
            {
                path = LocalPath(path);
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>Writes xml to directory/fileName, creating the directory.</summary>
        public static XmlReturn CreateXML(string directory, string fileName, string xml)
        {
            try
            {
                directory = LocalPath(directory);
                Directory.CreateDirectory(directory);
                string path = Path.Combine(directory, LocalPath(fileName));
                File.WriteAllText(path, xml ?? "");
                return new XmlReturn { error = false, Message = path };
            }
            catch (Exception e)
            {
                return new XmlReturn { error = true, Message = e.Message };
            }
        }

        // The game builds some paths with Windows '\' separators; elsewhere they become '/'.
        static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
        }
    }
}
