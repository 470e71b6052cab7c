/*
 * Names three absolute axes with distinct bit values 1, 2 and 4, and None as 0.
 */
namespace ElriRen
{
	public enum AxisAbs
	{
        None = 0,
		X = 1,
		Y = 2,
		Z = 4
	}
}
