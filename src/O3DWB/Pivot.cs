/*
 * Pivot choices: an object's center or its bottom center.
 */
namespace O3DWB {

	public enum Pivot
	{
		Center,
		BottomCenter
	}

}
