using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml;
using GameManagement;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElriRen.Tests
{
    /// <summary>
    /// One game for all tests, made and driven on a thread of its own: MonoGame wants every
    /// graphics call on the thread that opened its window.
    /// </summary>
    public static class TestGame
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static global::ElriRen.ElriRen game;

        static TestGame()
        {
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "null");
            ExceptionDispatchInfo failure = null;
            global::ElriRen.ElriRen made = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    made = new global::ElriRen.ElriRen();
                    made.RunOneFrame();
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e);
                }
                ready.Set();
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            // Set here: the thread may not touch a static field while this constructor runs.
            game = made;
            failure?.Throw();
        }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public static void Run(Action<global::ElriRen.ElriRen> action)
        {
            ExceptionDispatchInfo failure = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { action(game); }
                catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                done.Set();
            });
            done.Wait();
            failure?.Throw();
        }

        public static T Run<T>(Func<global::ElriRen.ElriRen, T> func)
        {
            T result = default(T);
            Run(g => { result = func(g); });
            return result;
        }

        /// <summary>The game's screen manager (call on the game's thread).</summary>
        public static ScreenManager Screens(global::ElriRen.ElriRen g)
        {
            return g.Components.OfType<ScreenManager>().First();
        }

        /// <summary>
        /// A maze of the given dimension holding the listed cells (i, j, k), all walls set and no
        /// goodie, written to a maze file and read back by ReadXmlMaze as the game reads a level.
        /// </summary>
        public static DefMaze NewMaze(int dimension, params (int i, int j, int k)[] cells)
        {
            DefMaze maze = new DefMaze();
            maze.Dimension = dimension;
            maze.skyBoxName = "hills";
            maze.Acteurs = new List<Acteur>();
            foreach (var c in cells)
            {
                maze.ListNode.Add(new DefNode(c.i, c.j, c.k, 1, typeGoodies.None));
            }
            return ReadXmlMaze.Read(Write(maze));
        }

        /// <summary>Writes the maze to a temporary maze file; returns its path.</summary>
        public static string Write(DefMaze maze)
        {
            string file = Path.Combine(Path.GetTempPath(), "GameTests.b3d");
            using (XmlWriter writer = XmlWriter.Create(file))
            {
                IntermediateSerializer.Serialize(writer, maze, null);
            }
            return file;
        }

        /// <summary>A game screen that has loaded the maze, and with the first one the wall textures.</summary>
        public static GameplayScreen Play(global::ElriRen.ElriRen g, DefMaze maze)
        {
            Global.RunTestMaze = Write(maze);
            GameplayScreen screen = new GameplayScreen();
            screen.ScreenManager = Screens(g);
            screen.LoadAssets();
            screen.LoadContent();
            return screen;
        }
    }
}
