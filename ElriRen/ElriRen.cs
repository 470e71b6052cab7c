/*
 * Configures the game in two stages, first building the window size, frame rate, screen manager,
 * audio and debug overlay, then filling the shared Global fields once the graphics device exists.
 * LoadContent stores the device, sets the viewports for each screen area and creates two effects
 * that other code reads through Global. After that it loads saved options, sounds and high scores.
 * The first screen pushed is SelectAndLoadingScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameManagement;
using PerformanceMeasuring.GameDebugTools;

namespace ElriRen
{
	public class ElriRen : Game
	{
		GraphicsDeviceManager graphics;
		ScreenManager screenManager;

		public ElriRen()
		{
			graphics = new GraphicsDeviceManager(this);
			graphics.PreferredBackBufferWidth = Global.viewportAll_W;
			graphics.PreferredBackBufferHeight = Global.viewportAll_H;

			Content.RootDirectory = "Content";

			Global.Content = Content;
			Global.ModeEdit = false;
			// 333333 ticks of 100 ns is about 33.3 ms, so the fixed update step runs at about 30
			// times per second.
			TargetElapsedTime = TimeSpan.FromTicks(333333);

			screenManager = new ScreenManager(this);
			// As a registered component the screen manager is updated and drawn by the Game every
			// frame.
			Components.Add(screenManager);
			AudioManager.Initialize(this);

			// Set landscape orientation
			graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft;

			// Setup the DebugSystem
			DebugSystem.Initialize(this, "Fonts/Font");

			// Turn on the FPS
			DebugSystem.Instance.FpsCounter.Visible = true;

			// Turn on the time ruler and its log
			DebugSystem.Instance.TimeRuler.Visible = true;
			DebugSystem.Instance.TimeRuler.ShowLog = true;

			screenManager.AddScreen(new SelectAndLoadingScreen(), null);
		}
		protected override void LoadContent()
		{
			Global.m_Device = GraphicsDevice;
			Global.allViewport = GraphicsDevice.Viewport;
			// Viewport is a struct, so each area begins as its own copy of the full device
			// viewport, and only the fields that differ are overwritten below.
			Global.gameViewport = GraphicsDevice.Viewport;
			Global.infoViewport = GraphicsDevice.Viewport;
			Global.radarViewport = GraphicsDevice.Viewport;
			Global.aboutViewport = GraphicsDevice.Viewport;
			Global.gameViewport.Width = Global.viewportGame_W;
			Global.infoViewport.X = Global.viewportInfo_X;
			Global.infoViewport.Width = Global.viewportInfo_W;
			Global.infoViewport.Y = Global.viewportInfo_Y;
			Global.infoViewport.Height = Global.viewportInfo_H;
			Global.radarViewport.X = Global.viewportRadar_X;
			Global.radarViewport.Width = Global.viewportRadar_W;
			Global.radarViewport.Y = Global.viewportRadar_Y;
			Global.radarViewport.Height = Global.viewportRadar_H;
			Global.joyViewport.X = Global.viewportJoy_X;
			Global.joyViewport.Width = Global.viewportJoy_W;
			Global.joyViewport.Y = Global.viewportJoy_Y;
			Global.joyViewport.Height = Global.viewportJoy_H;
			Global.aboutViewport.Y = 100;
			// The about area reaches the bottom of the back buffer, so it is 700 high.
			Global.aboutViewport.Height = Global.viewportAll_H - Global.aboutViewport.Y;

			Global.m_gameEffect = new BasicEffect(Global.m_Device);
			Global.m_goodiesEffect = new BasicEffect(Global.m_Device);
			Global.m_goodiesEffect.EnableDefaultLighting();
			Global.m_goodiesEffect.VertexColorEnabled = true;
			// With the first directional light off, the goodies are lit by the remaining default
			// lights, gray ambient light and a white specular highlight.
			Global.m_goodiesEffect.DirectionalLight0.Enabled = false;
			Global.m_goodiesEffect.AmbientLightColor = Color.Gray.ToVector3();
			Global.m_goodiesEffect.SpecularPower = 25.0f;
			Global.m_goodiesEffect.SpecularColor = Color.White.ToVector3();

			Global.LoadOption();
			AudioManager.LoadSounds();

			HighScore.Load();

			base.LoadContent();
		}
	}
}
