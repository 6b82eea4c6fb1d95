/*
 * Draws a text string with a SpriteFont through the owning context's sprite batch, taking
 * position, rotation, origin and scale from its bounding box. loadFont must come before
 * setStringValue, because setting the text measures it with the font to size the bounding box.
 */
using System;
using normeNia.xna.calmenex.normenia.elements.generics;
using normeNia.xna.calmenex.normenia.commons.handlers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace normeNia.xna.calmenex.normenia.elements
{
    public class VStringElement : VAbstractElement
    {
        /// <summary>
        /// Alignment codes passed to setAlignment; the default is START_CENTER_ALIGNED, which is 0.
        /// </summary>
        public static int START_CENTER_ALIGNED= 0;
        public static int LEFT_ALIGNED=1;
        public static int RIGHT_ALIGNED=2;

        protected int _valueAligned = START_CENTER_ALIGNED;
        private SpriteFont _font = null;
        private String _stringValue = null;
        public VStringElement(VAbstractScreenContext screenContext, String name) : base(screenContext, name)
		{
			
		}

		public void setAlignment(int alignCode)
		{
			_valueAligned = alignCode;
		}

		public void setStringValue(String value)
		{
			_stringValue = value;
            // Measuring on every change keeps the box's native dimension matched to the current
            // text's size.
            this._boundingBox.setNativeDimension(_font.MeasureString(value));
		}

        public String getStringValue()
        {
            return _stringValue;
        }
        
		public SpriteFont getSpriteFont()
		{ return _font; }
		
		public void loadFont(String fontName)
		{
			_font  = _contentManagerHandler.Load<SpriteFont>(fontName);
		}

		public override void Draw(GameTime gameTime)
		{
            // Nothing is drawn until both a font and a text are set and the element is visible, so
            // a fresh element with null text draws nothing.
            if (_font == null || _stringValue == null || _visible == false) return;
            if (_valueAligned == LEFT_ALIGNED)
                _boundingBox.setPosition(_boundingBox.getPosition().X - (_boundingBox.getScaledDimension().X / 2) + (_boundingBox.getScaledDimension().X / 2), _boundingBox.getPosition().Y);
            else if (_valueAligned == START_CENTER_ALIGNED)
                _boundingBox.setPosition(_boundingBox.getPosition().X, _boundingBox.getPosition().Y);
            else if (_valueAligned == RIGHT_ALIGNED)
                _boundingBox.setPosition(_boundingBox.getPosition().X + (_boundingBox.getScaledDimension().X / 2) - (_boundingBox.getScaledDimension().X / 2), _boundingBox.getPosition().Y);
		
			// Drawn at layer depth 0 with no sprite effects, in the color held by the element's
			// VColor.
			_spriteBatchHandler.DrawString(_font,
                                    _stringValue,
                                    _boundingBox.getPosition(),
                                    _color.getColor(),
                                    _boundingBox.getRotation(),
                                    _boundingBox.getOrigin(),
                                    _boundingBox.getScale(),
                                    SpriteEffects.None,
                                    0);
		}
	}
}
