// Stand-in for the DPSF particle systems the game uses (namespace DPSF.ParticleSystems): the splash screen and the explosions, written from the game's calls.
using System;
using Microsoft.Xna.Framework;

namespace DPSF.ParticleSystems
{
	/// <summary>
	/// Coloured sparks thrown out from the middle of the screen for a few seconds, drawn with the
	/// sprite batch; then SplashScreenComplete is raised. Setting IsSplashScreenComplete ends it
	/// early.
	/// </summary>
	public class DPSFSplashScreenParticleSystem : ParticleSystem
	{
		const float Duration = 4f;
		const float EmitTime = 2.5f;
		static readonly Color[] colors = { Color.Yellow, Color.Red, Color.Blue, Color.Orange, Color.DarkViolet };
		float time;
		float toEmit;
		bool isComplete;

		public event EventHandler SplashScreenComplete;

		public DPSFSplashScreenParticleSystem(Game game)
			: base(game)
		{
		}

		public bool IsSplashScreenComplete
		{
			get { return isComplete; }
			set
			{
				bool ends = value && !isComplete;
				isComplete = value;
				if (ends && SplashScreenComplete != null)
					SplashScreenComplete(this, EventArgs.Empty);
			}
		}

		public override void Update(float elapsedSeconds)
		{
			base.Update(elapsedSeconds);
			time += elapsedSeconds;
			if (time < EmitTime)
			{
				Vector3 center = new Vector3(GraphicsDevice.PresentationParameters.BackBufferWidth / 2f, GraphicsDevice.PresentationParameters.BackBufferHeight / 2f, 0);
				for (toEmit += elapsedSeconds * 200; toEmit >= 1; toEmit--)
				{
					float angle = (float)random.NextDouble() * MathHelper.TwoPi;
					Particle p = new Particle();
					p.Position = center;
					p.Velocity = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * (50 + (float)random.NextDouble() * 250);
					p.Color = colors[random.Next(colors.Length)];
					p.Size = 8 + (float)random.NextDouble() * 24;
					p.Lifetime = 1 + (float)random.NextDouble();
					Particles.Add(p);
				}
			}
			if (time >= Duration)
				IsSplashScreenComplete = true;
		}
	}

	/// <summary>Explode throws a burst of fiery particles out from Position; they fade in about a second.</summary>
	public class ExplosionParticleSystem : ParticleSystem
	{
		Vector3 position;

		public ExplosionParticleSystem(Game game)
			: base(game)
		{
		}

		public void Position(Vector3 position)
		{
			this.position = position;
		}

		public void Explode()
		{
			for (int i = 0; i < 150; i++)
			{
				Matrix turn = Matrix.CreateFromYawPitchRoll((float)random.NextDouble() * MathHelper.TwoPi, (float)random.NextDouble() * MathHelper.TwoPi, 0);
				Particle p = new Particle();
				p.Position = position;
				p.Velocity = Vector3.Transform(Vector3.Forward, turn) * (0.3f + (float)random.NextDouble());
				p.Color = Color.Lerp(Color.Yellow, Color.Red, (float)random.NextDouble());
				p.Size = 0.1f + (float)random.NextDouble() * 0.2f;
				p.Lifetime = 0.6f + (float)random.NextDouble() * 0.8f;
				Particles.Add(p);
			}
		}
	}

	public class ExplosionFireSmokeParticleSystem : ExplosionParticleSystem
	{
		public ExplosionFireSmokeParticleSystem(Game game)
			: base(game)
		{
		}
	}
}
