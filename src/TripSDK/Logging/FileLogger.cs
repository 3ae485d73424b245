/*
 * Appends HTML-formatted log entries to a per-day .htm file under the folder set by the LogPath
 * app setting, nested as Logs, then year, then English month name. logDebug writes only when the
 * isLog setting equals 1. logError turns an exception's message, inner exception and stack trace
 * into text and writes it without checking isLog. Both go through WriteToFile, which gets the day
 * file from GetLocation_ofFile, adds any order ID, wraps the text with LogsStyle and appends it.
 * Errors while finding or writing the file are caught and printed to the console instead of being
 * thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Configuration;

namespace Logging
{
    public static class FileLogger
    {
        #region "Log Debug,Error"
        public static void logDebug(string msg, string Logtype = "Debug", string OrderDetailID = "")
        {
            try
            {
                // Convert.ToInt32 turns a missing setting (null) into 0, which turns logging off.
                // A non-numeric value throws FormatException, and the catch below then records
                // that error.
                if (Convert.ToInt32(ConfigurationManager.AppSettings["isLog"]) == 1)
                {
                    if (string.IsNullOrEmpty(Logtype)) //If not mentioned then default will be Debug
                    {
                        Logtype = "Debug";
                    }
                    WriteToFile(msg, Logtype, OrderDetailID);
                }
            }
            catch (Exception ex)
            {
                // logError does not check isLog, so this failure is written even when debug output
                // is turned off.
                logError("Class : FileLogger , Method : LogDebug", ex, OrderDetailID);
            }
        }
        public static void logError(string msg, Exception ex, string OrderDetailID = "")
        {
            string strInnerException = string.Empty;
            try
            {
                // Convert.ToString gives an empty string when there is no inner exception, which
                // selects the shorter layout below.
                strInnerException = Convert.ToString(ex.InnerException);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
            }
            string strLogText = string.Empty;
            if (!string.IsNullOrEmpty(strInnerException))
            {
                // The "<br />" tags make the line breaks show when the .htm file opens in a
                // browser, and Environment.NewLine keeps the raw file readable.
                strLogText = msg + Environment.NewLine + "<br />Error Message: " + ex.Message + Environment.NewLine + "<br />Inner Exception: <br />" + strInnerException + Environment.NewLine + "<br />--------------------------StackTrace Message:------------------------------ <br />" + ex.StackTrace;
            }
            else
            {
                strLogText = msg + Environment.NewLine + "<br /> Error Message: " + ex.Message + Environment.NewLine + "<br /> --------------------------StackTrace Message:------------------------------ <br />" + ex.StackTrace;
            }
            // The "exception" action makes LogsStyle wrap this text in the red Exception Start/End
            // block.
            WriteToFile(strLogText, "exception", OrderDetailID);
        }
        #endregion
        #region Folder Creation
        /// <summary>
        /// Builds LogPath\Logs\&lt;year&gt;\&lt;MonthName&gt;\ and creates the year and month
        /// folders if they are missing. For any type other than "logimei" it adds the two-digit day
        /// file, so the 5th of the month gives ...\05.htm.
        /// </summary>
        public static string GetLocation_ofFile(string _LogType)
        {
            string result = string.Empty;
            try
            {
                // A fixed en-US culture keeps month folder names in English, whatever the server's
                // culture.
                string strMonthName = DateTime.Today.ToString("MMMM",
                    new System.Globalization.CultureInfo("en-US"));
                // If LogPath is missing, calling ToString on null throws, and the method returns
                // an empty result from the catch.
                result = ConfigurationManager.AppSettings["LogPath"].ToString() + Path.DirectorySeparatorChar;
                result += "Logs" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(result + DateTime.Today.Year))
                {
                    Directory.CreateDirectory(result + DateTime.Today.Year);
                }
                result = result + DateTime.Today.Year + Path.DirectorySeparatorChar;
                if (!Directory.Exists(result + strMonthName))
                {
                    Directory.CreateDirectory(result + strMonthName);
                }
                result = result + strMonthName + Path.DirectorySeparatorChar;
                // The comparison ignores case. This branch returns a folder path ending in a
                // separator, with no file name.
                if (_LogType.ToLower() == "logimei")
                {
                    if (!Directory.Exists(result + "IMEI_Filtered"))
                    {
                        Directory.CreateDirectory(result + "IMEI_Filtered");
                    }
                    result += "IMEI_Filtered" + Path.DirectorySeparatorChar;
                }
                else
                {
                    // Every entry made on the same day appends to this one file.
                    result = result + DateTime.Today.ToString("dd") + ".htm";
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
            }
            // After an exception this holds only the part built so far, and it may be empty.
            return result;
        }
        #endregion
        #region Logs Style
        /// <summary>
        /// Turns an action name into an HTML fragment that wraps the message. Any unknown action
        /// falls to default and renders like "debug".
        /// </summary>
        public static StringBuilder LogsStyle(string _message, string Action)
        {
            StringBuilder strLog = new StringBuilder();
            // Lowercasing and trimming let values such as "START " or "Stop" match the cases
            // below.
            switch (Action.ToLower().Trim())
            {
                case "start":
                    strLog.Append("<br><br>");
                    strLog.Append("<strong><font color=brown>");
                    strLog.Append("******************** " + _message + "********************");
                    strLog.Append("</font></strong>");
                    strLog.Append("<br>");
                    strLog.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                    strLog.Append("Date - " + DateTime.Now);
                    strLog.Append("<br>");
                    strLog.Append("UTC Date - " + DateTime.UtcNow);
                    strLog.Append("<br>");
                    break;
                // Produces the same markup as "start".
                case "startimei":
                    strLog.Append("<br><br>");
                    strLog.Append("<strong><font color=brown>");
                    strLog.Append("******************** " + _message + "********************");
                    strLog.Append("</font></strong>");
                    strLog.Append("<br>");
                    strLog.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                    strLog.Append("Date - " + DateTime.Now);
                    strLog.Append("<br>");
                    strLog.Append("UTC Date - " + DateTime.UtcNow);
                    strLog.Append("<br>");
                    break;
                // Unlike "start", this has no space after the leading asterisks or indent before
                // the date, and it ends with a closing bar of asterisks.
                case "stop":
                    strLog.Append("<br><br>");
                    strLog.Append("<strong><font color=brown>");
                    strLog.Append("********************" + _message + "********************");
                    strLog.Append("</font></strong>");
                    strLog.Append("<br>");
                    strLog.Append("Date - " + DateTime.Now);
                    strLog.Append("<br>");
                    strLog.Append("UTC Date - " + DateTime.UtcNow);
                    strLog.Append("<br>");
                    strLog.Append("****************************************");
                    strLog.Append("<br><br>");
                    break;
                case "debug":
                    strLog.Append("<br>");
                    strLog.Append("-> " + _message);
                    break;
                // The date, UTC date and message each sit under a red bold heading between start
                // and end rules.
                case "exception":
                    strLog.Append("<br><br>");
                    strLog.Append("<font color=red>");
                    strLog.Append("<strong>");
                    strLog.Append("==================== Exception Start ====================");
                    strLog.Append("</strong>");
                    strLog.Append("</font>");
                    strLog.Append("<br>");
                    strLog.Append("<font color=red>");
                    strLog.Append("<strong>");
                    strLog.Append("Exception Time :-");
                    strLog.Append("</strong>");
                    strLog.Append("</font>");
                    strLog.Append("<br>");
                    strLog.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                    strLog.Append("Date - " + DateTime.Now);
                    strLog.Append("<br><br>");
                    strLog.Append("UTC Date - " + DateTime.UtcNow);
                    strLog.Append("<br><br>");
                    strLog.Append("<font color=red>");
                    strLog.Append("<strong>");
                    strLog.Append("Exception Message :-");
                    strLog.Append("</strong>");
                    strLog.Append("</font>");
                    strLog.Append("<br>");
                    strLog.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                    strLog.Append("<font color=red>");
                    strLog.Append(_message);
                    strLog.Append("</font>");
                    strLog.Append("<br><br>");
                    strLog.Append("<font color=red>");
                    strLog.Append("<strong>");
                    strLog.Append("==================== Exception End ====================");
                    strLog.Append("</strong>");
                    strLog.Append("</font>");
                    strLog.Append("<br><br>");
                    break;
                // Matches "stop" except for the double line breaks after each date line.
                case "invalid":
                    strLog.Append("<br><br>");
                    strLog.Append("<strong><font color=brown>");
                    strLog.Append("********************" + _message + "********************");
                    strLog.Append("</font></strong>");
                    strLog.Append("<br>");
                    strLog.Append("Date - " + DateTime.Now);
                    strLog.Append("<br><br>");
                    strLog.Append("UTC Date - " + DateTime.UtcNow);
                    strLog.Append("<br><br>");
                    strLog.Append("****************************************");
                    strLog.Append("<br><br>");
                    break;
                default:
                    strLog.Append("<br>");
                    strLog.Append("-> " + _message);
                    break;
            }
            return strLog;
        }
        #endregion
        #region Write To File
        /// <summary>
        /// Btag is the order ID. When it is set, it is put at the front of the message before
        /// styling.
        /// </summary>
        public static void WriteToFile(string _message, string Action, string Btag = "")
        {
            string strPath = string.Empty;
            try
            {
                #region Write Logs as per given folder structure...
                // "AllLogs" is not "logimei", so the path is always the day's .htm file.
                strPath = GetLocation_ofFile("AllLogs");
                string strAction = Action;
                // This check is exact and case-sensitive and runs before lowercasing. So
                // "StartIMEI" is not remapped and still gets the "startimei" header in LogsStyle.
                if (Action == "startimei") //Written as a DEBUG entry in AllLogs
                {
                    strAction = "debug";
                }
                if (!string.IsNullOrEmpty(Btag)) //Ties the entry to its order
                {
                    _message = "OrderDetailID : " + Btag + " , " + _message;
                }
                StringBuilder strLog = LogsStyle(_message, strAction.ToLower().Trim());
                // With append set to true, a missing file is created and existing entries are
                // kept. The using block flushes and closes the file after each entry.
                using (StreamWriter swriter = new StreamWriter(strPath, true))
                {
                    swriter.Write(strLog.ToString());
                }
                #endregion
            }
            catch (Exception exp)
            {
                // Covers an empty path from GetLocation_ofFile and file access errors alike.
                Console.WriteLine(exp);
            }
        }
        #endregion
    }
}
