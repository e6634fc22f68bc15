/*
 * Receives every log entry that passed a logger's level check and writes it somewhere.
 */
namespace Platforms.Logger {
	public interface LogPublisher {
		void Publish(LogEntry log);
	}
}
