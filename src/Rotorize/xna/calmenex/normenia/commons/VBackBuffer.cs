/*
 * Sends drawing into an offscreen render target and exposes the result as a sprite.
 * initializeNativeRenderTarget runs once and creates a single-level target the size of the
 * preferred back buffer. Each pass then calls activeDoubleBuffer, draws, and calls
 * resetBackBuffer, which restores the previous target and loads the rendered texture into
 * _textureSprite. getBackTexture returns that sprite, whose alpha Istruction fades.
 */
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;

using normeNia.xna.calmenex.normenia.elements;

namespace Rotorize.xna.calmenex.normenia.commons {
	public class VBackBuffer {

		protected RenderTarget2D _nativeTarget = null;
		protected VGameManager _gameManager = null;
		protected RenderTarget2D _shaderRenderTarget = null;
		protected Texture2D _nativeShaderTexture = null;
		protected Texture2D _backTexture = null;
		protected VTexturedSprite _textureSprite = null;

		public VBackBuffer(VGameManager gameManager) {
			this._gameManager = gameManager;
			_textureSprite = new VTexturedSprite("backBuffer");
		}

		public void initializeNativeRenderTarget() {
			_shaderRenderTarget = _gameManager.CloneRenderTarget(1);
			_nativeShaderTexture = new Texture2D(_gameManager.GraphicsDevice,
				_shaderRenderTarget.Width,
				_shaderRenderTarget.Height,
				1,
				TextureUsage.None,
				_shaderRenderTarget.Format
			);
		}

		public void activeDoubleBuffer() {
			// Whatever is bound at slot 0 is remembered here so that resetBackBuffer can rebind
			// it; calling this twice before a reset would overwrite it with the offscreen target.
			_nativeTarget = (RenderTarget2D)_gameManager.GraphicsDevice.GetRenderTarget(0);
			_gameManager.GraphicsDevice.SetRenderTarget(0, _shaderRenderTarget);
		}

		public void resetBackBuffer() {
			// Putting back the target that activeDoubleBuffer found bound resolves this one.
			// GetTexture is read only after this, so the two steps must stay in this order.
			_gameManager.GraphicsDevice.SetRenderTarget(0, _nativeTarget);
			_backTexture = _shaderRenderTarget.GetTexture();
			_textureSprite.loadTexture(_backTexture);
		}

		public VTexturedSprite getBackTexture() {
			return _textureSprite;
		}
	}
}
