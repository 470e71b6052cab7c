// Stand-in for Microsoft.Xna.Framework.Content.ContentManager (XNA 4.0): finds <RootDirectory>/<asset>.xnb built by the game's content project; textures are read, other assets are known by name.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }

    public class ContentManager
    {
        Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = "";
        }

        IServiceProvider ServiceProvider { get; set; }
        public string RootDirectory { get; set; }

        /// <summary>
        /// The names are Windows paths: "\" and ".\" both separate folders (the editor gives
        /// StartupPath + ".\Content"). An asset loads once; later calls return the same object.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            string path = (RootDirectory + "\\" + assetName + ".xnb").Replace(".\\", "/").Replace('\\', '/');
            object asset;
            if (!loadedAssets.TryGetValue(path, out asset))
            {
                if (!File.Exists(path))
                {
                    throw new ContentLoadException("The content file was not found: " + path);
                }
                GraphicsDevice device = ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
                if (typeof(T) == typeof(Texture2D))
                {
                    asset = Texture2D.FromXnb(device, path);
                }
                else if (typeof(T) == typeof(Model))
                {
                    asset = new Model(device);
                }
                else
                {
                    asset = Activator.CreateInstance(typeof(T), true);
                }
                loadedAssets[path] = asset;
            }
            return (T)asset;
        }
    }
}
