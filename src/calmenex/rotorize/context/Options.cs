/*
 * An options screen that shows one pulsing label for switching sound effects, drawn over a slowly
 * rotating background and gear with a shader effect driven by that rotation. onInitializeContext
 * builds the sprites and the timer, then calls makeTitle, which creates the label, loads the
 * shader, starts the music, arms the fade-out and starts the timer. Each update turns the sprites,
 * advances the timer (whose ticks call onTick to pulse the label) and feeds the shader parameter.
 * Input edits a local copy of the effects flag. A writes both flags back to SoundsResources and B
 * leaves without writing; both set nameNextContext before running the fade that updateTransition
 * finishes.
 */
#region Using directives
using System;
using XnaInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.managers;
//------------------
using Rotorize.calmenex.rotorize.context;
using Rotorize.xna.calmenex.normenia.commons.helpers;
#endregion
namespace calmenex.rotorize.context
{
    internal class Options : VAbstractScreenContext
    {
        #region Properties
        private VTexturedSprite background = null;
        private VTexturedSprite backgroundtop = null;
        private VTexturedSprite gear = null;
        private VStringElement title = null;
        private VStringElement titleUp = null;
        private VStringElement rotoUp = null;
        /// <summary>
        /// The menu labels. selectedChoice stays 0 in this code, so it always indexes this array's
        /// single element.
        /// </summary>
        private VStringElement[] commands = new VStringElement[1];
        private EffectParameter scalarBlur;

        //Timer
        private VFpsTimer timerChoice;
        /// <summary>
        /// The amount added to the selected label's scale on each timer tick. onTick flips its sign
        /// at the 0.8 and 1.2 limits.
        /// </summary>
        private float scaleOffset =0.01f;
        private int selectedChoice = 0;

        //Population
        private string nameNextContext = null;
        private VStringElement start = null;

        /// <summary>
        /// These are copies of the SoundsResources state taken at initialisation. They are written
        /// back only when A is pressed.
        /// </summary>
        private Boolean musicOn = true;
        private Boolean effectOn = true;
        #endregion

        public Options(VGameScreen screenParent, string contextName)
            : base(screenParent, contextName)
        {
        }

        #region Base class
        /// <summary>
        /// On Initialize Context
        /// </summary>
        public override void onInitializeContext()
        {
            base.onInitializeContext();

            //Estado de la musica y efectos
            musicOn = SoundsResources.musicOn;
            effectOn = SoundsResources.effectsOn;

            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/mainMatrix");
            // Centring the origin before positioning puts the sprite's middle at 640,360, so the
            // rotation set in onUpdate turns it about that point.
            background.getBoundingBox().setOriginToCenter();
            background.getBoundingBox().setPosition(640, 360);
            background.getBoundingBox().setScale(2.5f, 2.5f);

            gear = new VTexturedSprite(this, "background");
            gear.loadTexture("content/gears/gear01");
            gear.getBoundingBox().setOriginToCenter();
            gear.getBoundingBox().setPosition(660, 450);

            backgroundtop = new VTexturedSprite(this, "background");
            backgroundtop.loadTexture("content/backgrounds/audio");

            //Timer
            this.timerChoice = new VFpsTimer(60);
            // onTick runs from timerChoice.update, which onUpdate calls every frame. The timer
            // only runs once makeTitle starts it.
            this.timerChoice.setTickCallBack(new VFpsTimer.onTickDelegate(this.onTick));
        
            //Music
            this.setSoundContext(SoundsResources.sounds);

            makeTitle();
        }
        
        /// <summary>
        /// On Tick
        /// </summary>
        public void onTick()
        {
            
            // The scale moves by scaleOffset and reverses at the limits. From 1.19 one step gives
            // 1.2; the next tick flips the offset to -0.01, so the scale returns to 1.19 and
            // shrinks toward 0.8. Only X is tested, and Y moves by the same step.
            Vector2 newScale = commands[selectedChoice].getBoundingBox().getScale();

            if (newScale.X >= 1.2)
                scaleOffset = -scaleOffset;
            if (newScale.X <= 0.8)
                scaleOffset = -scaleOffset;

            newScale.X = newScale.X + scaleOffset;
            newScale.Y = newScale.Y + scaleOffset;

            commands[selectedChoice].getBoundingBox().setScale(newScale);
        }

