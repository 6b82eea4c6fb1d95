// Stand-in for the XNA 3.1 framework (Microsoft.Xna.Framework), which no registry serves: a plain engine loop.
// Run() calls Initialize (which calls LoadContent), then frames of Update and Draw at a fixed 1/60 s until Exit()
// or the end of the input lines on standard input, then UnloadContent. No window is opened: the screen is text.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
    }

    public struct Vector2
    {
        public float X;
        public float Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero { get { return new Vector2(0, 0); } }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public static Rectangle Empty { get { return new Rectangle(); } }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
    }

    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }
        public Color(int r, int g, int b, int a) : this() { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public Color(Color color, float alpha) : this(color.R, color.G, color.B, (int)(alpha * 255)) { }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; private set; }
        public GameTime(TimeSpan elapsed) { ElapsedGameTime = elapsed; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Always null in this stub, which has no AddService, unlike XNA's container, which returns
        /// the service added under that type.
        /// </summary>
        public object GetService(Type serviceType) { return null; }
    }

    public class GameComponent
    {
        public Game Game { get; private set; }
        public GameComponent(Game game) { Game = game; }
        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent> { }

    public class Game : IDisposable
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private bool _exit;
        internal GraphicsDeviceManager graphicsManager;

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsManager == null ? null : graphicsManager.Device; } }

        public Game()
        {
            Components = new GameComponentCollection();
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
        }

        public void Run()
        {
            InputLines.Start(Console.In);
            if (GraphicsDevice == null) graphicsManager.ApplyChanges();
            Initialize();
            for (int frame = 1; !_exit && InputLines.NextFrame(); frame++)
            {
                GameTime gameTime = new GameTime(FrameTime);
                Update(gameTime);
                if (_exit) break;
                Draw(gameTime);
                GraphicsDevice.Present(frame);
            }
            UnloadContent();
        }

        public void Exit() { _exit = true; }

        /// <summary>
        /// Unlike XNA's Game.Initialize, which also initializes each component before LoadContent,
        /// this stub only calls LoadContent.
        /// </summary>
        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Each component is updated in list order with no Enabled or UpdateOrder check, unlike
            // XNA, which skips disabled components and sorts by UpdateOrder.
            foreach (GameComponent component in Components.ToArray()) component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { Content.Unload(); }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation information) { GraphicsDeviceInformation = information; }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class GraphicsDeviceManager
    {
        internal GraphicsDevice Device;
        public bool PreferMultiSampling { get; set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphicsManager = this;
        }

        public void ApplyChanges()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = PreferredBackBufferWidth;
            parameters.BackBufferHeight = PreferredBackBufferHeight;
            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.PresentationParameters = parameters;
            if (PreparingDeviceSettings != null) PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));
            Device = new GraphicsDevice(information.PresentationParameters);
        }

        /// <summary>
        /// Only flips the flag in this stub; in XNA the device itself switches between windowed and
        /// full-screen.
        /// </summary>
        public void ToggleFullScreen() { IsFullScreen = !IsFullScreen; }
    }
}
