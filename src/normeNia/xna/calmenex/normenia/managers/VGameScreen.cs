/*
 * Holds every registered screen context and routes the game loop to the selected one. Update calls
 * onUpdate and then onInput on it, and Draw draws it; both are skipped while a switch is in
 * progress or when the context is disposed. Switching by name re-initializes, shows and prepares
 * input for the target before unshowing the previous context. The loading overload can instead
 * hand the switch to the current context's fade-out transition, or route it through a registered
 * loading screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using normeNia.xna.calmenex.normenia.commons.handlers;
using XnaInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;

namespace normeNia.xna.calmenex.normenia.managers
{
    public sealed class VGameScreen
    {
        /**
        * Checks screens
        */
        private List<VAbstractScreenContext> _spriteContextList = null;



        private SpriteBatch _spriteBatchHandler = null;
        private VAbstractScreenContext _selectedContext = null;
        /// <summary>
        /// The context being left during a switch; it is unshown only after the new one is ready.
        /// </summary>
        private VAbstractScreenContext contextToDelete;
        private Input _gameInput = null;
        private VGameManager _gameManager = null;
        private ContentManager _contentManager = null;

        private String loadingScreen = null;
        /// <summary>
        /// True while a context is being set up; Update and Draw skip the selected context while it
        /// is set.
        /// </summary>
        private bool _inLoadingContext = false;

        private Thread loadingContentThread = null;

        public VGameScreen(VGameManager gameManager, Input gameInput)
        {
            _gameManager = gameManager;
            _gameInput = gameInput;

            _contentManager = gameManager.Content;

            _spriteContextList = new List<VAbstractScreenContext>();
        }

        public ContentManager getContentManager()
        {
            return _contentManager;
        }

        public VGameManager getGameManager()
        {
            return _gameManager;
        }

        public void freeResources()
        {
            // Only empties the list; the selected context reference is kept.
            _spriteContextList.Clear();
        }

        public void setLoadingContext(String name)
        {
            this.loadingScreen = name;
        }

        public Input getGameInput()
        {
            return _gameInput;
        }

        public void setActiveContext(String contextName)
        {
            // Example: with A active and B requested, B is initialized, shown and selected, and
            // then A is unshown unless it is already disposed. An unregistered name changes
            // nothing. With duplicate names, each match is activated in turn, so the last one
            // stays selected.
            this.contextToDelete = this._selectedContext;
            foreach (VAbstractScreenContext screenContext in _spriteContextList)
            {
                if (screenContext.getContextName().Equals(contextName))
                {
                    _inLoadingContext = true;
                    // Activation always re-initializes the context, so its state does not carry
                    // over between visits. The active context asked for again is unshown first,
                    // so it is not unshown below once it is set up.
                    if (contextToDelete == screenContext) { contextToDelete.onContextUnShow(); contextToDelete = null; }
                    screenContext.onInitializeContext();
                    screenContext.onContextShow();
                    screenContext.onInputPrepare(_gameInput);
                    _selectedContext = screenContext;
                    _inLoadingContext = false;

                    if (contextToDelete != null)
                    {
                        if (!contextToDelete.isDisposed())
                        {
                            contextToDelete.onContextUnShow();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With loading set, the current screen's fade-out transition handles the switch if it has
        /// one. Otherwise the screen is unshown and the loading screen is activated, if one has
        /// been set, or else the target itself.
        /// </summary>
        public void setActiveContext(String contextName, bool loading)
        {
            if (!loading) setActiveContext(contextName);
            else
            {
                VAbstractScreenContext screenContext = this._selectedContext;
                // Nothing happens if no registered context has the requested name.
                foreach (VAbstractScreenContext screenLoadContext in _spriteContextList)
                {
                    if (screenLoadContext.getContextName().Equals(contextName))
                    {

                        if (screenContext != null)
                        {
                            if (screenContext.getTransitionOut() != null)
                            {
                                // The transition receives the source, the target and the loading
                                // flag; this method then returns and leaves the switch to the
                                // transition.
                                screenContext.getTransitionOut().setTransitionsContext(screenContext, screenLoadContext, loading);
                                screenContext.getTransitionOut().run();
                                return;
                            }
                            else
                            {
                                _inLoadingContext = true;
                                screenContext.onContextUnShow();
                            }
                        }

                        // With a loading screen set, the loading screen becomes active here
                        // instead of the requested context.
                        if (loadingScreen != null)
                        {
                            setActiveContext(loadingScreen);
                            _inLoadingContext = false;

                        }
                        else setActiveContext(contextName);
                    }
                }
            }
        }

        /**
         * as the name said,it will load the loding screen now.
         */
        public void loadLoadingScreen()
        {
            if (loadingScreen != null) setActiveContext(loadingScreen);
        }


        /**
        * an immediate context is directly called without initialize .
        */
        public void setImmediateContext(VAbstractScreenContext context)
        {
            // Selects the context as it is, with no initialization, show, input preparation, or
            // unshow of the previous context; the overload taking a context does the same.
            _selectedContext = context;
        }

        public void addScreenContext(VAbstractScreenContext screenContext)
        {
            this._spriteContextList.Add(screenContext);
        }

        public VAbstractScreenContext getScreenContext(String contextName)
        {
            foreach (VAbstractScreenContext screenContext in _spriteContextList)
            {
                // Returns the first context with a matching name, or null if there is none.
                if (screenContext.getContextName().Equals(contextName)) return screenContext;
            }
            return null;
        }

        public void setActiveContext(VAbstractScreenContext context)
        {
            _selectedContext = context;
        }

        public VAbstractScreenContext getActiveContext()
        {
            return _selectedContext;
        }

        /**
         * Initialize the spritebatch handler.Do it in OnLoadContent context.
         */
        public void setSpriteBatch(SpriteBatch sprite)
        {
            this._spriteBatchHandler = sprite;
        }

        /**
         * Return a reference of sprite batch.Could be used for any method.
         */
        public SpriteBatch getSpriteBatch()
        {
            return _spriteBatchHandler;
        }

        public void onDisposing()
        {

        }

        public void Draw(GameTime gameTime)
        {

            if (_selectedContext != null)
                if (!_inLoadingContext && !_selectedContext.isDisposed())
                    _selectedContext.draw(gameTime);
        }

        public void Update(GameTime gameTime)
        {
            if (_selectedContext != null)
            {
                if (!_inLoadingContext && !_selectedContext.isDisposed())
                {
                    _selectedContext.onUpdate(gameTime);
                    // _selectedContext is read again here, so if onUpdate switched contexts, the
                    // new context receives this frame's input.
                    _selectedContext.onInput(_gameInput);
                }
            }
        }

        public void setLoadingState(bool state)
        {
            this._inLoadingContext = state;
        }

        public bool getLoadingState()
        {
            return this._inLoadingContext;
        }
    }


}
