using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ElriRen
{
	public class MovingComponent3D : DrawableComponent3D
	{
		#region Constructor & initialisation

		public Maze Maze { get; set; }

		/// <summary>
		/// Each list holds the four axes across one travel axis: the sides a mover can turn to.
		/// </summary>
		public MovingComponent3D(GameplayScreen gamePlayScreen, string modelName, string textureName)
			: base(gamePlayScreen, modelName, textureName)
		{
			this.gamePlayScreen = gamePlayScreen;
			AxisXOpen = new List<Axis> { Axis.pY, Axis.mY, Axis.pZ, Axis.mZ };
			AxisYOpen = new List<Axis> { Axis.pX, Axis.mX, Axis.pZ, Axis.mZ };
			AxisZOpen = new List<Axis> { Axis.pX, Axis.mX, Axis.pY, Axis.mY };
			// No turn asked or queued until an input or the tilt gives one.
			InputAxe2D = DeviceAxe2D = NextAxe2D = Axis2D.None;
		}

		#endregion

		// Routine
		#region direction
		public void InitDirection(Axis axe)
		{
			SetDirection(axe);
		}
		/// <summary>
		/// Each axis sets a unit direction, an Up that is not parallel to it, and the model
		/// rotation. Axis.mZ uses the identity rotation, so the model faces -Z unrotated.
		/// </summary>
		public void SetDirection(Axis axe)
		{
			switch (axe)
			{
				case Axis.pX:
					Direction = new Vector3(1.0f, 0.0f, 0.0f);
					Up = new Vector3(0.0f, 1.0f, 0.0f);
					QRotation = Quaternion.CreateFromAxisAngle(new Vector3(0.0f, -1.0f, 0.0f), MathHelper.PiOver2);
					break;
				case Axis.mX:
					Direction = new Vector3(-1.0f, 0.0f, 0.0f);
					Up = new Vector3(0.0f, 1.0f, 0.0f);
					QRotation = Quaternion.CreateFromAxisAngle(new Vector3(0.0f, -1.0f, 0.0f), -MathHelper.PiOver2);
					break;

				case Axis.pY:
					Direction = new Vector3(0.0f, 1.0f, 0.0f);
					Up = new Vector3(1.0f, 0.0f, 0.0f);
					QRotation = Quaternion.CreateFromAxisAngle(new Vector3(1.0f, 0.0f, 0.0f), MathHelper.PiOver2);
					break;
				case Axis.mY:
					Direction = new Vector3(0.0f, -1.0f, 0.0f);
					Up = new Vector3(1.0f, 0.0f, 0.0f);
					QRotation = Quaternion.CreateFromAxisAngle(new Vector3(1.0f, 0.0f, 0.0f), -MathHelper.PiOver2);
					break;

				case Axis.pZ:
					Direction = new Vector3(0.0f, 0.0f, 1.0f);
					Up = new Vector3(0.0f, 1.0f, 0.0f);
					// Negating a quaternion leaves its rotation unchanged, so this is a half turn
					// about Y.
					QRotation = -Quaternion.Identity * Quaternion.CreateFromAxisAngle(new Vector3(0.0f, 1.0f, 0.0f), -(float)Math.PI);
					break;
				case Axis.mZ:
					Direction = new Vector3(0.0f, 0.0f, -1.0f);
					Up = new Vector3(0.0f, 1.0f, 0.0f);
					QRotation = Quaternion.Identity;
					break;
			}
		}
		/// <summary>
		/// The first component beyond ±0.5 wins, with positives tested before negatives. For
		/// example, (0.6, 0.7, 0) gives Axis.pX, and the zero vector falls through to Axis.mZ.
		/// </summary>
		public Axis DirectionToAxis(ref Vector3 direction)
		{
			if (direction.X > 0.5f) { return Axis.pX; }
			if (direction.Y > 0.5f) { return Axis.pY; }
			if (direction.Z > 0.5f) { return Axis.pZ; }

			if (direction.X < -0.5f) { return Axis.mX; }
			if (direction.Y < -0.5f) { return Axis.mY; }
			return Axis.mZ;
		}
		/// <summary>
		/// This returns the shared list itself, or null for an unlisted axis.
		/// </summary>
		public List<Axis> AxisToSeachAxis(Axis axe)
		{
			List<Axis> list = null; 
			switch (axe)
			{
				case Axis.pX:
				case Axis.mX: list = AxisXOpen; break;
				case Axis.pY:
				case Axis.mY: list = AxisYOpen; break;
				case Axis.pZ:
				case Axis.mZ: list = AxisZOpen; break;
			}
			return list;
		}
		#endregion
		#region moving
		public float Vitesse;
		public int CurrentI, CurrentJ, CurrentK;
		public int NextI, NextJ, NextK;
		public Vector3 NextPosition;
		public Vector3 NextDirection;
		public Axis2D InputAxe2D;
		public Axis2D DeviceAxe2D;
		public Axis2D NextAxe2D;
		public Axis CurrAxe3D;
		public AxisAbs CurrAxeAbs;
		public bool StopMove = false;
		public Quaternion QRotation;
		public Quaternion NextQRotation;
		public Node CurrentNode;
		public GameplayScreen gamePlayScreen;
		public Acteur moveObject;
		public bool IsRunning;
		private List<Axis> AxisXOpen;
		private List<Axis> AxisYOpen;
		private List<Axis> AxisZOpen;
		private Axis2D[,] Axis3to2;
		public void NewPosition(GameTime gameTime, float modifSpeed)
		{
			float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// calcul
			if (IsRunning)
			{
				// For example, Vitesse 3, modifSpeed 1 and 1/30 s move the object 0.1 units along
				// Direction.
				Position += Direction * Vitesse * modifSpeed * seconds;
			}
			// The cell indices are refreshed even when the object is not running.
			Maze.SearchNode(ref Position, out CurrentI, out CurrentJ, out CurrentK);
			Node node = Maze.Nodes[CurrentI, CurrentJ, CurrentK];
			// Only one moving model is recorded per node, so moving on to another node clears
			// this object's own claim on the one it left. Outside any node the claim is kept.
			if (node != CurrentNode && node != null)
			{
				if (CurrentNode != null && CurrentNode.modelMoving == this)
				{
					CurrentNode.modelMoving = null;
				}

				node.modelMoving = this;
				CurrentNode = node;
			}
		}
		#endregion
		#region collision
		/// <summary>
		/// This snaps the two coordinates across the travel axis onto cell centres and keeps
		/// progress along the axis. CurrAxeAbs ignores the sign.
		/// </summary>
		public void Centrage()
		{
			if (CurrAxe3D == Axis.pX || CurrAxe3D == Axis.mX)
			{
				Position.Y = Maze.CenterNode(CurrentJ);
				Position.Z = Maze.CenterNode(CurrentK);
				CurrAxeAbs = AxisAbs.X;
			}
			if (CurrAxe3D == Axis.pY || CurrAxe3D == Axis.mY)
			{
				Position.X = Maze.CenterNode(CurrentI);
				Position.Z = Maze.CenterNode(CurrentK);
				CurrAxeAbs = AxisAbs.Y;
			}
			if (CurrAxe3D == Axis.pZ || CurrAxe3D == Axis.mZ)
			{
				Position.X = Maze.CenterNode(CurrentI);
				Position.Y = Maze.CenterNode(CurrentJ);
				CurrAxeAbs = AxisAbs.Z;
			}
		}
		/// <summary>
		/// This snaps all three coordinates to the current cell centre.
		/// </summary>
		public void ForceCentrage()
		{
			Position.X = Maze.CenterNode(CurrentI);
			Position.Y = Maze.CenterNode(CurrentJ);
			Position.Z = Maze.CenterNode(CurrentK);
		}
		#endregion
	}
}
