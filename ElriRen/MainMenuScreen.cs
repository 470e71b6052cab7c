using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using GameManagement;

using DPSF;
using DPSF.ParticleSystems;

namespace ElriRen
{
	/// <summary>
	/// The main menu screen is the first thing displayed when the game starts up.
	/// </summary>
	class MainMenuScreen : MenuScreen
	{
		/// <summary>
		/// Both flags are static, so they outlive this screen: once the splash has finished, later
		/// main menus skip it, and the start sound plays only once per process.
		/// </summary>
		static bool splashOver = false;
		static bool playSound = true;
		DPSFSplashScreenParticleSystem _dpsfSplashScreenParticleSystem;

		#region Initialization

		/// <summary>
		/// Constructor fills in the menu contents.
		/// </summary>
		public MainMenuScreen()
			: base("") // Empty string
		{
			// Create our Particle System Manager
			_particleSystemManager = new ParticleSystemManager();

			// Enable taps, holds and flicks
			EnabledGestures = GestureType.Tap | GestureType.Hold | GestureType.Flick;

			// Create our menu entries.
			AddEntry("Play", MainMenuScreen_PlayGame);
			AddEntry("High Score", HighScoreMenuEntrySelected);
			AddEntry("Options", OptionMenuEntrySelected);
			AddEntry("About", AboutMenuEntrySelected);
			// Exit shares the cancel handler, so choosing it and cancelling the menu both save and
			// quit.
			AddEntry("Exit", OnCancel);
		}

		ParticleSystemManager _particleSystemManager;
		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();

			// Create our Splash Screen System
			_dpsfSplashScreenParticleSystem = new DPSFSplashScreenParticleSystem(ScreenManager.Game);

			// Initialize and Add our System
			_particleSystemManager.UpdatesPerSecond = 30.0f;
			// The splash system must be added before AutoInitializeAllParticleSystems so that it
			// is initialized with the device, content and sprite batch.
			_particleSystemManager.AddParticleSystem(_dpsfSplashScreenParticleSystem);
			_particleSystemManager.AutoInitializeAllParticleSystems(ScreenManager.GraphicsDevice, ScreenManager.Game.Content, ScreenManager.SpriteBatch);

			// Lastly, setup an event watcher for when the Splash Screen System completes
			_dpsfSplashScreenParticleSystem.SplashScreenComplete += _dpsfSplashScreenParticleSystem_SplashScreenComplete;
		}
		#endregion
		/// <summary>
		/// Unload graphics content for the game
		/// </summary>
		public override void UnloadContent()
		{
			base.UnloadContent();
			_particleSystemManager.DestroyAndRemoveAllParticleSystems();
		}
		#region Handle Input
		/// <summary>
		/// Event for when the Splash Screen System completes
		/// </summary>
		private void _dpsfSplashScreenParticleSystem_SplashScreenComplete( object sender, EventArgs e )
		{
			// Clean up the splash screen
			_dpsfSplashScreenParticleSystem.SplashScreenComplete -= _dpsfSplashScreenParticleSystem_SplashScreenComplete;
			// The field is nulled after Destroy so HandleInput stops touching the destroyed
			// system.
			_particleSystemManager.RemoveParticleSystem( _dpsfSplashScreenParticleSystem );
			_dpsfSplashScreenParticleSystem.Destroy();
			_dpsfSplashScreenParticleSystem = null;

			// From now on Draw shows the menu entries instead of the splash.
			splashOver = true;
		}

