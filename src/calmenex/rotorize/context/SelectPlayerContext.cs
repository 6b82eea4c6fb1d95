/*
 * Runs a four-slot player selection, each slot showing a "press A" sprite and a gamertag string,
 * and shares the results through static PadResources fields. A slot is filled by pressing A or by
 * the SignedIn event, and emptied by B on a non-controlling pad or by SignedOut. A negative
 * playerPadsIndexes entry marks an empty slot, and numPlayersInGame changes only when a slot
 * switches between empty and filled. B on the controlling pad fades out to "SelectDim", while
 * Start with at least one player fills MatrixScreenHandler and fades out to it.
 */
using System;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.managers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Rotorize.xna.calmenex.normenia.commons.helpers;
using Rotorize.calmenex.rotorize.context;

namespace calmenex.rotorize.context
{
    class SelectPlayerContext : VAbstractScreenContext
    {
        private VTexturedSprite background = null;
        private VTexturedSprite backgroundtop = null;
        private VTexturedSprite[] pressA = new VTexturedSprite[4];
        private VStringElement[] gamersString = new VStringElement[4];
        
        private VStringElement[] commands = new VStringElement[3];
        private string nameNextContext = null;

        private VStringElement start = null;

        public SelectPlayerContext(VGameScreen screenParent, String contextName)
            : base(screenParent, contextName)
        {
        }

