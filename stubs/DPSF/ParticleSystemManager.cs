// Stand-in for the DPSF particle library (namespace DPSF): the manager and the base of its particle systems, written from the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
	public class Particle
	{
		public Vector3 Position;
		public Vector3 Velocity;
		public Color Color;
		public float Size;
		public float Age;
		public float Lifetime;
	}

	/// <summary>
	/// Particles that move, fade out over their lifetime and die. A system given a sprite batch
	/// draws them on screen (X, Y in pixels) with it, inside the caller's Begin/End; without
	/// one it draws them in 3D as camera-facing quads with the matrices the manager sets.
	/// </summary>
	public abstract class ParticleSystem
	{
		protected static Random random = new Random();
		protected GraphicsDevice GraphicsDevice;
		protected SpriteBatch SpriteBatch;
		protected Texture2D Texture;
		protected List<Particle> Particles = new List<Particle>();
		internal Vector3 CameraPosition;
		internal Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
		BasicEffect effect;

		/// <summary>
		/// The game argument is ignored in this stub, while DPSF keeps it for the particle system
		/// to use.
		/// </summary>
		protected ParticleSystem(Game game)
		{
		}

		/// <summary>
		/// contentManager is ignored in this stub, whereas DPSF's particle systems load their
		/// textures through it; here every system draws with the same disc built in code.
		/// </summary>
		public void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager contentManager, SpriteBatch spriteBatch)
		{
			GraphicsDevice = graphicsDevice;
			SpriteBatch = spriteBatch;

			// The particle sprite is a soft white disc made here, premultiplied for alpha blending.
			const int size = 32;
			Color[] pixels = new Color[size * size];
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
				{
					float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(size / 2f)) / (size / 2f);
					pixels[y * size + x] = Color.White * MathHelper.Clamp(1 - d, 0, 1);
				}
			Texture = new Texture2D(graphicsDevice, size, size);
			Texture.SetData(pixels);
		}

		public virtual void Update(float elapsedSeconds)
		{
			for (int i = Particles.Count - 1; i >= 0; i--)
			{
				Particle p = Particles[i];
				p.Age += elapsedSeconds;
				if (p.Age >= p.Lifetime)
					Particles.RemoveAt(i);
				else
					p.Position += p.Velocity * elapsedSeconds;
			}
		}

		static Color Faded(Particle p)
		{
			return p.Color * (1 - p.Age / p.Lifetime);
		}

		public void Draw()
		{
			if (Particles.Count == 0)
				return;

			if (SpriteBatch != null)
			{
				Vector2 origin = new Vector2(Texture.Width / 2f, Texture.Height / 2f);
				foreach (Particle p in Particles)
					SpriteBatch.Draw(Texture, new Vector2(p.Position.X, p.Position.Y), null, Faded(p), 0f, origin, p.Size / Texture.Width, SpriteEffects.None, 0f);
				return;
			}

			if (effect == null)
			{
				effect = new BasicEffect(GraphicsDevice);
				effect.TextureEnabled = true;
				effect.VertexColorEnabled = true;
			}
			Vector3 cameraUp = new Vector3(View.M12, View.M22, View.M32);
			VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[Particles.Count * 6];
			int v = 0;
			foreach (Particle p in Particles)
			{
				Matrix billboard = Matrix.CreateScale(p.Size / 2) * Matrix.CreateBillboard(p.Position, CameraPosition, cameraUp, null);
				Color c = Faded(p);
				VertexPositionColorTexture a = new VertexPositionColorTexture(Vector3.Transform(new Vector3(-1, 1, 0), billboard), c, new Vector2(0, 0));
				VertexPositionColorTexture b = new VertexPositionColorTexture(Vector3.Transform(new Vector3(1, 1, 0), billboard), c, new Vector2(1, 0));
				VertexPositionColorTexture d = new VertexPositionColorTexture(Vector3.Transform(new Vector3(1, -1, 0), billboard), c, new Vector2(1, 1));
				VertexPositionColorTexture e = new VertexPositionColorTexture(Vector3.Transform(new Vector3(-1, -1, 0), billboard), c, new Vector2(0, 1));
				vertices[v++] = a; vertices[v++] = b; vertices[v++] = d;
				vertices[v++] = a; vertices[v++] = d; vertices[v++] = e;
			}

			BlendState blend = GraphicsDevice.BlendState;
			DepthStencilState depth = GraphicsDevice.DepthStencilState;
			RasterizerState rasterizer = GraphicsDevice.RasterizerState;
			GraphicsDevice.BlendState = BlendState.Additive;
			GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
			GraphicsDevice.RasterizerState = RasterizerState.CullNone;
			effect.Texture = Texture;
			effect.World = World;
			effect.View = View;
			effect.Projection = Projection;
			effect.CurrentTechnique.Passes[0].Apply();
			GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, Particles.Count * 2);
			GraphicsDevice.BlendState = blend;
			GraphicsDevice.DepthStencilState = depth;
			GraphicsDevice.RasterizerState = rasterizer;
		}

		public void RemoveAllParticles()
		{
			Particles.Clear();
		}

		public virtual void Destroy()
		{
			Particles.Clear();
			if (Texture != null)
				Texture.Dispose();
			if (effect != null)
				effect.Dispose();
			Texture = null;
			effect = null;
		}
	}

	public class ParticleSystemManager
	{
		List<ParticleSystem> particleSystems = new List<ParticleSystem>();
		float timeSinceUpdate;

		/// <summary>How often the systems are updated; 0 updates them on every call.</summary>
		public float UpdatesPerSecond { get; set; }

		public void AddParticleSystem(ParticleSystem particleSystem)
		{
			particleSystems.Add(particleSystem);
		}

		public void RemoveParticleSystem(ParticleSystem particleSystem)
		{
			particleSystems.Remove(particleSystem);
		}

		public void AutoInitializeAllParticleSystems(GraphicsDevice graphicsDevice, ContentManager contentManager, SpriteBatch spriteBatch)
		{
			foreach (ParticleSystem ps in particleSystems)
				ps.AutoInitialize(graphicsDevice, contentManager, spriteBatch);
		}

		public void UpdateAllParticleSystems(float elapsedSeconds)
		{
			timeSinceUpdate += elapsedSeconds;
			if (UpdatesPerSecond > 0 && timeSinceUpdate < 1 / UpdatesPerSecond)
				return;

			// A copy, because a system's event handler may remove it from the manager.
			foreach (ParticleSystem ps in particleSystems.ToArray())
				ps.Update(timeSinceUpdate);
			timeSinceUpdate = 0;
		}

		public void DrawAllParticleSystems()
		{
			foreach (ParticleSystem ps in particleSystems)
				ps.Draw();
		}

		public void SetCameraPositionForAllParticleSystems(Vector3 cameraPosition)
		{
			foreach (ParticleSystem ps in particleSystems)
				ps.CameraPosition = cameraPosition;
		}

		public void SetWorldViewProjectionMatricesForAllParticleSystems(Matrix world, Matrix view, Matrix projection)
		{
			foreach (ParticleSystem ps in particleSystems)
			{
				ps.World = world;
				ps.View = view;
				ps.Projection = projection;
			}
		}

		public void DestroyAndRemoveAllParticleSystems()
		{
			foreach (ParticleSystem ps in particleSystems)
				ps.Destroy();
			particleSystems.Clear();
		}
	}
}
