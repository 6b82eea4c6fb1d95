// Stand-in for the XNA 3.1 framework's Microsoft.Xna.Framework.Graphics: a renderer whose screen is text.
// The screen and each render target hold the list of what was drawn into them: a loaded texture's asset name, or a
// DrawString string in quotes, each once and only when drawn with an alpha above 0. Drawing a render target's
// texture adds what that target held when GetTexture was called. After each frame whose screen list differs from the
// last one written, one line `frame N: item | item` goes to standard output. Effects only keep their parameters.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Immediate }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }
    public enum TextureUsage { None }
    public enum SurfaceFormat { Color }
    public enum MultiSampleType { None, FourSamples }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public class DisplayMode
    {
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public Rectangle TitleSafeArea { get { return new Rectangle(X + Width / 20, Y + Height / 20, Width * 9 / 10, Height * 9 / 10); } }
    }

    public class GraphicsDevice
    {
        private readonly List<string> _screen = new List<string>();
        private RenderTarget2D _target;
        private string _lastWritten = null;

        public PresentationParameters PresentationParameters { get; private set; }
        public DisplayMode DisplayMode { get; private set; }
        public Viewport Viewport { get; private set; }

        public GraphicsDevice(PresentationParameters parameters)
        {
            PresentationParameters = parameters;
            DisplayMode = new DisplayMode();
            Viewport viewport = new Viewport();
            viewport.Width = parameters.BackBufferWidth;
            viewport.Height = parameters.BackBufferHeight;
            Viewport = viewport;
        }

        private List<string> Current { get { return _target == null ? _screen : _target.Items; } }

        /// <summary>
        /// The colour is ignored: clearing only empties the current list of drawn items, where XNA
        /// fills the target with that colour.
        /// </summary>
        public void Clear(Color color) { Current.Clear(); }

        /// <summary>
        /// The index is ignored in this stub, which keeps one target, unlike XNA, which returns the
        /// target set at that index.
        /// </summary>
        public RenderTarget GetRenderTarget(int index) { return _target; }

        public void SetRenderTarget(int index, RenderTarget2D target)
        {
            if (target == _target) return;
            _target = target;
            Current.Clear();
        }

        internal void Add(IEnumerable<string> items, Color color)
        {
            if (color.A == 0) return;
            foreach (string item in items)
                if (!Current.Contains(item)) Current.Add(item);
        }

        internal void Present(int frame)
        {
            string line = string.Join(" | ", _screen);
            if (line == _lastWritten) return;
            _lastWritten = line;
            Console.Out.WriteLine("frame " + frame + ": " + line);
        }
    }

    public class Texture : IDisposable
    {
        public void Dispose() { }
    }

    public class Texture2D : Texture
    {
        internal List<string> Items = new List<string>();
        public int Width { get; private set; }
        public int Height { get; private set; }

        public Texture2D(GraphicsDevice device, int width, int height) { Width = width; Height = height; }
        public Texture2D(GraphicsDevice device, int width, int height, int levels, TextureUsage usage, SurfaceFormat format) : this(device, width, height) { }

        internal Texture2D(string assetName, int width, int height) : this((GraphicsDevice)null, width, height) { Items.Add(assetName); }

        /// <summary>
        /// The data is dropped in this stub; XNA copies it into the texture's pixels.
        /// </summary>
        public void SetData<T>(T[] data) { }
    }

    public class RenderTarget
    {
        internal List<string> Items = new List<string>();
    }

    public class RenderTarget2D : RenderTarget
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get; private set; }

        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Width = width;
            Height = height;
            Format = format;
        }

        public Texture2D GetTexture()
        {
            Texture2D texture = new Texture2D((GraphicsDevice)null, Width, Height);
            texture.Items.AddRange(Items);
            return texture;
        }
    }

    public class SpriteFont
    {
        private readonly float _size;
        internal SpriteFont(float size) { _size = size; }
        /// <summary>
        /// Unlike XNA, which adds up each glyph's width, this stub gives half the font size per
        /// character by the full size, so "Hello" at size 20 measures 50 by 20.
        /// </summary>
        public Vector2 MeasureString(string text) { return new Vector2(text.Length * _size / 2, _size); }
    }

    public class SpriteBatch
    {
        private readonly GraphicsDevice _device;
        public SpriteBatch(GraphicsDevice device) { _device = device; }

        public void Begin(SpriteBlendMode blendMode) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Rectangle destination, Color color) { _device.Add(texture.Items, color); }
        public void Draw(Texture2D texture, Vector2 position, Color color) { _device.Add(texture.Items, color); }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            _device.Add(texture.Items, color);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (text.Length > 0) _device.Add(new[] { "\"" + text + "\"" }, color);
        }
    }

    public class EffectParameter
    {
        public float Value { get; private set; }
        public void SetValue(float value) { Value = value; }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes { get; private set; }
        public EffectTechnique() { Passes = new List<EffectPass> { new EffectPass() }; }
    }

    public class Effect
    {
        public Dictionary<string, EffectParameter> Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; private set; }

        // The parameters are those the .fx file declares at its top level, as `float name;`.
        internal Effect(string source)
        {
            Parameters = new Dictionary<string, EffectParameter>();
            CurrentTechnique = new EffectTechnique();
            int depth = 0;
            foreach (string line in source.Split('\n'))
            {
                Match declared = Regex.Match(line, @"^\s*float\s+(\w+)\s*;");
                if (depth == 0 && declared.Success) Parameters[declared.Groups[1].Value] = new EffectParameter();
                depth += line.Split('{').Length - line.Split('}').Length;
            }
        }

        public void Begin() { }
        public void End() { }
    }
}
