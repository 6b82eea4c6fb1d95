/*
 * Builds the level-selection page from a background, two columns of three text labels and two gear
 * sprites. onInitializeContext creates the background first, then calls loadDimString to fill both
 * label arrays, then sets up the gears. The grid sizes "5 x 5", "7 x 7" and "9 x 9" and the names
 * "beginner", "medium" and "crazy" share indexes 0 to 2. draw only defers to the base context.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.managers;
using XnaInput;
using normeNia.xna.calmenex.normenia.commons;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.interfaces;

namespace Rotorize.calmenex.rotorize.context {
    class SelectLevels : VAbstractScreenContext {
        #region Properties
        private VTexturedSprite background = null;
        /// <summary>
        /// Fixed at 3 entries; the loops in loadDimString use the literal 3, so resizing these
        /// arrays means changing those bounds too.
        /// </summary>
        private VStringElement[] valuesDim = new VStringElement[3];
        private VStringElement[] levelDim = new VStringElement[3];
        private VTexturedSprite gearDim = null;
        private VTexturedSprite gearlevel = null;
        private Boolean firstDraw = true;
        #endregion

        public SelectLevels(VGameScreen screenParent, string contextName)
            : base(screenParent, contextName) {
        }

        public override void onInitializeContext() {
            base.onInitializeContext();
            firstDraw = true;
            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/selectlevel");
            loadDimString();
            gearDim = new VTexturedSprite(this, "g");
            gearlevel = new VTexturedSprite(this, "g");

            gearDim.loadTexture("content/gears/gear01");
            // The gear is drawn at a fifth of its texture size, with its bounding box placed at
            // (150, 200).
            gearDim.getBoundingBox().setScale(0.2f, 0.2f);
            gearDim.getBoundingBox().setPosition(150, 200);

        }
        public override void draw(GameTime gameTime) {
            base.draw(gameTime);
        }

        private void loadDimString() {
            // Each element is created with this context as its owner and loads the same font
            // before any string is set on it.
            for (int i = 0; i < 3; i++) {
                valuesDim[i] = new VStringElement(this, "dim" + i);
                valuesDim[i].loadFont("content/fonts/paint");
                levelDim[i] = new VStringElement(this, "dim" + i);
                levelDim[i].loadFont("content/fonts/paint");
            }

            valuesDim[0].setStringValue("5 x 5");
            valuesDim[1].setStringValue("7 x 7");
            valuesDim[2].setStringValue("9 x 9");

            levelDim[0].setStringValue("beginner");
            levelDim[1].setStringValue("medium");
            levelDim[2].setStringValue("crazy");

            // Rows are 30 apart: sizes at y 220, 250, 280 and names at y 420, 450, 480, all at x
            // 200.
            for (int i = 0; i < 3; i++) {
                valuesDim[i].getBoundingBox().setPosition(200, 220 + i * 30);
                levelDim[i].getBoundingBox().setPosition(200, 420 + i * 30);
            }
        }
    }
}
