namespace ElriRen
{
	/// <summary>
	/// Utilisé avec la représentation 2D et 3D de l'univers
	/// </summary>
    public enum typeFace
	{
		/// <summary>
		/// Full is 0, so an unset typeFace defaults to Full, not None.
		/// </summary>
		Full = 0,
		None = 1,
		Window1 = 2,
		Window2 = 3
	}
}
