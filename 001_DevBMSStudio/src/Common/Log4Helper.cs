/*
 * Configures log4net once, in the static constructor, before the first Debug or Error call,
 * sending everything to a file appender with a date, thread, level and logger pattern. Both
 * methods log the message with its exception under a logger named after the given type.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace DevBMSStudio.Common
{
    /// <summary>
    /// log4net writing DevBMSStudio.log beside the program.
    /// </summary>
    public static class Log4Helper
    {
        static Log4Helper()
        {
            var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            var appender = new FileAppender
            {
                File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevBMSStudio.log"),
                AppendToFile = true,
                Layout = layout
            };
            // The appender opens its file with these options only after ActivateOptions.
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log4Helper).Assembly), appender);
        }

        public static void Debug(Type type, string message, Exception ex)
        {
            LogManager.GetLogger(type).Debug(message, ex);
        }

        public static void Error(Type type, string message, Exception ex)
        {
            LogManager.GetLogger(type).Error(message, ex);
        }
    }
}
