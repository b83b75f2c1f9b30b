/*
 * Keeps an XML error log on disk. Each call loads the whole file, or starts a new ErrorLog root
 * when no file exists, then appends one Error element and saves the whole document back.
 */
using System;
using System.IO;
using System.Xml;

namespace BLL
{
    public class ErrorLogHandler
    {
        /// <summary>
        /// Appends one entry to the XML log file at sLogPath (created when missing); returns the number of entries.
        /// </summary>
        public int nInsertToLog(string sLogPath, string sSource, string sMessage, string sStackTrace, string sExtra)
        {
            XmlDocument oLog = new XmlDocument();
            if (File.Exists(sLogPath))
                oLog.Load(sLogPath);
            else
                oLog.AppendChild(oLog.CreateElement("ErrorLog"));

            XmlElement oEntry = oLog.CreateElement("Error");
            oEntry.SetAttribute("Date", DateTime.Now.ToString("s"));
            oEntry.SetAttribute("Source", sSource);
            foreach (string[] oPart in new[] { new[] { "Message", sMessage }, new[] { "StackTrace", sStackTrace }, new[] { "Extra", sExtra } })
                oEntry.AppendChild(oLog.CreateElement(oPart[0])).InnerText = oPart[1] ?? "";
            oLog.DocumentElement.AppendChild(oEntry);
            oLog.Save(sLogPath);
            // ChildNodes counts every node under the root, so a log that held 3 entries gives 4.
            return oLog.DocumentElement.ChildNodes.Count;
        }
    }
}
