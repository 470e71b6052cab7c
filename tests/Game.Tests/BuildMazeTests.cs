/*
 * Checks that BuildMaze opens only the walls shared by neighbouring cells, that BuildCubes counts
 * triangles per texture from the sides left closed, and that DrawListSegment gives a one-colour
 * segment that colour at both vertices.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace ElriRen.Tests
{
    public class BuildMazeTests
    {
        [Fact]
        public void WallsOpenBetweenNeighboursAndCubesCountTheClosedSides()
        {
            TestGame.Run(g =>
            {
                DefMaze maze = TestGame.NewMaze(3, (0, 0, 0), (1, 0, 0));
                // With the wall textures, as the game loads them.
                TestGame.Play(g, maze);
                DefNode a = maze.Nodes[0, 0, 0], b = maze.Nodes[1, 0, 0];
                b.IndexTexture = 1;
                b.Face[(int)Axis.pY] = typeFace.Window1;
                new BuildMaze(maze).BuildWalls(maze);

                // Only the shared side opens: index 0 of a and index 3 of b, the two sides that
                // face each other.
                Assert.Equal(new[] { false, true, true, true, true, true }, a.Wall);
                Assert.Equal(new[] { true, true, true, false, true, true }, b.Wall);

                BuildCubes cubes = new BuildCubes();
                cubes.AddCube(a, maze.SizeCell, Microsoft.Xna.Framework.Color.White);
                cubes.AddCube(b, maze.SizeCell, Microsoft.Xna.Framework.Color.White);
                cubes.InitializePrimitive();
                // a: 5 squares of 2 triangles; b: 4 squares and a window frame of 4 strips.
                Assert.Equal(10, cubes.countTriangles[0]);
                Assert.Equal(16, cubes.countTriangles[1]);
            });
        }

        [Fact]
        public void ASegmentGivenOneColourHasItAtBothEnds()
        {
            TestGame.Run(g =>
            {
                DrawListSegment segments = new DrawListSegment(g.GraphicsDevice);
                segments.AddSegment(Vector3.Zero, Vector3.One, Color.Red);

                Assert.Equal(new[] { Color.Red, Color.Red }, segments.m_ListVertices.Select(v => v.Color));
            });
        }
    }
}
