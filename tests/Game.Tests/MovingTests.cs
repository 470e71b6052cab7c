using System;
using GameManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace ElriRen.Tests
{
    public class MovingTests
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 30.0));

        /// <summary>The hero on the first cell heading +X, past the countdown.</summary>
        static GameplayScreen Start(global::ElriRen.ElriRen g, params (int i, int j, int k)[] cells)
        {
            Global.UseAccelerometer = false;
            DefMaze def = TestGame.NewMaze(3, cells);
            def.Acteurs.Add(new Acteur(def.ListNode[0].Position, Axis.pX, (int)GameObject.ActeurType.Pacman, 1));
            // A dot off the hero's way keeps the level from being won.
            def.ListNode[cells.Length - 1].Good = typeGoodies.Dot;
            GameplayScreen screen = TestGame.Play(g, def);
            while (screen.IsStartScreen)
            {
                screen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)), false, false);
                screen.HandleInput(new InputState());
            }
            return screen;
        }

        [Theory]
        [InlineData(Keys.Right, Axis.pZ)]
        [InlineData(Keys.Up, Axis.pY)]
        public void AKeyTurnsTheHeroToThatSideOfTheScreen(Keys key, Axis heading)
        {
            TestGame.Run(g =>
            {
                // Heading +X, the hero's right (local +X) is +Z and its top (local +Y) is +Y;
                // every side of its cell but -Y is open.
                GameplayScreen screen = Start(g, (0, 0, 1), (1, 0, 1), (0, 0, 0), (0, 0, 2), (0, 1, 1));
                InputState input = new InputState();
                input.CurrentKeyboardStates[0] = new KeyboardState(key);
                screen.HandleInput(input);
                screen.Update(Frame, false, false);

                Assert.Equal(heading, screen.pacman.CurrAxe3D);
            });
        }

        [Fact]
        public void WithNoInputTheHeroRunsStraightPastASideOpeningToTheWall()
        {
            TestGame.Run(g =>
            {
                GameplayScreen screen = Start(g, (0, 0, 1), (1, 0, 1), (2, 0, 1), (1, 0, 0));
                for (int i = 0; i < 90; i++)
                {
                    screen.Update(Frame, false, false);
                    screen.HandleInput(new InputState());
                }

                Assert.Equal(Axis.pX, screen.pacman.CurrAxe3D);
                Assert.Equal(2, screen.pacman.CurrentI);
                Assert.True(screen.pacman.StopMove);
            });
        }

        [Fact]
        public void AtACentreTheOpenSidesAcrossTheHeadingShowAsArrows()
        {
            TestGame.Run(g =>
            {
                // The hero at (0,0,0) heads +X into (1,0,0), which opens up to (1,1,0) and right
                // to (1,0,1). Its own cell has no side open across X, so the next cell is looked at.
                GameplayScreen screen = Start(g, (0, 0, 0), (1, 0, 0), (1, 1, 0), (1, 0, 1));
                screen.Update(Frame, false, false);

                // 2 is top, 4 is right.
                Assert.Equal(2 | 4, screen.m_PosOpen);
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SpreadingTwoFingersBringsTheCameraCloser(bool firstFingerOnTheLeft)
        {
            TestGame.Run(g =>
            {
                GameplayScreen screen = Start(g, (0, 0, 0), (1, 0, 0));
                Global.camFollow.cameraDistance = 2;
                float side = firstFingerOnTheLeft ? -1 : 1;
                // Each finger moves 5 pixels away from the other.
                InputState input = new InputState();
                input.Gestures.Add(new GestureSample(GestureType.Pinch, TimeSpan.Zero, new Vector2(400 + 50 * side, 300),
                    new Vector2(400 - 50 * side, 300), new Vector2(5 * side, 0), new Vector2(-5 * side, 0)));
                screen.HandleInput(input);

                Assert.Equal(1f, Global.camFollow.cameraDistance, 3);
            });
        }

        [Fact]
        public void AMoverBackOnItsNodeClaimsItAgain()
        {
            TestGame.Run(g =>
            {
                // (1,0,0) holds no node.
                DefMaze def = TestGame.NewMaze(3, (0, 0, 0), (2, 0, 0));
                GameplayScreen screen = TestGame.Play(g, def);
                Maze maze = new Maze(screen, def);
                MovingComponent3D mover = new MovingComponent3D(screen, "Pacman", "");
                mover.Maze = maze;
                Node node = maze.Nodes[0, 0, 0];

                // Out to the cell with no node and back.
                MoveTo(mover, 0);
                MoveTo(mover, 1);
                MoveTo(mover, 0);
                Assert.Same(mover, node.modelMoving);
            });
        }

        static void MoveTo(MovingComponent3D mover, int i)
        {
            mover.Position = new Vector3(i, 0, 0);
            mover.NewPosition(new GameTime(), 0f);
        }
    }
}