        /// <summary>
        /// make title
        /// </summary>
        private void makeTitle()
        {
            //init commands
            this.makeCommands();

            this.setPixelShader("content/shaders/invert");
            this.setShaderLevel(0);
            // This must follow setPixelShader. onUpdate writes to this parameter every frame, so
            // it has to be fetched before the first update.
            this.scalarBlur = this.getPixelShader().Parameters["timeraslow"];

            this.getSoundContext().play("main");

            // The fade-out is only armed here, with updateTransition as its per-step callback.
            // onInput is what starts it.
            this.activeTransitionOut();
            this.getTransitionOut().setUpdateEntry(new VScreenTransition.onTickDelegate(this.updateTransition));

            this.timerChoice.run();
        }

        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }
        
        /// <summary>
        /// Make commands
        /// </summary>
        private void makeCommands() {

            //Iniciando el menu de ingreso...
            for (int i = 0; i < commands.Length; i++) {
                commands[i] = new VStringElement(this, "title");
                commands[i].loadFont("content/fonts/viper36");
                commands[i].getColor().modifyChannels(255,255,255,255);
                commands[i].setStringValue("");
                commands[i].getBoundingBox().setOriginToCenter();
                // Labels are stacked 50 pixels apart from y=280. With one command, only y=280 is
                // used.
                commands[i].getBoundingBox().setPosition(600, (280 + (i*50)));

            }

            if (effectOn)
                commands[0].setStringValue("Effects ON");
            else
                commands[0].setStringValue("Effects OFF");

            // The origin is recentred after the text is set, because the first loop centred it
            // while the label was still empty.
            for (int i = 0; i < commands.Length; i++)
            {
                commands[i].getBoundingBox().setOriginToCenter();
            }
        }

        /// <summary>
        /// Update Transition
        /// </summary>
        public void updateTransition()
        {
            //Lower alpha channel of a fade texture
            int value = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();

            // Alpha drops by 15 per call. From 255 it reaches 15 after 16 calls, and the 17th call
            // gives 0, which takes the else branch.
            value -= 15;
            if (value > 0)
            {
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(value);
            }
            else
            {
                // Stopping the transition and resetting alpha to 255 leaves the back texture
                // opaque for the next context. The switch uses nameNextContext, which onInput sets
                // before it runs the fade.
                this.getSoundContext().stop();
                getTransitionOut().stop();
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
            }
        }

        /// <summary>
        /// On Update
        /// </summary>
        /// <param name="gameTime">time elapsed</param>
        public override void onUpdate(GameTime gameTime)
        {
            float rotation;

            rotation = background.getBoundingBox().getRotation();
            // The gear copies the background's rotation, so both turn together by 0.001 per
            // update.
            rotation += 0.001f;
            background.getBoundingBox().setRotation(rotation);
            gear.getBoundingBox().setRotation(rotation);

            this.timerChoice.update(gameTime);

            //Efect Drugs!
            rotation = background.getBoundingBox().getRotation();
            // As the rotation grows, the sine keeps the shader parameter between -0.02 and 0.02.
            this.scalarBlur.SetValue((float)Math.Sin(rotation) *0.02f);

            this.getGPUBuffer().getBackTexture().getBoundingBox().setOriginToCenter();
            this.getGPUBuffer().getBackTexture().getBoundingBox().setPosition(640, 360);

            //Cuando el control sale de conexion esta opción trata de reinicarlo nuevamente
            if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                PadResources.controllerPadIdx = getFirstConnectedMainController();

            base.onUpdate(gameTime);
        }

        /// <summary>
        /// On Input
        /// </summary>
        /// <param name="gameInput">Input</param>
        public override void onInput(Input gameInput)
        {
            // B returns to the main screen without writing the flags back, so an effects toggle
            // made here is dropped.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {

                this.nameNextContext = "mainScreenContext";
                this.getTransitionOut().run();
            }

            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A))
            {
                // A stores both flags before leaving. musicOn is written back with the value read
                // at initialisation.
                SoundsResources.setMusicState(musicOn);
                SoundsResources.setEffectState(effectOn);

                this.nameNextContext = "mainScreenContext";
                this.getTransitionOut().run();
            }


            // X flips only the local flag and the label text; nothing is stored until A is
            // pressed.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.X))
            {
                effectOn = !effectOn;

                if (effectOn)
                    commands[0].setStringValue("Effects ON");
                else
                    commands[0].setStringValue("Effects OFF"); 
            }
        }
        #endregion

    }
}
