// Stands in for the phone's accelerometer sensor (Microsoft.Devices.Sensors): the desktop has none, so its reading stays level unless a test sets it.
using Microsoft.Xna.Framework;

namespace Microsoft.Devices.Sensors
{
	public class Accelerometer
	{
		/// <summary>
		/// Acceleration in g on the device's axes, read by every sensor; lying level, face up, it is (0, 0, -1).
		/// </summary>
		public static Vector3 Reading = new Vector3(0, 0, -1);

		public void Start()
		{
		}

		public Vector3 CurrentValue
		{
			get { return Reading; }
		}
	}
}
