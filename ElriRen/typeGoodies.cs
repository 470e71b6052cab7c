namespace ElriRen
{
	/// <summary>
	/// Utilisé avec la représentation 2D et 3D de l'univers
	/// </summary>
    public enum typeGoodies
	{
		/// <summary>
		/// None is 0, so an unset Good means the cell holds no item.
		/// </summary>
		None = 0,
        Dot = 1,
        Attack = 2,
        Life = 3,
        Speed = 4,
        SlowGhost = 5,
        Dead = 6
	}
}
