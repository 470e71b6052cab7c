/*
 * Runs a PacMan for one frame on a cell that holds each kind of goodie, and checks what eating it
 * changes on the cell and on the gameplay screen. A second test checks Maze's test for a cell
 * centre and its lookup of a position.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace ElriRen.Tests
{
    public class GoodiesTests
    {
        [Theory]
        [InlineData(typeGoodies.Dot)]
        [InlineData(typeGoodies.Life)]
        [InlineData(typeGoodies.Attack)]
        [InlineData(typeGoodies.SlowGhost)]
        [InlineData(typeGoodies.Speed)]
        [InlineData(typeGoodies.Dead)]
        public void TheHeroEatsTheGoodieOfItsCell(typeGoodies good)
        {
            TestGame.Run(g =>
            {
                DefMaze def = TestGame.NewMaze(3, (0, 0, 0), (1, 0, 0));
                GameplayScreen screen = TestGame.Play(g, def);
                // The goodie is set on the definition before the Maze is built from it, and the
                // assertions read it back from the Maze.
                def.Nodes[0, 0, 0].Good = good;
                Maze maze = new Maze(screen, def);
                PacMan pacman = new PacMan(screen, new Acteur(Vector3.Zero, Axis.pX, (int)GameObject.ActeurType.Pacman, 1));
                pacman.Maze = maze;
                pacman.NewPosition(new GameTime(), 0f);
                pacman.Initialize();
                pacman.IsRunning = true;
                pacman.InputAxe2D = Axis2D.None;
                // Read before the update, so the assertion can check that a Dot takes off exactly
                // one.
                int dots = screen.resteGoodies;

                // One frame of 1/30 s, with no direction given.
                pacman.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 30.0)));

                Assert.Equal(typeGoodies.None, maze.Nodes[0, 0, 0].Good);
                Assert.Null(maze.Nodes[0, 0, 0].modelGoodies);
                Assert.Equal(good == typeGoodies.Dot ? dots - 1 : dots, screen.resteGoodies);
                Assert.Equal(good == typeGoodies.Life ? Global.PacManLife + 1 : Global.PacManLife, screen.countLife);
                Assert.Equal(good == typeGoodies.Attack, screen.IsPacmanAttack);
                Assert.Equal(good == typeGoodies.SlowGhost, screen.IsSlowGhost);
                Assert.Equal(good == typeGoodies.Speed, screen.IsSpeedPacman);
                Assert.Equal(good == typeGoodies.Dead ? 3 : 0, screen.numAnimation);
            });
        }

        [Fact]
        public void TheCentreTestReadsTheCoordinateOfTheTravelAxis()
        {
            TestGame.Run(g =>
            {
                DefMaze def = TestGame.NewMaze(3, (1, 2, 0));
                Maze maze = new Maze(TestGame.Play(g, def), def);
                // Inside cell (1,2,0), 1.3 on X is off centre, while Y = 2 and Z = 0 are whole
                // numbers, so moving along Y or Z counts as centred.
                Vector3 position = new Vector3(1.3f, 2f, 0f);

                Assert.False(maze.IsCenterNode(ref position, Axis.mX));
                Assert.True(maze.IsCenterNode(ref position, Axis.pY));
                Assert.True(maze.IsCenterNode(ref position, Axis.mZ));
                Assert.Same(maze.Nodes[1, 2, 0], maze.SearchNode(ref position));
                // -0.6 lies before every cell index, so SearchNode finds no cell, whereas 1.3
                // above mapped to cell 1.
                position.X = -0.6f;
                Assert.Null(maze.SearchNode(ref position));
            });
        }
    }
}
