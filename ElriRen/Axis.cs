namespace ElriRen
{
	/// <summary>
	/// Axe de déplacement 
	/// </summary>
	public enum Axis
	{
        /// <summary>
        /// Each minus axis is its plus axis plus 3; None cannot index an array.
        /// </summary>
        None = -1,
		pX = 0,
		pY = 1,
		pZ = 2,
		mX = 3,
		mY = 4,
		mZ = 5,
	}
}
