/*
 * Named loggers that drop messages below their level and hand the rest, formatted with
 * string.Format, to a publisher. A static registry keeps one instance per name, so a SetLevel call
 * affects every caller sharing that name. Every logger made by the registry shares a single
 * UnityLogPublisher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Platforms.Logger {
    public class Logger {
        protected LogPublisher publisher;

        public Logger(string loggerName, LogPublisher publisher) {
            Name = loggerName;
            this.publisher = publisher;
        }

        static LogPublisher defaultPublisher = new UnityLogPublisher();
        static Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();

        public static Logger GetLogger(object callingObject, LogLevel defaultLogLevel = LogLevel.Debug) { 
            // A string argument is used as the name itself. Any other object is named by its
            // runtime type's full name, so every instance of a class shares one logger. A null
            // argument throws NullReferenceException.
            return GetLoggerInternal((callingObject as string) ?? callingObject.GetType().FullName, defaultLogLevel);
        }

        private static Logger GetLoggerInternal(string loggerName, LogLevel defaultLogLevel) { 
            Logger logger;
            // An existing logger keeps its current level, and defaultLogLevel only applies when
            // the name is first created.
            if (loggers.TryGetValue(loggerName, out logger)) {
                return logger;
            }
            logger = new Logger(loggerName, defaultPublisher);
            logger.SetLevel(defaultLogLevel);
            loggers.Add(loggerName, logger);
            return logger;
        }

        public string Name { get; private set; }
        public LogLevel CurrentLevel { get; protected set; }

        public void SetLevel(LogLevel level) { 
            CurrentLevel = level;
        }

        public virtual void Debug(string message, params object[] args) {
            // An entry is dropped when the logger's level ranks above the entry's level in
            // LogLevel's numeric order. Formatting happens only after this check, and a message
            // whose placeholders lack arguments throws FormatException.
            if (CurrentLevel > LogLevel.Debug) return;
            publisher.Publish(new LogEntry(Name, LogLevel.Debug, DateTime.Now, string.Format(message, args)));
        }

        public virtual void Info(string message, params object[] args) {
            if (CurrentLevel > LogLevel.Info) return;
            publisher.Publish(new LogEntry(Name, LogLevel.Info, DateTime.Now, string.Format(message, args)));
        }

        public virtual void Warning(string message, params object[] args) {
            if (CurrentLevel > LogLevel.Warning) return;
            publisher.Publish(new LogEntry(Name, LogLevel.Warning, DateTime.Now, string.Format(message, args)));
        }

        public virtual void Error(string message, params object[] args) {
            if (CurrentLevel > LogLevel.Error) return;
            publisher.Publish(new LogEntry(Name, LogLevel.Error, DateTime.Now, string.Format(message, args)));
        }

        public virtual void Exception(Exception exception) {
            // Uses the Error threshold, takes the exception's ToString text as the message and
            // attaches the exception itself. A null exception gives an empty message.
            if (CurrentLevel > LogLevel.Error) return;
            publisher.Publish(new LogEntry(Name, LogLevel.Error, DateTime.Now, exception != null ? exception.ToString() : string.Empty, exception));
        }

        /// <summary>
        /// Skips level filtering entirely.
        /// </summary>
        public virtual void Raw(LogEntry logEntry) { 
            publisher.Publish(logEntry);
        }
    }
}
