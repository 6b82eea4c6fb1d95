/*
 * XNA Game subclass that owns the graphics device manager, input, the single VGameScreen and a
 * context handler. The constructor adds gamer services, creates input and the screen, and asks for
 * four-sample multisampling through PreparingDeviceSettings. LoadContent creates the SpriteBatch
 * and passes it to the screen, toggles full screen and builds a 1x1 white texture. Then, if a
 * handler is set, it calls onEngineInitialized followed by onGameStart. Each frame, Update
 * forwards to the screen, and Draw clears to _screenEmptyColor before the screen draws.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaInput;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.commons.interfaces;

namespace normeNia.xna.calmenex.normenia.managers {
	public sealed class VGameManager : Game, IDisposable {

		#region Properties
		
		private Texture2D						_safeAreaTexture;
		private XnaInput.Input					_gameInput;

		private SpriteBatch						_spriteBatch = null;
		private GraphicsDeviceManager			_graphicsDeviceManager = null;
		
		private Color							_screenEmptyColor = Color.Black;
		private VGameScreen						_gameScreen = null;
		private VGameContextHandler				_contextHandler = null;
		#endregion

		/// <summary>
		/// Private, so the only way to build the manager is with a context handler.
		/// </summary>
		private VGameManager() { }
		/// <summary>
		/// Constructor to initialize the basic settings of XNA engine from inside the VGameManager
		/// </summary>
		public VGameManager(VGameContextHandler gameContext) {
			_contextHandler = gameContext;
			_graphicsDeviceManager = new GraphicsDeviceManager(this);
			Components.Add(new GamerServicesComponent(this));
			_gameInput = new XnaInput.Input(this);
            _gameScreen = new VGameScreen(this, _gameInput);
			
			//===============Initialize MultiSampling Anti - Aliasing ===============
            _graphicsDeviceManager.PreferMultiSampling = true;
            _graphicsDeviceManager.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(graphics_PreparingDeviceSettings);
            //===============Initialize MultiSampling Anti - Aliasing ===============
		}
		#region Methods_Developer_Space
		/// <summary>
		/// The handler is only used inside LoadContent, so a replacement set after content has
		/// loaded gets neither start callback from this class.
		/// </summary>
		public void setContextHandler(VGameContextHandler handler) {
			_contextHandler = handler;
		}
		#endregion

		#region Xna_Methods
		protected override void Initialize() {
			base.Initialize();
		}
		#region MULTI-Sampling_AA
        /// <summary>
        /// Runs while the device is being created, with four samples at quality level 0, matching
        /// the PreferMultiSampling request.
        /// </summary>
        void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e) {
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleQuality = 0;
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleType = MultiSampleType.FourSamples;
        }
        #endregion

		protected override void LoadContent() {
			_spriteBatch = new SpriteBatch(GraphicsDevice);
			_gameScreen.setSpriteBatch(_spriteBatch);
			// ToggleFullScreen flips the current mode, so any second toggle elsewhere would return
			// to windowed.
			_graphicsDeviceManager.ToggleFullScreen();
            calculateTitleSafeArea();
			// With a null handler the engine still loads, but neither startup callback is made.
			if(_contextHandler != null) {
				_contextHandler.onEngineInitialized(_gameScreen);
				_contextHandler.onGameStart(_gameScreen);
			}
		}

		/// <summary>
		/// ApplyChanges resets the device with the new preferred size; setScreenTo720p, for
		/// example, gives 1280x720.
		/// </summary>
		public void setGameScreenDimension(int width, int height) {
			_graphicsDeviceManager.PreferredBackBufferWidth = width;
			_graphicsDeviceManager.PreferredBackBufferHeight = height;
			_graphicsDeviceManager.ApplyChanges();
		}
		public void setEmptyColor(Color color) {
			_screenEmptyColor = color;
		}
		public void setScreenTo720p() {
			setGameScreenDimension(1280, 720);
		}
		public void setScreenTo1080p() {
			setGameScreenDimension(1920, 1080);
		}
		
		protected override void UnloadContent() {
			Dispose();
			GC.SuppressFinalize(this);
		}
		protected override void Update(GameTime gameTime) {
			_gameScreen.Update(gameTime);
			base.Update(gameTime);
		}
		protected override void Draw(GameTime gameTime) {
			GraphicsDevice.Clear(_screenEmptyColor);
			_gameScreen.Draw(gameTime);
			base.Draw(gameTime);
		}
		#endregion //Xna_Methods

		#region DEBUGG SPACE
		/// <summary>
		/// Size comes from the preferred back-buffer values, not the current viewport, while format
		/// and multisampling follow the device. After setScreenTo720p a clone is 1280x720 with the
		/// same four-sample setting.
		/// </summary>
		public RenderTarget2D CloneRenderTarget(int numberLevels) {
			return new RenderTarget2D(GraphicsDevice, _graphicsDeviceManager.PreferredBackBufferWidth, _graphicsDeviceManager.PreferredBackBufferHeight,
				numberLevels, this.GraphicsDevice.DisplayMode.Format, this.GraphicsDevice.PresentationParameters.MultiSampleType,
				this.GraphicsDevice.PresentationParameters.MultiSampleQuality);
		}

		public void calculateTitleSafeArea() {
			// A single white pixel that SpriteBatch.Draw stretches to any rectangle and tints with
			// the colour passed.
			_safeAreaTexture = new Texture2D(GraphicsDevice, 1, 1);
			_safeAreaTexture.SetData(new[]{
				Color.White
			});
		}

		public SpriteBatch getSpriteBatchReference() {
			return _spriteBatch;
		}

		/// <summary>
		/// Tints everything outside the title safe area in half-transparent red. It never calls
		/// Begin, so it must run inside an open SpriteBatch pass. For a 0,0,1280,720 viewport with
		/// safe area 64,36,1152,648 it gives left 0,0,64,720, right 1216,0,64,720, top 64,0,1152,36
		/// and bottom 64,684,1152,36. The side strips cover the full height, so the top and bottom
		/// strips use only the safe width and the corners are not tinted twice.
		/// </summary>
		public void drawTitleSafeArea() {
			Viewport v = GraphicsDevice.Viewport;
			Rectangle titleSafeArea = v.TitleSafeArea;
			int w = v.X + v.Width;
			int h = v.Y + v.Height;
			Rectangle leftArea = new Rectangle(v.X, v.Y, titleSafeArea.X - v.X, v.Height);
			Rectangle rightArea = new Rectangle(titleSafeArea.Right, v.Y, w - titleSafeArea.Right, v.Height);
			Rectangle topArea = new Rectangle(titleSafeArea.Left, v.Y, titleSafeArea.Width, titleSafeArea.Top - v.Y);
			Rectangle bottomArea = new Rectangle(titleSafeArea.Left, titleSafeArea.Bottom, titleSafeArea.Width, h - titleSafeArea.Bottom);
			Color color = new Color(Color.Red, 0.5f);
			_spriteBatch.Draw(_safeAreaTexture, leftArea, color);
			_spriteBatch.Draw(_safeAreaTexture, rightArea, color);
			_spriteBatch.Draw(_safeAreaTexture, topArea, color);
			_spriteBatch.Draw(_safeAreaTexture, bottomArea, color);
		}
		#endregion
		
		#region IDisposable Members

		/// <summary>
		/// This explicit implementation only runs when the object is used through IDisposable, and
		/// it forwards to Game's Dispose.
		/// </summary>
		void IDisposable.Dispose() {
			base.Dispose();
		}

		#endregion
	}
}
