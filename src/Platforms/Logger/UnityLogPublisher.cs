/*
 * Writes each entry to the Unity console as "[name]: message", using LogError for Error,
 * LogWarning for Warning and Debug.Log for every other level.
 */
using UnityEngine;

namespace Platforms.Logger {
	public class UnityLogPublisher : LogPublisher {

		public UnityLogPublisher () {}
		
		public void Publish(LogEntry log) {

			string formattedMessage = string.Format("[{0}]: {1}", log.LoggerName, log.Message);

			switch (log.LogLevel) { 
				case LogLevel.Error: 
					Debug.LogError(formattedMessage);
					break;
				case LogLevel.Warning:
					Debug.LogWarning(formattedMessage);
					break;
				default:
					Debug.Log(formattedMessage);
					break;
			}
		}
	}
}
