/*
 * Names the four screen corners where a floating cross-promotion ad can sit.
 */
namespace MyCrossAdPlugin
{
	public enum FloatAdPos
	{
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT
	}
}
