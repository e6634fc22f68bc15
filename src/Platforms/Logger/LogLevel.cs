/*
 * Severity of a log entry, in ascending order, so a logger drops entries whose level is below its own.
 */
namespace Platforms.Logger {
	public enum LogLevel {
		Debug,
		Info,
		Warning,
		Error
	}
}
