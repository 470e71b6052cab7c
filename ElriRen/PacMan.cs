/*
 * Controls the hero. Each frame it turns the requested input or device tilt into a queued quarter
 * turn. It applies that turn only at a cell centre with no wall on the new axis, and then moves.
 * At centres it also eats goodies, follows shortcuts, stops at walls, triggers training pauses and
 * works out a bit mask of open directions seen on screen. Its goodies set shared flags and timers
 * on the gameplay screen, such as IsPacmanAttack, IsSlowGhost and IsSpeedPacman, which Ghost reads
 * for its speed, behaviour and colour.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace ElriRen
{
    public class PacMan : MovingComponent3D
    {
        /// <summary>
        /// Seconds since the last accepted turn. Tilt is sampled only after TimeMaxDir has passed.
        /// </summary>
        private double TimeNewDir;
        /// <summary>
        /// Seconds since the last shortcut jump. A jump cannot repeat within TimeMaxShort.
        /// </summary>
        private double TimeNewShort;
        private double TimeMaxDir = 0.5;
        private double TimeMaxShort = 0.5;
        /// <summary>
        /// Records whether the queued turn came from input (true) or tilt, so a level device
        /// cancels only a tilt-queued turn.
        /// </summary>
        private bool FromInput = true;
        private float TimeTotal;
        /// <summary>
        /// Uses the fixed "PacmanRond" model and an empty texture name rather than the actor's own.
        /// </summary>
        public PacMan(GameplayScreen gamePlayScreen, Acteur pacman)
            : base(gamePlayScreen, "PacmanRond", "")
        {
            Position = pacman.Start;
            SetDirection(pacman.Direction);
            Vitesse = pacman.Vitesse;
            moveObject = pacman;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            boundSphere.Radius = 0.5f;
        }

        /// <summary>
        /// Update pacman principal
        /// </summary>
        /// <param name="gameTime">timing du jeu</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // x measures tilt about Y and drives left and right. y measures tilt about X and
            // drives up and down.
            float x = Math.Abs(gamePlayScreen.RotationDevice.Y);
            float y = Math.Abs(gamePlayScreen.RotationDevice.X);

            // Reset every frame, so tilt queues a turn only on frames where it is sampled.
            DeviceAxe2D = Axis2D.None;
            //Toutes les demi-secondes on regarde si on test l'accéléromètre
            TimeNewDir += gameTime.ElapsedGameTime.TotalSeconds;
            TimeNewShort += gameTime.ElapsedGameTime.TotalSeconds;
            TimeTotal = (float)gameTime.TotalGameTime.TotalSeconds;

            // Gestion de l'accéléromètre
            if (Global.UseAccelerometer && TimeNewDir > TimeMaxDir)
            {
                // A dead zone of 0.2 on both axes. For example, x = 0.15 and y = 0.1 counts as
                // level and requests no turn.
                if (x > 0.2f || y > 0.2f)
                {
                    // The stronger tilt wins. For example, x = 0.5 and y = 0.3 choose a horizontal
                    // turn, and a negative RotationDevice.Y gives mX.
                    if (x > y)
                    {
                        if (gamePlayScreen.RotationDevice.Y < 0)
                            DeviceAxe2D = Axis2D.mX;
                        else
                            DeviceAxe2D = Axis2D.pX;
                    }
                    else
                    {
                        if (gamePlayScreen.RotationDevice.X < 0)
                            DeviceAxe2D = Axis2D.pY;
                        else
                            DeviceAxe2D = Axis2D.mY;
                    }
                }
                else
                {
                    // A level device cancels a turn queued by tilt, but not one queued by input.
                    if (FromInput == false)
                        NextAxe2D = Axis2D.None;
                }
            }   

            //Pour chaque changement de cap, le nouveau n'est validé que 
            // quand le pacman est au centre de la case et que le changement de direction est possible
            if (InputAxe2D != Axis2D.None || DeviceAxe2D != Axis2D.None)
            {
                Quaternion QR;
                // A reverse request flips the hero half a turn about its local Y axis at once,
                // without waiting for a cell centre, and drops any queued turn.
                if (InputAxe2D == Axis2D.Inv)
                {
                    QRotation = QRotation * Quaternion.CreateFromAxisAngle(new Vector3(0, 1, 0), MathHelper.Pi);
                    // Forward is local −Z rotated by the orientation.
                    Direction = Vector3.Transform(new Vector3(0, 0, -1), QRotation);
                    CurrAxe3D = DirectionToAxis(ref Direction);
                    StopMove = false;
                    NextAxe2D = Axis2D.None;
                }
                else
                {
                    // Input takes priority over tilt when both ask for a turn.
                    if (InputAxe2D != Axis2D.None)
                    {
                        FromInput = true;
                        NextAxe2D = InputAxe2D;
                    }
                    else if (DeviceAxe2D != Axis2D.None)
                    {
                        FromInput = false;
                        NextAxe2D = DeviceAxe2D;
                    }

                    // The queued turn becomes a quarter turn about the hero's local Y axis (left or
                    // right) or local X axis (top or bottom).
                    switch (NextAxe2D)
                    {
                        case Axis2D.pX:
                            QR = Quaternion.CreateFromAxisAngle(new Vector3(0, -1, 0), MathHelper.PiOver2);
                            break;
                        case Axis2D.mX:
                            QR = Quaternion.CreateFromAxisAngle(new Vector3(0, -1, 0), -MathHelper.PiOver2);
                            break;
                        case Axis2D.mY:
                            QR = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), -MathHelper.PiOver2);
                            break;
                        case Axis2D.pY:
                            QR = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), MathHelper.PiOver2);
                            break;
                        default:
                            QR = Quaternion.Identity;
                            break;
                    }
                    // The candidate turn is kept apart. QRotation changes only when the turn is
                    // accepted at a cell centre.
                    NextQRotation = QRotation * QR;
                    NextDirection = Vector3.Transform(new Vector3(0, 0, -1), NextQRotation);
                }
            }

            // Recherche le type de Node qu'il traverse
            // Si le déplace est possible (sans mur), Pacman bouge
            if (Maze.IsCenterNode(ref Position, CurrAxe3D))
            {
                // Each goodie is consumed only once, by resetting Good to None and clearing its
                // model.
                if (CurrentNode.Good == typeGoodies.Dot)
                {
                    // Next(300) gives 0 to 299, so the pitch ranges from −0.15 to 0.149.
                    float pitch = -0.15f + Global.Alea.Next(300) / 1000f;
                    AudioManager.PlaySound("eat_dot" , pitch);
                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    // Only dots count down resteGoodies.
                    gamePlayScreen.resteGoodies--;
                }
                else if (CurrentNode.Good == typeGoodies.Life)
                {
                    AudioManager.PlaySound("eat_life");
                    AudioManager.Vibrate(0.05f);

                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    gamePlayScreen.countLife++;
                    // Lives are capped at 5.
                    if (gamePlayScreen.countLife > 5)
                        gamePlayScreen.countLife = 5;
                }
                else if (CurrentNode.Good == typeGoodies.Attack)
                {
                    AudioManager.PlaySound("eat_attack");
                    AudioManager.Vibrate(0.05f);

                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    // Each power-up sets its own flag, clears the other two so only one effect is
                    // active, and starts its timer from the matching Global delay.
                    gamePlayScreen.IsPacmanAttack = true;
                    gamePlayScreen.IsSlowGhost = false;
                    gamePlayScreen.IsSpeedPacman = false;
                    gamePlayScreen.pacmanAttackTime = TimeSpan.FromSeconds(Global.delayPacmanAttack);
                }
                else if (CurrentNode.Good == typeGoodies.SlowGhost)
                {
                    AudioManager.PlaySound("eat_attack");
                    AudioManager.Vibrate(0.05f);

                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    gamePlayScreen.IsPacmanAttack = false;
                    gamePlayScreen.IsSlowGhost = true;
                    gamePlayScreen.IsSpeedPacman = false;
                    gamePlayScreen.pacmanSlowGhostTime = TimeSpan.FromSeconds(Global.delayGhostSlow);
                }
                else if (CurrentNode.Good == typeGoodies.Speed)
                {
                    AudioManager.PlaySound("eat_attack");
                    AudioManager.Vibrate(0.05f);

                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    gamePlayScreen.IsPacmanAttack = false;
                    gamePlayScreen.IsSlowGhost = false;
                    gamePlayScreen.IsSpeedPacman = true;
                    gamePlayScreen.pacmanSpeedTime = TimeSpan.FromSeconds(Global.delayPacmanSpeed);
                }
                else if (CurrentNode.Good == typeGoodies.Dead)
                {
                    // A deadly goodie causes an explosion at the node, silences every ghost, stops
                    // the hero and starts animation number 3.
                    gamePlayScreen.mcExplosionParticleSystem.Position(CurrentNode.Position);
                    gamePlayScreen.mcExplosionParticleSystem.Explode();
                    CurrentNode.Good = typeGoodies.None;
                    CurrentNode.modelGoodies = null;
                    gamePlayScreen.AllGhostSilence();
                    AudioManager.PlaySound("explode");
                    AudioManager.Vibrate(0.05f);
                    IsRunning = false;
                    gamePlayScreen.startAnimation = TimeSpan.FromSeconds(Global.delayAnimation);
                    gamePlayScreen.numAnimation = 3;
                }

                // A shortcut is taken only when the node has one and the cooldown has passed.
                if (CurrentNode.shortcut != null && TimeNewShort > TimeMaxShort)
                {
                    //Faire un shortcut si possible
                    Node shortcut = null;

                    // Scans the whole Dimension³ grid for another node whose shortcut Name equals
                    // this node's Goto. When several match, the last one in i, j, k order wins.
                    for (int i = 0; i < Maze.Dimension; i++)
                        for (int j = 0; j < Maze.Dimension; j++)
                            for (int k = 0; k < Maze.Dimension; k++)
                            {
                                if (Maze.Nodes[i, j, k] != null && Maze.Nodes[i, j, k].modelShortcut != null
                                    && Maze.Nodes[i, j, k].modelShortcut.Name == CurrentNode.modelShortcut.Goto
                                    && Maze.Nodes[i, j, k] != CurrentNode)
                                    shortcut = Maze.Nodes[i, j, k];
                            }

                    if (shortcut != null)
                    {
                        // The jump copies the destination's position and direction, drops any
                        // queued turn, restarts the cooldown and moves the follow camera straight
                        // to the new spot.
                        Position = shortcut.Position;
                        InitDirection(shortcut.modelShortcut.Direction);
                        NextAxe2D = Axis2D.None;
                        TimeNewShort = 0;
                        Matrix rotation = Matrix.CreateFromYawPitchRoll(gamePlayScreen.RotationDevice.Y, gamePlayScreen.RotationDevice.X, gamePlayScreen.RotationDevice.Z);
                        Global.camFollow.UpdateCamera(ref Position, ref QRotation, ref rotation, 1f);
                        AudioManager.PlaySound("shortcut");
                    }
                }
                // Si le prochain déplacement est OK, on le valide
                if (NextAxe2D != Axis2D.None && !CurrentNode.Wall[(int)DirectionToAxis(ref NextDirection)])
                {
                    NextAxe2D = Axis2D.None;
                    QRotation = NextQRotation;
                    Direction = NextDirection;
                    CurrAxe3D = DirectionToAxis(ref Direction);
                    StopMove = false;
                    // Restarting this timer keeps tilt from being read again for TimeMaxDir.
                    TimeNewDir = 0;
                }

                // recherche le prochain Node
                NextPosition = Position + Direction * Maze.SizeCell;

                Node NextNode = Maze.SearchNode(ref NextPosition);

                // test s'il c'est possible d'avancer
                if (NextNode == null)
                {
                    // The wall sound plays only when moving changes to stopped, so once per
                    // collision. Any queued turn is dropped.
                    if (StopMove == false)
                    {
                        AudioManager.PlaySound("wall");
                    }                    
                    StopMove = true;
                    NextAxe2D = Axis2D.None;
                }
                else
                {
                    StopMove = false;
                }

                if (gamePlayScreen.IsTraining)
                { 
                //Faire une pause dans le jeu ?
                    foreach (Training tt in gamePlayScreen.ListPausePoint)
                    {
                        if (tt.Active)
                        {
                            // The first active pause point whose coordinates equal the node's i,
                            // j, k sets IsTrainingPause, which stops both the hero and the ghosts
                            // from moving.
                            if (tt.Position.X == CurrentNode.i && tt.Position.Y == CurrentNode.j && tt.Position.Z == CurrentNode.k)
                            {
                                gamePlayScreen.pointTraining = tt;
                                gamePlayScreen.IsTrainingPause = true;
                                break;
                            }
                        }
                    }
                }

                // If the current node shows no open direction, the node ahead is checked instead.
                // NextNode may be null there, and SearchOpenMaze then returns 0.
                List<Axis> ListAxis = AxisToSeachAxis(CurrAxe3D);
                gamePlayScreen.m_PosOpen = SearchOpenMaze(CurrentNode, ListAxis);
                if (gamePlayScreen.m_PosOpen == 0)
                    gamePlayScreen.m_PosOpen = SearchOpenMaze(NextNode, ListAxis);
            }

            // Recomputed on every frame, including frames away from a cell centre.
            CurrAxe3D = DirectionToAxis(ref Direction);

            if (!StopMove && !gamePlayScreen.IsTrainingPause)
            {
                float alpha = 1f;
                // With the speed power-up the hero moves 1.8 times as fast.
                if (gamePlayScreen.IsSpeedPacman)
                    alpha = 1.8f;
                NewPosition(gameTime, alpha);
                Centrage();
            }
            // The position is copied to the debug globals every frame.
            Global.m_fDebug1 = Position.X;
            Global.m_fDebug2 = Position.Y;
            Global.m_fDebug3 = Position.Z;
        }

        /// <summary>
        /// Une fonction détermine si l'un des Node autour de PacMan est libre (sans mur)
        /// </summary>
        /// <param name="node">Node ou est placé le PacMan</param>
        /// <param name="listAxis">Liste des axes à traverser pour trouver un Node libre</param>

        private int SearchOpenMaze(Node node, List<Axis> listAxis)
        {
            // Bit mask: 1 is left, 2 is top, 4 is right and 8 is bottom. Bits from several open
            // axes are ORed together, for example 1 | 8 = 9.
            int posOpen = 0;
            if (node != null)
            {
                //test tous les axes contenus dans la liste
                foreach (Axis ax in listAxis)
                {
                    if (!node.Wall[(int)ax])
                    {
                        //créer la position du Node à regarder
                        Vector3 posnode = node.Position;
                        switch (ax)
                        {
                            // The neighbour is taken one world unit along the axis.
                            case Axis.pX: posnode += new Vector3(1, 0, 0); break;
                            case Axis.mX: posnode += new Vector3(-1, 0, 0); break;
                            case Axis.pY: posnode += new Vector3(0, 1, 0); break;
                            case Axis.mY: posnode += new Vector3(0, -1, 0); break;
                            case Axis.pZ: posnode += new Vector3(0, 0, 1); break;
                            case Axis.mZ: posnode += new Vector3(0, 0, -1); break;
                        }

                        // Calculer la position du Node sur l'écran 2D pour trouver s'il est visible
                        Vector3 target = Position + Direction;
                        Matrix viewMT;
                        // View from the hero's own position along Direction, using the camera's up
                        // vector and projection.
                        Matrix.CreateLookAt(ref Position, ref target, ref Global.camFollow.cameraUpDirection, out viewMT);

                        Vector3 posProj = Global.gameViewport.Project(posnode, Global.camFollow.m_projMatrix, viewMT, Matrix.Identity);

                        // ajoute un flag s'il est à gauche,haut,droite,bas
                        if (posProj.Z <= 1)
                        {
                            // For an 800×480 viewport the thresholds are X < 320, Y < 192, X >
                            // 533.3 and Y > 320. A point in the central region adds no bit.
                            if (posProj.X < Global.gameViewport.Width / 2.5f) posOpen |= 1;
                            if (posProj.Y < Global.gameViewport.Height / 2.5f) posOpen |= 2;
                            if (posProj.X > Global.gameViewport.Width / 1.5f) posOpen |= 4;
                            if (posProj.Y > Global.gameViewport.Height / 1.5f) posOpen |= 8;
                        }
                    }
                }
            }
            return posOpen;
        }

        /// <summary>
        /// Runs only the base update, skipping input, eating and movement.
        /// </summary>
        public void Base(GameTime gameTime)
        {
            base.Update(gameTime);
        }        
        protected override void UpdateFinalWorldTransform()
        {
            // The world matrix has no rotation, only translation and an optional uniform scale.
            if (Scale != 1)
                FinalWorldTransforms = Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
            else
                FinalWorldTransforms = Matrix.CreateTranslation(Position);
            boundSphere.Center = Position;
            //Si j'ai croqué un attaque faire une pulsation de la couleur
            if (gamePlayScreen.IsPacmanAttack)
            {
                // Red emission pulses between 0 and 1 as (sin(15t)+1)/2 while the attack power-up
                // lasts.
                emmissiveColor.X = ((float)(Math.Sin(TimeTotal * 15) + 1)) / 2;
            }
            else
            {
                emmissiveColor.X =  0;
            }
        }

    }
}
