/*
 * Models one cell of a cubic grid, addressed by integer indices i, j, k and placed in world space
 * at each index times the cell size. Each cell can hold a pickup model and an optional shortcut
 * marker cube. The constructor sets Position first because the pickup and the marker are both
 * built at that position. Equality and hashing use only the three indices, so two distinct Node
 * objects for the same cell compare equal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    public class Node
    {

        public int i;
        public int j;
        public int k;
        public typeGoodies Good;
        public Goodies modelGoodies;
        public MovingComponent3D modelMoving;
        public CubeDeco shortcut;
        public Shortcut modelShortcut;
        /// <summary>
        /// Six per-cell wall flags, all false when the node is created.
        /// </summary>
        public bool[] Wall = new bool[6];
        public Vector3 Position;


        public Node(Microsoft.Xna.Framework.Game game,int pi, int pj, int pk, float psize, typeGoodies type, Shortcut pShortcut) 
        {
            i = pi;
            j = pj;
            k = pk;
            // For example, indices (2, 0, 1) with psize 10 give (20, 0, 10).
            Position = new Vector3(i * psize, j * psize, k * psize);
            modelMoving = null;

            CreateGoodies(game, type);

            if (pShortcut != null)
            { 
                modelShortcut = pShortcut;
                // The shortcut's Index wraps around the palette length, so with four colors index
                // 5 uses entry 1.
                Color color = Global.colorShorcut[pShortcut.Index%Global.colorShorcut.GetLength(0)];
                shortcut = new CubeDeco(Position, 0.8f, color); 
                shortcut.InitializePrimitive(game.GraphicsDevice);
            }
        }

        public void CreateGoodies(Microsoft.Xna.Framework.Game game,typeGoodies type)
        { 
            Good = type;
            // A type not matched below leaves modelGoodies unchanged, which is null on a new node,
            // while Good still records the type.
            if(Good == typeGoodies.Dot)
            {
                    modelGoodies = new Goodies(game, 0.08f, "Pacman", "MarbleYellow", Position, 2.5f, Color.Yellow);
                    modelGoodies.Initialize();
            }
            else if(Good == typeGoodies.Attack)
            {
                    modelGoodies = new Goodies(game, 0.30f, "Pacman", "MarbleRed", Position, 1f, Color.Red);
                    modelGoodies.Initialize();
            }
            else if (Good == typeGoodies.Life)
            {
                modelGoodies = new Goodies(game, 0.30f, "Pacman", "MarbleBlue", Position, 1f, Color.Blue);
                modelGoodies.Initialize();
            }
            else if (Good == typeGoodies.SlowGhost)
            {
                modelGoodies = new Goodies(game, 0.30f, "Pacman", "MarbleOrange", Position, 1f, Color.Orange);
                modelGoodies.Initialize();
            }
            else if (Good == typeGoodies.Speed)
            {
                modelGoodies = new Goodies(game, 0.30f, "Pacman", "MarbleViolet", Position, 1f, Color.DarkViolet);
                modelGoodies.Initialize();
            }
            else if (Good == typeGoodies.Dead)
            {
                modelGoodies = new Goodies(game, 0.30f, "Pacman", "MarbleBlack", Position, 1f, Color.DarkSlateGray);
                modelGoodies.Initialize();
            }

        }

        public bool IsExternNode(int dimension)
        {
            // A node is external when any index is on the first or last layer; with dimension 5,
            // (2, 4, 2) is external.
            if ((i == 0) || (i == dimension - 1) || (j == 0) || (j == dimension - 1) || (k == 0) || (k == dimension - 1))
            {
                return true;
            }
            return false;
        }

        public static bool operator ==(Node a, Node b)
        {
            // This also covers both arguments being null, which count as equal.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object stop this check from calling this operator again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return ((a.i == b.i) && (a.j == b.j) && (a.k == b.k));
        }

        public static bool operator !=(Node a, Node b)
        {
            return !(a == b);
        }

        public override bool Equals(Object o)
        {
            try
            {
                // A non-Node argument makes the cast throw, and the catch turns that into false; a
                // null argument casts without error and compares unequal.
                Node p = (Node)o;
                return (this == p);
            }catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Because + binds tighter than <<, this evaluates as ((i + j) << (0x8 + k)) << 0x10;
            // equal indices still give equal hashes.
            return i + j << 0x8 + k << 0x10;
        }

        /// <summary>
        /// Because this is null, comparing a node against it with == takes the operator's null
        /// branch.
        /// </summary>
        public static Node InvalidPoint
        {
            get
            {
                return null;
            }
        }
    }

}
