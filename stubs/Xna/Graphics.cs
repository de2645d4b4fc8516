// Stand-in for the XNA Framework 3.1 renderer (Microsoft.Xna.Framework.Graphics), a plain one
// drawn with System.Drawing: text is drawn for real, blank textures draw nothing, render targets
// are images, effects keep their parameters and shade nothing, models have no meshes. The device
// accepts every format asked and allows 4096-pixel textures of any shape.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using N = System.Numerics;
using DrawingGraphics = System.Drawing.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }
    public enum MultiSampleType { None }
    public enum DeviceType { Hardware }
    public enum TextureUsage { None }
    public enum QueryUsages { None }
    public enum ResourceType { RenderTarget }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }
    public enum SetDataOptions { None }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }

        /// <summary>The desktop's size, or 1280x720 where there is no desktop.</summary>
        internal static DisplayMode Desktop()
        {
            try
            {
                System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return new DisplayMode { Width = bounds.Width, Height = bounds.Height };
            }
            catch (Exception)
            {
                return new DisplayMode { Width = 1280, Height = 720 };
            }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        /// <summary>
        /// Both are fixed here, with no multisampling and never full screen, where XNA's
        /// PresentationParameters lets the game set them.
        /// </summary>
        public MultiSampleType MultiSampleType { get { return MultiSampleType.None; } }
        public bool IsFullScreen { get { return false; } }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            N.Vector4 v = N.Vector4.Transform(new N.Vector4(source.X, source.Y, source.Z, 1), (world * view * projection).M);
            v /= v.W;
            return new Vector3((v.X + 1) * 0.5f * Width + X, (1 - v.Y) * 0.5f * Height + Y, v.Z);
        }

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            N.Vector4 v = new N.Vector4((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, source.Z, 1);
            v = N.Vector4.Transform(v, inverse.M);
            v /= v.W;
            return new Vector3(v.X, v.Y, v.Z);
        }
    }

    public class TextureCollection
    {
        readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();

        public Texture2D this[int index]
        {
            get { Texture2D t; return textures.TryGetValue(index, out t) ? t : null; }
            set { textures[index] = value; }
        }
    }

    public class GraphicsDevice
    {
        /// <summary>One lock for every System.Drawing call: the game loads and measures on other threads.</summary>
        internal static readonly object Sync = new object();

        internal Bitmap backBuffer;
        internal Bitmap target;

        internal GraphicsDevice(int width, int height)
        {
            DisplayMode = DisplayMode.Desktop();
            PresentationParameters = new PresentationParameters();
            Textures = new TextureCollection();
            Resize(width, height);
        }

        public DisplayMode DisplayMode { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }
        public TextureCollection Textures { get; private set; }

        internal void Resize(int width, int height)
        {
            lock (Sync)
            {
                PresentationParameters.BackBufferWidth = width;
                PresentationParameters.BackBufferHeight = height;
                Viewport = new Viewport { Width = width, Height = height };
                backBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                target = backBuffer;
            }
        }

        public void Clear(Color color)
        {
            lock (Sync)
                using (DrawingGraphics g = DrawingGraphics.FromImage(target))
                    g.Clear(color.ToDrawing());
        }

        /// <summary>Draws on the render target's image from now on (it starts empty), or on the back buffer for null.</summary>
        public void SetRenderTarget(int index, RenderTarget2D renderTarget)
        {
            // The index is ignored and one target is drawn on at a time, where XNA 3.1 binds a
            // render target to each index for multiple targets.
            target = renderTarget == null ? backBuffer : renderTarget.image;
            if (renderTarget != null)
                Clear(Color.TransparentBlack);
        }

        internal void Present(DrawingGraphics window)
        {
            // The screen shows no alpha: the frame goes over black.
            lock (Sync)
            {
                window.Clear(System.Drawing.Color.Black);
                window.DrawImageUnscaled(backBuffer, 0, 0);
            }
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            GraphicsDevice = new GraphicsDevice(800, 600);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphicsManager = this;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public void ApplyChanges()
        {
            GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class TextureCapabilities
    {
        public bool RequiresPower2 { get { return false; } }
        public bool RequiresSquareOnly { get { return false; } }
    }

    public class GraphicsDeviceCapabilities
    {
        public TextureCapabilities TextureCapabilities { get { return new TextureCapabilities(); } }
        public int MaxTextureWidth { get { return 4096; } }
        public int MaxTextureHeight { get { return 4096; } }
    }

    public class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }
        public DisplayMode CurrentDisplayMode { get { return DisplayMode.Desktop(); } }

        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage,
            QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat)
        {
            return true;
        }

        public bool CheckDeviceMultiSampleType(DeviceType deviceType, SurfaceFormat format, bool isFullScreen, MultiSampleType type)
        {
            return true;
        }

        public GraphicsDeviceCapabilities GetCapabilities(DeviceType deviceType)
        {
            return new GraphicsDeviceCapabilities();
        }
    }

    /// <summary>A texture: a blank placeholder has pixels and no image, a render target's texture has its image.</summary>
    public class Texture2D
    {
        internal Bitmap image;
        readonly Color[] pixels;

        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
            pixels = new Color[width * height];
        }

        internal Texture2D(Bitmap image)
        {
            this.image = image;
            Width = image.Width;
            Height = image.Height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Copies at most elementCount pixels, row by row, from the rectangle, or from the whole
        /// texture for null; the level is ignored, where XNA reads that mipmap level.
        /// </summary>
        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct
        {
            int i = 0;
            foreach (int p in Pixels(rect))
                if (i < elementCount) data[startIndex + i++] = (T)(object)pixels[p];
        }

        /// <summary>
        /// Writes in the same order; the level and options are ignored, and the pixels written here
        /// are never drawn.
        /// </summary>
        public void SetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount, SetDataOptions options) where T : struct
        {
            int i = 0;
            foreach (int p in Pixels(rect))
                if (i < elementCount) pixels[p] = (Color)(object)data[startIndex + i++];
        }

        IEnumerable<int> Pixels(Rectangle? rect)
        {
            Rectangle r = rect ?? new Rectangle(0, 0, Width, Height);
            for (int y = r.Y; y < r.Bottom; y++)
                for (int x = r.X; x < r.Right; x++)
                    yield return y * Width + x;
        }
    }

    public class RenderTarget2D
    {
        internal Bitmap image;

        public RenderTarget2D(GraphicsDevice device, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
            // Only the size is used; the level count, format and multisampling arguments are
            // ignored.
            image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        /// <summary>What was drawn on the target.</summary>
        public Texture2D GetTexture()
        {
            return new Texture2D(image);
        }
    }

    public class SpriteFont
    {
        internal readonly Font font;

        internal SpriteFont(float pixels)
        {
            font = new Font(FontFamily.GenericSansSerif, pixels, GraphicsUnit.Pixel);
        }

        internal static readonly StringFormat Format = MakeFormat();

        /// <summary>One surface for all measuring, used under GraphicsDevice.Sync.</summary>
        static readonly DrawingGraphics Measurer = DrawingGraphics.FromImage(new Bitmap(1, 1));

        static StringFormat MakeFormat()
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return format;
        }

        /// <summary>Measures as DrawString draws: the widest line by the lines' height.</summary>
        public Vector2 MeasureString(string text)
        {
            lock (GraphicsDevice.Sync)
            {
                SizeF size = Measurer.MeasureString(text, font, PointF.Empty, Format);
                int lines = text.Split('\n').Length;
                return new Vector2(size.Width, Math.Max(size.Height, lines * font.GetHeight(Measurer)));
            }
        }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;
        DrawingGraphics g;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        /// <summary>
        /// Each Draw call paints at once whatever the sort mode, where XNA's Deferred mode holds
        /// sprites until End; the save-state mode is ignored.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            lock (GraphicsDevice.Sync)
            {
                g = DrawingGraphics.FromImage(device.target);
                g.CompositingMode = blendMode == SpriteBlendMode.None ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
            }
        }

        public void End()
        {
            lock (GraphicsDevice.Sync)
                g.Dispose();
            g = null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color)
        {
            Draw(texture, position, source, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            Draw(texture, destination, null, color);
        }

        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
        {
            // A texture with no image draws nothing, even after SetData filled its pixels, where
            // XNA draws the texture's contents.
            if (texture.image == null) return;
            Rectangle s = source ?? new Rectangle(0, 0, texture.Width, texture.Height);
            DrawImage(texture.image, new System.Drawing.Rectangle(destination.X, destination.Y, destination.Width, destination.Height), s, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (texture.image == null) return;
            Rectangle s = source ?? new Rectangle(0, 0, texture.Width, texture.Height);
            lock (GraphicsDevice.Sync)
            {
                GraphicsState state = g.Save();
                Transform(position, rotation, scale);
                DrawImage(texture.image, new System.Drawing.Rectangle((int)-origin.X, (int)-origin.Y, s.Width, s.Height), s, color);
                g.Restore(state);
            }
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            DrawString(font, text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // Null text draws nothing here, where XNA throws ArgumentNullException.
            if (string.IsNullOrEmpty(text)) return;
            lock (GraphicsDevice.Sync)
            {
                GraphicsState state = g.Save();
                Transform(position, rotation, scale);
                using (SolidBrush brush = new SolidBrush(color.ToDrawing()))
                    g.DrawString(text, font.font, brush, -origin.X, -origin.Y, SpriteFont.Format);
                g.Restore(state);
            }
        }

        void Transform(Vector2 position, float rotation, float scale)
        {
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(rotation * 180f / (float)Math.PI);
            g.ScaleTransform(scale, scale);
        }

        void DrawImage(Bitmap image, System.Drawing.Rectangle destination, Rectangle source, Color color)
        {
            lock (GraphicsDevice.Sync)
                using (ImageAttributes tint = new ImageAttributes())
                {
                    Vector4 c = color.ToVector4();
                    tint.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new float[] { c.X, 0, 0, 0, 0 },
                        new float[] { 0, c.Y, 0, 0, 0 },
                        new float[] { 0, 0, c.Z, 0, 0 },
                        new float[] { 0, 0, 0, c.W, 0 },
                        new float[] { 0, 0, 0, 0, 1 },
                    }));
                    g.DrawImage(image, destination, source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, tint);
                }
        }
    }

    public class EffectParameter
    {
        /// <summary>The value last set; the stand-in shades nothing with it.</summary>
        public object Value { get; private set; }

        public void SetValue(object value)
        {
            Value = value;
        }
    }

    /// <summary>Items by name, each made on first use: the placeholder effect has every name asked.</summary>
    public class NamedCollection<T> where T : new()
    {
        readonly Dictionary<string, T> items = new Dictionary<string, T>();

        public T this[string name]
        {
            // An unknown name gives a new item, where XNA's effect collections return null for a
            // name the effect does not define.
            get
            {
                T item;
                if (!items.TryGetValue(name, out item))
                    items[name] = item = new T();
                return item;
            }
        }
    }

    public class EffectParameterCollection : NamedCollection<EffectParameter> { }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        /// <summary>
        /// One empty pass, so a loop over Passes runs its body once, where XNA's passes come from
        /// the effect file.
        /// </summary>
        readonly List<EffectPass> passes = new List<EffectPass> { new EffectPass() };

        public IList<EffectPass> Passes { get { return passes; } }
    }

    public class EffectTechniqueCollection : NamedCollection<EffectTechnique> { }

    public class Effect
    {
        public Effect()
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        /// <summary>
        /// Starts null until set, where XNA starts it at the effect's first technique.
        /// </summary>
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
    }

    public class BasicDirectionalLight
    {
        public bool Enabled { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 Direction { get; set; }
    }

    public class BasicEffect : Effect
    {
        /// <summary>
        /// Takes no arguments, where XNA 3.1's BasicEffect is made from a graphics device and an
        /// effect pool.
        /// </summary>
        public BasicEffect()
        {
            DirectionalLight0 = new BasicDirectionalLight();
            DirectionalLight1 = new BasicDirectionalLight();
        }

        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        /// <summary>
        /// Starts at 0 here, where XNA's BasicEffect starts Alpha at 1.
        /// </summary>
        public float Alpha { get; set; }
        public BasicDirectionalLight DirectionalLight0 { get; private set; }
        public BasicDirectionalLight DirectionalLight1 { get; private set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMeshPart
    {
        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        public ModelMesh()
        {
            MeshParts = new List<ModelMeshPart>();
            Effects = new List<Effect>();
        }

        public List<ModelMeshPart> MeshParts { get; private set; }
        public List<Effect> Effects { get; private set; }
        public ModelBone ParentBone { get; internal set; }

        public void Draw() { }
    }

    /// <summary>A placeholder model: no meshes and one root bone.</summary>
    public class Model
    {
        public Model()
        {
            Bones = new List<ModelBone> { new ModelBone() };
            Meshes = new List<ModelMesh>();
        }

        public List<ModelBone> Bones { get; private set; }
        public List<ModelMesh> Meshes { get; private set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Every bone gets the identity, where XNA combines each bone's transform with its
            // parents'.
            for (int i = 0; i < Bones.Count; i++)
                destinationBoneTransforms[i] = Matrix.Identity;
        }
    }
}
