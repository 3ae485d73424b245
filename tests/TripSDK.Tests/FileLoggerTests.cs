/*
 * Checks the HTML logger end to end. Each test gets a fresh temporary LogPath written into the app
 * settings, calls the logger, then reads back the day file under Logs/<year>/<month>/<dd>.htm.
 * Parallel runs are off because every test saves to the same config file. Date text is stripped
 * before comparing, so expected blocks don't depend on the clock. Dispose removes the whole
 * temporary tree.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TripSDK.Tests
{
    // The appSettings are process-wide: each test sets them in the test host's config.
    public class FileLoggerTests : IDisposable
    {
        /// <summary>
        /// The "N" Guid makes each test instance's folder unique, so files from one test never show
        /// up in another's reads.
        /// </summary>
        private readonly string logPath = Path.Combine(Path.GetTempPath(), "TripSDK.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string monthFolder;

        public FileLoggerTests()
        {
            // The en-US culture means the expected folder is the English month name, such as
            // "March", whatever the machine's culture is.
            monthFolder = Path.Combine(logPath, "Logs", DateTime.Today.Year.ToString(),
                DateTime.Today.ToString("MMMM", new CultureInfo("en-US")));
            // Every test starts with logging on and its own path; tests that need other values
            // overwrite them afterwards.
            SetAppSettings("1", logPath);
        }

        public void Dispose()
        {
            // Tests that expect nothing to be written leave no folder, and Directory.Delete would
            // throw on a missing one.
            if (Directory.Exists(logPath))
            {
                Directory.Delete(logPath, true);
            }
        }

        private static void SetAppSettings(string isLog, string logPath)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing the keys first leaves each one holding only the value added below.
            config.AppSettings.Settings.Remove("isLog");
            config.AppSettings.Settings.Remove("LogPath");
            config.AppSettings.Settings.Add("isLog", isLog);
            // Passing null leaves LogPath out entirely, to test the missing setting case.
            if (logPath != null)
            {
                config.AppSettings.Settings.Add("LogPath", logPath);
            }
            config.Save();
            // Save only writes the file; refreshing the section makes the next AppSettings read
            // load the new values instead of the cached ones.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// For example, on the 5th of a month this is "05.htm" inside the month folder.
        /// </summary>
        private string DayFile => Path.Combine(monthFolder, DateTime.Today.ToString("dd") + ".htm");

        /// <summary>
        /// Returns an empty string when no file exists, so tests can assert that nothing was
        /// logged.
        /// </summary>
        private string LogText => File.Exists(DayFile) ? File.ReadAllText(DayFile) : string.Empty;

        /// <summary>
        /// Cuts everything after "Date - " up to the next tag, including inside "UTC Date - ". For
        /// example, "Date - 3/5 10:02&lt;br&gt;" becomes "Date - &lt;br&gt;".
        /// </summary>
        private static string WithoutDates(string html) => Regex.Replace(html, "Date - [^<]*", "Date - ");

        [Fact]
        public void LogDebugWritesEachTypeWhenIsLogIsOne()
        {
            FileLogger.logDebug("Trip sync", "start");
            FileLogger.logDebug("Loading orders", "Debug");
            // The uppercase "STOP" is expected to produce the same block as "stop".
            FileLogger.logDebug("Trip sync", "STOP");

            string log = WithoutDates(LogText);
            Assert.StartsWith(WithoutDates(FileLogger.LogsStyle("Trip sync", "start").ToString()) + "<br>-> Loading orders", log);
            Assert.EndsWith(WithoutDates(FileLogger.LogsStyle("Trip sync", "stop").ToString()), log);
        }

        [Fact]
        public void LogDebugWritesNothingWhenIsLogIsNotOne()
        {
            SetAppSettings("0", logPath);
            FileLogger.logDebug("Loading orders");
            // With isLog set to "0", not even the folder is expected to be created.
            Assert.False(Directory.Exists(logPath));
        }

        [Fact]
        public void LogDebugLogsAnEmptyTypeAsDebug()
        {
            FileLogger.logDebug("No type given", "");
            Assert.Equal("<br>-> No type given", LogText);
        }

        [Fact]
        public void LogDebugWithoutLogPathNeitherThrowsNorWrites()
        {
            SetAppSettings("1", null);
            FileLogger.logDebug("Loading orders");
            // When LogPath is missing, an empty location is expected instead of an exception.
            Assert.Equal(string.Empty, FileLogger.GetLocation_ofFile("AllLogs"));
            Assert.False(Directory.Exists(logPath));
        }

        [Fact]
        public void LogErrorWritesTheInnerExceptionAndStackTrace()
        {
            Exception caught = null;
            try
            {
                // The exception is thrown rather than only constructed, so that caught.StackTrace
                // is filled in for the comparison on the stack trace line.
                throw new InvalidOperationException("Order failed", new TimeoutException("Server did not answer"));
            }
            catch (Exception ex)
            {
                caught = ex;
            }
            FileLogger.logError("Method : Sync", caught, "1001");

            string log = LogText;
            Assert.Contains("==================== Exception Start ====================", log);
            Assert.Contains("Method : Sync" + Environment.NewLine + "<br />Error Message: Order failed", log);
            Assert.Contains("<br />Inner Exception: <br />System.TimeoutException: Server did not answer", log);
            Assert.Contains("StackTrace Message:------------------------------ <br />" + caught.StackTrace + "</font>", log);
            Assert.Contains("==================== Exception End ====================", log);
        }

        [Fact]
        public void LogErrorWithoutInnerExceptionLeavesItOut()
        {
            FileLogger.logError("Method : Sync", new InvalidOperationException("Order failed"));

            string log = LogText;
            // Without an inner exception, the expected text has a space after "<br />", which
            // differs from the form checked at the earlier Error Message line.
            Assert.Contains("Method : Sync" + Environment.NewLine + "<br /> Error Message: Order failed", log);
            Assert.DoesNotContain("Inner Exception", log);
        }

        [Fact]
        public void GetLocationOfFileMakesTheMonthFolderAndNamesTheDayFile()
        {
            Assert.Equal(DayFile, FileLogger.GetLocation_ofFile("AllLogs"));
            Assert.True(Directory.Exists(monthFolder));
            // Asking for the location creates the folders but not the day file itself.
            Assert.False(File.Exists(DayFile));
        }

        [Fact]
        public void GetLocationOfFileMakesTheImeiFolderForLogImei()
        {
            // The expected IMEI location is a folder ending in a separator, not a file.
            string imeiFolder = Path.Combine(monthFolder, "IMEI_Filtered") + Path.DirectorySeparatorChar;
            Assert.Equal(imeiFolder, FileLogger.GetLocation_ofFile("LogIMEI"));
            Assert.True(Directory.Exists(imeiFolder));
        }

        /// <summary>
        /// Expected blocks per action: "start" and "startimei" match; "stop" and unknown words like
        /// "invalid" differ only in extra breaks; "debug" and any other word give an arrow line.
        /// </summary>
        [Theory]
        [InlineData("start", "<br><br><strong><font color=brown>******************** Trip sync********************</font></strong><br>&nbsp;&nbsp;&nbsp;&nbsp;Date - <br>UTC Date - <br>")]
        [InlineData("startimei", "<br><br><strong><font color=brown>******************** Trip sync********************</font></strong><br>&nbsp;&nbsp;&nbsp;&nbsp;Date - <br>UTC Date - <br>")]
        [InlineData("stop", "<br><br><strong><font color=brown>********************Trip sync********************</font></strong><br>Date - <br>UTC Date - <br>****************************************<br><br>")]
        [InlineData("invalid", "<br><br><strong><font color=brown>********************Trip sync********************</font></strong><br>Date - <br><br>UTC Date - <br><br>****************************************<br><br>")]
        [InlineData(" Exception ", "<br><br><font color=red><strong>==================== Exception Start ====================</strong></font><br><font color=red><strong>Exception Time :-</strong></font><br>&nbsp;&nbsp;&nbsp;&nbsp;Date - <br><br>UTC Date - <br><br><font color=red><strong>Exception Message :-</strong></font><br>&nbsp;&nbsp;&nbsp;&nbsp;<font color=red>Trip sync</font><br><br><font color=red><strong>==================== Exception End ====================</strong></font><br><br>")]
        [InlineData("debug", "<br>-> Trip sync")]
        [InlineData("other", "<br>-> Trip sync")]
        public void LogsStyleGivesTheBlockOfEachAction(string action, string expected)
        {
            Assert.Equal(expected, WithoutDates(FileLogger.LogsStyle("Trip sync", action).ToString()));
        }

        [Fact]
        public void WriteToFileAppendsAndWritesStartImeiAsDebug()
        {
            FileLogger.WriteToFile("Order 1", "debug");
            FileLogger.WriteToFile("IMEI check", "startimei", "1001");
            // Entries are appended with no separator between them, and the third argument adds an
            // "OrderDetailID : 1001 , " prefix.
            Assert.Equal("<br>-> Order 1<br>-> OrderDetailID : 1001 , IMEI check", LogText);
        }
    }
}
