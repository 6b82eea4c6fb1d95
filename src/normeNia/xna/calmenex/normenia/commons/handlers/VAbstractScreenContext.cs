/*
 * Base class for a screen context: one state of a game screen with its own sprites, sound manager,
 * shader and back buffer. The constructor registers the context with its parent screen and
 * prepares the back buffer. onInitializeContext creates the content manager, and onContextUnShow
 * clears the sprites and unloads and disposes that content. draw renders the sprites into the back
 * buffer, optionally split around a pixel-shader pass at _shaderLevel, and then draws the back
 * texture to the screen. onUpdate advances only the outgoing transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.commons.sound;
using normeNia.xna.calmenex.normenia.elements.generics;
using normeNia.xna.calmenex.normenia.commons.shader;
using Microsoft.Xna.Framework.Input;
using Rotorize.xna.calmenex.normenia.commons;
using Rotorize.xna.calmenex.normenia.commons.helpers;

namespace normeNia.xna.calmenex.normenia.commons.handlers
{
    public class VAbstractScreenContext
    {
        protected String               _contextName;
        protected VGameScreen          _screenParent;
        protected List<VAbstractElement> _spriteList;
        protected Texture2D            textureTemp;
        protected VGameManager         _gameManager; 
        protected VShader              _shader;
        protected VBackBuffer          _backBuffer;
        protected bool                 _disposed = false;
        protected VSoundManager        _soundContext = null;

        protected PlayerIndex          mainController;

        /// <summary>
        /// Index of the last sprite drawn before the shader pass. Sprites after it are drawn over
        /// the shaded result.
        /// </summary>
        protected int _shaderLevel = 0;
        protected VScreenTransition    _contextTransitionOut=null;
        protected VScreenTransition    _contextTransitionIn=null;

        /// <summary>
        /// Null until onInitializeContext runs, so disposeAllContents, which calls Unload on it,
        /// requires initialization first.
        /// </summary>
        protected ContentManager       _contentManagerHandler = null;

        /// <summary>
        /// Private, so a context can only be built with a parent screen and a name.
        /// </summary>
        private VAbstractScreenContext() { }

        public VAbstractScreenContext(VGameScreen screenParent, string contextName) 
        {
            _disposed = false;
            _gameManager = screenParent.getGameManager();
            _contextName = contextName;
            _spriteList  = new List<VAbstractElement>();
            _screenParent  = screenParent;
            // Constructing a context is enough for the parent screen to know about it.
            _screenParent.addScreenContext(this);

            _soundContext = new VSoundManager();
            _backBuffer = new VBackBuffer(_gameManager);
            _backBuffer.getBackTexture().initializeSprite(this);
            _backBuffer.initializeNativeRenderTarget();
        }

        /// <summary>
        /// The loop casts 0 to 3 to PlayerIndex One through Four and returns the first connected
        /// pad. If none is connected, it returns the shared PadResources index unchanged.
        /// </summary>
        public PlayerIndex getFirstConnectedMainController() 
        {
            //Verify all pads for connectivity.
            for(int i=0;i<4;i++) 
            {
                if(GamePad.GetState((PlayerIndex)i).IsConnected) 
                    return (PlayerIndex)i;
            }

            //Else return the original pad that opens the context.
            return Rotorize.calmenex.rotorize.context.PadResources.controllerPadIdx;
        }

        public void setMainController(PlayerIndex mainC) 
        {
            mainController = mainC;
        }

        public ContentManager getContentManager() 
        {
            return this._contentManagerHandler;
        }

        public VAbstractElement getElement(int idx) 
        {
            // ElementAt throws ArgumentOutOfRangeException when idx is negative or not less than
            // the sprite count.
            return this._spriteList.ElementAt(idx);
        }

        public void activeTransitionOut() 
        {
            // Each call replaces any previous transition with a new one, so anything registered on
            // the old transition is lost. Callers must configure the transition after calling
            // this.
            _contextTransitionOut = new VScreenTransition(this._screenParent);
        }

        public void activeTransitionIn() 
        {
            _contextTransitionIn = new VScreenTransition(this._screenParent);
        }

        public VScreenTransition getTransitionOut() 
        {
            return this._contextTransitionOut;
        }

        public VScreenTransition getTransitionIn() 
        {
            return this._contextTransitionIn;
        }

        public void initializeSoundEngine(String soundRoot, String soundFile, String waveBank, String soundBank) 
        {
            _soundContext.initialize(soundRoot, soundFile, waveBank, soundBank);
        }

        public VSoundManager getSoundContext() 
        {
            return this._soundContext;
        }

        public void setSoundContext(VSoundManager sound) 
        {
            this._soundContext = sound;
        }

        public void setShaderLevel(int level) 
        {
            _shaderLevel = level;
        }

        public void setMaxLevel() 
        {
            // With the level equal to the sprite count, drawWithPixelShader draws every sprite
            // before the shader pass and none after it.
            _shaderLevel = _spriteList.Count();
        }

        public Effect getPixelShader() 
        {
            if(this._shader != null)
                return this._shader.getPixelShader();
            return null;
        }

        public void setPixelShader(String fxPath) 
        {
            // A null path leaves any existing shader as it is. The VShader is created once and
            // reused on later calls.
            if (fxPath == null) return;

            if(this._shader == null) 
            {
                _shader = new VShader(this._screenParent);
            }
            this._shader.setPixelShader(this, fxPath);
        }

        // Give the reference of the GameScreen Level for Game Information.
        public VGameScreen getScreen() 
        {
            return this._screenParent;
        }

        //Each subclass declares their own Sprites to draw.
        public void addSprite(VAbstractElement sprite) 
        {
            this._spriteList.Add(sprite);
        }
        
        public VGameScreen getScreenParent() 
        {
            return this._screenParent;
        }

        // Virtual Methods to give to the subclasses the possibility
        // to add more behaviour to their calls.
        public virtual void onInitializeContext() 
        {
            // A fresh content manager is created on every initialization, because
            // disposeAllContents disposes the previous one.
            this._contentManagerHandler = new ContentManager(this._screenParent.getGameManager().Services);
            _disposed = false;
            // Disposes whatever sound manager is current at this point, before a subclass has a
            // chance to replace it.
            this.getSoundContext().dispose();
        }

        public virtual void onContextShow() 
        {
            this._disposed = false;
        }

        public virtual void onContextUnShow() 
        {
            // Afterwards the sprite list is empty and the content manager is disposed, so nothing
            // is drawn until sprites and a new manager exist again, which onInitializeContext
            // provides.
            this.disposeAllContents();
        }

        public virtual void onDraw(GameTime gameTime) 
        {
        }

        public virtual void onUpdate(GameTime gameTime) 
        {
            // The incoming transition is not updated here, only the outgoing one.
            if(_contextTransitionOut!=null) _contextTransitionOut.update(gameTime);
        }

        public virtual void onInputPrepare(XnaInput.Input gameInput) 
        {
        }

        public virtual void onInput(XnaInput.Input gameInput) 
        {

        }

        public void disposeAllContents() 
        {
            this._disposed = true;
            this._spriteList.Clear();
            // Unload is followed by Dispose, so this manager cannot be used again;
            // onInitializeContext replaces it.
            this._contentManagerHandler.Unload();
            this._contentManagerHandler.Dispose();
        }

        public void setContextName(String name) 
        {
            this._contextName = name;
        }

        public String getContextName() 
        {
            return this._contextName;
        }

        // Each subclass may override this virtual method
        // defining the behaviour of Sprites.
        public virtual void draw(GameTime gameTime) 
        {
            int width = _gameManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = _gameManager.GraphicsDevice.PresentationParameters.BackBufferHeight;

            // Sprites are drawn between activeDoubleBuffer and resetBackBuffer, and only
            // afterwards is the back texture itself drawn to the screen.
            this._backBuffer.activeDoubleBuffer();

            _backBuffer.getBackTexture().getBoundingBox().setOriginToCenter();
            // The texture's origin is at its center, so with a native size of 1280x720 and a
            // 1280x720 back buffer, the position is (1280 - 640, 720 - 360) = (640, 360), which
            // centers it on screen.
            _backBuffer.getBackTexture().getBoundingBox().setPosition(_backBuffer.getBackTexture().getBoundingBox().getNativeDimension().X - width / 2, _backBuffer.getBackTexture().getBoundingBox().getNativeDimension().Y - height / 2);

            // PostProcess.

            if (this._shader != null)
                drawWithPixelShader(gameTime);
            else
                drawNoPixelShader(gameTime);

            this._backBuffer.resetBackBuffer();

            drawBackBuffer(gameTime);
        }

        /// <summary>
        /// Clears to black before drawing the back texture with alpha blending, so lowering that
        /// texture's alpha fades the screen toward black.
        /// </summary>
        private void drawBackBuffer(GameTime gameTime) 
        {
            // Draw Framebuffer.
            _gameManager.GraphicsDevice.Clear(Color.Black);
            this.getScreenParent().getSpriteBatch().Begin(SpriteBlendMode.AlphaBlend);
            _backBuffer.getBackTexture().Draw(gameTime);
            this.getScreenParent().getSpriteBatch().End();
        }

        protected void drawNoPixelShader(GameTime gameTime) 
        {
            // Draw Normally each sprite using impicity references without Pixel Shader.
            _gameManager.GraphicsDevice.Clear(Color.Black);
            this.getScreenParent().getSpriteBatch().Begin(SpriteBlendMode.AlphaBlend);

            // Sprites are drawn in list order, so sprites added later appear over earlier ones.
            foreach (VAbstractElement sprite in this._spriteList)
                sprite.Draw(gameTime);

            this.getScreenParent().getSpriteBatch().End();
        }

        public VBackBuffer getGPUBuffer()
        {
            return this._backBuffer;
        }

        protected void drawWithPixelShader(GameTime gameTime) 
        {
            _shader.begin();

            // Draw all sprites before do Pixel Shaded Sprites.
            this.getScreenParent().getSpriteBatch().Begin(SpriteBlendMode.AlphaBlend);
            // With five sprites and a level of 2, sprites 0 to 2 are drawn here and 3 to 4 after
            // the shader pass. The default level of 0 puts only sprite 0 before the shader.
            for (int level = 0; level <= this._shaderLevel && level < this._spriteList.Count; level ++) 
            {
                 this._spriteList.ElementAt(level).Draw(gameTime);
            }
            this.getScreenParent().getSpriteBatch().End();

            
            _shader.draw(gameTime);
            _shader.end();

            this.getScreenParent().getSpriteBatch().Begin(SpriteBlendMode.AlphaBlend);
            for (int level = this._shaderLevel+1; level < this._spriteList.Count; level ++) 
            {
                 this._spriteList.ElementAt(level).Draw(gameTime);
            }
            this.getScreenParent().getSpriteBatch().End();
        }

        internal bool isDisposed() 
        {
            return this._disposed;
        }
        
    }
}
