using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using normeNia.xna.calmenex.normenia.managers;

namespace normeNia.xna.calmenex.normenia.elements.framestrip {
    /// <summary>
    /// Classe que controla um conjunto de texturas que representam uma 
    /// animação por frames.
    /// </summary>
    public class VFrameStrip : VAbstractFrameStrip, IDisposable {
        //- Propriedades / Constantes: --------------------------------------
        //-------------------------------------------------------------------

        protected List<Texture2D> _frames; //Lista de frames da animação.
        protected Texture2D _currentFrame; //Frame atual.
        //-------------------------------------------------------------------

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        /// <param name="game">
        /// Gerenciador do jogo que é passado para obter o ContentManager
        /// em vez da inicialização direta.
        /// </param>
        public VFrameStrip(VGameManager game) : base(game) {
        }
        //-------------------------------------------------------------------
        public void setDirection(int direction) {
            _direction = direction;
        }

        /// <summary>
        /// Copies the other strip's texture references into a new list, so both strips draw the
        /// same textures but keep separate frame positions; the other strip must already hold at
        /// least one frame or reading index 0 throws.
        /// </summary>
        public void sharedFramesWith(VFrameStrip strip) {
            _frames = new List<Texture2D>();
            
            for(int i = 0; i < strip.getAllFrames().Count; i++)
                _frames.Add(strip.getAllFrames()[i]);
            
            _frameIndex = 0;
            _currentFrame = _frames[_frameIndex];
        }

        /// <summary>
        /// Returns a run of numChar zeros, and an empty string when numChar is zero or negative.
        /// </summary>
        public String generateZeroChar(int numChar) {
            String zeros = "";
            for(int i = 0; i < numChar; i++)
                zeros += "0";
            return zeros;
        }

        public List<Texture2D> getAllFrames() {
            return _frames;
        }
        //- Métodos: --------------------------------------------------------
        /// <summary>
        /// Faz o upload do conjunto de Frames.
        /// </summary>
        public void loadMultiFrames(String root, int nFrames, int digit) {
            String strZeros = "";
            Texture2D frame = null;
            _frames = new List<Texture2D>();
           
            for(int i=1; i<=nFrames; i++) {
                // Pads the frame number to digit characters: with digit 2, frame 3 becomes "03"
                // and frame 12 stays "12"; when the number is longer than digit no padding is
                // added.
                strZeros = generateZeroChar(digit - i.ToString().Length);
                // Asset names run from root plus 1 to root plus nFrames, so numbering starts at
                // one, not zero.
                frame = _game.Content.Load<Texture2D>(root+strZeros+"" + i);
                _frames.Add(frame);
            }
            _frameIndex = 0;
            // With nFrames below one the list stays empty and this index throws.
            _currentFrame = _frames[_frameIndex];
        }
            
        /// <summary>
        /// Reinicia os Frames.
        /// </summary>
        public override void restart() {
            _frameIndex = 0;
            _currentFrame = _frames[_frameIndex];
            _isStopped = false;
        }
        
        /// <summary>
        /// Incrementa para o próximo frame.
        /// </summary>
        public override void nextFrame() {
            // On the last frame, LOOP wraps to the first; any other modality stops and raises the
            // finish event once per call, leaving the current frame on the last one.
            if (_frameIndex == _frames.Count - 1)
            {
                if (modality == LOOP)
                    _frameIndex = 0;
                else
                {
                    _isStopped = true;
                    if (onFrameFinishEvent != null)
                        onFrameFinishEvent();
                    return;
                }
            }
            else
                _frameIndex++;
     
            _currentFrame = _frames[_frameIndex];
        }
        
        /// <summary>
        /// Decrementa para o frame anterior.
        /// </summary>
        public override void previousFrame() {
            // Mirror of nextFrame for backward play: on the first frame, LOOP wraps to the last,
            // otherwise the strip stops and the finish event fires.
            if (_frameIndex == 0)
            {
                if (modality == LOOP )
                    _frameIndex = _frames.Count - 1;
                else
                {
                    _isStopped = true;
                    if (onFrameFinishEvent != null)
                        onFrameFinishEvent();
                    return;
                }
            }
            else
                _frameIndex--;

            _currentFrame = _frames[_frameIndex];
        }

        /// <summary>
        /// Obtém o frame atual.
        /// </summary>
        /// <returns>
        /// Retorna o frame atual.
        /// </returns>
        public Texture2D getCurrentFrame() {
            return _currentFrame;
        }

        /// <summary>
        /// Atualiza a lógica.
        /// </summary>
        /// <param name="gameTime">
        /// Referência para o tempo de jogo.
        /// </param>
        public override void update(GameTime gameTime) {
            base.update(gameTime);
        }

        //- Implementação de IDisposable ------------------------------------

        /// <summary>
        /// Libera os recursos.
        /// </summary>
        public override void Dispose() {
            // The frames belong to the content loader, which caches them for later loads, or to the
            // strip they were shared from, so the strip only lets go of them here.
            _currentFrame = null;
            if (_frames != null)
                _frames.Clear();
        }
        //-------------------------------------------------------------------
    }
}
