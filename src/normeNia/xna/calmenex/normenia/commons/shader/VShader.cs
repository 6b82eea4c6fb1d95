/*
 * Renders a scene through a pixel shader in two stages. begin saves the current render target 0
 * and redirects drawing into an offscreen target. draw then restores the saved target and draws
 * the offscreen texture at the origin through every pass of the effect's current technique.
 * setPixelShader must be called first because it loads the effect and creates the offscreen
 * target, and begin must come before draw so that the saved target is known.
 */
using System;
using Microsoft.Xna.Framework.Content;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;


namespace normeNia.xna.calmenex.normenia.commons.shader
{
	public class VShader
	{
        protected Effect _pixelShader = null;
        protected RenderTarget2D _shaderRenderTarget = null;
        protected RenderTarget2D _nativeTarget = null;
        protected VGameManager _gameManager = null;
        protected VGameScreen _gameScreen = null;
        protected Texture2D _nativeShaderTexture = null;

        public VShader(VGameScreen gameScreen)
		{
            this._gameManager = gameScreen.getGameManager();
            this._gameScreen = gameScreen;
			
		}

        /**
         * Set HLSL Shader's filepath
         */
        public void setPixelShader(VAbstractScreenContext context, String fxPath)
		{
            this._pixelShader = _gameManager.Content.Load<Effect>(fxPath);
            // The offscreen target is cloned from the game manager, and the texture below takes
            // its width, height and format.
            this._shaderRenderTarget = _gameManager.CloneRenderTarget(1);

            _nativeShaderTexture = new Texture2D(_gameManager.GraphicsDevice, _shaderRenderTarget.Width, _shaderRenderTarget.Height,1,TextureUsage.None,_shaderRenderTarget.Format);
		}

        /**
         * Get the shader reference
         */
        public Effect getPixelShader()
        {
            return this._pixelShader;
        }
		
		public void draw(GameTime gameTime)
		{
            _gameManager.GraphicsDevice.SetRenderTarget(0, _nativeTarget);

            // The offscreen target is read after the scene has been drawn into it, so the texture
            // holds the frame just rendered.
            this._nativeShaderTexture = this._shaderRenderTarget.GetTexture();

            // SpriteBlendMode.None copies the pixels without blending, so the shader output
            // replaces what is behind it. Immediate sends each sprite at its Draw, inside the pass.
            this._gameManager.getSpriteBatchReference().Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
           
            // Dai lo shader in pasto
            this._pixelShader.Begin();

            foreach (EffectPass pass in this._pixelShader.CurrentTechnique.Passes)
            {
                pass.Begin();
                this._gameManager.getSpriteBatchReference().Draw(_nativeShaderTexture, Vector2.Zero, Color.White);
                pass.End();
            }

            this._gameManager.getSpriteBatchReference().End();
            this._pixelShader.End();
		}
		
		public void begin()
		{

            _nativeTarget = (RenderTarget2D)_gameManager.GraphicsDevice.GetRenderTarget(0);
            _gameManager.GraphicsDevice.SetRenderTarget(0, this._shaderRenderTarget);
		}
		
		public void end()
		{
            // Restores the saved target only if begin captured one.
            if (_nativeTarget != null) _gameManager.GraphicsDevice.SetRenderTarget(0, _nativeTarget);
		}
		
		public void update(GameTime gameTime)
		{
		}
		
		
	}
}
