/*
 * Event kinds passed to IEventObserver.OnEvent; ENERGY_ZERO is the only one.
 */
namespace obleren
{
	public enum EventType
	{
		ENERGY_ZERO
	}
}
