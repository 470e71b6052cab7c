/*
 * Runs one level of a tilt-and-swipe maze game. It loads the maze, the PacMan and Ghost actors and
 * the HUD assets. Each frame it turns touch, keyboard and accelerometer input into a direction for
 * the PacMan, advances the actors and timers, and draws the 3D view, radar, info panel and
 * joystick in separate viewports. A countdown start state averages accelerometer samples into a
 * calibration; after it, actors on the same maze cell either eat a ghost or cost a life, each
 * played out as a timed shrink animation. LoadAssets must run before HandleInput, Update or Draw,
 * which all use the maze and pacman it builds.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameManagement;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;
using DPSF;
using DPSF.ParticleSystems;
using System.Linq;
#endregion

namespace ElriRen
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class GameplayScreen : BaseScreen
    {
        #region Fields

        /// <summary>
        /// Lives left. It drops by one at the end of each life-loss animation (kinds 1 and 3), and
        /// the game ends once it reaches zero or below. DrawInfo draws one icon per life.
        /// </summary>
        public int countLife = Global.PacManLife;
        /// <summary>
        /// Ghosts eaten so far, counted when animation 2 ends; DrawInfo draws one icon for each.
        /// </summary>
        public int countGhost = 0;
        /// <summary>
        /// Integer copy of fScore taken on a win; FinishCurrentGame stores this value as the high
        /// score.
        /// </summary>
        public int Score = 0;
        /// <summary>
        /// Set true when resteGoodies runs out and false when the last life is lost; it picks the
        /// win or loss text in DrawEndGame and lets FinishCurrentGame record a score.
        /// </summary>
        private bool IsPacmanWin;

        /// <summary>
        /// Power-up flags. Update clears each one once its matching timer below has run down.
        /// DrawInfo shows only the first one set, in the order attack, slow, speed.
        /// </summary>
        public bool IsPacmanAttack;
        public bool IsSlowGhost;
        public bool IsSpeedPacman;

        /// <summary>
        /// Remaining power-up durations, counted down only while at least one flag is set and
        /// pacman is running.
        /// </summary>
        public TimeSpan pacmanAttackTime = TimeSpan.FromSeconds(Global.delayPacmanAttack);
        public TimeSpan pacmanSpeedTime = TimeSpan.FromSeconds(Global.delayPacmanSpeed);
        public TimeSpan pacmanSlowGhostTime = TimeSpan.FromSeconds(Global.delayGhostSlow);

        /// <summary>
        /// Time left until the next countdown tick; a tick fires once it reaches zero or below.
        /// </summary>
        TimeSpan startScreenTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Countdown number shown by DrawStartGame; the start state ends on the first Update after
        /// it reaches zero.
        /// </summary>
        int StartScreenCount = Global.delayBeforeStart;
        /// <summary>
        /// While true, Update only runs Base on the actors and samples the accelerometer, and
        /// HandleInput saves the chosen direction in AxeFromStart for the first play frame.
        /// </summary>
        public bool IsStartScreen = true;
        /// <summary>
        /// Set on a win or when the last life is lost; it freezes Update and makes HandleInput wait
        /// for a tap or Escape.
        /// </summary>
        public bool IsGameOver;
        /// <summary>
        /// Cleared by pause and finish; while false, Update does nothing and Draw skips the
        /// gameplay view.
        /// </summary>
        public bool IsGameActive = true;

        /// <summary>
        /// Running score as a float. LoadAssets starts it at 3000, it decays while pacman runs
        /// outside the countdown, and it gains 300 for each eaten ghost.
        /// </summary>
        public float fScore;
        /// <summary>
        /// Time left in the current eat or death animation; its ratio to Global.delayAnimation
        /// drives the scale and camera lerps.
        /// </summary>
        public TimeSpan startAnimation = TimeSpan.FromSeconds(Global.delayAnimation);
        /// <summary>
        /// Animation kind: 1 when pacman is eaten, 2 when a ghost is eaten, 3 for the path near the
        /// end of Update that also clears explosion particles.
        /// </summary>
        public int numAnimation;

        readonly float angularVelocity = MathHelper.ToRadians(1.5f);
        /// <summary>
        /// Sum of the accelerometer readings taken during the countdown, averaged into the
        /// calibration
        /// </summary>
        private Vector3 samplesCalibration = Vector3.Zero;
        /// <summary>
        /// Number of samples added during the countdown and the divisor of the calibration average.
        /// For example, 180 frames summing to (18, 0, -180) give a calibration of (0.1, 0, -1).
        /// </summary>
        private int samplesCount;

        /// <summary>
        /// Calibrated tilt, refreshed every play frame and turned into the yaw, pitch and roll
        /// matrix passed to the cameras.
        /// </summary>
        public Vector3 RotationDevice = Vector3.Zero;
        public Vector3 AccelerometerCalibrationData = Vector3.Zero;

        public PacMan pacman;

        /// <summary>
        /// Ghosts built from the maze actors by InitializeGhost, which clears the list before
        /// rebuilding it.
        /// </summary>
        private List<Ghost> Ghosts = new List<Ghost>();

        /// <summary>
        /// Built by InitializeMaze from XmlMaze; any earlier maze is disposed before it is
        /// replaced.
        /// </summary>
        private Maze CurrentMaze;
        /// <summary>
        /// Level definition read from Global.RunTestMaze. Its title, skybox, music track,
        /// goodie-restore flag and actor-reset flag are all read in this class.
        /// </summary>
        private DefMaze XmlMaze;

        /// <summary>
        /// Direction chosen during the countdown. It is handed to pacman on the first play input
        /// pass and then reset to None, so it applies only once.
        /// </summary>
        private Axis2D AxeFromStart = Axis2D.None;

        private SpriteFont timeFont, debugFont, LittleBoldFont;
        private TimeSpan gameTime;
        private Texture2D texPacmanLife,texGhostDead,texPacmanAttack;

        private Texture2D texArrowRight, texArrowLeft, texArrowTop, texArrowBot;
        private Texture2D texJoyRight,texJoyLeft, texJoyUp, texJoyDown,texJoyNone,texBackText;
        private SpriteBatch spriteBatchInfo,spriteBatchRadar,spriteBatchJoy;

        /// <summary>
        /// Cursor for the debug text grid. Draw resets it to (20, 60) each frame, and DrawDebug
        /// moves it along and wraps it.
        /// </summary>
        private int DebugPosX = 20;
        private int DebugPosY = 15;
        private CoordCross cross;
        private Astar.AStar m_AStarPath;
        public bool IsNextStep;

        /// <summary>
        /// True only for the training level. During the countdown its input is ignored, and during
        /// play only the gesture of the current training point is acted on.
        /// </summary>
        public bool IsTraining;
        /// <summary>
        /// Current training step. Its Gesture limits which gesture is processed, and its Id decides
        /// which later steps TrainingNextStep activates.
        /// </summary>
        public Training pointTraining;
        /// <summary>
        /// While true, a popup is drawn, and a tap inside rectTrainingOk closes it and advances the
        /// training.
        /// </summary>
        public bool IsTrainingPause;
        public List<Training> ListPausePoint;
        /// <summary>
        /// Ghost involved in the last collision. It shrinks in animation 2, is reset when that
        /// ends, and is always sent back to start by GhostsGoStart.
        /// </summary>
        public Ghost m_DeadGhost;
        /// <summary>
        /// Bounds returned by DrawPopup in the previous Draw; HandleInput hit-tests taps against
        /// it.
        /// </summary>
        private Rectangle rectTrainingOk ;
        /// <summary>
        /// Bit mask read by DrawDirection: 1 left, 2 top, 4 right, 8 bottom. Update clears it on
        /// every countdown frame.
        /// </summary>
        public int m_PosOpen;

        /// <summary>
        /// Holds the explosion system; Update advances it and feeds it the camera, and Draw renders
        /// it.
        /// </summary>
        DPSF.ParticleSystemManager mcParticleSystemManager = new DPSF.ParticleSystemManager();
        public ExplosionFireSmokeParticleSystem mcExplosionFireSmokeParticleSystem;
        public ExplosionParticleSystem mcExplosionParticleSystem;
        private SkyBox skybox;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            Global.SetSimulateTrialMode();

            // Zero transition times make the screen appear and leave at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            // Only these four gesture kinds reach input.Gestures, and ProcessGesture handles each
            // of them.
            EnabledGestures = GestureType.Tap | GestureType.DoubleTap | GestureType.Pinch | GestureType.Flick;
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Loads the content.
        /// </summary>
        public override void LoadContent()
        {
            mcExplosionParticleSystem = new ExplosionParticleSystem(ScreenManager.Game);
            // The system is registered with the manager before AutoInitialize, so the manager's
            // update and draw calls in Update and Draw include it.
            mcParticleSystemManager.AddParticleSystem(mcExplosionParticleSystem);
            mcExplosionParticleSystem.AutoInitialize(Global.m_Device, ScreenManager.Game.Content, null);
            mcParticleSystemManager.UpdatesPerSecond = 0;


            texPacmanLife = ScreenManager.Game.Content.Load<Texture2D>(@"Images\PacmanLife");
            texGhostDead = ScreenManager.Game.Content.Load<Texture2D>(@"Images\GhostDead");
            texPacmanAttack = ScreenManager.Game.Content.Load<Texture2D>(@"Images\PacmanAttack");
            texArrowRight = ScreenManager.Game.Content.Load<Texture2D>(@"Images\ArrowRight");
            texArrowLeft = ScreenManager.Game.Content.Load<Texture2D>(@"Images\ArrowLeft");
            texArrowTop = ScreenManager.Game.Content.Load<Texture2D>(@"Images\ArrowTop");
            texArrowBot = ScreenManager.Game.Content.Load<Texture2D>(@"Images\ArrowBot");

            // Load fonts
            timeFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\MenuFont");
            LittleBoldFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\LittleBoldFont");
            debugFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\DebugFont");

            texJoyRight = ScreenManager.Game.Content.Load<Texture2D>(@"Images\JoyRight");
            texJoyLeft = ScreenManager.Game.Content.Load<Texture2D>(@"Images\JoyLeft");
            texJoyUp = ScreenManager.Game.Content.Load<Texture2D>(@"Images\JoyUp");
            texJoyDown = ScreenManager.Game.Content.Load<Texture2D>(@"Images\JoyDown");
            texJoyNone = ScreenManager.Game.Content.Load<Texture2D>(@"Images\JoyNone");

            // Load background
            texBackText = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\Backgrounds\gray");

            // The sensor is started here because the countdown in Update sums
            // Accelerometer.Reading from its first frame.
            Accelerometer.Initialize();

            base.LoadContent();
            // One batch each for the info panel, the radar and the joystick area; the methods that
            // use them switch the device viewport to the matching area before Begin.
            Global.m_Device.Viewport = Global.infoViewport;
            spriteBatchInfo = new SpriteBatch(Global.m_Device);
            Global.m_Device.Viewport = Global.radarViewport;
            spriteBatchRadar = new SpriteBatch(Global.m_Device);
            Global.m_Device.Viewport = Global.joyViewport;
            spriteBatchJoy = new SpriteBatch(Global.m_Device);

        }

        /// <summary>
        /// Loads the maze and its actors.
        /// </summary>
        public void LoadAssets()
        {
            // The calibration is cleared so the countdown that follows averages only fresh
            // samples.
            Global.accelerometerCalibrationData = Vector3.Zero;
            samplesCount = 0;
            samplesCalibration = Vector3.Zero;

            // The camera must exist before the maze and actors, and both actor builders read
            // CurrentMaze.Acteurs, so InitializeMaze must come first.
            InitializeCamera();
            InitializeMaze();
            // The shipped level S1L1 is the training maze.
            if (!Global.ModeUser && Path.GetFileName(Global.RunTestMaze) == "S1L1.b3d")
            {
                // The training steps are loaded before the actors exist; HandleInput and Draw read
                // them through pointTraining.
                IsTraining = true;
                ListPausePoint = Training.Steps();
            }
            InitializeMarble();
            InitializeGhost();
			skybox = new SkyBox();
			// The skybox image comes from the level definition.
			skybox.Load(Global.Content, ScreenManager.GraphicsDevice, 6000, 600,XmlMaze.skyBoxName);
            InitializeCross();

            // Music also comes from the level definition; the score starts at 3000 for every load.
            AudioManager.PlayMusic(XmlMaze.mp3TrackName,0.0f);
            fScore = 3000;
        }
        /// <summary>
        /// Restarts this instance.
        /// </summary>
        internal void Restart()
        {
            // Puts pacman back at its start with zeroed motion, untilts the maze, and restarts the
            // play clock and countdown. Lives, score, ghosts and goodies are left as they are.
            pacman.Position = pacman.moveObject.Start;
            pacman.SetDirection(pacman.moveObject.Direction);

            pacman.Velocity = Vector3.Zero;
            pacman.Acceleration = Vector3.Zero;

            CurrentMaze.Rotation = Vector3.Zero;

            IsGameActive = true;
            IsGameOver = false;
            gameTime = TimeSpan.Zero;

            IsStartScreen = true;
            // These are the same countdown values LoadAssets and the life-loss paths use, so every
            // restart waits the full delay and recalibrates.
            startScreenTime = TimeSpan.FromSeconds(1);
            StartScreenCount = Global.delayBeforeStart;
            samplesCount = 0;
            Global.accelerometerCalibrationData = Vector3.Zero;
            samplesCalibration = Vector3.Zero;
        }
        /// <summary>
        /// Initialize the Camera
        /// </summary>
        private void InitializeCamera()
        {
            // The follow camera is global and is replaced on every LoadAssets.
            Global.camFollow = new CamFollow(ScreenManager.Game, ScreenManager.GraphicsDevice);
            Global.camFollow.Initialize();
        }


        /// <summary>
        /// Initialize the Maze based on ourXmlMaze file name.
        /// </summary>
        private void InitializeMaze()
        {
            if (CurrentMaze != null)
            {
                // The previous maze is disposed before a new one is read over it.
                CurrentMaze.Dispose();
            }

            // Wall textures are loaded once per process into a global list. The loop loads t1, t2
            // and so on until any Load throws, and the catch ends it quietly. For example, if t1
            // to t4 load and t5 throws, the list holds four textures.
            if (Global.wallTexture == null)
            {
                Global.wallTexture = new List<Texture2D>();
                int i = 1;
                try
                {
                    while (true)
                    {
                        string asset = string.Format("Textures\\Wall\\t{0}", i++);
                        Global.wallTexture.Add(Global.Content.Load<Texture2D>(asset));
                    }
                }
                catch (Exception)
                {
                }
            }

            // With no level path set, the method falls back to Test.b3d in the working directory
            // and skips the countdown.
            if (String.IsNullOrEmpty(Global.RunTestMaze))
            {
                Global.RunTestMaze = Path.Combine(Directory.GetCurrentDirectory(), "Test.b3d");

                IsStartScreen = false;
            }

            // Times the level read and sends the elapsed count to debug output.
            long start = ClsHighCounter.Get();
            XmlMaze = ReadXmlMaze.Read(Global.RunTestMaze);
            ClsHighCounter.DebugDiff("   Load<DefMaze>", start);

            CurrentMaze = new Maze(this, XmlMaze);
            CurrentMaze.Position = Vector3.Zero;
            CurrentMaze.Initialize();
        }

        /// <summary>
        /// Initialize the Marble
        /// </summary>
        private void InitializeMarble()
        {
            // Every actor of Pacman type replaces pacman, so with several of them the last one in
            // the list is used.
            for (int i = 0; i < CurrentMaze.Acteurs.Count; i++)
            {
                int type = CurrentMaze.Acteurs[i].Type;
                if (type == (int)GameObject.ActeurType.Pacman)
                {
                    pacman = new PacMan(this, CurrentMaze.Acteurs[i]);
                    pacman.Maze = CurrentMaze;

                    pacman.Scale = 1.0f;
                    pacman.RadarScale = 1.8f;

                    // A zero-time GameTime is used to place the actor before Initialize;
                    // InitializeGhost follows the same order.
                    pacman.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                    pacman.ForceCentrage();

                    pacman.Initialize();
                }
            }
        }

        /// <summary>
        /// Initialize the ghost
        /// </summary>
        private void InitializeGhost()
        {
            // Cleared first so calling this again does not duplicate ghosts.
            Ghosts.Clear();
            for (int i = 0; i < CurrentMaze.Acteurs.Count; i++)
            {
                // Each of the three ghost kinds gets its own model and cloth texture; any other
                // type gets a null Model.
                switch (CurrentMaze.Acteurs[i].Type)
                {
                    case (int)GameObject.ActeurType.Ghost1:
                        CurrentMaze.Acteurs[i].Model = "Ghost1";
                        CurrentMaze.Acteurs[i].Tex = "tissu1";
                        break;
                    case (int)GameObject.ActeurType.Ghost2:
                        CurrentMaze.Acteurs[i].Model = "Ghost2";
						CurrentMaze.Acteurs[i].Tex = "tissu2";
                        break;
                    case (int)GameObject.ActeurType.Ghost3:
                        CurrentMaze.Acteurs[i].Model = "Ghost3";
						CurrentMaze.Acteurs[i].Tex = "tissu3";
                        break;
                    default:
                        CurrentMaze.Acteurs[i].Model = null;
                        break;
                }

                // Only types above Pacman's value that got a model become ghosts, so types outside
                // the three ghost kinds are skipped.
                if (CurrentMaze.Acteurs[i].Type > (int)GameObject.ActeurType.Pacman && CurrentMaze.Acteurs[i].Model != null)
                {
                    Ghost ghost = new Ghost(this, CurrentMaze.Acteurs[i]);
                    ghost.Maze = CurrentMaze;
                    ghost.Scale = 1.0f;
                    ghost.RadarScale = 1.8f;
                    ghost.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                    ghost.ForceCentrage();

                    ghost.Initialize();

                    Ghosts.Add(ghost);

                }
            }

        }

        /// <summary>
        /// Initialize the arrow
        /// </summary>
        private void InitializeCross()
        {
            cross = new CoordCross(Global.m_Device, 50);
        }


        /// <summary>
        /// Handles input for quitting the game.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // The pause key is checked before anything else: it pauses a running game, or ends it
            // once the game is over.
            if (input.IsPauseGame(null))
            {
                if (!IsGameOver)
                {
                    PauseCurrentGame();
                }
                else
                {
                    FinishCurrentGame();
                }
            }

            // During the countdown, non-training input sets pacman's direction, which is copied
            // into AxeFromStart every frame. In training, countdown input is ignored.
            if (IsStartScreen)
            {
                if (!IsTraining)
                {
                    if (input.Gestures.Count > 0)
                    {
                        ProcessGesture(input.Gestures[0]);
                    }
                    ProcessKeys(input);
                    AxeFromStart = pacman.InputAxe2D;
                }
            }
            else
            {

                // When the game is inactive (paused or finished), all input other than pause is
                // ignored.
                if (IsGameActive)
                {
                    if (IsGameOver)
                    {
                        // After game over, a tap or a new Escape press leaves the level.
                        if ((input.Gestures.Count > 0 && input.Gestures[0].GestureType == GestureType.Tap) || input.IsNewKeyPress(Keys.Escape, null, out PlayerIndex p))
                        {
                            FinishCurrentGame();
                        }
                    }
                    else
                    {

                        // Each play frame starts pacman.InputAxe2D from AxeFromStart. That is the
                        // countdown choice on the first frame and None afterwards, so the field
                        // holds only the input of the current frame.
                        pacman.InputAxe2D = AxeFromStart;
                        AxeFromStart = Axis2D.None;

                        if (input.Gestures.Count > 0)
                        {
                            GestureSample gesture = input.Gestures[0];
                            if (IsTraining)
                            {
                                bool isOk = false;
                                // A tap inside the OK box advances the training and is consumed
                                // rather than acting on pacman.
                                if (IsTrainingPause && gesture.GestureType == GestureType.Tap
                                    && rectTrainingOk.Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                                {
                                    TrainingNextStep();
                                    isOk = true;
                                }
                                if (!isOk)
                                {
                                    // Otherwise a gesture counts only if it matches the current
                                    // training point; with no point, every gesture is ignored.
                                    if (pointTraining != null && pointTraining.Gesture == gesture.GestureType)
                                    {
                                        ProcessGesture(gesture);
                                    }
                                }
                            }
                            else
                            {
                                ProcessGesture(gesture);
                            }
                        }
 
                        // Keys are processed after gestures, so a key pressed in the same frame
                        // overrides a gesture direction.
                        ProcessKeys(input);
                    }
                }
            }
        }

        /// <summary>
        /// The direction checks run in the order Right, Left, Down, Up, Space, so when several are
        /// pressed in the same frame the later one wins. The returned index comes only from the
        /// final X check, and the callers here discard it.
        /// </summary>
        private PlayerIndex ProcessKeys(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsNewKeyPress(Keys.Right, null, out playerIndex))
            {
                pacman.InputAxe2D = Axis2D.pX;
            }
            if (input.IsNewKeyPress(Keys.Left, null, out playerIndex))
            {
                pacman.InputAxe2D = Axis2D.mX;
            }
            if (input.IsNewKeyPress(Keys.Down, null, out playerIndex))
            {
                pacman.InputAxe2D = Axis2D.mY;
            }
            if (input.IsNewKeyPress(Keys.Up, null, out playerIndex))
            {
                pacman.InputAxe2D = Axis2D.pY;
            }
            if (input.IsNewKeyPress(Keys.Space, null, out playerIndex))
            {
                pacman.InputAxe2D = Axis2D.Inv;
            }

            if (input.IsNewKeyPress(Keys.PageDown, null, out playerIndex))
            {
                // PageDown and PageUp move the camera by 0.1 and keep its distance within 0.1 to
                // 30.
                Global.camFollow.cameraDistance -= 0.1f;
                Global.camFollow.cameraDistance = MathHelper.Clamp(Global.camFollow.cameraDistance, 0.1f, 30f);
            }
            if (input.IsNewKeyPress(Keys.PageUp, null, out playerIndex))
            {
                Global.camFollow.cameraDistance += 0.1f;
                Global.camFollow.cameraDistance = MathHelper.Clamp(Global.camFollow.cameraDistance, 0.1f, 30f);
            }
            if(input.IsNewKeyPress(Keys.Enter, null, out playerIndex))
            {
                IsNextStep = true;
            }
            if (input.IsNewKeyPress(Keys.X, null, out playerIndex))
            {
                // The X key sets off a test explosion at a fixed world point.
                mcExplosionParticleSystem.Position(new Vector3( 11,0,0));
                mcExplosionParticleSystem.Explode();
            }
            return playerIndex;
        }

        private void ProcessGesture(GestureSample gesture)
        {
            if (gesture.GestureType == GestureType.Flick)
            {
                // A flick is resolved to the axis with the larger movement. Screen Y grows
                // downward, so a downward flick maps to mY and an upward flick maps to pY,
                // matching the arrow keys.
                if (Math.Abs(gesture.Delta.X) > Math.Abs(gesture.Delta.Y))
                {
                    if (gesture.Delta.X > 0)
                    {
                        pacman.InputAxe2D = Axis2D.pX;
                    }
                    else
                    {
                        pacman.InputAxe2D = Axis2D.mX;
                    }
                }
                else
                {
                    if (gesture.Delta.Y > 0)
                    {
                        pacman.InputAxe2D = Axis2D.mY;
                    }
                    else
                    {
                        pacman.InputAxe2D = Axis2D.pY;
                    }
                }
                // The joystick sound plays whenever the flick produced a direction.
                if (pacman.InputAxe2D != Axis2D.None)
                {
                    AudioManager.PlaySound("joystick");
                }
            }
            else if (gesture.GestureType == GestureType.DoubleTap)
            {
                // A double tap within the 20 by 20 top-left corner sets resteGoodies to zero,
                // which Update treats as a win on the next play frame.
                if (gesture.Position.X < 20 && gesture.Position.Y < 20)
                {
                    resteGoodies = 0;
                }
            }
            else if (gesture.GestureType == GestureType.Pinch)
            {
                // tx is the change in horizontal spread, taken as the right touch's delta minus
                // the left touch's delta. Spreading the fingers brings the camera closer by tx /
                // 10. For example, a left delta of -8 and a right delta of 12 give tx = 20, so the
                // distance drops by 2 before clamping.
                float tx;
                if (gesture.Position.X < gesture.Position2.X)
                {
                    tx = gesture.Delta2.X - gesture.Delta.X;
                }
                else
                {
                    tx = gesture.Delta.X - gesture.Delta2.X;
                }
                Global.camFollow.cameraDistance -= (tx) / 10;
                Global.camFollow.cameraDistance = MathHelper.Clamp(Global.camFollow.cameraDistance, 0.1f, 30f);
            }
            else if (gesture.GestureType == GestureType.Tap)
            {
                // A tap asks for Inv, the same as the Space key.
                pacman.InputAxe2D = Axis2D.Inv;
                AudioManager.PlaySound("back");
            }
        }

        /// <summary>
        /// Closes the current training popup and activates the following steps.
        /// </summary>
        private void TrainingNextStep()
        {
            // The popup is closed and the step deactivated. Finishing C activates D and E, D
            // activates F, F activates G, and other Ids activate nothing.
            IsTrainingPause = false;
            if (pointTraining != null)
            {
                pointTraining.Active = false;
                if (pointTraining.Id == "C")
                {
                    Training.Activate(ListPausePoint, "D");
                    Training.Activate(ListPausePoint, "E");
                }
                else if (pointTraining.Id == "D")
                {
                    Training.Activate(ListPausePoint, "F");
                }
                else if (pointTraining.Id == "F")
                {
                    Training.Activate(ListPausePoint, "G");
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing runs while paused or after game over, including particles and cameras, so
            // the last frame stays frozen on screen.
            if (IsGameActive && !IsGameOver)
            {
                if (IsStartScreen)
                {
                    // The arrow mask is cleared and the ghosts are kept silent on every countdown
                    // frame.
                    m_PosOpen = 0;
                    AllGhostSilence();
                    if (StartScreenCount > 0)
                    {
                        // Restart and the life-loss paths set startScreenTime to one second, so the
                        // first tick comes one second after the start and a full second passes
                        // between later ticks.
                        if (startScreenTime.Ticks <= 0)
                        {
                            startScreenTime = TimeSpan.FromSeconds(1);
                            // The second argument rises with each tick as (delayBeforeStart -
                            // StartScreenCount) / 7. For example, with a delay of 3 it passes 0,
                            // 1/7 and 2/7.
                            AudioManager.PlaySound("attente",(Global.delayBeforeStart - StartScreenCount)/7.0f);
                            StartScreenCount--;

                        }
                        startScreenTime -= gameTime.ElapsedGameTime;
                        // One sample is added per countdown frame; the frame that ends the
                        // countdown adds none.
                        samplesCalibration += Accelerometer.Reading;
                        samplesCount++;

                        // During the countdown, only Base runs on the actors, not Update.
                        pacman.Base(gameTime);
                        foreach (Ghost g in Ghosts)
                        {
                            g.Base(gameTime);
                        }
                    }
                    else
                    {
                        IsStartScreen = false;
                        // Averages the accelerometer samples collected during the countdown into
                        // the calibration offset; every countdown frame above adds one.
                        Global.accelerometerCalibrationData = samplesCalibration / samplesCount;
                    }
                }
                else
                {
                    // The play clock advances only after the countdown; DrawInfo shows it as
                    // minutes and seconds.
                    this.gameTime += gameTime.ElapsedGameTime;
                    // Read every frame: the tilt view turns by it even when tilt does not steer.
                    RotationDevice = Accelerometer.Reading - Global.accelerometerCalibrationData;

                    // The power-up timers only run while pacman is running, so eat and death
                    // animations pause them. A flag whose timer is already at zero is cleared on
                    // the next running frame.
                    if (IsPacmanAttack | IsSlowGhost | IsSpeedPacman)
                    {
                        if (pacman.IsRunning)
                        {
                            // These timers are never reset to their full length in this class:
                            // PacMan refills the matching TimeSpan when it grants a power-up.
                            if (pacmanAttackTime.Ticks > 0)
                            {
                                pacmanAttackTime -= gameTime.ElapsedGameTime;
                            }
                            else
                            {
                                IsPacmanAttack = false;
                            }
                            if (pacmanSlowGhostTime.Ticks > 0)
                            {
                                pacmanSlowGhostTime -= gameTime.ElapsedGameTime;
                            }
                            else
                            {
                                IsSlowGhost = false;
                            }
                            if (pacmanSpeedTime.Ticks > 0)
                            {
                                pacmanSpeedTime -= gameTime.ElapsedGameTime;
                            }
                            else
                            {
                                IsSpeedPacman = false;
                            }
                        }
                    }
                    // Actors are updated before the win and collision checks, so those checks see
                    // this frame's cells.
                    pacman.Update(gameTime);

                    foreach (Ghost g in Ghosts)
                    {
                        g.Update(gameTime);
                    }

                    // Is all goodies a-la-maze-rose!!!
                    if (resteGoodies <= 0)
                    {
                        // A win is checked before collisions, so clearing the last goodie wins
                        // even if a ghost shares the cell. The score is frozen from fScore, and
                        // the sound depends on whether it would enter the high score table.
                        IsPacmanWin = true;
                        IsGameOver = true;
                        AllGhostSilence();
                        Score = Convert.ToInt32(fScore);
                        int rang = 0;
                        if(HighScore.IsNewHighscores(Global.CurrentSeries, Global.CurrentLevel, Score,out rang))
                        {
                            AudioManager.PlaySound("highscore");
                        }
                        else
                        {
                            AudioManager.PlaySound("win");
                        }
                    }
                    else if (pacman.IsRunning)
                    {
                        foreach (Ghost g in Ghosts)
                        {
                            // A collision means the same I, J and K cell; dead and waiting ghosts
                            // are skipped.
                            if (!g.IsDead && !g.IsWaiting)
                            {
                                if (pacman.CurrentI == g.CurrentI && pacman.CurrentJ == g.CurrentJ && pacman.CurrentK == g.CurrentK)
                                {
                                    AllGhostSilence();
                                    // With the attack power-up the ghost dies and animation 2
                                    // runs. Otherwise the ghost stops in its eating state and
                                    // animation 1 runs. Either way pacman stops, which starts the
                                    // animation branch below.
                                    if (IsPacmanAttack)
                                    {
                                        AudioManager.PlaySound("eat_ghost");
                                        AudioManager.Vibrate(0.5f);
                                        g.IsDead = true;
                                        pacman.IsRunning = false;

                                        startAnimation = TimeSpan.FromSeconds(Global.delayAnimation);
                                        numAnimation = 2;
                                        m_DeadGhost = g;
                                    }
                                    else
                                    {
                                        AudioManager.PlaySound("eat_pac");
                                        AudioManager.Vibrate(0.5f);
                                        pacman.IsRunning = false;
                                        g.IsRunning = false;
                                        g.IsEating = true;

                                        startAnimation = TimeSpan.FromSeconds(Global.delayAnimation);
                                        numAnimation = 1;
                                        m_DeadGhost = g;
                                    }
                                }
                            }
                        }
                    }
                }

                // While pacman is stopped, startAnimation counts down, and its ratio to
                // delayAnimation falls from 1 to 0.
                if (!pacman.IsRunning)
                {
                    if (startAnimation.Ticks > 0)
                    {
                        startAnimation -= gameTime.ElapsedGameTime;
                        if (numAnimation == 1)
                        {
                            // Pacman shrinks from full size to 0.01 while the camera moves from
                            // 1.5 back toward its initial distance. For example, with a delay of 2
                            // and 0.5 s left, the ratio is 0.25 and the scale is 0.2575.
                            pacman.Scale = MathHelper.Lerp(0.01f, 1.0f, (float)startAnimation.TotalSeconds / Global.delayAnimation);
                            Global.camFollow.cameraDistance = MathHelper.Lerp(Global.initCameraDistance, 1.5f, (float)startAnimation.TotalSeconds / Global.delayAnimation);
                        }
                        else if (numAnimation == 2)
                        {
                            // The eaten ghost shrinks from full size to zero over the same span.
                            m_DeadGhost.Scale = MathHelper.Lerp(0.0f, 1.0f, (float)startAnimation.TotalSeconds / Global.delayAnimation);
                        }

                    }
                    else
                    {
                        // When the animation ends, every actor runs again, including the ghost
                        // that stopped to eat pacman.
                        pacman.IsRunning = true;
                        foreach(Ghost g in Ghosts)
                        {
                            g.IsRunning = true;
                        }
                        if (numAnimation == 1)
                        {
                            // Losing a life at zero ends the game; otherwise the branch below sets
                            // up a new round.
                            countLife--;
                            if (countLife <= 0)
                            {
                                IsPacmanWin = false;
                                IsGameOver = true;
                                AllGhostSilence();
                                AudioManager.PlaySound("lost");
                            }
                            else
                            {
                                // Pacman goes back to start at full size, and the countdown reruns
                                // with a fresh calibration. The camera distance is reset, the
                                // ghosts are reset as GhostsGoStart decides, and goodies come back
                                // if the level asks for it.
                                pacman.Scale = 1;
                                pacman.Position = pacman.moveObject.Start;
                                pacman.SetDirection(pacman.moveObject.Direction);
                                pacman.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);

                                IsStartScreen = true;
                                samplesCount = 0;
                                Global.accelerometerCalibrationData = Vector3.Zero;
                                samplesCalibration = Vector3.Zero;
                                startScreenTime = TimeSpan.FromSeconds(1);
                                StartScreenCount = Global.delayBeforeStart;
                                Global.camFollow.cameraDistance = Global.initCameraDistance;
                                GhostsGoStart();
                                RestaureGoodies();
                            }
                        }
                        else if(numAnimation==2)
                        {
                            // The eaten ghost adds 300 points and goes back to its start with
                            // TimeToStart zero and its first direction.
                            countGhost++;
                            fScore += 300;
                            if (m_DeadGhost != null)
                            {
                                m_DeadGhost.Scale = 1;
                                m_DeadGhost.Position = m_DeadGhost.moveObject.Start;
                                m_DeadGhost.TimeToStart = 0f;
                                m_DeadGhost.IsDead = false;
                                m_DeadGhost.InitDirection(m_DeadGhost.moveObject.Direction);
                                m_DeadGhost.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                            }
                        }

                        // Animation 3 is a life-loss path that also clears explosion particles:
                        // PacMan sets it when it runs into a Dead goodie (an explosion).
                        if(numAnimation==3)
                        {
                            // This path clears the explosion particles first, then follows the
                            // same life-loss steps as kind 1.
                            mcExplosionParticleSystem.RemoveAllParticles();
                            countLife--;
                            if (countLife <= 0)
                            {
                                IsPacmanWin = false;
                                IsGameOver = true;
                                AllGhostSilence();
                                AudioManager.PlaySound("lost");
                            }
                            else
                            {
                                pacman.Position = pacman.moveObject.Start;
                                pacman.SetDirection(pacman.moveObject.Direction);
                                pacman.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);

                                IsStartScreen = true;
                                samplesCount = 0;
                                Global.accelerometerCalibrationData = Vector3.Zero;
                                samplesCalibration = Vector3.Zero;
                                startScreenTime = TimeSpan.FromSeconds(1);
                                StartScreenCount = Global.delayBeforeStart;
                                Global.camFollow.cameraDistance = Global.initCameraDistance;
                                GhostsGoStart();
                                RestaureGoodies();
                            }
                        }
                    }
                }
                else
                {
                    if (!IsStartScreen)
                    {
                        // The score drops by elapsed milliseconds / 100, which is 10 points per
                        // second of running. For example, 45 seconds cost 450, leaving 2550 from
                        // the initial 3000 before ghost bonuses.
                        fScore -= (float)gameTime.ElapsedGameTime.TotalMilliseconds / 100;
                    }
                }

                // The maze updates on every active frame, including the countdown and the
                // animations.
                CurrentMaze.Update(gameTime);

                // UpdateCamera methods expect a quaternion of rotations; 
                //we can use our device's accelerometer state,
                //converting the X, Y, Z coordinates reported by the C
                //calibrated accelerometer state into a rotation matrix that we can use:
                Matrix deviceRotation = Matrix.CreateFromYawPitchRoll(
                                     RotationDevice.Y,
                                     RotationDevice.X,
                                     RotationDevice.Z);

                if (IsStartScreen)
                {
                    Global.camFollow.UpdateCamera(ref pacman.Position, ref pacman.QRotation, ref deviceRotation, 0.1f);
                }
                else
                {
                    Global.camFollow.UpdateCamera(ref pacman.Position, ref pacman.QRotation, ref deviceRotation, 0.1f);
                }
                // The radar camera follows the same pacman pose and tilt as the main camera.
                Global.camFollow.UpdateCamRadar(ref pacman.Position, ref pacman.QRotation, ref deviceRotation);

                // Particles advance by elapsed seconds and then take the camera position and
                // matrices just computed, so Draw renders them from the current view.
                mcParticleSystemManager.UpdateAllParticleSystems((float)gameTime.ElapsedGameTime.TotalSeconds);
                mcParticleSystemManager.SetCameraPositionForAllParticleSystems(Global.camFollow.cameraPosition);
                mcParticleSystemManager.SetWorldViewProjectionMatricesForAllParticleSystems(Matrix.Identity, Global.camFollow.m_viewMatrix, Global.camFollow.m_projMatrix);

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }

        private void RestaureGoodies()
        {
            // Goodies are restored only when the level definition asks for it.
            if (XmlMaze.restaureGoodies)
            {
                CurrentMaze.RestoreGoodies(XmlMaze);
            }
        }


        private void GhostsGoStart()
        {
            // Every ghost leaves its eating state. When the level sets setActorToStart, all ghosts
            // return to start; otherwise only m_DeadGhost does.
            foreach (Ghost g in Ghosts)
            {
                g.IsEating = false;
                if(XmlMaze.setActorToStart || g == m_DeadGhost)
                {
                    g.Position = g.moveObject.Start;
                    g.TimeToStart = 0;
                    g.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                }
            }
        }

        public void AllGhostSilence()
        {
            foreach (Ghost g in Ghosts)
            {
                g.Silence();
            }
        }
        /// <summary>
        /// DrawInfo shows these as remaining/total, and Update ends the level as a win once
        /// resteGoodies is zero or below.
        /// </summary>
        public int totalGoodies;
        public int resteGoodies;
        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Total seconds drive the pulsing alpha of the direction arrows.
            double sec = gameTime.TotalGameTime.TotalSeconds;
            ScreenManager.GraphicsDevice.Viewport = Global.allViewport;
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            // The shared sprite batch stays open for the whole frame, while the info, radar and
            // joystick draws use their own batches and viewports.
            ScreenManager.SpriteBatch.Begin();
            Global.m_iCountDebug1 = 0;
            Global.m_iCountDebug2 = 0;

            // The countdown number is drawn while the viewport still covers the whole window.
            if (IsStartScreen)
                DrawStartGame(gameTime);


            if (IsGameActive)
            {
                // DrawInfo and DrawRadar change the device viewport, so the game viewport is set
                // after them for the arrows and the 3D scene.
                DrawInfo();
                DrawRadar(gameTime);
                ScreenManager.GraphicsDevice.Viewport = Global.gameViewport;
                DrawDirection(sec);

                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                skybox.Draw();
                CurrentMaze.DrawMazeGoodies(gameTime,false);
                // The pacman model is skipped when the camera is 0.7 or closer, a distance that
                // pinch and PageDown allow down to 0.1.
                if (Global.camFollow.cameraDistance > 0.7f)
                {
                    pacman.Draw(gameTime, false);
                }
                foreach (Ghost g in Ghosts)
                {
                    g.Draw(gameTime,false);
                }
                if(IsTrainingPause && IsTraining && pointTraining != null)
                {
                    // The popup's rectangle is stored for HandleInput's tap test on the next input
                    // pass.
                    rectTrainingOk = DrawPopup(LittleBoldFont, pointTraining.Message, texBackText, 
                        new Color(1, 1, 1, 0.5f), Color.BlueViolet);
                }

                mcParticleSystemManager.DrawAllParticleSystems();

                cross.Draw(Global.camFollow.m_viewMatrix, Global.camFollow.m_projMatrix, Matrix.Identity);
            }

            // The debug grid restarts at (20, 60) every frame.
            DebugPosX = 20; DebugPosY = 60;
            DrawDebug(Global.m_fDebug1, "DX");
            DrawDebug(Global.m_fDebug2, "DY");
            DrawDebug(Global.m_fDebug3, "DZ");
            DrawDebugNewLine();

            DrawDebug(Global.m_sDebug1);
            DrawDebug(Global.m_sDebug2);
            DrawDebug(Global.m_sDebug3);
            DrawDebugNewLine();

            DrawDebug(Global.m_iDebug1, "AS");
            DrawDebug(Global.m_iDebug2, "PY");
            DrawDebug(Global.m_iDebug3, "PZ");
            DrawDebugNewLine();

            DrawDebug(Global.m_iDebug4, "GX");
            DrawDebug(Global.m_iDebug5, "GY");
            DrawDebug(Global.m_iDebug6, "GZ");
            DrawDebug(Global.m_iCountDebug1, "GP");
            DrawDebug(Global.m_iCountDebug2, "GR");
            

            if (IsGameOver)
                DrawEndGame(gameTime);

            ScreenManager.SpriteBatch.End();

            // The joystick is drawn after the shared batch ends. It shows the current input during
            // the countdown and the queued NextAxe2D during play.
            if (IsStartScreen)
                DrawJoystick(pacman.InputAxe2D);
            else
                DrawJoystick(pacman.NextAxe2D);

            base.Draw(gameTime);
        }

        private void DrawRadar(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Viewport = Global.radarViewport;
            spriteBatchRadar.Begin();

            // The radar draws the same maze, pacman and ghosts with the radar flag set.
            CurrentMaze.DrawMazeGoodies(gameTime, true);

            pacman.Draw(gameTime, true);
            foreach (Ghost g in Ghosts)
            {
                g.Draw(gameTime, true);
            }


            spriteBatchRadar.End();

        }
        /// <summary>
        /// Draws the game info.
        /// </summary>
        private void DrawInfo()
        {

            Global.m_Device.Viewport = Global.infoViewport;
            spriteBatchInfo.Begin();
            spriteBatchInfo.DrawString(timeFont, XmlMaze.Title,
                ScreenCenterXY(timeFont, XmlMaze.Title, null, 20), Color.Green);
            // Icons are spaced 25 pixels apart, lives from x 10 and dead ghosts from x 140. For
            // example, three lives sit at 10, 35 and 60.
            for (int i = 0; i < countLife; i++)
            {
                spriteBatchInfo.Draw(texPacmanLife, new Vector2(10 + i * 25, 60), Color.White);
            }
            for (int i = 0; i < countGhost; i++)
            {
                spriteBatchInfo.Draw(texGhostDead, new Vector2(140 + i * 25, 60), Color.White);
            }

            // Minutes and Seconds are TimeSpan components, so the shown minutes wrap after an
            // hour.
            spriteBatchInfo.DrawString(timeFont, string.Format("{0:00}:{1:00}", gameTime.Minutes, gameTime.Seconds),
                                        new Vector2(10, 80), Color.YellowGreen);
            spriteBatchInfo.DrawString(timeFont, string.Format("{0}/{1}", resteGoodies, totalGoodies),
                                        new Vector2(140, 80), Color.YellowGreen);
            // Only the first active power-up is shown, with the seconds component of its remaining
            // time.
            if (IsPacmanAttack)
            {
                spriteBatchInfo.Draw(texPacmanAttack, new Vector2(10, 120), Color.White);
                spriteBatchInfo.DrawString(timeFont, pacmanAttackTime.Seconds.ToString() + " Attacks !",
                            new Vector2(45, 110), Color.Red);
            }
            else if (IsSlowGhost)
            {
                spriteBatchInfo.Draw(texPacmanAttack, new Vector2(10, 120), Color.White);
                spriteBatchInfo.DrawString(timeFont, pacmanSlowGhostTime.Seconds.ToString() + " Slower !",
                            new Vector2(45, 110), Color.Orange);
            }
            else if (IsSpeedPacman)
            {
                spriteBatchInfo.Draw(texPacmanAttack, new Vector2(10, 120), Color.White);
                spriteBatchInfo.DrawString(timeFont, pacmanSpeedTime.Seconds.ToString() + " Speed !",
                            new Vector2(45, 110), Color.Violet);
            }

            spriteBatchInfo.DrawString(timeFont, string.Format("Score : {0:0000}",Convert.ToInt32(fScore)),
                        new Vector2(10, 140), Color.YellowGreen);
            spriteBatchInfo.End();

        }

        /// <summary>
        /// Draws the direction.
        /// </summary>
        /// <param name="sec">The sec.</param>

        private void DrawDirection(double sec)
        {
            // Alpha is sin(6t) + 1, ranging from 0 to 2. The float Color constructor clamps it to
            // 1, so the arrows stay opaque for half of each cycle of about 1.05 seconds and fade
            // out in the other half.
            float alpha = (float)Math.Sin(sec * 6) + 1;
            Color col = new Color(1, 1, 1, alpha);
            // Each set bit of m_PosOpen shows the arrow on its side of the screen.
            if((m_PosOpen & 1)!=0)
            {
                ScreenManager.SpriteBatch.Draw(texArrowLeft, new Vector2(20, 350), col);
            }
            if ((m_PosOpen & 2) != 0)
            {
                ScreenManager.SpriteBatch.Draw(texArrowTop, new Vector2(362, 30), col);
            }
            if ((m_PosOpen & 4) != 0)
            {
                ScreenManager.SpriteBatch.Draw(texArrowRight, new Vector2(674, 350), col);
            }
            if ((m_PosOpen & 8) != 0)
            {
                ScreenManager.SpriteBatch.Draw(texArrowBot, new Vector2(362, 680), col);
            }
        }
        /// <summary>
        /// Draws the joystick.
        /// </summary>
        /// <param name="axe">The axe dir.</param>
        private void DrawJoystick(Axis2D axe)
        {
            // The caller's viewport is saved and restored so the joystick drawing leaves it
            // unchanged.
            Viewport oldport = ScreenManager.GraphicsDevice.Viewport;
            ScreenManager.GraphicsDevice.Viewport = Global.joyViewport;

            spriteBatchJoy.Begin();
            Rectangle rect = new Rectangle(0, 0, Global.joyViewport.Width, Global.joyViewport.Height);
            // Inv and None both show the neutral image.
            if (axe == Axis2D.pX)
            {
                spriteBatchJoy.Draw(texJoyRight, rect, Color.White);
            }
            else if (axe == Axis2D.mX)
            {
                spriteBatchJoy.Draw(texJoyLeft, rect, Color.White);
            }
            else if (axe == Axis2D.pY)
            {
                spriteBatchJoy.Draw(texJoyUp, rect, Color.White);
            }
            else if (axe == Axis2D.mY)
            {
                spriteBatchJoy.Draw(texJoyDown, rect, Color.White);
            }
            else
            {
                spriteBatchJoy.Draw(texJoyNone, rect, Color.White);
            }

            spriteBatchJoy.End();

            ScreenManager.GraphicsDevice.Viewport = oldport;
        }

        /// <summary>
        /// The nullable overloads skip null values, so an unset debug value takes no cell in the
        /// grid. Floats are shown with four decimals.
        /// </summary>
        private void DrawDebug(float? valeur,string libel)
        {
            if (valeur != null)
            {
                DrawDebug(string.Format("{1}: {0,3:F4}", valeur,libel));
            }
        }
        private void DrawDebug(int? valeur, string libel)
        {
            if (valeur != null)
            {
                DrawDebug(string.Format("{1}: {0}", valeur, libel));
            }
        }

        private void DrawDebug(string valeur)
        {
            if (valeur != null)
            {
                ScreenManager.SpriteBatch.DrawString(debugFont, valeur,
                new Vector2(DebugPosX, DebugPosY), Color.White);
                // Each entry moves right by 110 pixels and wraps after passing 600. From x 20 the
                // entries land at 20, 130, 240, 350, 460 and 570, so a row holds six.
                DebugPosX+= 110;
                if(DebugPosX> 600)
                {
                    DrawDebugNewLine();
                }
            }
        }
        private void DrawDebugNewLine()
        {
            DebugPosX = 20;
            DebugPosY += 15;
        }
        /// <summary>
        /// Draws the game over text.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawEndGame(GameTime gameTime)
        {
            string end;
            if (IsPacmanWin)
            {
                // The score and its ranking are recomputed on every drawn frame.
                Score = Convert.ToInt32(fScore);
                end = "!!! YOU WIN !!!\nScore = " + Score.ToString() + "\n\n";

                int rang = 0;
                if (HighScore.IsNewHighscores(Global.CurrentSeries, Global.CurrentLevel, Score,out rang))
                {
                    if (rang == 1)
                    {
                        end += "You got THE High Score!\n";
                    }
                    else
                    {
                        // The ranking is shown out of the MAX_ENTRIES places a level keeps.
                        end += string.Format("You got a High Score : {0} / {1}\n", rang.ToString(), HighScore.MAX_ENTRIES);
                    }
                }
            }
            else
            {
                end = "You have been eat\nGame Over";
            }
            end += "\n\nTouch the screen to continue";

            DrawStringScreenCenter(timeFont, end, texBackText, 
                 new Color(1,0.5f,0.5f,1), 
                Color.Yellow);
        }
        /// <summary>
        /// Draws the game start text.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawStartGame(GameTime gameTime)
        {
            string text;
            // "Go!" shows at zero, for the frames until Update ends the countdown. The text is
            // centred in the current viewport.
            if (StartScreenCount == 0)
                text = "Go!";
            else
                text = StartScreenCount.ToString();

            Vector2 textSize = timeFont.MeasureString(text);
            Viewport v = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = (new Vector2(v.Width, v.Height) - textSize) / 2;

            ScreenManager.SpriteBatch.DrawString(timeFont, text, position, Color.White);
        }

        /// <summary>
        /// End this game and return to menu.
        /// </summary>
        private void FinishCurrentGame()
        {
            // Clearing IsGameActive stops Update and input before the screens change.
            IsGameActive = false;
            // Only a level chosen in the level chooser counts, and a user level's score is not kept.
            bool isChosenLevelWon = IsPacmanWin && SelectAndLoadingScreen.isLevelChosen;
            if (isChosenLevelWon && !Global.ModeUser)
            {
                HighScore.PutHighScore(Global.playerName, Score, gameTime);
            }

            // The whole window is restored as the viewport before the menu screens draw.
            Global.m_Device.Viewport = Global.allViewport;

            // All sounds and the music stop before the screen change.
            AudioManager.PauseResumeSounds(SoundState.Stopped);
            AudioManager.StopMusic();
            // shortcut to exit all screen
            foreach (BaseScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();

            // Every screen is exited first, then a background and the high score screen for this
            // level are added.
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new HighScoreScreen(Global.CurrentSeries, Global.CurrentLevel),
                null);
            // The scores shown are those of the level just won; the next one is opened after.
            if (isChosenLevelWon)
            {
                SelectAndLoadingScreen.UnlockNextLevel();
            }
        }

        void PauseCurrentGame()
        {
            // Clearing IsGameActive freezes Update and hides the gameplay drawing until the pause
            // menu's resume sets it again.
            IsGameActive = false;
            // Sounds are paused and ghosts silenced so nothing plays under the pause menu.
            AudioManager.PauseResumeSounds(SoundState.Paused);
            AudioManager.StopMusic();
            AllGhostSilence();
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new PauseScreen(), null);

        }
        #endregion

    }
}
