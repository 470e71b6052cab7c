/*
 * Hosts the maze editor's 3D view in a Windows Forms control. It loads content once, then on each
 * redraw reads the mouse and keyboard, turns them into edits on the owning MazeEdit form or into
 * camera and scene-rotation changes, and draws the maze and its helpers. A WinForms timer
 * invalidates the control every 15 ms. Each Draw call computes the frame time, handles input,
 * picks the node under the pointer with a ray, then calls DrawGeo. The Create methods rebuild
 * scene objects from parent.defMaze, and LoadXML calls them after deserializing. Shared device,
 * effect, content, camera and wall textures live in Global, so Initialize must run before the
 * instance methods that use them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
using System.IO;
using JigLibX.Geometry;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace ElriRen
{
    /// <summary>
    /// Initialize and Draw override the base GraphicsDeviceControl, which also provides the
    /// GraphicsDevice used throughout.
    /// </summary>
    public class TerrainControl : GraphicsDeviceControl
    {
        /// <summary>
        /// Each speed is multiplied by the mouse movement in pixels and by the frame time in
        /// milliseconds. For example, a 10-pixel drag during a 15 ms frame moves the camera 10 × 15
        /// × 0.005 = 0.75 units.
        /// </summary>
        const float SPEED_ROT_LR = (0.00022f);
        const float SPEED_ROT_UP = (0.00025f);
        const float SPEED_ROT_YAW = (0.001f);
        const float SPEED_ZOOM_EDT = (0.01f);
        const float SPEED_MOVE = (0.005f);	

        Stopwatch m_timer;
        /// <summary>
        /// Rotation built from the right-drag angles. It is applied to every drawn object and to
        /// node positions when picking, so the scene turns while the camera's Direction stays
        /// fixed.
        /// </summary>
        Microsoft.Xna.Framework.Matrix m_world;
        Viewport m_viewPort;
        /// <summary>
        /// Public flag read by Draw: keyboard and mouse editing happen only while it is true. It is
        /// not set in this class.
        /// </summary>
        public bool m_MouseIn = false;
        /// <summary>
        /// Cache filled on the first GetTexture call from Global.wallTexture.
        /// </summary>
        public List<System.Drawing.Image> wallImage = null;

        //For Mouse management
        MouseState m_CurentMouseState;
        /// <summary>
        /// Previous-frame states, so that a key or button acts only on the frame it goes from up to
        /// down, and drag deltas are measured between frames.
        /// </summary>
        MouseState m_LastMouseState;

        KeyboardState m_LastKeys;
        KeyboardState m_NewKeys;

        //for FirstPersonCamera   
        Vector3 Position;
        /// <summary>
        /// Passed by ref to Global.camEdit.FollowEntity on every frame. Input changes only Position
        /// here, as do SetZoom and InitPosition.
        /// </summary>
        Vector3 Direction;
        Vector3 Up;

        /// <summary>
        /// Frame time and total run time in milliseconds, both recomputed at the start of each
        /// Draw.
        /// </summary>
        float m_ElapseUpdate;
        float m_ElapseGame;
        GameTime m_gameTime;
        TimeSpan m_LastTimeUpdate;
        TimeSpan m_NextTimeUpdateParticle = TimeSpan.MinValue;

        /// <summary>
        /// These scene objects stay null until Initialize or a Create or Build method sets them,
        /// and DrawGeo checks each one for null before drawing.
        /// </summary>
        public CoordCross m_Cross = null;
        public CubeFilDeFer m_CursorNode = null;
        public CubeFilDeFer m_selectedNode = null;
        public CubeFilDeFer m_LimitMaze = null;
        public ListOrientedSphere ListSphere = null;
        public List<EditGoodies> ListActors = null;
        public BuildMaze buildMaze = null;
        public List<EditGoodies> listGoodies = null;
        public List<CubeDeco> listShortcut = null;

        private float viewAngle = MathHelper.PiOver4;

        private float m_updownRotation = 0f;
        private float m_leftrightRotation = 0;

        Vector2 m_PointerScreenPos = new Vector2(0, 0);

        /// <summary>
        /// Ray from the camera through the pointer, rebuilt on every Draw and read by
        /// IntersectionPointerNode.
        /// </summary>
        Ray m_clippedRay;

        DrawListSegment listSegment = null;

        MazeEdit parent;

        SpriteBatch spriteBatch;
        SpriteFont timeFont;

        /// <summary>
        /// Node under the pointer for this frame, or null. DrawGeo uses it for the highlight cube
        /// and the coordinate text.
        /// </summary>
        DefNode cursorNode;

        /// <summary>
        /// Holds asset names of the tracks that loaded, not the Song objects.
        /// </summary>
        public List<string> listTrack;
        public List<string> listSkyBox;

        public SkyBox skyBox = null;

        /// <summary>
        /// Puts the camera back at its start point looking along +Z and clears both drag angles, so
        /// m_world returns to identity.
        /// </summary>
        public void InitPosition()
        {
            Position = new Vector3(6, 7f, -20f);
            Direction = new Vector3(0, 0f, 1f);
            Up = new Vector3(0, 1f, 0f);
            m_world = Microsoft.Xna.Framework.Matrix.Identity;
            m_updownRotation = 0f;
            m_leftrightRotation = 0;
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        protected override void Initialize()
        {
            // The cast throws if the top-level control is not a MazeEdit. Almost every other
            // method depends on parent.
            parent = (MazeEdit)TopLevelControl;

            m_timer = Stopwatch.StartNew();

            m_Cross = new CoordCross(GraphicsDevice, 50.0f);
            m_CursorNode = new CubeFilDeFer(GraphicsDevice, 1.0f, Color.BlueViolet);
            m_selectedNode = new CubeFilDeFer(GraphicsDevice, 1.0f, Color.White);

            m_viewPort = GraphicsDevice.Viewport;

            Global.m_Device = GraphicsDevice;
            Global.m_gameEffect = new BasicEffect(Global.m_Device);
            Microsoft.Xna.Framework.Graphics.RasterizerState rs = new Microsoft.Xna.Framework.Graphics.RasterizerState();
            // With counterclockwise faces culled, only triangles wound clockwise on screen are
            // drawn.
            rs.CullMode = CullMode.CullCounterClockwiseFace; 
            rs.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.Solid;
            Global.m_Device.RasterizerState = rs;
            InitPosition();
            Global.camEdit = new CamEdit();
            // create the projection matrix... meaning a matrix that will describe the camera's aperture
            Global.camEdit.m_projMatrix = Matrix.CreatePerspectiveFieldOfView(viewAngle, m_viewPort.AspectRatio, Global.m_nearPlane, Global.m_farPlane);
            // Seeds the previous time so the first Draw measures its elapsed time from the end of
            // initialization.
            m_LastTimeUpdate = m_timer.Elapsed;
            // Redraw our animation on a timer: under Mono, invalidating from Application.Idle
            // starves every other message (input, timers, the other controls' paint).
            Timer redraw = new Timer { Interval = 15, Enabled = true };
            redraw.Tick += delegate { Invalidate(); };

            // Centers the system pointer on the control's size.
            Mouse.SetPosition(Width / 2, Height / 2);
            ListSphere = new ListOrientedSphere();
            listGoodies = new List<EditGoodies>();
            listShortcut = new List<CubeDeco>();
            ListActors = new List<EditGoodies>();
            listSegment = new DrawListSegment(GraphicsDevice);
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Global.Content = new ContentManager(Services);
            Global.Content.RootDirectory = Application.StartupPath + ".\\Content";
            timeFont = Global.Content.Load<SpriteFont>(".\\Fonts\\MenuFont");

            // Wall textures are loaded only when Global does not yet hold a list, so a second
            // Initialize keeps the existing one.
            if (Global.wallTexture == null)
            {
                Global.wallTexture = new List<Texture2D>();
                int cpt = 1;
                try
                {
                    // Loads Textures\Wall\t1, t2, and so on until Content.Load throws. The empty
                    // catch ends the loop, so the list holds every texture before the first one
                    // that fails to load.
                    for(;;)
                    {
                        string textname = string.Format("Textures\\Wall\\t{0}", cpt++);
                        Texture2D tex = Global.Content.Load<Texture2D>(textname);
                        Global.wallTexture.Add(tex);
                    }
                }
                catch (Exception e)
                {}
            }
            listTrack = new List<string>();
            int trackNumber = 1;
            try
            {
                // Uses the same probe for Music\Track1, Track2 and so on. Each Song is loaded only
                // to test that it exists, and only its name is kept.
                for (; ; )
                {
                    string tname = string.Format("Music\\Track{0}", trackNumber++);
                    Song song = Global.Content.Load<Song>(tname);
                    listTrack.Add(tname);
                }
            }
            catch (Exception e)
            { }

            // A fixed list of sky box names. They are not checked against the content folder here.
            listSkyBox = new List<string>();
            listSkyBox.Add("autumn");
            listSkyBox.Add("brightday2");
            listSkyBox.Add("grandcanyon");
            listSkyBox.Add("hills");
            listSkyBox.Add("mars");
            listSkyBox.Add("sahara");
            listSkyBox.Add("snow");
            listSkyBox.Add("terrain");

       }

        public void BuildLimiteMaze()
        {
            // The edge length equals Dimension × SizeCell, so 10 cells of size 2 give a 20-unit
            // cube.
            m_LimitMaze = new CubeFilDeFer(GraphicsDevice, parent.defMaze.Dimension* parent.defMaze.SizeCell, Color.Gray);
        }

        public void SaveXML(string filename)
        {
            // ListNode is rebuilt from the grid because LoadXML reads nodes back from that list.
            // Clearing it first stops an earlier save from leaving duplicates.
            parent.defMaze.ListNode.Clear();
            DefNode node;
            DefNode[,,] Nodes = parent.defMaze.Nodes;
            int ubx = Nodes.GetUpperBound(0);
            int uby = Nodes.GetUpperBound(1);
            int ubz = Nodes.GetUpperBound(2);
            // Non-null nodes are appended in i, then j, then k order, which fixes their order in
            // the saved file.
            for (int i = Nodes.GetLowerBound(0); i <= ubx; i++)
            {
                for (int j = Nodes.GetLowerBound(1); j <= uby; j++)
                {
                    for (int k = Nodes.GetLowerBound(2); k <= ubz; k++)
                    {
                        node = Nodes[i, j, k];
                        if (node != null)
                        {
                            parent.defMaze.ListNode.Add(node);
                        }
                    }
                }
            }

            XmlWriterSettings setting = new XmlWriterSettings();
            setting.Indent = true;
            // XmlWriter.Create replaces any existing file with the same name.
            using (XmlWriter writer = XmlWriter.Create(filename, setting))
            {
                IntermediateSerializer.Serialize(writer, parent.defMaze, null);
            }
        }

        public void LoadXML(string filename)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // The reader closes the file when it is disposed, also when reading throws.
            settings.CloseInput = true;
            FileStream fs = new FileStream(filename,FileMode.Open,FileAccess.Read, FileShare.Read);
            using (XmlReader reader = XmlReader.Create(fs, settings))
            {
                // The whole parent.defMaze is replaced by the deserialized object.
                parent.defMaze = IntermediateSerializer.Deserialize<DefMaze>(reader, null);
                // The grid is rebuilt as Dimension cubed. A node whose i, j or k is outside 0 to
                // Dimension−1 makes the assignment below throw IndexOutOfRangeException.
                parent.defMaze.Nodes = new DefNode[parent.defMaze.Dimension, parent.defMaze.Dimension, parent.defMaze.Dimension];
                foreach (DefNode node in parent.defMaze.ListNode)
                {
                    if (node != null)
                    {
                        // Positions are computed from SizeCell before the node goes into the grid.
                        // Picking, goodies and shortcuts read them later.
                        node.CalcPosition(parent.defMaze.SizeCell);
                        parent.defMaze.Nodes[node.i, node.j, node.k] = node;
                    }
                }
                // Builds the maze with goodies and shortcuts, then the limit cube. Actors and the
                // sky are not rebuilt here.
                CreateBuildMaze(true,true);
                BuildLimiteMaze();
            }
            fs.Close();
        }

        /// <summary>
        /// Draws the control.
        /// </summary>
        protected override void Draw()
        {
            TimeSpan laps = m_timer.Elapsed;
            double test = laps.TotalMilliseconds;
            // Total time is the stopwatch reading. Elapsed time is the gap since the previous
            // Draw, about 15 ms at the timer's rate.
            m_gameTime = new GameTime(m_timer.Elapsed, m_timer.Elapsed - m_LastTimeUpdate);
            m_LastTimeUpdate = m_timer.Elapsed;

            m_ElapseUpdate = (float)m_gameTime.ElapsedGameTime.TotalMilliseconds;
            m_ElapseGame = (float)m_gameTime.TotalGameTime.TotalMilliseconds;

            m_CurentMouseState = Mouse.GetState();

            m_NewKeys = Keyboard.GetState();
            // When the flag is false, all editing input is skipped, but picking and drawing still
            // run.
            if (m_MouseIn)
            {
                // Each key acts once per press, because the previous frame's state must show it
                // up.
                if (m_NewKeys.IsKeyDown(Keys.Enter) && m_LastKeys.IsKeyUp(Keys.Enter))
                {
                    parent.CreateOrModifyNode(0);
                }
                if (m_NewKeys.IsKeyDown(Keys.Delete) && m_LastKeys.IsKeyUp(Keys.Delete))
                {
                    parent.DeleteCurrentNode();
                }
                if (m_NewKeys.IsKeyDown(Keys.G) && m_LastKeys.IsKeyUp(Keys.G))
                {
                    parent.CreateGoodies();
                }
                if (m_NewKeys.IsKeyDown(Keys.N) && m_LastKeys.IsKeyUp(Keys.N))
                {
                    parent.DeleteGoodies();
                }

                // Both buttons are tested first, so a two-button drag is not taken as a right or
                // left drag. Vertical motion moves the camera along Z.
                if ((m_CurentMouseState.LeftButton == ButtonState.Pressed) && (m_CurentMouseState.RightButton == ButtonState.Pressed))
                {
                    Position = Position + new Vector3(0.0f, 0.0f, (m_CurentMouseState.Y - m_LastMouseState.Y) * m_ElapseUpdate * SPEED_MOVE);
                }
                else if (m_CurentMouseState.RightButton == ButtonState.Pressed)
                {
                    // The angles accumulate across frames and m_world is rebuilt from the totals.
                    // A 10-pixel horizontal drag in 15 ms adds 10 × 15 × 0.00022 = 0.033 radians.
                    m_leftrightRotation += (m_CurentMouseState.X - m_LastMouseState.X) * m_ElapseUpdate * SPEED_ROT_LR;
                    m_updownRotation += (m_CurentMouseState.Y - m_LastMouseState.Y) * m_ElapseUpdate * SPEED_ROT_UP;
                    // With XNA's row-vector order, the X rotation is applied first, then the Y
                    // rotation.
                    m_world = Microsoft.Xna.Framework.Matrix.CreateRotationX(m_updownRotation) * Microsoft.Xna.Framework.Matrix.CreateRotationY(m_leftrightRotation);
                }
                else if (m_CurentMouseState.LeftButton == ButtonState.Pressed)
                {
                    // A left drag pans in X and Y. Screen Y grows downward, so dragging down
                    // raises Position.Y.
                    Position = Position + new Vector3((m_CurentMouseState.X - m_LastMouseState.X) * m_ElapseUpdate * SPEED_MOVE, (m_CurentMouseState.Y - m_LastMouseState.Y) * m_ElapseUpdate * SPEED_MOVE, 0.0f);
                }

                if (m_NewKeys.IsKeyDown(Keys.M) && m_LastKeys.IsKeyUp(Keys.M))
                {
                    // Pressing M puts the pointer back at the center of the control.
                    Mouse.SetPosition(Width / 2, Height / 2);
                }
            }

            // The pointer is moved into the viewport's pixel space by subtracting the parent
            // form's position and fixed offsets, which keeps the ray matched to m_viewPort.
            m_PointerScreenPos = new Vector2(m_CurentMouseState.X - parent.Left-4, m_CurentMouseState.Y - parent.Top-54);
            // This ray uses the view matrix that FollowEntity set on the previous frame.
            m_clippedRay = GetPointerRay(m_PointerScreenPos);

            // Picking runs on every frame. Clicks on the picked node act only while m_MouseIn is
            // true.
            cursorNode = IntersectionPointerNode();
            if ( cursorNode != null && m_MouseIn)
            {
                // Acts only on the frame the left button goes down, and passes whether Left
                // Control is held.
                if (m_CurentMouseState.LeftButton == ButtonState.Pressed && m_LastMouseState.LeftButton != ButtonState.Pressed)
                {
                    bool control = m_NewKeys.IsKeyDown(Keys.LeftControl);
                    parent.UpdateCurrentPositionFromTerrain(cursorNode.i, cursorNode.j, cursorNode.k, control);
                }
            }

           float curentZ = m_CurentMouseState.ScrollWheelValue;
            // fait le rafraochissement pour FirstPersonCamera
            Global.camEdit.FollowEntity(ref Position, ref Direction, ref Up);

            // nettoie l'affichage en mettant toutes les pixels a la meme couleur.
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            DrawGeo();
            // Saved last, so the next frame's deltas and press tests compare against this frame.
            m_LastMouseState = m_CurentMouseState;
            m_LastKeys = m_NewKeys;

        }

        /// <summary>
        /// Draws the current mesh
        /// </summary>
        private void DrawGeo()
        {
            // draw the terrain object 
             GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            // The depth state is reset just above on every frame because SpriteBatch.Begin at the
            // end of this method changes the device's depth state.
            if (parent.drawSky && skyBox != null)
            {
                skyBox.DrawEdit(m_world);
            }

            if (parent.drawWall && buildMaze != null)
            {
                // Both calls use the same buildMaze, and the flag selects which pass is drawn.
                buildMaze.Draw(m_world,false);
            }
            if (parent.drawPath && buildMaze != null)
            {
                buildMaze.Draw(m_world, true);
            }

            if (parent.drawLimit && m_Cross != null)
            {
                Microsoft.Xna.Framework.Matrix xform;
                if (parent.defMaze != null)
                {
                    // With a maze loaded, the cross is translated to the current cell and then
                    // rotated with the scene. Without one, the half-unit offset is applied after
                    // the rotation.
                    xform = Microsoft.Xna.Framework.Matrix.CreateTranslation(new Vector3(parent.defMaze.CurrentI, parent.defMaze.CurrentJ, parent.defMaze.CurrentK)) * m_world;
                }
                else
                {
                    xform = m_world * Microsoft.Xna.Framework.Matrix.CreateTranslation(new Vector3(-0.5f, -0.5f, -0.5f));
                }
                m_Cross.Draw(Global.camEdit.m_viewMatrix,Global.camEdit.m_projMatrix,xform);
            }

            if (parent.listSelectNode.Count > 0 && parent.defMaze != null)
            {
                Microsoft.Xna.Framework.Matrix xform;
                foreach (MazeEdit.Curseur curseur in parent.listSelectNode)
                {
                    // Update is called once for each selected cursor on every frame.
                    m_selectedNode.Update(m_gameTime);
                    // Cell indices are used directly as coordinates, shifted by half a unit on
                    // each axis.
                    xform = Microsoft.Xna.Framework.Matrix.CreateTranslation(new Vector3(curseur.i - 0.5f, curseur.j - 0.5f, curseur.k - 0.5f)) * m_world;
                    m_selectedNode.Draw(Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix, xform);
                }
            }

            if (cursorNode != null && m_CursorNode != null && parent.defMaze != null)
            {
                m_CursorNode.Update(m_gameTime);
                Microsoft.Xna.Framework.Matrix xform;
                xform = Microsoft.Xna.Framework.Matrix.CreateTranslation(new Vector3(cursorNode.i - 0.5f, cursorNode.j - 0.5f, cursorNode.k - 0.5f)) * m_world;
                m_CursorNode.Draw(Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix, xform);
            }

            if (parent.drawLimit && m_LimitMaze != null && buildMaze != null)
            {
                Microsoft.Xna.Framework.Matrix xform;
                // Uses the same half-unit shift as the cells. It is drawn only once buildMaze
                // exists.
                xform = Microsoft.Xna.Framework.Matrix.CreateTranslation(new Vector3(-0.5f, -0.5f, -0.5f)) * m_world;
                m_LimitMaze.Draw(Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix, xform);
            }

            if (parent.drawActor && parent.defMaze != null)
            {
                foreach (EditGoodies actor in ListActors)
                {
                    actor.Draw(Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix, m_world,m_gameTime);
                }
            }

            if (parent.drawGoodies && listGoodies != null && listGoodies.Count > 0)
            {
                foreach (EditGoodies cg in listGoodies)
                {
                    cg.Draw(Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix, m_world, m_gameTime);   
                }
            }

            if (parent.drawShotcut && listShortcut != null && listShortcut.Count > 0)
            {
                // Shortcuts are drawn after the opaque objects because they use alpha blending.
                DrawShorcut();
            }
            // Output some text.
            spriteBatch.Begin();
            if (cursorNode != null)
            {
                // Each index is zero-padded to three digits, so 5, 12, 0 prints as "005:012 000".
                spriteBatch.DrawString(timeFont, string.Format("{0:000}:{1:000} {2:000}",cursorNode.i,cursorNode.j,cursorNode.k), new Vector2(20, 50),Color.YellowGreen);
            }

            spriteBatch.End();
             
        }

        private void DrawShorcut()
        {
            // One world matrix serves for all shortcut cubes.
            Microsoft.Xna.Framework.Matrix xform = m_world;
            BasicEffect basicEffect = Global.m_gameEffect;
            basicEffect.EnableDefaultLighting();
            basicEffect.PreferPerPixelLighting = false;
            basicEffect.VertexColorEnabled = true;

            // animate
            double time = m_gameTime.TotalGameTime.TotalSeconds;

            // The sine is mapped into 0 to 1 with a period of 2π/6 ≈ 1.05 s. At t = 0 it gives
            // 0.5, and at t ≈ 0.26 s it reaches 1.
            float pulsate = (float)(Math.Sin(time * 6) + 1) / 2;

            Vector3 emissive = new Vector3(pulsate, pulsate, pulsate);
            basicEffect.EmissiveColor = emissive;
            basicEffect.View = Global.camEdit.m_viewMatrix;
            basicEffect.Projection = Global.camEdit.m_projMatrix;
            basicEffect.World = xform;

            GraphicsDevice graphicsDevice = basicEffect.GraphicsDevice;
            // Cubes are drawn at half opacity.
            basicEffect.Alpha = 0.5f;
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            foreach (CubeDeco cs in listShortcut)
            {
                // Each cube binds its own vertex and index buffers, then draws once per effect
                // pass.
                GraphicsDevice.SetVertexBuffer(cs.vertexBuffer);
                GraphicsDevice.Indices = cs.indexBuffer;

                foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    GraphicsDevice.DrawIndexedPrimitives(
                         PrimitiveType.TriangleList,
                         0,
                         0,
                         cs.verticesCount,
                         0,
                         cs.primitiveCount);
                }
            }
            // The effect is the shared Global.m_gameEffect, so alpha, emissive and diffuse values
            // and the blend state are put back. Lighting and vertex colors stay as set above.
            basicEffect.Alpha = 1f;
            graphicsDevice.BlendState = BlendState.Opaque;
            basicEffect.EmissiveColor = Vector3.Zero;
            basicEffect.DiffuseColor = Vector3.One;
        }

        public void CreateSky()
        {
            // With no sky box name, skyBox keeps whatever it held before.
            if (parent.defMaze != null && parent.defMaze.skyBoxName != null)
            {
                skyBox = new SkyBox();
                skyBox.Load(Global.Content, GraphicsDevice, 7000, 500, parent.defMaze.skyBoxName);
            }
        }

        public void CreateBuildMaze(bool goodies,bool shortcut)
        {
            // Each stage is bracketed by ClsHighCounter.Get and DebugDiff with its label.
            long tick = ClsHighCounter.Get();
            buildMaze = new BuildMaze(parent.defMaze);
            ClsHighCounter.DebugDiff("   new BuildMaze", tick);

            tick = ClsHighCounter.Get();
            // The steps run in a fixed order: build walls, load content, then initialize.
            buildMaze.BuildWalls(parent.defMaze);
            ClsHighCounter.DebugDiff("   BuildWalls", tick);

            tick = ClsHighCounter.Get();
            buildMaze.LoadContent();
            ClsHighCounter.DebugDiff("   LoadContent", tick);

            tick = ClsHighCounter.Get();
            buildMaze.Initialize();
            ClsHighCounter.DebugDiff("   Initialize", tick);

            // The two flags let a caller rebuild the maze without regenerating goodies or
            // shortcuts.
            if (goodies == true)
            {
                tick = ClsHighCounter.Get();
                CreateGoodies();
                ClsHighCounter.DebugDiff("   CreateGoodies", tick);
            }

            if (shortcut == true)
            {
                tick = ClsHighCounter.Get();
                CreateShortcut();
                ClsHighCounter.DebugDiff("   CreateShortcut", tick);
            }
        }

        public void CreateGoodies()
        {
            // The list is cleared first so repeated calls do not pile up duplicates.
            listGoodies.Clear();
            long tick = ClsHighCounter.Get();
            foreach (DefNode node in parent.defMaze.ListNode)
            {
                if (node != null)
                {
                    // Each goody type maps to one marble texture, all with scale 0.5 and axis pY.
                    // A node whose Good matches none of these adds nothing.
                    if (node.Good == typeGoodies.Dot)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                            node.Position, Axis.pY, "Pacman", "MarbleYellow"));
                    }
                    else if (node.Good == typeGoodies.Attack)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                             node.Position, Axis.pY, "Pacman", "MarbleRed"));
                    }
                    else if (node.Good == typeGoodies.Life)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                             node.Position, Axis.pY, "Pacman", "MarbleBlue"));

                    }
                    else if (node.Good == typeGoodies.Speed)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                             node.Position, Axis.pY, "Pacman", "MarbleViolet"));

                    }
                    else if (node.Good == typeGoodies.SlowGhost)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                             node.Position, Axis.pY, "Pacman", "MarbleOrange"));
                    }
                    else if (node.Good == typeGoodies.Dead)
                    {
                        listGoodies.Add(new EditGoodies(new Vector3(0.5f, 0.5f, 0.5f),
                             node.Position, Axis.pY, "Pacman", "MarbleBlack"));

                    }
                }
            }
            ClsHighCounter.DebugDiff("      Add new CubeGoodies", tick);
 
        }

        public void CreateShortcut()
        {
            listShortcut.Clear();

            foreach (DefNode node in parent.defMaze.ListNode)
            {
                if (node != null && node.shortcut != null)
                {
                    // Shortcut indices cycle through the colors by modulo. With 4 colors, index 6
                    // gets color 2.
                    Color col = Global.colorShorcut[node.shortcut.Index % Global.colorShorcut.GetLength(0)];
                    listShortcut.Add(new CubeDeco(node.Position, 0.8f, col));
                }
            }
            // Primitives are initialized only after the whole list is built.
            foreach (CubeDeco cs in listShortcut)
            {
                cs.InitializePrimitive(GraphicsDevice);
            }
        }

        public void CreateActors()
        {
            // Both lists are cleared before they are rebuilt from parent.defMaze.Acteurs.
            ListSphere.funClear();
            ListActors.Clear();
            string name="";
            string textName="";
            Vector3 scale = Vector3.One;
            foreach(Acteur acteur in parent.defMaze.Acteurs)
            {
                Color ref_pos_color = Color.Red;

                // Types 0 to 3 choose a model, texture and scale. Any other type reuses the
                // previous actor's values, or empty names and unit scale for the first actor.
                switch (acteur.Type)
                {
                    case 0:
                        name = "PacmanRond";
                        textName = "MarbleYellow";
                        scale = new Vector3(2f, 2f, 2f);
                        break;
                    case 1:
                        name = "Ghost1";
                        textName = "tissu1";
                        scale = new Vector3(4f, 2f, 4f);
                        break;
                    case 2:
                        name = "Ghost2";
                        textName = "tissu2";
                        scale = new Vector3(4f, 2f, 4f);
                        break;
                    case 3:
                        name = "Ghost3";
                        textName = "tissu3";
                        scale = new Vector3(4f, 2f, 4f);
                        break;
                }
                ListActors.Add(new EditGoodies(scale, acteur.Start, acteur.Direction, name, textName));
            }
        }

        public void DebugNode(DefNode node)
        {

        }
        

        public Image GetTexture(int index)
        {
            // Wall textures are converted to System.Drawing images once, on first request, and
            // cached. An index at or beyond the count returns null.
            if (wallImage == null)
            {
                wallImage = new List<Image>();
                foreach (Texture2D tex in Global.wallTexture)
                {
                    wallImage.Add(Texture2Image(tex));
                }
            }
            if (index < wallImage.Count)
            {
                return (wallImage[index]);
            }
            return null;
        }

        static public System.Drawing.Image Texture2Image(Texture2D texture)
        {
            if (texture == null)
            {
                return (null);
            }

            if (texture.IsDisposed == true)
            {
                return (null);
            }

            MemoryStream stream = new MemoryStream();

            // The texture is encoded to PNG at full size, and the stream is rewound so FromStream
            // reads from the start.
            texture.SaveAsPng(stream, texture.Width, texture.Height);

            stream.Seek(0, SeekOrigin.Begin);

            // A copy, so the image does not need the stream that is closed below.
            System.Drawing.Image result;
            using (System.Drawing.Image png = System.Drawing.Image.FromStream(stream))
            {
                result = new System.Drawing.Bitmap(png);
            }

            stream.Close();

            stream = null;

            return (result);
        }

        static public void Image2Texture(System.Drawing.Image image, GraphicsDevice graphics, ref Texture2D texture)
        {
            if (image == null)
            {
                return;
            }

            // A new texture is needed when there is no live one or its size or format differs. A
            // live texture being replaced is disposed first.
            if (texture == null || texture.IsDisposed
                || texture.Width != image.Width || texture.Height != image.Height
                || texture.Format != SurfaceFormat.Color)
            {
                if (texture != null && texture.IsDisposed == false)
                {
                    texture.Dispose();
                }

                texture = new Texture2D(graphics, image.Width, image.Height, false, SurfaceFormat.Color);
            }
            else
            {
                // Clears this texture from the first of the device's 16 texture slots that holds
                // it.
                for (int i = 0; i < 16; i++)
                {
                    if (graphics.Textures[i] == texture)
                    {
                        graphics.Textures[i] = null;
                        break;
                    }
                }
            }

            MemoryStream stream = new MemoryStream();

            // The image is encoded to PNG in memory and rewound before decoding.
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);

            stream.Seek(0, SeekOrigin.Begin);

            // The texture is replaced by one decoded from the PNG, and the caller's reference is
            // updated through ref. The texture it replaces is disposed.
            texture.Dispose();
            texture = Texture2D.FromStream(graphics, stream, image.Width, image.Height, false);

            stream.Close();

            stream = null;
        }

        private Microsoft.Xna.Framework.Ray GetPointerRay(Microsoft.Xna.Framework.Vector2 pointerPosition)
        {
            // Depths 0 and 1 unproject to points on the near and far planes. The world matrix is
            // identity, so the ray ignores m_world, and IntersectionPointerNode rotates node
            // positions instead.
            Vector3 p0 = new Vector3(pointerPosition.X, pointerPosition.Y, 0);
            Vector3 p1 = new Vector3(pointerPosition.X, pointerPosition.Y, 1);
            Vector3 nearPointer = m_viewPort.Unproject(p0, Global.camEdit.m_projMatrix, Global.camEdit.m_viewMatrix, Microsoft.Xna.Framework.Matrix.Identity);
            Vector3 farPointer = m_viewPort.Unproject(p1, Global.camEdit.m_projMatrix, Global.camEdit.m_viewMatrix, Microsoft.Xna.Framework.Matrix.Identity);

            Vector3 pointerDirection = (farPointer - nearPointer);
            pointerDirection.Normalize();

            Ray pointerRay = new Ray(nearPointer, pointerDirection);

            return pointerRay;
        }

        public void SetZoom(float zoom)
        {
            // The value is clamped to ±100. Z is then set to it rather than added, so
            // SetZoom(−150) leaves Z at −100.
            float newZoom = MathHelper.Clamp(zoom, -100,100);
            Position.Z = 0;
            Position += new Vector3(0, 0, newZoom);
        }

        public float GetZoom()
        {
            // Returns the current Z, which drags can push outside ±100.
            return Position.Z;
        }

        public DefNode IntersectionPointerNode()
        {
            float d;
            DefNode cubeNode = null;
            // Picking is skipped when the ray's origin is NaN or no maze is loaded.
            if(!float.IsNaN(m_clippedRay.Position.X) && parent.defMaze != null)
            {
                float minDistance = float.MaxValue;
                // The ray is cut to a 1000-unit segment starting at the near-plane point.
                Segment CameraRay = new Segment(m_clippedRay.Position, m_clippedRay.Direction*1000);
                float u;
                    foreach(DefNode node in parent.defMaze.ListNode){
                      if (node != null)
                      {
                          u = 0;
                          // d is the squared distance from the rotated node to the segment, and u
                          // is its fraction along the segment. A node counts only within 1 unit,
                          // and among those the smallest u, the one nearest the camera, wins. For
                          // example, (d 0.5, u 0.2) beats (d 0.3, u 0.4).
                          d = JigLibX.Geometry.Distance.PointSegmentDistanceSq(out u, Vector3.Transform(node.Position, m_world), CameraRay);
                          if (d < 1 && u < minDistance)
                          {
                              minDistance = u;
                              cubeNode = node;
                          }
                      }
                  }
            }
                // Returns null when no node lies within range.
                return cubeNode;

        }
    }
}
