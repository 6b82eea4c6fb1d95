using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using normeNia.xna.calmenex.normenia.elements.generics;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements.framestrip;
using normeNia.xna.calmenex.normenia.constants;

namespace normeNia.xna.calmenex.normenia.elements {
    /// <summary>
    /// Representa um objeto sprite em cena.
    /// </summary>
    public class VTexturedSprite : VAbstractElement {
        //- Propriedades / Constantes: ----------------------------------
        //--------------------------------------------------------------

        private Texture2D _texture; // Textura do sprite.
        //Com framestrip ativado
        private VFrameStrip _frameStrip = null;

        //- Construtor: -------------------------------------------------
        //--------------------------------------------------------------

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        /// <param name="screenContext">
        /// Contexto da tela atual.
        /// </param>
        /// <param name="name">
        /// Nome do objeto.
        /// </param>
        public VTexturedSprite(VAbstractScreenContext screenContext, String name) : base(screenContext, name) {
        }

        
        /// <summary>
        /// Builds the sprite from a name only, with no screen context.
        /// </summary>
        public VTexturedSprite(String name) : base (name) {
        }

        //- Métodos: ----------------------------------------------------
        //--------------------------------------------------------------
        /// <summary>
        /// Vincula um framestrip.
        /// </summary>
        /// <param name="strip">
        /// Framestrip.
        /// </param>
        public void setFrameSheet(VFrameStrip strip) {
            // Passing null drops the strip but keeps the current texture, and the bounding box is
            // then sized from it; if no texture was ever loaded, _texture is null and reading its
            // Width throws.
            _frameStrip = strip;
            if(_frameStrip != null)
                _texture = _frameStrip.getCurrentFrame();
            // The clip rectangle and native size follow the strip's current frame at the time of
            // binding and are not updated for later frames, so every frame should share the first
            // frame's size.
            _boundingBox.setClipRectangle(new Rectangle(NormeNiaConstants.INT_ZERO, NormeNiaConstants.INT_ZERO, _texture.Width, _texture.Height));
            _boundingBox.setNativeDimension(_texture.Width, _texture.Height);
        }

        /// <summary>
        /// Carrega uma textura via referência.
        /// </summary>
        /// <param name="texture">
        /// Textura carregada.
        /// </param>
        public void loadTexture(Texture2D texture) {
            // A null texture is ignored, which leaves the earlier texture and bounding box in
            // place.
            if (texture != null) {
                _texture = texture;
                _boundingBox.setClipRectangle(new Rectangle(NormeNiaConstants.INT_ZERO, NormeNiaConstants.INT_ZERO, _texture.Width, _texture.Height));
                _boundingBox.setNativeDimension(_texture.Width, _texture.Height);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Carrega uma textura pelo contentManager.
        /// </summary>
        /// <param name="texturePath">
        /// Caminho relativo para a textura.
        /// </param>
        public void loadTexture(String texturePath) {
            // The path is resolved by the content manager handler, relative to its root.
            Texture2D texture = _contentManagerHandler.Load<Texture2D>(texturePath);
            loadTexture(texture);
        }
        //--------------------------------------------------------------

        public Texture2D getTexture() {
            return _texture;
        }

        /// <summary>
        /// Desenha a textura na tela.
        /// </summary>
        /// <param name="gameTime">
        /// Referência para o tempo de jogo.
        /// </param>
        public override void Draw(GameTime gameTime) {
            // Invisible sprites skip both the frame sync and the base draw.
            if (!_visible)
                return;

            //> Verifica se há frameSheet vinculado.
            if(_frameStrip != null && isVisible())
                _texture = _frameStrip.getCurrentFrame();
            // Returns with nothing drawn when neither a strip nor a texture has been set.
            if(_texture == null)
                return;

            //Desenha
            base.Draw(gameTime);
            // Draws with the bounding box's clip, rotation, origin and scale at layer depth 0, so
            // ordering between sprites depends on the batch's sort mode.
            _spriteBatchHandler.Draw(_texture, _boundingBox.getPosition(),
                                     _boundingBox.getClipRectangle(), _color.getColor(),
                                     _boundingBox.getRotation(), _boundingBox.getOrigin(), 
                                     _boundingBox.getScale(), SpriteEffects.None, 0f);
            }
        //--------------------------------------------------------------
    }
}
