using System;
using GameManagement;
using Microsoft.Xna.Framework;
using Xunit;
using Sensor = Microsoft.Devices.Sensors.Accelerometer;

namespace ElriRen.Tests
{
    public class AccelerometerTests
    {
        [Theory]
        [InlineData(true, Axis2D.mX)]
        [InlineData(false, Axis2D.None)]
        public void TiltAfterCalibrationQueuesItsTurnOnlyWithTheOption(bool useAccelerometer, Axis2D turn)
        {
            // A corridor along +X with the hero at its start; the dot keeps the level from being won.
            DefMaze def = TestGame.NewMaze(3, (0, 0, 0), (1, 0, 0), (2, 0, 0));
            def.Nodes[2, 0, 0].Good = typeGoodies.Dot;
            def.Acteurs.Add(new Acteur(Vector3.Zero, Axis.pX, (int)GameObject.ActeurType.Pacman, 1));
            bool oldUse = Global.UseAccelerometer;
            Global.UseAccelerometer = useAccelerometer;
            // Held tilted forward through the countdown, then tilted left from there: uncalibrated,
            // the forward tilt would be the larger and ask for a turn down.
            Sensor.Reading = new Vector3(0.6f, 0, -0.8f);
            try
            {
                Axis2D queued = TestGame.Run(g =>
                {
                    GameplayScreen screen = TestGame.Play(g, def);
                    GameTime second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1));
                    while (screen.IsStartScreen)
                    {
                        screen.Update(second, false, false);
                    }
                    // As the screen manager does after each Update: the countdown's pending input
                    // (none) goes to the hero.
                    screen.HandleInput(new InputState());
                    Sensor.Reading = new Vector3(0.6f, -0.4f, -0.8f);
                    screen.Update(second, false, false);
                    return screen.pacman.NextAxe2D;
                });
                Assert.Equal(turn, queued);
            }
            finally
            {
                Global.UseAccelerometer = oldUse;
                Global.accelerometerCalibrationData = Vector3.Zero;
                Sensor.Reading = new Vector3(0, 0, -1);
            }
        }
    }
}
