namespace ElriRen
{
	/// <summary>
	/// Utilisé avec la représentation 2D et le joystick
	/// </summary>
	public enum Axis2D
	{
		pX = 0,
		pY = 1,
		mX = 2,
		mY = 3,
		/// <summary>
		/// Unlike Axis, None is 5 here and comes after Inv.
		/// </summary>
		Inv = 4,
        None = 5
	}
}
