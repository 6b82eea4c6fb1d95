#region Using directives
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
//-----
using normeNia.xna.calmenex.normenia.elements.generics;
#endregion

namespace normeNia.xna.calmenex.normenia.Commons
{
    /// <summary>
    /// VColor class
    /// </summary>
    public sealed class VColor : VDisposableComponent
    {
        // a color or color constant eg. Color.White
        private Color _color;
        public static int VALUE255 = 255;
        public static int VALUE0 = 0;

        /// <summary>
        /// All channels default to 255, which is opaque white.
        /// </summary>
        private int _channelR = VColor.VALUE255, _channelG = VColor.VALUE255, _channelB = VColor.VALUE255, _channelAlpha = VColor.VALUE255;

        public VColor()
        {
            this._channelB = this._channelG = this._channelR = VColor.VALUE255;
            this._color = new Color(_channelR, _channelG, _channelB, _channelAlpha);
        }

        public VColor(int channelR, int channelG, int channelB)
        {
            this._channelR = channelR;
            this._channelG = channelG;
            this._channelB = channelB;
            this._color = new Color(_channelR, _channelG, _channelB, _channelAlpha);
        }

        public VColor(int channelR, int channelG, int channelB, int channelAlpha)
            : this(channelR, channelG, channelB)
        {
            // The chained constructor built _color with the default alpha of 255, so the
            // requested alpha is set on both.
            this._channelAlpha = channelAlpha;
            this._color.A = (byte)channelAlpha;
        }

        public Color getColor() { return _color; }
        public void modifyChannels(int channelR, int channelG, int channelB, int channelAlpha)
        {
            // Casting to byte wraps out-of-range values, so 256 becomes 0. Only the alpha field is
            // kept too, for getAlphaChannel; the colour fields are not updated here.
            this._color.A = (byte)channelAlpha;
            this._color.R = (byte)channelR;
            this._color.G = (byte)channelG;
            this._color.B = (byte)channelB;
            this._channelAlpha = channelAlpha;
        }

        public void setAlphaChannel(int alpha)
        {
            this._color.A = (byte)alpha;
            // getAlphaChannel reads this field and not _color.A.
            this._channelAlpha = alpha;
        }

        public override void onDisposing()
        {

        }

        public int getAlphaChannel()
        {
            return this._channelAlpha;
        }


    }

}
