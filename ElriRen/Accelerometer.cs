using Microsoft.Xna.Framework;

namespace ElriRen
{
    /// <summary>
    /// The phone's tilt for the game: the acceleration, in g, that the device's sensor reads.
    /// </summary>
    public static class Accelerometer
    {
        private static Microsoft.Devices.Sensors.Accelerometer sensor;

        /// <summary>
        /// Starts the sensor; a later game keeps the one already running.
        /// </summary>
        public static void Initialize()
        {
            if (sensor == null)
            {
                sensor = new Microsoft.Devices.Sensors.Accelerometer();
                sensor.Start();
            }
        }

        public static Vector3 Reading
        {
            get { return sensor.CurrentValue; }
        }
    }
}
