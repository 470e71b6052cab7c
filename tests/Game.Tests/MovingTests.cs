using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace ElriRen.Tests
{
    public class MovingTests
    {
        [Fact]
        public void AtACentreTheOpenSidesAcrossTheHeadingShowAsArrows()
        {
            TestGame.Run(g =>
            {
                BuildMazeTests.WallTextures(g);
                GameplayScreen screen = new GameplayScreen();
                screen.ScreenManager = TestGame.Screens(g);
                Global.camFollow = new CamFollow(g, g.GraphicsDevice);
                Global.camFollow.Initialize();
                Global.UseAccelerometer = false;
                // The hero at (0,0,0) heads +X into (1,0,0), which opens up to (1,1,0) and right
                // to (1,0,1). Its own cell has no side open across X, so the next cell is looked at.
                Maze maze = new Maze(screen, TestGame.NewMaze(3, (0, 0, 0), (1, 0, 0), (1, 1, 0), (1, 0, 1)));
                PacMan pacman = new PacMan(screen, new Acteur(Vector3.Zero, Axis.pX, 0, 1));
                pacman.Maze = maze;
                pacman.NewPosition(new GameTime(), 0f);
                pacman.Initialize();
                pacman.InputAxe2D = Axis2D.None;

                pacman.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 30.0)));

                // 2 is top, 4 is right.
                Assert.Equal(2 | 4, screen.m_PosOpen);
            });
        }
    }
}
