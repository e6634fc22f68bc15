/*
 * Immutable record of one log call: logger name, level, timestamp, formatted message and an
 * optional exception. The constructor fixes all of them, since every setter is private.
 */
using System;
using UnityEngine;

namespace Platforms.Logger {
	public struct LogEntry {

		public LogEntry(string loggerName, LogLevel logLevel, DateTime timestamp, string message, Exception exception = null) {
			LoggerName = loggerName;
			LogLevel = logLevel;
			Timestamp = timestamp;
			Message = message;
			Exception = exception;
		}

		public string LoggerName { get; private set; }
		public LogLevel LogLevel { get; private set; }
		public string Message { get; private set; }
		public DateTime Timestamp { get; private set; }
		public Exception Exception { get; private set; }
	}
}
