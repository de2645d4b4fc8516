// Stand-in for the XNA Framework 3.1 ContentManager: the game's art is missing, so every asset
// is a blank placeholder (a transparent 64x64 texture, a model with no meshes, an effect that
// shades nothing, a system font, a silent song or sound), one object per asset name.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        /// <summary>Pixel sizes that keep each screen legible.</summary>
        static readonly Dictionary<string, float> FontSizes = new Dictionary<string, float>
        {
            { @"Fonts\Font1", 24 }, { @"Fonts\Font2", 16 }, { @"Fonts\Font3", 36 }, { @"Fonts\Font4", 20 },
        };

        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(assetName, out asset))
                    loaded[assetName] = asset = Placeholder(typeof(T), assetName);
                return (T)asset;
            }
        }

        static object Placeholder(Type type, string assetName)
        {
            if (type == typeof(Texture2D)) return new Texture2D(64, 64);
            if (type == typeof(Model)) return new Model();
            if (type == typeof(Effect)) return new Effect();
            if (type == typeof(Song)) return new Song();
            if (type == typeof(SoundEffect)) return new SoundEffect();
            if (type == typeof(SpriteFont))
            {
                float size;
                return new SpriteFont(FontSizes.TryGetValue(assetName, out size) ? size : 20);
            }
            throw new NotSupportedException("No placeholder for " + type.Name + " " + assetName);
        }
    }
}
