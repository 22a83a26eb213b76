/*
 * Debug info modes and update loop segments; Segment.Invalid is -1, so Update has the value 0.
 */
namespace MEC
{
	public enum DebugInfoType
	{
		None,
		SeperateCoroutines,
		SeperateTags
	}

	public enum Segment
	{
		Invalid = -1,
		Update,
		FixedUpdate,
		LateUpdate,
		SlowUpdate
	}
}
