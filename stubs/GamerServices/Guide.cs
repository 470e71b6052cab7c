// Stand-in for Microsoft.Xna.Framework.GamerServices (the phone's store service, absent from MonoGame): only the trial-mode switch the game sets.
namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		public static bool SimulateTrialMode { get; set; }
	}
}
