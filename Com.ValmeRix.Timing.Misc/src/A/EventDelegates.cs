/*
 * Holds two nested delegate types: one for sender-only event handlers and one for handlers taking
 * a sender plus arguments.
 */
namespace A {
public class EventDelegates {
	public EventDelegates() {
	}
	public delegate void SenderEventHandler (object sender);
	public delegate void SenderArgsEventHandler (object sender, params object[] args);
}
}
