// Stand-in for the GameDebugTools debug overlay (namespace PerformanceMeasuring.GameDebugTools): an FPS counter and a frame-time ruler, written from the game's calls.
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PerformanceMeasuring.GameDebugTools
{
	public class DebugSystem
	{
		public static DebugSystem Instance { get; private set; }
		public FpsCounter FpsCounter { get; private set; }
		public TimeRuler TimeRuler { get; private set; }

		/// <summary>Adds the overlay components to the game; they load the font with the game's content.</summary>
		public static DebugSystem Initialize(Game game, string debugFont)
		{
			Instance = new DebugSystem();
			Instance.FpsCounter = new FpsCounter(game, debugFont);
			Instance.TimeRuler = new TimeRuler(game, debugFont);
			game.Components.Add(Instance.FpsCounter);
			game.Components.Add(Instance.TimeRuler);
			return Instance;
		}
	}

	/// <summary>Drawn over everything else, in the viewport the game left set.</summary>
	public abstract class DebugComponent : DrawableGameComponent
	{
		string fontName;
		protected SpriteFont Font;
		protected SpriteBatch SpriteBatch;
		protected Stopwatch Watch = Stopwatch.StartNew();

		protected DebugComponent(Game game, string fontName)
			: base(game)
		{
			this.fontName = fontName;
			DrawOrder = int.MaxValue;
		}

		protected override void LoadContent()
		{
			Font = Game.Content.Load<SpriteFont>(fontName);
			SpriteBatch = new SpriteBatch(GraphicsDevice);
		}
	}

	/// <summary>Shows the frames drawn per second, counted over each second.</summary>
	public class FpsCounter : DebugComponent
	{
		int frames;
		float fps;

		public FpsCounter(Game game, string fontName)
			: base(game, fontName)
		{
		}

		public override void Draw(GameTime gameTime)
		{
			frames++;
			if (Watch.Elapsed.TotalSeconds >= 1)
			{
				fps = (float)(frames / Watch.Elapsed.TotalSeconds);
				frames = 0;
				Watch.Restart();
			}
			SpriteBatch.Begin();
			SpriteBatch.DrawString(Font, string.Format("FPS: {0:F1}", fps), new Vector2(5, 5), Color.White);
			SpriteBatch.End();
		}
	}

	/// <summary>
	/// A bar along the bottom: its frame is the target frame time, its fill the last frame's time
	/// (red when over). ShowLog writes that time in milliseconds beside it.
	/// </summary>
	public class TimeRuler : DebugComponent
	{
		Texture2D pixel;

		public bool ShowLog { get; set; }

		public TimeRuler(Game game, string fontName)
			: base(game, fontName)
		{
		}

		protected override void LoadContent()
		{
			base.LoadContent();
			pixel = new Texture2D(GraphicsDevice, 1, 1);
			pixel.SetData(new[] { Color.White });
		}

		public override void Draw(GameTime gameTime)
		{
			double ms = Watch.Elapsed.TotalMilliseconds;
			double target = Game.TargetElapsedTime.TotalMilliseconds;
			Watch.Restart();
			const int width = 200;
			int y = GraphicsDevice.Viewport.Height - 15;
			SpriteBatch.Begin();
			SpriteBatch.Draw(pixel, new Rectangle(5, y, width, 10), Color.Gray * 0.5f);
			SpriteBatch.Draw(pixel, new Rectangle(5, y, (int)(MathHelper.Min((float)(ms / target), 1) * width), 10), ms > target ? Color.Red : Color.LimeGreen);
			if (ShowLog)
				SpriteBatch.DrawString(Font, string.Format("{0:F1} ms", ms), new Vector2(width + 10, y - Font.LineSpacing / 2 + 5), Color.White);
			SpriteBatch.End();
		}
	}
}
