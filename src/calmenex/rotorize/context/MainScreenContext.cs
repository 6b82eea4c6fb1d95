/*
 * Runs the main menu: a rotating background and gear under a static top layer, an inverting pixel
 * shader whose parameter follows the rotation, and five text commands. On the first visit the
 * commands are hidden behind a "Press START" prompt, and the first of the four pads to press Start
 * becomes the controlling pad and reveals the menu. After that, the pad moves the selection and a
 * 60-fps timer pulses the selected command's scale through onTick, while A picks an entry. Every
 * choice except EXIT records the next context name and runs the fade-out, and updateTransition
 * stops the music and hands over to the parent screen when the fade ends.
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
    class MainScreenContext : VAbstractScreenContext
    {

        private VTexturedSprite background = null;
        private VTexturedSprite backgroundtop = null;
        private VTexturedSprite gear = null;

        private VStringElement title = null;
        private VStringElement titleUp = null;
        private VStringElement rotoUp = null;
        /// <summary>
        /// Indices 0 to 4 map to PLAY, INSTRUCTIONS, OPTIONS, CREDITS and EXIT; the switch in
        /// onInput relies on this order.
        /// </summary>
        private VStringElement[] commands = new VStringElement[5];

        EffectParameter scalarBlur;
        VFpsTimer timerChoice;

        /// <summary>
        /// Per-tick scale step. Its sign flips at the 0.8 and 1.2 bounds and is kept when the
        /// selection changes, so a newly selected command may start by shrinking.
        /// </summary>
        private float scaleOffset = 0.01f;

        /// <summary>
        /// Kept across re-initializations, so returning to the menu highlights the last chosen
        /// entry.
        /// </summary>
        private int selectedChoice = 0;

        /**
         * Next context name
         */
        private String nameNextContext = null;

        private VStringElement start = null;
        /// <summary>
        /// Not reset in onInitializeContext, so the Start prompt appears only on the first visit;
        /// later visits show the commands at once, and makeCommands starts the pulse timer itself.
        /// </summary>
        private bool firstStart = true;

        public MainScreenContext(VGameScreen screenParent, String contextName)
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
            gear.getBoundingBox().setPosition(520f, 350f);

            //Set top background
            backgroundtop = new VTexturedSprite(this, "background");
            backgroundtop.loadTexture("content/backgrounds/mainMatrixTop");
            backgroundtop.getBoundingBox().setOriginToCenter();
            backgroundtop.getBoundingBox().setPosition(640, 360);

            // Double action timer 
            timerChoice = new VFpsTimer(60);
            timerChoice.setTickCallBack(onTick);


            //Set Rotorize sounds
            this.setSoundContext(SoundsResources.sounds);

            //Make title
            makeTitle();
        }

        /// <summary>
        /// Pulses the selected command between about 0.8 and 1.2 in both axes. Starting from 1.0
        /// with a step of 0.01, it grows for about 20 ticks until the 1.2 check flips the step,
        /// then shrinks toward 0.8 and grows again.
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
        /// makeCommands runs first because it may already start the timer, and each tick of that
        /// timer indexes commands.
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
        }

        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }

        private void makeCommands()
        {
            // The prompt is created only on the first visit.
            if (firstStart)
            {
                //Create the command menu
                start = new VStringElement(this, "title");
                start.loadFont("content/fonts/hero");
                start.getColor().modifyChannels(255, 255, 255, 255);
                start.setStringValue("Press START");
                start.getBoundingBox().setOriginToCenter();
                start.getBoundingBox().setPosition(732, 280);

            }
            for (int i = 0; i < commands.Length; i++)
            {
                commands[i] = new VStringElement(this, "title");
                commands[i].loadFont("content/fonts/hero");
                commands[i].getColor().modifyChannels(255, 255, 255, 255);
                commands[i].setStringValue("");
                commands[i].getBoundingBox().setOriginToCenter();
                // Entries are stacked 50 pixels apart starting at y = 280, so EXIT (index 4) sits
                // at y = 480.
                commands[i].getBoundingBox().setPosition(780, 280 + (i * 50));
            }

            commands[0].setStringValue("PLAY");
            commands[1].setStringValue("INSTRUCTIONS");
            commands[2].setStringValue("OPTIONS");
            commands[3].setStringValue("CREDITS");
            commands[4].setStringValue("EXIT");

            for (int i = 0; i < commands.Length; i++)
            {
                // On the first visit the commands start fully transparent; a Start press in
                // onInput reveals them.
                if (firstStart) commands[i].getColor().setAlphaChannel(0);
                commands[i].getBoundingBox().setOriginToCenter();
            }

            // Later visits have no Start press to start the pulse, so the timer is started here.
            if (!firstStart) timerChoice.run();
        }

        /// <summary>
        /// Unlike the instruction page, this fade also stops the music before switching, so the
        /// menu music does not carry into the next context.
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
            // The angle grows by 0.001 radians per update, and the background and gear share it.
            // The shader parameter below is sin(angle) * 0.02, so it swings between -0.02 and
            // 0.02; after 1000 updates the angle is 1 radian and the parameter is about 0.0168.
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



            // Re-centers the back texture each frame on the same point the background is centered
            // on, before the base update.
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
            // Until Start is pressed, the menu ignores A and the directions and only polls the
            // four pads.
            if (!firstStart)
            {
                if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A))
                {
                    switch (selectedChoice)
                    {
                        case 0:
                            // Each selection only records its target and runs the fade-out; the
                            // actual switch happens in updateTransition once alpha reaches zero.
                            nameNextContext = "SelectDim";
                            this.getTransitionOut().run();
                            break;

                        case 1:
                            //ADDED TO GET THE FIRST "INSERT YOUR NAME" SCREEN, I NEED A BOOLEAN VALUE AT 'FALSE'
                            //OTHERWISE, WHEN I DO A SECOND TIME THE INSTRUCTIONS, I'LL HAVE TWO SCREEN TO INSERT A NAME
                            Istruction istruction = (Istruction)_screenParent.getScreenContext("Istruction");
                            // The cast requires the context registered as "Istruction" to be of
                            // type Istruction.
                            istruction.inplay = false;
                            nameNextContext = "Istruction";
                            this.getTransitionOut().run();
                            break;

                        case 2:
                            nameNextContext = "Options";
                            this.getTransitionOut().run();
                            break;

                        case 3:
                            nameNextContext = "Info";
                            this.getTransitionOut().run();
                            break;

                        case 4:
                            // EXIT closes the game at once, with no fade-out and no music stop.
                            _gameManager.Exit();
                            break;
                    }
                }

                // Go up the menu
                if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftThumbSticksY(1) ||
                    gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftDPadUp(ButtonState.Pressed)
                    )
                {
                    // Up does nothing at PLAY (0) and down does nothing at EXIT (4), so the
                    // selection never wraps. The return skips the down check, so a single frame
                    // cannot move the selection both ways.
                    if (selectedChoice > 0 && selectedChoice <= 4)
                    {
                        timerChoice.stop();
                        // The old entry goes back to scale 1 before the index moves, because
                        // onTick only touches the selected entry.
                        commands[selectedChoice].getBoundingBox().setScale(1f, 1f);
                        selectedChoice--;
                        timerChoice.run();
                        return;
                    }
                }

                // Go down the menu
                if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftThumbSticksY(-1) ||
                    gameInput.GamePads[PadResources.controllerPadIdx].JustPressedLeftDPadDown(ButtonState.Pressed)
                    )
                {
                    if (selectedChoice >= 0 && selectedChoice < 4)
                    {
                        timerChoice.stop();
                        commands[selectedChoice].getBoundingBox().setScale(1f, 1f);
                        selectedChoice++;
                        timerChoice.run();
                    }
                }
            }
            else
            {
                // Pads are scanned in order from One to Four, and the loop breaks at the first one
                // that pressed Start, so if two press in the same frame the lower index takes
                // control.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (gameInput.GamePads[i].JustPressed(Buttons.Start))
                    {
                        firstStart = false;
                        PadResources.controllerPadIdx = i;

                        for (int j = 0; j < commands.Length; j++)
                        {
                            commands[j].getColor().setAlphaChannel(255);
                        }
                        start.getColor().setAlphaChannel(0);

                        timerChoice.run();
                        break;
                    }
                }
                
            }


        }
    }
}
