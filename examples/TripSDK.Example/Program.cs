/*
 * Drives the logger from a console program: it writes start, debug and stop entries and logs a
 * caught exception that wraps an inner one, with an order detail number. It then prints the
 * locations returned for "AllLogs" and "logimei".
 */
using System;
using Logging;

namespace TripSDK.Example
{
    public static class Program
    {
        public static void Main()
        {
            FileLogger.logDebug("Trip sync", "start");
            FileLogger.logDebug("Loading orders");
            FileLogger.logDebug("No type given", "");
            try
            {
                throw new InvalidOperationException("Order failed", new TimeoutException("Server did not answer"));
            }
            catch (Exception ex)
            {
                FileLogger.logError("Class : Program , Method : Main", ex, "1001");
            }
            FileLogger.logDebug("Trip sync", "stop");
            Console.WriteLine(FileLogger.GetLocation_ofFile("AllLogs"));
            Console.WriteLine(FileLogger.GetLocation_ofFile("logimei"));
        }
    }
}