        public override void onInitializeContext()
        {
            base.onInitializeContext();
            // PadResources is set up with this context's content manager and reset before the loop
            // below reads its playerPadsIndexes and pressAImg.
            PadResources.initialize(this._contentManagerHandler);
            PadResources.reset();
            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/mainMatrix");
            background.getBoundingBox().setOriginToCenter();
            background.getBoundingBox().setPosition(640, 360);
            background.getBoundingBox().setScale(2.5f, 2.5f);
            backgroundtop = new VTexturedSprite(this,"background");
            backgroundtop.loadTexture("content/backgrounds/playerselect");
            
            // pressA and gamersString hold four entries, so playerPadsIndexes must not be longer
            // than four.
            for (int i = 0; i < PadResources.playerPadsIndexes.Length; ++i)
            {
                
                pressA[i] = new VTexturedSprite(this, "press_a");                
                pressA[i].loadTexture(PadResources.pressAImg);
                // Slots are 237 pixels apart: slot 0 at x = 200, slot 1 at 437, slot 3 at 911. The
                // name strings sit 12 pixels further left, at y = 315.
                pressA[i].getBoundingBox().setPosition(200 + ((i * 235) + (i * 2)), 383);
                gamersString[i] = new VStringElement(this, "stringname");
                gamersString[i].loadFont("content/fonts/viper");
                gamersString[i].setStringValue("");
                gamersString[i].getBoundingBox().setPosition(188 + ((i * 235) + (i * 2)), 315);
            }
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            setSoundContext(SoundsResources.sounds);

            this.getSoundContext().play("main");
            activeTransitionOut();
            getTransitionOut().setUpdateEntry(updateTransition);
        }
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            int indexGamer = (int)e.Gamer.PlayerIndex;
            // The counter rises only if the slot was empty, so a repeated sign-in on the same pad
            // does not count twice.
            if (PadResources.playerPadsIndexes[indexGamer] < 0)
                PadResources.numPlayersInGame++;
            
            
            PadResources.totalSignedInGamer[indexGamer] = e.Gamer;
            PadResources.playerPadsIndexes[indexGamer] = indexGamer;
            gamersString[indexGamer].setStringValue(e.Gamer.Gamertag);
            // A joined slot swaps the prompt for the gamer picture and moves it to 240 + 239 ×
            // index, y = 403, which for slot 1 is x = 479.
            pressA[indexGamer].loadTexture(e.Gamer.GetProfile().GamerPicture);
            pressA[indexGamer].getBoundingBox().setPosition(240 + ((indexGamer * 237) + (indexGamer * 2)), 403);
        }
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            int indexGamer = (int)e.Gamer.PlayerIndex;
            // Decrements only if the slot was filled, mirroring the increment on sign-in, then
            // restores the empty-slot prompt and its position.
            if (!(PadResources.playerPadsIndexes[indexGamer] < 0))
                PadResources.numPlayersInGame--;
            PadResources.playerPadsIndexes[indexGamer] = -1;
            gamersString[indexGamer].setStringValue("");
            pressA[indexGamer].loadTexture(PadResources.pressAImg);
            pressA[indexGamer].getBoundingBox().setPosition(200 + ((indexGamer * 235) + (indexGamer * 2)), 383);
        }
        public override void onUpdate(GameTime gameTime)
        {
            float rotation = background.getBoundingBox().getRotation();
            // Rotation grows by 0.001 each update, giving the scaled background a slow continuous
            // spin.
            rotation += 0.001f;
            background.getBoundingBox().setRotation(rotation);
            base.onUpdate(gameTime);
        }
        public void updateTransition()
        {
            int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();            
            // Same countdown fade: 255 minus 15 per call reaches 0 on the 17th call, which
            // switches to nameNextContext and returns alpha to 255.
            alpha -= 15;
            if (!(alpha > 0))
            {
                getSoundContext().stop();
                getTransitionOut().stop();
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
            }
            else
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }
        public override void onInput(XnaInput.Input gameInput)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (gameInput.GamePads[(PlayerIndex)i].JustPressed(Buttons.B))
                {
                    // B on the controlling pad leaves the screen and never frees that pad's own
                    // slot. B on any other pad only empties its slot.
                    if (i == (int)PadResources.controllerPadIdx)
                    {
                        nameNextContext = "SelectDim";
                        getTransitionOut().run();
                    }
                    else
                    { 
                        if(!(PadResources.playerPadsIndexes[i] < 0))
                            PadResources.numPlayersInGame--;
                        PadResources.playerPadsIndexes[i] = -1;
                        gamersString[i].setStringValue("");
                        pressA[i].loadTexture(PadResources.pressAImg);
                        pressA[i].getBoundingBox().setPosition(200 + ((i * 235) + (i * 2)), 383);
                    }
                }
                if (gameInput.GamePads[(PlayerIndex)i].JustPressed(Buttons.A))
                {
                    // With the guide hidden and nobody signed in on this pad, A opens the sign-in
                    // guide, and the join arrives later through SignedIn. While the guide is
                    // visible, A does nothing.
                    if (!Guide.IsVisible && Gamer.SignedInGamers[(PlayerIndex)i] == null)
                         Guide.ShowSignIn(4, false);
                   else
                   {  
                        if (!Guide.IsVisible)
                        {
                            if (PadResources.playerPadsIndexes[i] < 0)
                                PadResources.numPlayersInGame++;
                            
                            // A pad whose gamer is already signed in joins directly, with the same
                            // slot updates as the SignedIn handler.
                            PadResources.playerPadsIndexes[i] = i;
                            PadResources.totalSignedInGamer[i] = Gamer.SignedInGamers[(PlayerIndex)i];
                            gamersString[i].setStringValue(Gamer.SignedInGamers[(PlayerIndex)i].Gamertag);
                            pressA[i].loadTexture(Gamer.SignedInGamers[(PlayerIndex)i].GetProfile().GamerPicture);
                            pressA[i].getBoundingBox().setPosition(240 + ((i * 237) + (i * 2)), 403);
                        }
                    }
                }
            }
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.Start))
            {
                // Start is ignored until at least one slot is filled.
                if (PadResources.numPlayersInGame == 0) return;
 
                MatrixScreenHandler screen = (MatrixScreenHandler)_screenParent.getScreenContext("MatrixScreenHandler");
                // Both player counts get the number of filled slots, and the dimension comes from
                // MatrixData.matrixDimension. In trial mode timesToGameTrial is set to 3.
                screen.selectedPlayer = PadResources.numPlayersInGame;
                screen.selectedPlayerInGame = PadResources.numPlayersInGame;
                screen.dimension = MatrixData.matrixDimension;
                if (Guide.IsTrialMode)
                   screen.timesToGameTrial=3;
                
                nameNextContext = "MatrixScreenHandler";
                getTransitionOut().run();

            }


        }
    }
}
