/*
 * The screen shown after a game. It displays the message passed in through setMessage over a
 * slowly rotating background. It also manages trial-mode purchase prompts and chooses where Start,
 * B and Y lead. The trial game count is read from the MatrixScreenHandler context during
 * initialization, and Start consults the same context to decide between another round and the main
 * screen. Leaving the screen sets nameNextContext and runs the out transition; its tick callback
 * fades the back texture, stops the sound and activates that context. onUpdate re-applies
 * trial-mode visibility on every update, so the visibility set at initialization is only a
 * starting state.
 */
using System;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.elements;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Rotorize.calmenex.rotorize.context
{
    class ResultContext :
        VAbstractScreenContext
    {
        /// <summary>
        /// Copied into strMsg only during onInitializeContext. setMessage must therefore be called
        /// before initialization; a later call does not change the text on screen.
        /// </summary>
        private String message;
        private EffectParameter scalarShader;
        private VTexturedSprite background;
        private int numPlayer = 0;
        private VStringElement strMsg = null;
        private VStringElement strTimeTrialMsg = null;
        private VStringElement strTimeTrialMsgAcc = null;
        private VTexturedSprite buy = null;
        private VTexturedSprite trial = null;
        /// <summary>
        /// A snapshot of MatrixScreenHandler.timesToGameTrial taken at initialization. Both the
        /// trial text and the Start and trial-banner checks use this copy.
        /// </summary>
        private int timesPlay = 0;
        

        string nameNextContext = null;
        float shaderMove = 2.0f;
        bool firstDraw = true;

        public ResultContext(VGameScreen screenParent, string contextName)
            : base(screenParent, contextName) { }

        public override void onInitializeContext()
        {
            
            base.onInitializeContext();
            firstDraw = true;
            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/mainMatrix");
            // With the origin at the center, the rotation added in onUpdate turns the background
            // about its middle.
            background.getBoundingBox().setOriginToCenter();
            background.getBoundingBox().setPosition(640, 360);
            background.getBoundingBox().setScale(2.5f, 2.5f);
            VTexturedSprite panel = new VTexturedSprite(this, "background");
            panel.loadTexture("content/backgrounds/resultPanel");
            activeTransitionOut();
            getTransitionOut().setUpdateEntry(updateTransition);

            
            setSoundContext(SoundsResources.sounds);

            strMsg = new VStringElement(this, "ms");
            strMsg.loadFont("content/fonts/viper36");
            strMsg.setStringValue(message);
            strMsg.getBoundingBox().setPosition(100, 300);

            // This sound keeps playing until updateTransition stops it when the screen is left.
            getSoundContext().play("main");
            
            buy = new VTexturedSprite(this, "background");
            buy.loadTexture("content/backgrounds/buy");
            buy.getBoundingBox().setPosition(90, 160);
            buy.getBoundingBox().setScale(0.5f, 0.5f);
            buy.setVisible(false);

            trial = new VTexturedSprite(this, "background");
            trial.loadTexture("content/backgrounds/trial");
            trial.getBoundingBox().setPosition(337, 549);
            trial.setVisible(false);

            // The explicit cast throws InvalidCastException if the context registered under this
            // name is not a MatrixScreenHandler.
            MatrixScreenHandler m = (MatrixScreenHandler)_screenParent.getScreenContext("MatrixScreenHandler");
            timesPlay = m.timesToGameTrial;
            strTimeTrialMsg = new VStringElement(this, "ms");
            strTimeTrialMsg.loadFont("content/fonts/viper");
            
            // The count is built into the string once, so the text does not change while this
            // screen is shown.
            strTimeTrialMsg.setStringValue("You are playing in trial mode, you still have " + timesPlay + " games");
            strTimeTrialMsg.getBoundingBox().setPosition(100, 400);
            strTimeTrialMsg.setVisible(false);

            strTimeTrialMsgAcc = new VStringElement(this, "ms");
            strTimeTrialMsgAcc.loadFont("content/fonts/viper");
            // Sets the account warning's color channels to 255, 0, 0, 255.
            strTimeTrialMsgAcc.getColor().modifyChannels(255, 0, 0, 255);
            strTimeTrialMsgAcc.setStringValue("To buy a game, you must be a valid live account.");
            strTimeTrialMsgAcc.setVisible(false);
            strTimeTrialMsgAcc.getBoundingBox().setPosition(100, 450);


            // onUpdate recomputes this visibility on the first update anyway. This check only
            // covers the state before then.
            if (timesPlay > 0 && Guide.IsTrialMode)
            {
                buy.setVisible(true);
                strTimeTrialMsg.setVisible(true);
            }

        }
        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }

        public void setNumPlayer(int n) { this.numPlayer = n; }

        public void setMessage(string msg)
        {
            this.message = msg;
        }

        public override void onInput(XnaInput.Input gameInput)
        {
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.Start))
            {


                // In trial mode with no games left, Start does nothing here, and the B and Y
                // checks below still run.
                if (!Guide.IsTrialMode || timesPlay > 0)
                {
                    MatrixScreenHandler matrixHandler = (MatrixScreenHandler)_screenParent.getScreenContext("MatrixScreenHandler");

                    // For example, with numPlayersInGame 2, a selectedPlayer of 1 or 2 goes back
                    // to the matrix screen and 3 goes to the main screen.
                    if (PadResources.numPlayersInGame >= matrixHandler.selectedPlayer)
                    {
                        matrixHandler.selectedPlayer = matrixHandler.selectedPlayer;
                        matrixHandler.selectedPlayerInGame = matrixHandler.selectedPlayer;
                        nameNextContext = "MatrixScreenHandler";
                        getTransitionOut().run();
                    }
                    else
                    {
                        nameNextContext = "mainScreenContext";
                        getTransitionOut().run();
                    }
                    // Skips the B and Y handling once Start has chosen a target this frame.
                    return;
                }


            }

            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                nameNextContext = "mainScreenContext";
                getTransitionOut().run();
            }

            // All four pads are polled, not only controllerPadIdx, so any signed-in player can
            // request a purchase. PlayerIndex values run from One (0) to Four (3).
            for (PlayerIndex pl = 0; pl <= PlayerIndex.Three; pl++)
            {
                if (gameInput.GamePads[pl].JustPressed(Buttons.Y))
                {
                    // Opening the marketplace is skipped while the Guide is already on screen.
                    if (buy != null && !Guide.IsVisible)
                    {
                        if (CanPlayerBuyGame(pl))
                        {
                            Guide.ShowMarketplace(pl);
                        }else{
                            strTimeTrialMsgAcc.setVisible(true);
                            // Looks for a signed-in player who can buy. If several qualify, the
                            // last one (highest index) is named; if none do, the default account
                            // message stays.
                            for (PlayerIndex playerBuy = 0; playerBuy <= PlayerIndex.Three; playerBuy++)
                            {
                                if (CanPlayerBuyGame(playerBuy))
                                {
                                    strTimeTrialMsgAcc.setStringValue("To buy you need to use an Xbox Live account. Use " + Gamer.SignedInGamers[playerBuy].Gamertag + " profile");
                                }

                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns true only when a gamer is signed in on that index, is signed into Live, and has
        /// the purchase-content privilege.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            // No gamer : player not signed in
            if (gamer == null)
                return false;

            // signed into profile offline
            if (gamer.IsSignedInToLive == false)
                return false;

            return gamer.Privileges.AllowPurchaseContent;
        }

        public void updateTransition()
        {
            if (getTransitionOut().isFinished()) return;

            int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();

            alpha = alpha - 15;

            if (alpha <= 0)
            {
                // Unlike the tutorial pages, every exit from this screen stops the sound when the
                // fade completes.
                getSoundContext().stop();
                getTransitionOut().stop();
                // Alpha is restored to 255 so the next context starts opaque. Starting from 255,
                // this branch is reached on the 17th tick.
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
                return;
            }

            getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }
        public override void onUpdate(GameTime gameTime)
        {
            base.onUpdate(gameTime);

            float r = background.getBoundingBox().getRotation();
            // The background turns by 0.001 per update, so 1000 updates add 1.0 to its rotation.
            r = r + 0.001f;
            background.getBoundingBox().setRotation(r);

            // This is checked on every update, so the buy prompts disappear as soon as trial mode
            // ends. The trial banner appears only when the stored game count is 0.
            if (Guide.IsTrialMode)
            {
                buy.setVisible(true);
                strTimeTrialMsg.setVisible(true);
                if (timesPlay == 0)
                    trial.setVisible(true);
                else
                    trial.setVisible(false);
            }
            else
            {
                // This also hides any account warning raised by the Y handler.
                strTimeTrialMsgAcc.setVisible(false);
                buy.setVisible(false);
                trial.setVisible(false);
                strTimeTrialMsg.setVisible(false);
            }
        }
    }
}
