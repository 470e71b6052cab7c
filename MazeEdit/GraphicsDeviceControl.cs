using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// A control that owns a GraphicsDevice the size of the control and offers it to a
    /// ContentManager through Services. Initialize runs once the handle exists, Draw on each paint.
    /// </summary>
    public abstract class GraphicsDeviceControl : Control, IGraphicsDeviceService
    {
        public GraphicsDevice GraphicsDevice { get; private set; }
        public ServiceContainer Services { get; private set; }

        protected GraphicsDeviceControl()
        {
            BackColor = System.Drawing.Color.Black;
            Services = new ServiceContainer();
            Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            GraphicsDevice = new GraphicsDevice(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
            Initialize();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw();
        }

        protected abstract void Initialize();
        protected abstract void Draw();
    }
}
