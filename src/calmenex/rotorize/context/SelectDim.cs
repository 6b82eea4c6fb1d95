/*
 * Runs the difficulty menu: the same rotating background, gear and inverting shader as the main
 * menu, with three choices that set the matrix size. The selected line pulses through a 60-fps
 * timer started in makeTitle, and the pad moves the selection. A stores 5, 7 or 9 in
 * MatrixData.matrixDimension and fades out to "SelectPlayerContext", while B fades out back to the
 * main menu. In both cases updateTransition stops the music and switches contexts once the back
 * texture's alpha reaches zero.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.commons.helpers;
using Rotorize.calmenex.rotorize.context;
using XnaInput;

namespace calmenex.rotorize.context
{
    class SelectDim : VAbstractScreenContext
    {

        private VTexturedSprite background = null;
        private VTexturedSprite backgroundtop = null;
        private VTexturedSprite gear = null;

        private VStringElement title = null;
        private VStringElement titleUp = null;
        private VStringElement rotoUp = null;
        /// <summary>
        /// Indices 0, 1 and 2 are EASY, MEDIUM and HARD; onInput maps them to dimensions 5, 7 and
        /// 9.
        /// </summary>
        private VStringElement[] commands = new VStringElement[3];

        EffectParameter scalarBlur;
        VFpsTimer timerChoice;

        private float scaleOffset = 0.01f;

        /// <summary>
        /// Not reset on re-initialization, so coming back keeps the last difficulty highlighted.
        /// </summary>
        private int selectedChoice = 0;

        /**
         * Next context name
         */
        private String nameNextContext = null;

        private VStringElement start = null;

        public SelectDim(VGameScreen screenParent, String contextName)
            : base(screenParent, contextName)
        {
        }


        public override void onInitializeContext()
        {
            base.onInitializeContext();

            //Set one background
            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/mainMatrix");
            background.getBoundingBox().setOriginToCenter();
            background.getBoundingBox().setPosition(640, 360);
            background.getBoundingBox().setScale(2.5f, 2.5f);

            gear = new VTexturedSprite(this, "background");
            gear.loadTexture("content/gears/gear01");
            gear.getBoundingBox().setOriginToCenter();
            gear.getBoundingBox().setPosition(660f, 450f);

            //Set top background
            backgroundtop = new VTexturedSprite(this, "background");
            backgroundtop.loadTexture("content/backgrounds/selectdim");

            // Double action timer 
            timerChoice = new VFpsTimer(60);
            timerChoice.setTickCallBack(onTick);


            //Set Rotorize sounds
            this.setSoundContext(SoundsResources.sounds);

            //Make title
            makeTitle();
        }

        /// <summary>
        /// Same pulse as the main menu: the selected line's scale moves by scaleOffset on each
        /// tick, and the step flips at 1.2 and at 0.8.
        /// </summary>
        public void onTick()
        {
            Vector2 scale = commands[selectedChoice].getBoundingBox().getScale();
            if (scale.X >= 1.2) scaleOffset = -scaleOffset;
            if (scale.X <= 0.8) scaleOffset = -scaleOffset;
            scale.X += scaleOffset;
            scale.Y += scaleOffset;
            commands[selectedChoice].getBoundingBox().setScale(scale);
        }


        /// <summary>
        /// There is no Start prompt here, so the pulse timer runs as soon as the screen is set up.
        /// </summary>
        private void makeTitle()
        {

            //Create the menu commands
            this.makeCommands();

            //Set pixel shader 
            this.setPixelShader("content/shaders/invert");
            //Set shader level
            this.setShaderLevel(0);
            //Get the change parameter.
            scalarBlur = this.getPixelShader().Parameters["timeraslow"];

            //Start music!
            this.getSoundContext().play("main");

            //Define a simple transition.
            this.activeTransitionOut();

            //Define a transition method,from this context to another.
            this.getTransitionOut().setUpdateEntry(updateTransition);

            //Start the timer
            timerChoice.run();
        }

        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }

        private void makeCommands()
        {
            for (int i = 0; i < commands.Length; i++)
            {
                commands[i] = new VStringElement(this, "title");
                commands[i].loadFont("content/fonts/viper36");
                commands[i].getColor().modifyChannels(255, 255, 255, 255);
                commands[i].setStringValue("");
                commands[i].getBoundingBox().setOriginToCenter();
                // Lines are centered on x = 600 and placed 50 pixels apart starting at y = 280, so
                // HARD sits at y = 380.
                commands[i].getBoundingBox().setPosition(600, 280 + (i * 50));
            }

            commands[0].setStringValue("[EASY] Matrix dimension : 5 x 5");
            commands[1].setStringValue("[MEDIUM] Matrix dimension : 7 x 7");
            commands[2].setStringValue("[HARD] Matrix dimension : 9 x 9");

            for (int i = 0; i < commands.Length; i++)
            {
                commands[i].getBoundingBox().setOriginToCenter();
            }
        }

        /// <summary>
        /// Called on each step of the fade-out. Alpha falls from 255 in steps of 15 and reaches
        /// zero on the 17th call; then the music stops, alpha returns to 255 for the next context,
        /// and the parent screen activates nameNextContext.
        /// </summary>
        public void updateTransition()
        {
            int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();
            alpha -= 15;

            if (alpha <= 0)
            {
                getSoundContext().stop();
                getTransitionOut().stop();
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
            }
            else getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }

        public override void onUpdate(GameTime gameTime)
        {
            //Rotate two plates.
            float rot = background.getBoundingBox().getRotation();
            // Same 0.001-radian step as the main menu; the shader parameter set below follows
            // sin(angle) * 0.02.
            rot += 0.001f;
            background.getBoundingBox().setRotation(rot);
            gear.getBoundingBox().setRotation(rot);

            //Update timers
            timerChoice.update(gameTime);

            //Get rot from background
            float currentRot = background.getBoundingBox().getRotation();
            //Make parameter rotation
            scalarBlur.SetValue(
                (float)Math.Sin(currentRot) * 0.02f);



            getGPUBuffer().getBackTexture().getBoundingBox().setOriginToCenter();
            getGPUBuffer().getBackTexture().getBoundingBox().setPosition(640, 360);


            // Check connection with right pad
            if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                PadResources.controllerPadIdx = getFirstConnectedMainController();


            //Update base class
            base.onUpdate(gameTime);

        }

        public override void onInput(Input gameInput)
        {

            // B and A are both checked in the same frame. A is tested after B, so if both are
            // pressed, A's target overwrites B's before the fade ends.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                nameNextContext = "mainScreenContext";
                this.getTransitionOut().run();
            }

            
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A))
            {
                //Set the dimension.
                if (selectedChoice == 0) MatrixData.matrixDimension = 5;
                else if (selectedChoice == 1) MatrixData.matrixDimension = 7;
                else MatrixData.matrixDimension = 9;
                
                // Any index other than 0 or 1 falls through to 9. The dimension is stored before
                // the fade-out starts.
                nameNextContext = "SelectPlayerContext";
                this.getTransitionOut().run();
            }

            // Go up the menu.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftThumbSticksY(1) ||
                gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftDPadUp(ButtonState.Pressed)
                )
            {
                // The selection stops at 0 going up and at 2 going down, with no wrap-around; the
                // return keeps a single frame from moving both ways.
                if (selectedChoice > 0 && selectedChoice <= 2)
                {
                    timerChoice.stop();
                    // The old line is reset to scale 1 before moving, because onTick only scales
                    // the selected line.
                    commands[selectedChoice].getBoundingBox().setScale(1f, 1f);
                    selectedChoice--;
                    timerChoice.run();
                    return;
                }
            }

            // Go down the menu.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftThumbSticksY(-1) ||
                gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftDPadDown(ButtonState.Pressed)
                )
            {
                if (selectedChoice >= 0 && selectedChoice < 2)
                {
                    timerChoice.stop();
                    commands[selectedChoice].getBoundingBox().setScale(1f, 1f);
                    selectedChoice++;
                    timerChoice.run();
                }
            }
        }
    }
}
