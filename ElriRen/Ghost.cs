/*
 * Drives one enemy in the maze. After a start delay, it uses A* searches to steer toward the hero,
 * or away from the hero while the hero is in attack mode. It moves a cell at a time, waits for
 * other enemies in its way, and sets its looping sound from its path distance. Update writes
 * IsWaiting, TimeToStart and TimeTotal, which UpdateFinalWorldTransform reads to choose a
 * wobbling, dead or smoothly turning pose and to pulse the colour. m_AStarPath holds the latest
 * search, and DrawDebug reads it.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Astar;
#endregion

namespace ElriRen
{
    public class Ghost : MovingComponent3D
    {
        /// <summary>
        /// Smoothed copies of Direction and Up. UpdateFinalWorldTransform eases them 10% per frame
        /// toward the real values, so the model turns gradually. Both start at zero.
        /// </summary>
        private Vector3 realDirection = Vector3.Zero;
        private Vector3 realUp = Vector3.Zero;

        /// <summary>
        /// Seconds since the last search. It also grows during the start delay, so a search can run
        /// on the first frame after the delay ends.
        /// </summary>
        private float TimeToSearch;
        /// <summary>
        /// Seconds spent waiting, counted up to moveObject.Delay. The wobble angle in
        /// UpdateFinalWorldTransform also uses it.
        /// </summary>
        public float TimeToStart;
        private float TimeElapse;
        private float TimeTotal;
        /// <summary>
        /// Node count of the last hunting path, used as the distance for the sound. Flee searches
        /// do not update it.
        /// </summary>
        private float DistanceToPacman;

        /// <summary>
        /// IsDead stops movement and selects the flattened pose. IsEating, like IsWaiting, only
        /// silences the loop in this class.
        /// </summary>
        public bool IsDead;
        public bool IsWaiting;
        public bool IsEating;

        /// <summary>
        /// Looping sound taken from AudioManager at construction. Update sets its pitch and volume
        /// every frame.
        /// </summary>
        private SoundEffectInstance SoundGhost;

        /// <summary>
        /// Latest search. Each new search replaces it.
        /// </summary>
        private AStar m_AStarPath;

        /// <summary>
        /// Copies the start position, direction and speed from the actor. The actor is kept as
        /// moveObject because Delay, SearchDelay, Type and Index are read later. The sound loop is
        /// chosen by Type minus one.
        /// </summary>
        public Ghost(GameplayScreen gamePlayScreen, Acteur pGhost)
            : base(gamePlayScreen, pGhost.Model, pGhost.Tex)
        {
            Position = pGhost.Start;
            InitDirection(pGhost.Direction);
            Vitesse = pGhost.Vitesse;
            moveObject = pGhost;

            SoundGhost = AudioManager.LPGPlay(moveObject.Type - 1);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // Half a unit, the same radius PacMan uses.
            boundSphere.Radius = 0.5f;
        }

        /// <summary>
        /// Update de Ghost
        /// </summary>
        /// <param name="gameTime">Timing du jeu</param>
        public override void Update(GameTime gameTime)
        {
            TimeElapse = (float)gameTime.ElapsedGameTime.TotalSeconds;
            TimeTotal = (float)gameTime.TotalGameTime.TotalSeconds;
            TimeToSearch += TimeElapse;

            // Si dans le délai de départ
            if (TimeToStart < moveObject.Delay)
            {
                TimeToStart += TimeElapse;
                IsWaiting = true;
            }
            else
            {
                IsWaiting = false;

                if (gamePlayScreen.IsPacmanAttack)
                {
                    // Fleeing searches again every 0.3 s whether or not the ghost is at a cell
                    // centre, unlike hunting.
                    if (TimeToSearch > 0.3f)
                    {
                        TimeToSearch = 0;
                        // Mode Fuite si pacman attaquant prend alors le pire chemin pour les Ghosts
                        m_AStarPath = new AStar(Maze, CurrentNode, gamePlayScreen.pacman.CurrentNode);
                        Node nextNode = m_AStarPath.CalculateWorstNode();
                        // When the search gives no node, the current direction is kept.
                        if (nextNode != null)
                        {
                            Vector3 posdir = nextNode.Position - Position;

                            //Ok, on va sur le Node
                            Axis ax = DirectionToAxis(ref posdir);
                            // SetDirection runs only when the axis differs, so the current heading
                            // is not reset every search.
                            if (ax != CurrAxe3D)
                                SetDirection(ax);
                        }
                    }
                }
                else
                {
                    // Une recherche pour trouver le meilleur chemin pour aller chez Pacman
                    if (TimeToSearch > moveObject.SearchDelay && Maze.IsCenterNode(ref Position, CurrAxe3D))
                    {
                        m_AStarPath = new AStar(Maze, CurrentNode, gamePlayScreen.pacman.CurrentNode);
                        m_AStarPath.CalculateBestPath();

                        if (m_AStarPath.m_ListNodes != null && m_AStarPath.m_ListNodes.Count > 0)
                        {
                            // The last entry of the path list is taken as the step to steer
                            // toward.
                            Node nextNode = m_AStarPath.m_ListNodes[m_AStarPath.m_ListNodes.Count - 1];
                            DistanceToPacman = m_AStarPath.m_ListNodes.Count;
                            if (nextNode != null)
                            {
                                // The timer resets only when a step was found. Otherwise the
                                // search is tried again on the next frame.
                                TimeToSearch = 0;
                                Vector3 posdir = nextNode.Position - Position;

                                //Ok, on va sur le Node
                                Axis ax = DirectionToAxis(ref posdir);
                                if (ax != CurrAxe3D)
                                    SetDirection(ax);
                            }
                        }
                    }

                }



                // Recomputed because SetDirection above may have changed Direction.
                CurrAxe3D = DirectionToAxis(ref Direction);

                // Test s'il y a un Node
                NextPosition = Position + Direction * Maze.SizeCell;
                Node NextNode = Maze.SearchNode(ref NextPosition);

                // Si pas de Node on force le centrage
                if (NextNode == null)
                {
                    // No node one cell ahead means the way is closed, so the ghost is pulled back
                    // to its cell centre instead of moving.
                    ForceCentrage();
                }
                else
                {
                    // Cleared on every frame that has a node ahead, so a blocked ghost starts
                    // again once the other enemy leaves.
                    StopMove = false;
                    // Si un autre Ghost, on fait une confrontation
                    MovingComponent3D ghost = NextNode.modelMoving;
                    // Only another moving enemy is considered; Index 0 objects and the Pacman
                    // actor are ignored. Two enemies facing opposite ways may pass each other, and
                    // any other meeting makes this one wait.
                    if (ghost != null && ghost != this && ghost.moveObject.Index != 0 && ghost.moveObject.Type != (int)GameObject.ActeurType.Pacman)
                    {
                        // The sum is zero only for exactly opposite vectors, for example (1,0,0)
                        // and (-1,0,0).
                        if (ghost.Direction + Direction == Vector3.Zero)
                        {
                            // S'il vont dans deux sens opposés, c'est OK
                            StopMove = false;
                        }
                        else
                        {
                            StopMove = true;
                        }
                    }

                    if (!StopMove && !IsDead && !gamePlayScreen.IsTrainingPause)
                    {
                        // Speed factor: 1 normally, 0.1 while fleeing and 0.3 when slowed. The
                        // slow test comes second, so it wins if both flags are set.
                        float alpha = 1f;
                        if (gamePlayScreen.IsPacmanAttack)
                            alpha = 0.1f;
                        if (gamePlayScreen.IsSlowGhost)
                            alpha = 0.3f;
                        NewPosition(gameTime, alpha);
                        Centrage();
                    }
                }
            }

            #region Sound
            //calcul du sound loop            
            float distmax = 4;
            // For example, 2 path nodes give 0, 4 give 0.5 and 6 give 1.0. From 7 nodes the value
            // is above 1 and the loop is silent. Below 2 the value goes negative, and the
            // unclamped Lerp goes past its ends: 1 node gives pitch 0.3 and volume 1.25.
            float distcalc = DistanceToPacman / distmax - 0.5f;
            if (distcalc > 1 || IsDead || IsWaiting || IsEating || gamePlayScreen.IsPacmanAttack || gamePlayScreen.IsGameOver)
            {
                AudioManager.LPGUpdate(SoundGhost, 0, 0);
            }
            else
            {
                float pitch;
                float volume;
                // When near, the pitch falls from 0.2 to -0.2 and volume fades from 1 to 0 as the
                // distance grows.
                pitch = MathHelper.Lerp(0.2f, -0.2f, distcalc);
                volume = MathHelper.Lerp(1f, 0f, distcalc);
                AudioManager.LPGUpdate(SoundGhost, pitch, volume);
            }
            #endregion
            // The base update runs after the ghost's own logic.
            base.Update(gameTime);
        }

        /// <summary>
        /// Sets this ghost's loop to zero pitch and zero volume. The next Update sets both again
        /// from the distance.
        /// </summary>
        public void Silence()
        {
            AudioManager.LPGUpdate(SoundGhost, 0, 0);
        }
        /// <summary>
        /// C'est ici qu'on dessine les points de l'Astar. VERY TIME CONSUMING
        /// </summary>
        public void DrawDebug()
        {
            // Allocates, initializes and draws one marker for each open-list node of the last
            // search, on every call.
            foreach (ANode node in m_AStarPath.m_OpenList)
            {
                Goodies go = new Goodies(gamePlayScreen.ScreenManager.Game, 0.08f, "Pacman", "MarbleYellow", node.m_CurrentNode.Position, 3f, Color.Red);
                go.Initialize();
                go.Draw(new GameTime(), true);
            }
        }

        /// <summary>
        /// Runs only the base update, skipping the ghost's search, movement and sound.
        /// </summary>
        public void Base(GameTime gameTime)
        {
            base.Update(gameTime);
        }
        
        
        protected override void UpdateFinalWorldTransform()
        {
            if (IsWaiting)
            {
                // While waiting, the yaw swings as sin(TimeToStart × 1.5) × π, between −π and π,
                // with a period of about 4.2 s.
                Rotation.X = (float)Math.Sin(TimeToStart * 1.50f) * MathHelper.Pi;
                Rotation.Y = 0;
                Rotation.Z = 0;
                FinalWorldTransforms = Matrix.CreateScale(new Vector3(2f, 1.0f, 2f));

                FinalWorldTransforms *= Matrix.CreateFromYawPitchRoll(Rotation.X, Rotation.Y, Rotation.Z) *
                    Matrix.CreateTranslation(Position);
            }
            else if (IsDead)
            {
                // Scale only affects height here, so lowering it flattens the dead ghost. The
                // model is oriented by the camera's up vector, not by Up.
                FinalWorldTransforms = Matrix.CreateScale(new Vector3(2.0f, 1.0f * Scale, 2f))
                    * Matrix.CreateWorld(Position, Direction, Global.camFollow.cameraUpDirection);
            }
            else
            {
                Vector3.Lerp(ref realDirection, ref Direction, 0.1f, out realDirection);
                Vector3.Lerp(ref realUp, ref Up, 0.1f, out realUp);
                FinalWorldTransforms = Matrix.CreateScale(new Vector3(2f, 1.0f, 2f))
                    * Matrix.CreateWorld(Position, realDirection, realUp);
            }
            boundSphere.Center = Position;
            //Si l'attaque est renforce, Pulsation de la couleur des Ghosts
            if (gamePlayScreen.IsPacmanAttack)
            {
                // Blue emission pulses between 0 and 1 as (sin(15t)+1)/2, with a period of about
                // 0.42 s.
                emmissiveColor.Z = ((float)(Math.Sin(TimeTotal * 15) + 1)) / 2;
            }
            else
            {
                emmissiveColor.Z = 0;
            }
        }

    }
}
