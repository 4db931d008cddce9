/*
 * Loads the game's textures and models once and hands them out by enum key. Init must run first,
 * to create the single instance and its ContentManager. OnLoad then fills the dictionary from the
 * Definition enums, Get reads from it, and OnUnload empties it and releases the loaded assets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Colotristar.Content
{
    /// <summary>
    /// Loads every texture and model named in Definition, with its own ContentManager, and hands
    /// them out by key.
    /// </summary>
    public class Manager
    {
        private static Manager instance = null;
        public static Manager Instance { get { return instance; } }

        private ContentManager contentManager;
        /// <summary>
        /// Keys are boxed enum values of two different enum types. A boxed Texture and a boxed
        /// Model with the same number compare unequal, so the two sets never collide.
        /// </summary>
        private Dictionary<object, object> assets = new Dictionary<object, object>();

        public static void Init(IServiceProvider services)
        {
            instance = new Manager();
            instance.contentManager = new ContentManager(services);
        }

        public void OnLoad()
        {
            foreach (Definition.Texture texture in Enum.GetValues(typeof(Definition.Texture)))
            {
                assets[texture] = contentManager.Load<Texture2D>("Content\\Textures\\" + texture);
            }
            foreach (Definition.Model model in Enum.GetValues(typeof(Definition.Model)))
            {
                // Undefined has no file behind it, so it is skipped.
                if (model != Definition.Model.Undefined)
                {
                    assets[model] = contentManager.Load<Model>("Content\\Models\\" + model);
                }
            }
        }

        public void OnUnload()
        {
            // Emptying the dictionary first means Get throws after unloading instead of handing
            // back a released asset.
            assets.Clear();
            contentManager.Unload();
        }

        public T Get<T>(object key)
        {
            // A key that was never loaded throws KeyNotFoundException, and a T that doesn't match
            // the stored asset throws InvalidCastException.
            return (T)assets[key];
        }
    }
}
