/// <summary>
/// Receives an event kind together with its sender and an untyped argument.
/// </summary>
public interface IEventObserver
{
	void OnEvent(obleren.EventType e, object target, object args);
}
