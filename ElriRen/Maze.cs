/*
 * Builds a 3D maze from a DefMaze and serves it during play. The constructor runs BuildWalls,
 * LoadContent and Initialize on a BuildMaze helper, timing each step. It then copies every
 * non-null definition cell into a Node grid with Dimension cells along each axis, counts Dot
 * goodies into the gameplay screen's totals, and adopts the definition's actor list with sizes set
 * by actor type. During play, SearchNode and IsCenterNode map world positions to cells, Update
 * advances each cell's goodies model, and DrawMazeGoodies draws the maze geometry and then each
 * cell's goodies and shortcut.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;


namespace ElriRen
{
	/// <summary>
	/// Game component that holds and displays the 3D Maze
	/// </summary>
	public class Maze: DrawableGameComponent 
	{
		//Field
        public float SizeCell=1f;
		/// <summary>
		/// The constructor overwrites both SizeCell and Dimension from the DefMaze, so these
		/// initial values only hold until construction.
		/// </summary>
		public int Dimension=11;
        /// <summary>
        /// Indexed [i, j, k] along X, Y, Z, as SearchNode maps them. Cells whose DefNode is null
        /// stay null, so every loop over the grid checks for null first.
        /// </summary>
        public Node[,,] Nodes;
        public Vector3 End;
		public Matrix MazeWorldTransforms=Matrix.Identity;
        public Matrix OriginalWorldTransforms = Matrix.Identity;
		private BuildCubes buildCubes;

        private BuildMaze buildMaze;

       
        public Vector3 Position = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
		public Vector3 Velocity = Vector3.Zero;

        /// <summary>
        /// The constructor replaces this with pDefMaze.Acteurs itself, a shared reference, so the
        /// size changes it makes also show in the definition's actors.
        /// </summary>
        public List<Acteur> Acteurs = new List<Acteur>();

        Game game;

        /// <summary>
        /// Gates the goodies update loop in Update.
        /// </summary>
        private bool oneTimeUpdateGoodies = true;

        public Maze(GameplayScreen gamePlayScreen, DefMaze pDefMaze)
            : base(gamePlayScreen.ScreenManager.Game)
		{
            this.game = gamePlayScreen.ScreenManager.Game;

            this.SizeCell = pDefMaze.SizeCell;
            this.Dimension = pDefMaze.Dimension;



			buildMaze = new BuildMaze(pDefMaze);

            

			buildCubes = new BuildCubes();
            

            long T0 = ClsHighCounter.Get();
            buildMaze.BuildWalls(pDefMaze);
            ClsHighCounter.DebugDiff("      BuildWalls", T0);
            


            T0 = ClsHighCounter.Get();
            buildMaze.LoadContent();
            ClsHighCounter.DebugDiff("      buildMaze.LoadContent", T0);

            T0 = ClsHighCounter.Get();
            buildMaze.Initialize();
            ClsHighCounter.DebugDiff("      buildMaze.Initialize", T0);

            // Allocated with pDefMaze.Dimension, which was just copied into this.Dimension, so the
            // loop bounds below match the array.
            this.Nodes = new Node[pDefMaze.Dimension, pDefMaze.Dimension, pDefMaze.Dimension];

            T0 = ClsHighCounter.Get();
            for (int i = 0; i < this.Dimension; i++)
                for (int j = 0; j < this.Dimension; j++)
                    for (int k = 0; k < this.Dimension; k++)
                    {
                        DefNode myDefNode = pDefMaze.Nodes[i, j, k];
                        if (myDefNode != null)
                        {
                            this.Nodes[i, j, k] = new Node(this.game ,myDefNode.i, myDefNode.j, myDefNode.k, pDefMaze.SizeCell, myDefNode.Good, myDefNode.shortcut);
                            this.Nodes[i, j, k].Wall = myDefNode.Wall;


                            // Only Dot cells add to totalGoodies. Other goodies kinds get a Node
                            // but are not counted.
                            if (myDefNode.Good == typeGoodies.Dot)
                                gamePlayScreen.totalGoodies++;

                        }


                       
                    }
            ClsHighCounter.DebugDiff("      new Node", T0);

            this.Acteurs = pDefMaze.Acteurs;

            for (int i = 0; i < this.Acteurs.Count; i++)
            {
				// The Pacman actor gets full size 1, and all others 0.5.
				if (this.Acteurs[i].Type == (int)GameObject.ActeurType.Pacman)
					this.Acteurs[i].Size = 1;
				else
					this.Acteurs[i].Size = 0.5f;

            }

            // The remaining-goodies count starts equal to the total counted above.
            gamePlayScreen.resteGoodies = gamePlayScreen.totalGoodies;



		}

        /// <summary>
        /// This expects the same DefMaze the maze was built from, so every non-null DefNode has a
        /// matching Node. Only cells whose kind is not Dot get CreateGoodies.
        /// </summary>
        public void RestoreGoodies(DefMaze pDefMaze)
        {
            // Every Node touched here is non-null, because the constructor created one for each
            // non-null DefNode of the same definition.
            for (int i = 0; i < this.Dimension; i++)
                for (int j = 0; j < this.Dimension; j++)
                    for (int k = 0; k < this.Dimension; k++)
                    {
                        DefNode myDefNode = pDefMaze.Nodes[i, j, k];
                        if (myDefNode != null && myDefNode.Good != typeGoodies.Dot)
                            this.Nodes[i, j, k].CreateGoodies(this.game, myDefNode.Good);
                    }

        }

		protected override void LoadContent()
		{

			base.LoadContent();


		}

		public override void Initialize()
		{
			base.Initialize();
		}

        public void SearchNode(ref Vector3 position, out int i, out int j, out int k)
        {
            // This works out to X / SizeCell rounded, so cell i is centred on i * SizeCell. With
            // SizeCell 2 and X 4.9, (5.9 / 2) - 0.5 = 2.45, which gives i = 2. Convert.ToInt32
            // rounds halves to even, so X 5 gives 2.5 and rounds to 2.
            i = Convert.ToInt32((position.X + this.SizeCell / 2) / this.SizeCell - 0.5f);
            j = Convert.ToInt32((position.Y + this.SizeCell / 2) / this.SizeCell - 0.5f);
            k = Convert.ToInt32((position.Z + this.SizeCell / 2) / this.SizeCell - 0.5f);

        }

        public Node SearchNode(ref Vector3 position)
        {
            int i;
            int j;
            int k;

            SearchNode(ref position, out i, out j, out k);
            // Returns null for indices outside the grid; an in-range empty cell also yields null.
            if ( (i < 0) || (j < 0) || (k < 0) || (i >= this.Dimension)|| (j >= this.Dimension) || (k >= this.Dimension))
            {
                return null;
            }

            return this.Nodes[i, j, k];

        }

        /// <summary>
        /// Only the axis matters here, not the direction, so pX and mX behave alike. Any other Axis
        /// value leaves Valeur at 1, and the method returns false.
        /// </summary>
        public bool IsCenterNode(ref Vector3 position, Axis axe)
        {
            float Valeur=1;
            switch (axe)
            {
                case Axis.pX:
                case Axis.mX:

                    // Valeur is the distance from the nearest cell centre, measured in cells.
                    Valeur = Math.Abs(position.X / this.SizeCell - (Convert.ToInt32(position.X / this.SizeCell)));

                    break;

                case Axis.pY:
                case Axis.mY:
                    Valeur = Math.Abs(position.Y / this.SizeCell - (Convert.ToInt32(position.Y / this.SizeCell)));
                    break;

                case Axis.pZ:
                case Axis.mZ:
                    Valeur = Math.Abs(position.Z / this.SizeCell - (Convert.ToInt32(position.Z / this.SizeCell)));
                    break;

            }

            // test is 0 only when Valeur is at most about 0.05. With SizeCell 1, X 3.04 gives 0.4,
            // which rounds to 0 and returns true; X 3.1 gives 1 and returns false.
            int test = Convert.ToInt32(Valeur * 10);

            return (test == 0);
        }

        public float CenterNode(int index)
        {

            // Simplifies to index * SizeCell, matching SearchNode's cell centres. For index 3 and
            // SizeCell 2: (6 + 8) / 2 - 1 = 6.
            return (index * this.SizeCell + (index + 1) * this.SizeCell) / 2 - this.SizeCell / 2;

        }

        public override void Update(GameTime gameTime)
        {
            if (oneTimeUpdateGoodies)
            {
                for (int i = 0; i < this.Dimension; i++)
                    for (int j = 0; j < this.Dimension; j++)
                        for (int k = 0; k < this.Dimension; k++)
                        {

                            //Mise au jour position modele Goodies
                            if (this.Nodes[i, j, k] != null && this.Nodes[i, j, k].modelGoodies != null)
                                this.Nodes[i, j, k].modelGoodies.Update(gameTime);

                        }
            }
            base.Update(gameTime);

        }

        public void DrawMazeGoodies(GameTime gameTime, bool modeRadar)
		{
			
			// The maze geometry is drawn with BuildMaze's own OriginalWorldTransforms, not this
			// component's matrices.
			this.buildMaze.Draw(this.buildMaze.OriginalWorldTransforms, modeRadar);

            // A new state is set after the maze geometry is drawn, so goodies and shortcuts draw
            // solid with counter-clockwise faces culled.
            RasterizerState rasterizerState = new RasterizerState();
			
			 rasterizerState.CullMode = CullMode.CullCounterClockwiseFace;
                        rasterizerState.FillMode = FillMode.Solid;
                        GraphicsDevice.RasterizerState = rasterizerState;

                        for (int i = 0; i < Dimension; i++)
                            for (int j = 0; j < Dimension; j++)
                                for (int k = 0; k < Dimension; k++)
                                {
                                    if (this.Nodes[i, j, k] != null && this.Nodes[i, j, k].modelGoodies != null)
                                         this.Nodes[i, j, k].modelGoodies.Draw(gameTime, modeRadar);

                                    // Shortcuts are drawn with an identity world matrix, so their
                                    // own data must place them.
                                    if (this.Nodes[i, j, k] != null && this.Nodes[i, j, k].shortcut != null)
                                         this.Nodes[i, j, k].shortcut.Draw(GraphicsDevice, gameTime, modeRadar, Matrix.Identity);

                                }

        }


        #region IDisposable Members


		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="Maze"/> is reclaimed by garbage collection.
		/// </summary>
		~Maze()
		{
			// The finalizer path passes false, which separates it from an explicit Dispose call.
			Dispose(false);
		}

        public void Dispose()
        {
            Dispose(true);
            // After disposing explicitly, finalization is suppressed so the finalizer does not run
            // Dispose(false) afterwards.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

    }
}
