/// <summary>
/// Lets PoolManager2 reset pooled objects: OnSpawned runs after activation on spawn, and OnPooled
/// runs before deactivation on return.
/// </summary>
public interface Poolable
{
	void OnSpawned();
	void OnPooled();
}
