/*
 * A static log4net wrapper with three named loggers for the main, sync and message logs. Init must
 * run first: it configures log4net from the given XML file and fetches the loggers. Until then the
 * loggers are null and every Write method silently does nothing.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Welrera.Retail.Common {
    public static class Loger {
        static Loger () { }
        /// <summary>
        /// Calling Init again reconfigures log4net from the new file and fetches the three loggers
        /// again.
        /// </summary>
        public static void Init (string configpath) {
            FileInfo info = new FileInfo (configpath);
            XmlConfigurator.Configure (info);
            // These names should match loggers defined in the config file. log4net returns a
            // logger for any name, so a mismatch falls back to root logger settings rather than
            // failing.
            logwriter = LogManager.GetLogger ("mainlog.logging");
            syncLogwriter = LogManager.GetLogger ("synclog.logging");
            messageLogwriter = LogManager.GetLogger ("messagelog.logging");
        }
        public static void WriteErrorLog (string msg, Exception ex) {
            if (logwriter != null)
                logwriter.Error (msg, ex);
        }

        public static void WriteErrorLog (string msg) {
            if (logwriter != null)
                logwriter.Error (msg);
        }

        public static void WriteLog (string msg) {
            if (logwriter != null)
                logwriter.Info (msg);
        }
        public static void WriteSyncLog (string msg) {
            if (syncLogwriter != null)
                syncLogwriter.Info (msg);
        }
        public static void WriteSyncErrorLog (string msg, Exception ex) {
            if (syncLogwriter != null)
                syncLogwriter.Error (msg, ex);
        }

        public static void WriteSyncErrorLog (string msg) {
            if (syncLogwriter != null)
                syncLogwriter.Error (msg);
        }
        public static void WriteMessageInfoLog (string msg) {
            if (messageLogwriter != null)
                messageLogwriter.Info (msg);
        }

        public static void WriteMessageErrorLog (string msg) {
            // Passes a null exception, so only the message is written.
            WriteMessageErrorLog (msg, null);
        }

        public static void WriteMessageErrorLog (string msg, Exception ex) {
            if (messageLogwriter != null) {
                messageLogwriter.Error (msg, ex);
            }
        }

        private static ILog logwriter;
        private static ILog syncLogwriter;
        private static ILog messageLogwriter;
    }

}
