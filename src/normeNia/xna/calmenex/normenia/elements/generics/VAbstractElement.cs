/*
 * Serves as the base for drawable elements, holding the bounding box, color, name and visibility,
 * plus the sprite batch and content manager that subclasses draw and load with. The constructor
 * taking a screen context copies both handles from it and registers the element through addSprite.
 * The name-only constructor leaves the handles null until initializeSprite or the setters supply
 * them.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.Commons;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;


namespace normeNia.xna.calmenex.normenia.elements.generics
{
    public abstract class VAbstractElement : IDisposable
    {
        protected VColor _color;
        protected SpriteBatch _spriteBatch = null;
        protected VBoundingBox _boundingBox = null;

        protected SpriteBatch _spriteBatchHandler = null;
        protected ContentManager _contentManagerHandler = null;
        protected String _name = null;
        protected bool _visible = true;

        /// <summary>
        /// Leaves the bounding box, color and name null as well as the handles.
        /// </summary>
        public VAbstractElement()
        { 
        
        }
        public void initializeSprite(VAbstractScreenContext screenContext)
        {
             _spriteBatchHandler = screenContext.getScreenParent().getSpriteBatch();
             _contentManagerHandler = screenContext.getContentManager();
        }
        private VAbstractElement(VAbstractScreenContext screenContext)
        {
            _spriteBatchHandler = screenContext.getScreenParent().getSpriteBatch();
            _contentManagerHandler = screenContext.getContentManager();
            // Registration happens in this chained constructor, before the public one creates the
            // bounding box and color, so the context receives the element while those are still
            // null.
            screenContext.addSprite(this);
        }


        public VAbstractElement(VAbstractScreenContext screenContext, String name)
            : this(screenContext)
        {
            _boundingBox = new VBoundingBox();
            _color = new VColor();
            _name = name;
        }

        public VAbstractElement(String name )
        {
            _boundingBox = new VBoundingBox();
            _color = new VColor();
            _name = name;
        }
        public void setSpriteBatch(SpriteBatch sprite)
        {
            _spriteBatchHandler = sprite;
        }
        public VBoundingBox getBoundingBox()
        {
            return _boundingBox;
        }
        public void setBoundingBox(VBoundingBox boundingBox)
        {
            _boundingBox = boundingBox;
        }
        public void setContentManager(ContentManager contentManager)
        {
            _contentManagerHandler = contentManager;
        }
        public String getElementName()
        {
            return _name;
        }
        public VColor getColor()
        { return _color; }
        /// <summary>
        /// Does nothing by default; subclasses such as VStringElement override it to render.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        { }
        public bool isVisible()
        {
            return _visible;
        }
        /// <summary>
        /// Subclasses check this flag themselves, as VStringElement does when it skips drawing
        /// while the flag is false.
        /// </summary>
        public void setVisible(bool state)
        {
            _visible = state;
        }

        public void Dispose()
        {
        }
    }
}