		/// <summary>
		/// Responds to user input, changing the selected entry and accepting
		/// or cancelling the menu.
		/// </summary>
		public override void HandleInput( InputState input )
		{
			if( null == input )
			{
				throw new ArgumentNullException( "input" );
			}

			// Pause game?
			input.IsPauseGame( null );

			// Only the first gesture of the frame is inspected.
			if( input.Gestures.Count > 0 )
			{
				PlayerIndex playerIndex;

				// Accepting with enter?
				if( input.Gestures[0].GestureType != GestureType.Tap )
				{
					input.IsNewKeyPress( Keys.Enter, ControllingPlayer, out playerIndex );
				}

				// Touching left mouse button?
				if( input.IsNewMouseLeft() )
				{
					Point point = new Point( (int)input.Gestures[0].Position.X, (int)input.Gestures[0].Position.Y );
					if( null != _dpsfSplashScreenParticleSystem )
					{
						// A left click ends the splash early. The field is null once the splash
						// has been cleaned up.
						_dpsfSplashScreenParticleSystem.IsSplashScreenComplete = true;
					}
				}
				else // Swiping or Touching a Gesture?
				{
					switch( input.Gestures[0].GestureType )
					{
						case GestureType.Flick:
							// Flicks are cleared so base.HandleInput never acts on them.
							input.Gestures.Clear();
							break;
					}
				}
			}

			base.HandleInput( input );
		}

		public override void Draw( GameTime gameTime )
		{
			// Until the splash completes, only the particle system is drawn and the menu stays
			// hidden.
			if( true == splashOver )
			{
				base.Draw( gameTime );
				return;
			}

			if( true == playSound)
			{
				playSound = false;
				AudioManager.PlaySound("start");
			}
			ScreenManager.SpriteBatch.Begin();
			{
				_particleSystemManager.DrawAllParticleSystems();
			}
			ScreenManager.SpriteBatch.End();

		}
		#endregion
		#region Updates
		/// <summary>
		/// Updates the menu.
		/// </summary>
		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
		{
			// Update our Splash Screen System
			_particleSystemManager.UpdateAllParticleSystems((float)( gameTime.ElapsedGameTime.TotalSeconds ));

			// Passing false for both flags makes the base menu update as if it had focus and were
			// uncovered.
			base.Update( gameTime, false, false );
		}

		void HighScoreMenuEntrySelected( object sender, EventArgs e )
		{
			// Every screen, this one included, is exited before the next screens are added.
			foreach (BaseScreen screen in ScreenManager.GetScreens())
			{
				screen.ExitScreen();
			}

			// The background is added first so it sits beneath the high score screen.
			ScreenManager.AddScreen(new BackgroundScreen(), null);
			ScreenManager.AddScreen(new HighScoreScreen(1, 1), null);

		}

		void OptionMenuEntrySelected( object sender, EventArgs e )
		{
			foreach (BaseScreen screen in ScreenManager.GetScreens())
			{
				screen.ExitScreen();
			}

			ScreenManager.AddScreen(new BackgroundScreen(), null);
			ScreenManager.AddScreen(new OptionMenuScreen(), null);
		}
		void AboutMenuEntrySelected( object sender, EventArgs e )
		{
			foreach (BaseScreen screen in ScreenManager.GetScreens())
			{
				screen.ExitScreen();
			}
			ScreenManager.AddScreen(new BackgroundScreen(), null);
			ScreenManager.AddScreen(new AboutGameScreen(true), null);			
		}
		/// <summary>
		/// Event handler for when the "Play" menu entry is selected.
		/// </summary>
		void MainMenuScreen_PlayGame( object sender, EventArgs e )
		{
			foreach (BaseScreen screen in ScreenManager.GetScreens())
			{
				screen.ExitScreen();
			}
			ScreenManager.AddScreen(new SelectAndLoadingScreen(), null);
		}

		#endregion
		/// <summary>
		/// Override the base call so it won't exit the game.
		/// </summary>
		protected override void OnCancel(PlayerIndex playerIndex)
		{
			// Options are always saved, but high scores only when ModeUser is false, and both
			// happen before the game exits.
			Global.SaveOption();
			if (!Global.ModeUser)
			{
				HighScore.Save();
			}
			ScreenManager.Game.Exit();
		}
	}
}
