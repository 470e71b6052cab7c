/*
 * Checks the A* search and the SortedNodeList it is built with, using small mazes made from listed
 * open cells. Each maze test runs inside TestGame.Run, turns a DefMaze into a Maze through a
 * gameplay screen, and compares the whole resulting path with one string of cell digits.
 */
using System.Collections.Generic;
using System.Linq;
using Astar;
using Xunit;

namespace ElriRen.Tests
{
    public class AStarTests
    {
        static Maze Build(global::ElriRen.ElriRen g, params (int i, int j, int k)[] cells)
        {
            DefMaze def = TestGame.NewMaze(3, cells);
            return new Maze(TestGame.Play(g, def), def);
        }

        static string Cells(IEnumerable<Node> nodes)
        {
            // Each node becomes its three indices written together, so (2,1,0) reads 210; this
            // stays unambiguous only while every index is a single digit.
            return string.Join(" ", nodes.Select(n => $"{n.i}{n.j}{n.k}"));
        }

        [Fact]
        public void BestPathFollowsTheCorridorListedFromTheEndBack()
        {
            TestGame.Run(g =>
            {
                // A U: the end is two cells from the start in straight line, six along the corridor.
                Maze maze = Build(g, (0, 0, 0), (0, 1, 0), (0, 2, 0), (1, 2, 0), (2, 2, 0), (2, 1, 0), (2, 0, 0));
                AStar search = new AStar(maze, maze.Nodes[0, 0, 0], maze.Nodes[2, 0, 0]);
                search.CalculateBestPath();
                // The start (0,0,0) is absent: the list begins at the end cell and stops at the
                // start's neighbour.
                Assert.Equal("200 210 220 120 020 010", Cells(search.m_ListNodes));
            });
        }

        [Fact]
        public void UnreachableEndGivesThePathToTheLastCellTried()
        {
            TestGame.Run(g =>
            {
                // (2,0,2) stands alone; from (1,0,0) the search tries (2,0,0), nearer to it, first.
                Maze maze = Build(g, (0, 0, 0), (1, 0, 0), (2, 0, 0), (2, 0, 2));
                AStar search = new AStar(maze, maze.Nodes[1, 0, 0], maze.Nodes[2, 0, 2]);
                search.CalculateBestPath();
                // When the end cannot be reached, the expected list is only 000, the step to the
                // cell tried last, and not (2,0,0), the nearer one.
                Assert.Equal("000", Cells(search.m_ListNodes));
            });
        }

        [Fact]
        public void WorstNodeIsTheOpenNeighbourFarthestFromTheEnd()
        {
            TestGame.Run(g =>
            {
                Maze maze = Build(g, (1, 1, 0), (2, 1, 0), (0, 1, 0), (1, 0, 0));
                AStar flight = new AStar(maze, maze.Nodes[1, 1, 0], maze.Nodes[2, 1, 0]);
                // The end (2,1,0) is itself an open neighbour of the start; the expected worst is
                // (0,1,0), on the far side of the start from it.
                Assert.Same(maze.Nodes[0, 1, 0], flight.CalculateWorstNode());
            });
        }

        class Entry : INode
        {
            public int F { get; set; }
            public Node GetCurrentNode { get; set; }
        }

        static Entry At(int f, int i)
        {
            return new Entry { F = f, GetCurrentNode = new Node(null, i, 0, 0, 1, typeGoodies.None, null) };
        }

        [Fact]
        public void ContainsDichotomicLooksThroughTheWholeRunOfEqualF()
        {
            SortedNodeList<Entry> list = new SortedNodeList<Entry>();
            foreach (Entry e in new[] { At(2, 1), At(3, 5), At(2, 2), At(1, 0), At(2, 3), At(2, 4) })
            {
                list.AddDichotomic(e);
            }
            // At(2,1) goes in first and At(2,4) last among the four entries with F = 2, so the
            // search must cover both ends of that run; At(2,5) has an equal F but a different
            // cell.
            Assert.True(list.ContainsDichotomic(At(2, 1)));
            Assert.True(list.ContainsDichotomic(At(2, 4)));
            Assert.False(list.ContainsDichotomic(At(2, 5)));
            List<int> order = new List<int>();
            while (list.Count > 0)
            {
                order.Add(list.RemoveFirst().F);
            }
            Assert.Equal(new[] { 1, 2, 2, 2, 2, 3 }, order);
        }
    }
}
