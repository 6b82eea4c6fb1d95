/*
 * Runs one player's sphere on a grid board, along with the score panel and the turn timer for that
 * player. The constructor only stores the context, the sound manager and the index. After that,
 * loadAsset must run before createPanel, because createPanel reads the sprite index that loadAsset
 * sets. Grid moves are a two-step process: shiftX or shiftY checks the target cell and updates the
 * indices, then moveTo and repeated move calls slide the sprite there and finish with
 * onMoveFinish. A turn that runs out leads from updateCountDown to doFall. Repeated animateFalling
 * calls then shrink the sphere and finally raise checkGameOverSphere.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.rotorize.block;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using normeNia.xna.calmenex.normenia.elements.framestrip;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.commons.sound;
using Rotorize.calmenex.rotorize.context;

namespace ROTORIZE.Rotorize.sphere
{
    public class Sphere :IDisposable
    {
        /// <summary>
        /// Invoked whenever gameOver becomes true (end of animateFalling, activeExplosion,
        /// callexplosion), so it must be assigned before any of those run.
        /// </summary>
        public delegate void checkGameOverDelegate();
        public checkGameOverDelegate checkGameOverSphere;

        /// <summary>
        /// Highlights for the four neighbour cells: index 0 is idxPosY+1, 1 is idxPosY-1, 2 is
        /// idxPosX+1 and 3 is idxPosX-1, as set in positioningPlate.
        /// </summary>
        public VTexturedSprite[] positionPlate = new VTexturedSprite[4];
        public VTexturedSprite sphere;
        public VTexturedSprite playerTexture;
        public VTexturedSprite sphereTexture;
        public VTexturedSprite panel;
        public VTexturedSprite position;
        public VStringElement playerPoints;
        public VStringElement timeToMove;
        public VStringElement point;
        public VTexturedSprite eyes;

        public VTexturedSprite wordSprite;
        public VTexturedSprite padTexture;
        public SignedInGamer myPlayer;
        /// <summary>
        /// Raised once by move when the sprite reaches the target set in moveTo.
        /// </summary>
        public delegate void onMoveFinishHandler(Sphere me);
        public onMoveFinishHandler onMoveFinish;
        /// <summary>
        /// Collects frame time in updateCountDown and is zeroed at each whole-second tick.
        /// </summary>
        public double millisecondElapsed;
        private MatrixScreenHandler context;

        public VFrameStrip spiralStrip;
        public VFrameStrip exploStrip;
        public VFrameStrip wordStrip;

        public string textureName;
        public bool reversePad = false;
        public bool inMove = false;
        public bool hasMoved = false;
        /// <summary>
        /// Per-frame step on each axis, chosen by moveTo as +speed, -speed or 0.
        /// </summary>
        float xOff = 0.0f;
        float yOff = 0.0f;

        /// <summary>
        /// Screen position of the sphere's top-left corner; the eyes and marker sit 25 px in from
        /// it.
        /// </summary>
        public float X=0.0f, Y=0.0f;

        /// <summary>
        /// Target coordinates taken from a block's native position in moveTo.
        /// </summary>
        float xEnd = 0.0f;
        float yEnd = 0.0f;
        /// <summary>
        /// Column and row of the sphere in the board matrix; they change only through setIndices,
        /// shiftX and shiftY.
        /// </summary>
        public int idxPosX=0;
        public int idxPosY=0;
        //stati generali
        public float scale = 1.0f;
        public float scaleoff = 0.01f;
        public float speed = 1.0f;
        /// <summary>
        /// secondsElapsed holds the seconds left, counting down from secondMax in updateCountDown.
        /// </summary>
        public int secondMax = 20;
        public int secondsElapsed = 0;
        public bool countdownActive = false;
        /// <summary>
        /// Fade alpha and drifting position of the floating point text; see refreshPointAnimation.
        /// </summary>
        int alphaPoint = 255;
        float yPoint = 0.0f;
        float xPoint = 0.0f;
        /// <summary>
        /// Pulse alpha for the neighbour plates and its signed step; updatePositionPlate flips the
        /// sign at 0 and 254.
        /// </summary>
        int alphaPositionPlate = 0;
        int alphaPositionPlateOffset = 2;
        public bool positionPlateActive = false;
        public bool gameOver = false;
        public bool isPointAnimated=false;
        public bool falling = false;
        /// <summary>
        /// Lowered by 2 per animateFalling call and restored to 255 by resetMe.
        /// </summary>
        public int sphereAlpha = 255;
        private VSoundManager soundEff;
        /// <summary>
        /// Copy of idxSphere made in loadAsset; it picks the point colour and the panel's sphere
        /// texture.
        /// </summary>
        int internalIdx = 0;
        public bool winner = false;
        int idxSphere = 0;
        /// <summary>
        /// Pad slot index, set only in createPanel and used to address vibration.
        /// </summary>
        int idxPadController=-1;
        /// <summary>
        /// Creates no sprites; every sprite field stays null until loadAsset and createPanel run.
        /// </summary>
        public Sphere(String name,MatrixScreenHandler context, int idx, VSoundManager soundEff)
        {
            this.soundEff = soundEff;
            this.idxSphere = idx;
            this.name = name;
            this.context = context;
            inMove = false;
            gameOver = false;
            isPointAnimated = false;
            countdownActive = false;
            falling = false;
            createSpiral();
        }

        string name=null;
        
        /// <summary>
        /// Loads the board sprites and the point text. Each of the four plates loads the same
        /// texture, chosen by sphere index; for example idxSphere 2 loads pos03. The plates start
        /// hidden and at alpha 0, so only positioningPlate and updatePositionPlate show them.
        /// </summary>
        public void loadAsset()
        {
            sphere= createSprite(name);
            eyes = createSprite(Resources.eye[0]);
            eyes.getBoundingBox().setOriginToCenter();
            textureName = name;
            for (int i = 0; i < positionPlate.Length; i++)
            {
                positionPlate[i] = createSprite("content/matrix/spheres/plate/pos0" + (idxSphere + 1));

                positionPlate[i].getBoundingBox().setOriginToLeftCorner();
                positionPlate[i].getColor().setAlphaChannel(alphaPositionPlate);           
                positionPlate[i].setVisible(false);
            }

            internalIdx = idxSphere;

            position = createSprite("content/matrix/spheres/position");
            position.getBoundingBox().setOriginTo(31, 33);
            
            position.getBoundingBox().setScale(1.5f, 1.5f);

            createPoint();
        }

        public void resetMe()
        {
             countdownActive = true;
             falling = false;
             scale = 1.0f;
             // doFall and animateFalling shrink the sprite and its eyes. Their scale and alpha go
             // back to full here, and doFall's hidden position marker is shown again.
             sphere.getBoundingBox().setScale(1.0f, 1.0f);
             eyes.getBoundingBox().setScale(1.0f, 1.0f);
             position.getColor().setAlphaChannel(255);
             gameOver = false;
             point.setStringValue("0");
             alphaPositionPlate = 0;
             inMove = false;
             hasMoved = false;
             sphereAlpha = 255;
             winner = false;
             falling = false;
             reversePad = false;
             isPointAnimated = false;
             alphaPoint = 255;
             sphere.getColor().setAlphaChannel(sphereAlpha);
             eyes.getColor().setAlphaChannel(sphereAlpha);
             // doFall moved the origin to the centre. Putting it back at the left corner makes
             // setPosition(X, Y) mean top-left again.
             sphere.getBoundingBox().setOriginToLeftCorner();
             eyes.getBoundingBox().setOriginToCenter();
             eyes.getColor().setAlphaChannel(sphereAlpha);

        }
        
        /// <summary>
        /// The name serves as both the element name and the content path.
        /// </summary>
        public VTexturedSprite createSprite(String name)
        {
            VTexturedSprite sprite = new VTexturedSprite(context, name);
            sprite.loadTexture(name);
            return sprite;
        }

        public VTexturedSprite createSprite(Texture2D texture)
        {
            VTexturedSprite sprite = new VTexturedSprite(context, "name");
            sprite.loadTexture(texture);
            return sprite;
        }


        /// <summary>
        /// Starts the fall for a sphere whose turn expired. Repeat calls while falling do nothing.
        /// The marker is hidden, and both pad motors vibrate at half strength until animateFalling
        /// stops them.
        /// </summary>
        public void doFall()
                      {
            if (falling) return;
            position.getColor().setAlphaChannel(0);
                        if (Gamer.SignedInGamers.Count > idxPadController)
                      GamePad.SetVibration(
                        (PlayerIndex)PadResources.playerPadsIndexes[idxPadController], 0.5f,0.5f);
            // With the origin at the centre, the position moves by half the native size so the
            // sprite does not jump. For example, X=100 and width 50 give a centre x of 125, and
            // the later scaling shrinks it toward that point.
            sphere.getBoundingBox().setOriginToCenter();
            sphere.getBoundingBox().setPosition(X + sphere.getBoundingBox().getNativeDimension().X / 2, Y + sphere.getBoundingBox().getNativeDimension().Y / 2);
            falling = true;
            scale = 1.0f;
         
        }

        /// <summary>
        /// Called every frame while falling. Each call removes 0.01 scale and 2 alpha, so a fall
        /// from full size takes about 100 calls and ends with alpha near 55, not 0.
        /// </summary>
        public void animateFalling()
        {

            if (scale > 0.0f)
            {
                scale -= 0.01f;
                sphereAlpha -= 2;
                sphere.getBoundingBox().setScale(scale, scale);
                eyes.getBoundingBox().setScale(scale, scale);
                sphere.getColor().setAlphaChannel(sphereAlpha);
                eyes.getColor().setAlphaChannel(sphereAlpha);
            }
            else
            {
                // Once scale is used up, the vibration stops, the sphere is marked as out, and the
                // owner is notified.
                if (Gamer.SignedInGamers.Count > idxPadController )GamePad.SetVibration(
                        (PlayerIndex)PadResources.playerPadsIndexes[idxPadController],0,0);

                falling = false;
                gameOver = true;
                checkGameOverSphere();
            }
        }
        
        /// <summary>
        /// Creates the floating score text in one of four colours for internalIdx 0 to 3; any other
        /// index leaves its colour untouched.
        /// </summary>
        public void createPoint()
        {
            point = new VStringElement(context, "point");
            point.loadFont("content/fonts/VIPER36");

            switch(internalIdx)
            {
                case 0:
                    point.getColor().modifyChannels(255, 0, 0, 255);
                    break;
                case 1:
                    point.getColor().modifyChannels(0,0, 255, 255);
                    break;
                case 2:
                    point.getColor().modifyChannels(0, 255, 0, 255);
                    break;
                case 3:
                    point.getColor().modifyChannels(255, 255, 0, 255);
                    break;
            }

            createExplosion();
        }

        private void createSpiral()
        {
        }

        private void createExplosion()
        {
        }

        /// <summary>
        /// Ends the sphere at once, with no fall animation.
        /// </summary>
        public void activeExplosion()
        {
            gameOver = true;
            checkGameOverSphere();
        }

        public void callexplosion()
        {
            gameOver = true;
            checkGameOverSphere();
        }

        public void activeSpiral()
        {
        }
        

        public void activeQuantum()
        {
        }

        /// <summary>
        /// Awards 100 points and starts the floating "+100" text at the sphere. When goodvisual is
        /// false, the text is rotated by π so it reads upside down.
        /// </summary>
        public void animatePoint(bool goodvisual)
        {
            float pX= panel.getBoundingBox().getPosition().X;
            float pY= panel.getBoundingBox().getPosition().Y;
            
            soundEff.play("point");
            point.setStringValue("100");
            point.getBoundingBox().setOriginToCenter();
            if (goodvisual)
                point.getBoundingBox().setRotation(0);
            else
                point.getBoundingBox().setRotation(MathHelper.Pi);
            // playerPoints must hold an integer string; createElementPlayer seeds it with "0", so
            // createPanel has to run before any score is given, or int.Parse throws.
            int points = int.Parse(playerPoints.getStringValue());
            points += 100;
            playerPoints.setStringValue(points.ToString());
            
            // The text width changes with the score, so the origin is centred again before the
            // text is put back at the fixed panel offset.
            playerPoints.getBoundingBox().setOriginToCenter();
            

            playerPoints.getBoundingBox().setPosition(pX + 10, pY-30);
            point.getBoundingBox().setPosition(X, Y);
            yPoint = Y;
            xPoint = X;
            // Starting at 254 instead of 255 keeps the alpha even. Steps of 2 then reach exactly 0
            // after 127 frames, which is the value refreshPointAnimation waits for.
            alphaPoint = 254;
            point.getColor().setAlphaChannel(alphaPoint);
            point.getBoundingBox().setPosition(X, yPoint);
            isPointAnimated = true;
        }

        /// <summary>
        /// Same floating text as animatePoint but with any string, no sound and no score change.
        /// The point's origin and rotation are not set, so it keeps those from earlier calls.
        /// </summary>
        public void animateString(String str,bool goodvisual)
        {
            float pX = panel.getBoundingBox().getPosition().X;
            float pY = panel.getBoundingBox().getPosition().Y;
            

            point.setStringValue(str);
            

            playerPoints.getBoundingBox().setOriginToCenter();
           
            playerPoints.getBoundingBox().setPosition(pX + 10, pY - 30);
            point.getBoundingBox().setPosition(X, Y);
            yPoint = Y;
            xPoint = X;
            alphaPoint = 254;
            point.getColor().setAlphaChannel(alphaPoint);
            point.getBoundingBox().setPosition(X, yPoint);
            isPointAnimated = true;
        }


        /// <summary>
        /// Called each frame while isPointAnimated is true. The text rises 1 px and fades by 2
        /// alpha per frame, so from 254 it ends after 127 frames, 127 px above the sphere. On the
        /// last frame the alpha is not written.
        /// </summary>
        public void refreshPointAnimation()
        {
            yPoint--;
            point.getBoundingBox().setPosition(xPoint,yPoint);
            alphaPoint -= 2;
            if (alphaPoint == 0)
            {
                isPointAnimated = false;
            }
            else
                point.getColor().setAlphaChannel(alphaPoint);
        }


        /// <summary>
        /// Switching off sets every existing plate to alpha 0 right away. Switching on only seeds
        /// the pulse at 2, and updatePositionPlate drives it from there. The null checks let this
        /// run before loadAsset.
        /// </summary>
        public void activePlate( bool state)
        {
            positionPlateActive = state;
            if (!state)
            {
                alphaPositionPlate = 0;
                for (int i = 0; i < positionPlate.Length; i++)
                {
                    if(positionPlate[i]!=null)
                    positionPlate[i].getColor().setAlphaChannel(alphaPositionPlate);
                }
            }
            else
            {
                alphaPositionPlate = 2;
            }
        }

        /// <summary>
        /// Produces a pulse. The step flips at exactly 0 or 254, which even steps from an even
        /// start always hit: 2, 4 … 254, then 252 … 0, then up again. The step's sign carries over
        /// between activePlate calls.
        /// </summary>
        public void updatePositionPlate()
        {
            if (!positionPlateActive) return;
            if (alphaPositionPlate == 254 || alphaPositionPlate==0) alphaPositionPlateOffset = -alphaPositionPlateOffset;

            for (int i = 0; i < positionPlate.Length; i++)
                if(positionPlate[i]!=null)
                    positionPlate[i].getColor().setAlphaChannel(alphaPositionPlate);
            alphaPositionPlate += alphaPositionPlateOffset;
        }

        /// <summary>
        /// Shows a plate over each neighbour cell that lies inside the board and whose block is
        /// visible. Each plate is placed at that block's native position; any other plate is
        /// hidden. Only the side that can leave the board is bounds-checked, because the current
        /// indices are taken to be in range.
        /// </summary>
        public void positioningPlate(int[,] matrix, int dimension, List<Block> arrayBlock)
        {
            float x, y;
            Block bb ;
            //TOP->
            if (idxPosY + 1 < dimension && getBlock(idxPosX, idxPosY + 1, arrayBlock, matrix).visible)
            {
                bb = getBlock(idxPosX, idxPosY + 1, arrayBlock, matrix);
                x= bb.nativeX;
                y= bb.nativeY;
                positionPlate[0].getBoundingBox().setPosition(x, y);
                positionPlate[0].setVisible(true);
            }
            else positionPlate[0].setVisible(false);

            //BOTTOM
            if (idxPosY - 1 >= 0 && getBlock(idxPosX, idxPosY - 1, arrayBlock, matrix).visible)
            {
                bb = getBlock(idxPosX, idxPosY - 1, arrayBlock, matrix);
                x = bb.nativeX;
                y = bb.nativeY;
                positionPlate[1].getBoundingBox().setPosition(x, y);
                positionPlate[1].setVisible(true);
            }
            else positionPlate[1].setVisible(false);

            //RIGHT
            if (idxPosX + 1 < dimension && getBlock(idxPosX + 1, idxPosY, arrayBlock, matrix).visible)
            {
                bb = getBlock(idxPosX + 1, idxPosY, arrayBlock, matrix);
                x = bb.nativeX;
                y = bb.nativeY;
                positionPlate[2].getBoundingBox().setPosition(x, y);
                positionPlate[2].setVisible(true);
            }
            else positionPlate[2].setVisible(false);

            //LEFT
            if (idxPosX - 1 >= 0 && getBlock(idxPosX - 1, idxPosY, arrayBlock, matrix).visible)
            {
                bb = getBlock(idxPosX - 1, idxPosY, arrayBlock, matrix);
                x = bb.nativeX;
                y = bb.nativeY;
                positionPlate[3].getBoundingBox().setPosition(x, y);
                positionPlate[3].setVisible(true);
            }
            else positionPlate[3].setVisible(false);
        }

        /// <summary>
        /// Ties the sphere to a signed-in gamer and pad slot idxPl. The panel's origin is centred,
        /// so adding half its native size makes (x, y) its top-left corner.
        /// </summary>
        public void createPanel(int x,int y,int idxPl)
        {
            idxPadController = idxPl;
            myPlayer = PadResources.totalSignedInGamer[idxPl];

            panel = new VTexturedSprite(context, "panel");
            panel.loadTexture(Resources.spherePanel);
            panel.getBoundingBox().setOriginToCenter();
            panel.getBoundingBox().setPosition(x + panel.getBoundingBox().getNativeDimension().X / 2, y + panel.getBoundingBox().getNativeDimension().Y / 2);

            createElementPlayer(x,y,idxPl);
        }

        /// <summary>
        /// Lays out the gamer picture, score, timer, sphere icon and pad icon at fixed offsets from
        /// the panel centre. For example, pX − width/2 + 35 is 35 px in from the panel's left edge.
        /// </summary>
        private void createElementPlayer(int x, int y,int idxPl)
        {
            float pX = panel.getBoundingBox().getPosition().X;
            float pY = panel.getBoundingBox().getPosition().Y;

            playerTexture = new VTexturedSprite(context, "gamer");
            playerTexture.loadTexture(myPlayer.GetProfile().GamerPicture);
            playerTexture.getBoundingBox().setScale(0.5f, 0.5f);
            playerTexture.getBoundingBox().setOriginToCenter();
            playerTexture.getBoundingBox().setPosition(pX - panel.getBoundingBox().getNativeDimension().X / 2 + 35, pY - panel.getBoundingBox().getNativeDimension().Y / 2 + 30);

            playerPoints = new VStringElement(context, "gamer");
            playerPoints.loadFont("content/fonts/paint");
            playerPoints.setStringValue("0");
            playerPoints.getBoundingBox().setOriginToCenter();
            playerPoints.getBoundingBox().setPosition(pX + 10, pY-30);

            timeToMove = new VStringElement(context, "gamer");
            timeToMove.loadFont("content/fonts/paint");
            // Shows the full allowance before any tick, e.g. "20s".
            timeToMove.setStringValue(secondMax + "s");
            timeToMove.getBoundingBox().setOriginToCenter();
            timeToMove.getBoundingBox().setPosition(pX, pY + 10);


            timeToMove.getColor().modifyChannels(255, 255, 255, 255);
            playerPoints.getColor().modifyChannels(255, 255, 255, 255);

            // Uses internalIdx, which only loadAsset sets; this is why createPanel must follow
            // loadAsset.
            sphereTexture = createSprite("content/matrix/spheres/sphere0"+(internalIdx+1));
            sphereTexture.getBoundingBox().setOriginToCenter();
            sphereTexture.getBoundingBox().setPosition(pX - panel.getBoundingBox().getNativeDimension().X / 2 + 165,
                                                       pY - panel.getBoundingBox().getNativeDimension().Y / 2 + 30);

            padTexture = createSprite("content/matrix/traps/normalpad");
            padTexture.getBoundingBox().setOriginToCenter();
            padTexture.getBoundingBox().setPosition(pX - 62,
                                                       pY+55);

        }

        /// <summary>
        /// Moves the pad icon from the panel to a spot below the sphere's current top-left
        /// position.
        /// </summary>
        public void normalizeDimensionsPad()
        {
            padTexture.getBoundingBox().setOriginToLeftCorner();
            padTexture.getBoundingBox().setPosition(X + 18, Y + 140);
        }

        /// <summary>
        /// Moves the sprites only; the grid indices are set separately through setIndices.
        /// </summary>
        public void setPosition(float X, float Y)
        {
            this.X = X;
            this.Y = Y;

            eyes.getBoundingBox().setPosition(X + 25, Y + 25);
            sphere.getBoundingBox().setPosition(X, Y);
            position.getBoundingBox().setPosition(X + 25, Y + 25);
        }

        public void setIndices(int ix,int iy)
        {
            idxPosX = ix;
            idxPosY=iy;
        }

        /// <summary>
        /// The matrix maps (column i, row j) to an index in arrayBlock. No bounds check is done
        /// here; callers do it.
        /// </summary>
        public Block getBlock(int i, int j, List<Block> arrayBlock, int[,] matrix)
        {
            return arrayBlock[matrix[i, j]];
        }
     
        /// <summary>
        /// Tries to move the column index by off. It returns false when the target leaves the board
        /// or its block is hidden. The centre cell is the exception and is always allowed: with
        /// dimension 5 that is (2,2). Only the indices change; the on-screen move is done by moveTo
        /// and move.
        /// </summary>
        public bool shiftX(int off,int dimension,int[,] matrix,List<Block> arrayBlock)
        {
            if (off > 0 && idxPosX +off > dimension-1) return false;
            else if (off < 0 && idxPosX + off < 0) return false;
            else
            {
                if (idxPosX + off == dimension / 2 && idxPosY == dimension / 2) { }
                else
                if (!getBlock(idxPosX + off, idxPosY, arrayBlock, matrix).visible)
                    return false;
                    idxPosX += off;
                return true;

            }
        }
        /// <summary>
        /// Row counterpart of shiftX, with the same bounds check and the same centre-cell
        /// exception.
        /// </summary>
        public bool shiftY(int off, int dimension, int[,] matrix, List<Block> arrayBlock)
        {
            if (off > 0 && idxPosY +off > dimension-1) return false;
            else if (off < 0 && idxPosY + off < 0) return false;
            else
            {

                if (idxPosX == dimension / 2 && idxPosY + off == dimension / 2) { }
                else
                if (!getBlock(idxPosX,idxPosY + off, arrayBlock, matrix).visible)
                    return false;
                idxPosY += off;
                return true;
            }
        }


        /// <summary>
        /// Starts a new turn at the full allowance and resets the timer text to white at scale 1.
        /// </summary>
        public void activeCountDown()
        {
            secondsElapsed =secondMax;
            countdownActive = true;
            timeToMove.getColor().modifyChannels(255, 255, 255, 255);
            timeToMove.getBoundingBox().setScale(1.0f, 1.0f);
        }
       
        /// <summary>
        /// Called each frame while the countdown is active. At each accumulated second the leftover
        /// milliseconds are dropped. With secondMax 20, the display goes from 19s down to 0s. One
        /// more second then runs out the turn, so the sphere falls about 21 seconds after
        /// activeCountDown.
        /// </summary>
        public void updateCountDown(GameTime time)
        {
            millisecondElapsed += time.ElapsedGameTime.TotalMilliseconds;

            if (millisecondElapsed >= 1000)
            {
                millisecondElapsed = 0;
                // A turn that runs out counts as moved. One player is removed from the context's
                // in-game count, and the fall begins.
                if (secondsElapsed ==0)
                {
                    countdownActive = false;
                    hasMoved = true;
                    context.selectedPlayerInGame--;
                    this.doFall();
                }
                else
                {
                    secondsElapsed--;
                    // "HURRY UP" appears and the eyes change once, when 5 seconds are left. The
                    // text turns red only from 4 seconds down.
                    if (secondsElapsed == 5 )
                    {
                        animateString("HURRY UP", context.trapRotate.goodVisual);
                        eyes.loadTexture(Resources.eye[6]);
                    }

                    if (secondsElapsed < 5)
                    {
                        timeToMove.getColor().modifyChannels(255, 0, 0, 255);
                    }
                    else
                    {
                        timeToMove.getColor().modifyChannels(255, 255, 255, 255);
                    }
                    timeToMove.setStringValue(secondsElapsed + "s");
                    // The string width changes, so the text is centred again and placed back under
                    // the panel centre.
                    timeToMove.getBoundingBox().setOriginToCenter();
                    float pX = panel.getBoundingBox().getPosition().X;
                    float pY = panel.getBoundingBox().getPosition().Y;

                    timeToMove.getBoundingBox().setPosition(pX, pY + 10);
                }
            }
        }

        /// <summary>
        /// Sets up a slide to a block's native position at speed pixels per frame on each axis.
        /// inMove tells the caller to keep calling move.
        /// </summary>
        public void moveTo(Block block)
        {
            this.scale = 1.0f;
            this.xEnd = block.nativeX;
            this.yEnd = block.nativeY;

            if (xEnd > X) xOff = speed;
            else if (xEnd < X) xOff = -speed;
            else xOff = 0;
            
            if (yEnd > Y) yOff = speed;
            else if (yEnd < Y) yOff = -speed;
            else yOff = 0;

            this.inMove = true;
        }
        
        /// <summary>
        /// Advances one step per call. Arrival uses exact equality on an axis that is moving, so
        /// that axis's distance must be a whole multiple of speed; for example, 60 px at speed 1
        /// ends after 60 calls. If both axes move, the slide ends when either one matches.
        /// </summary>
        public void move()
        {
            
            X += xOff;
            Y += yOff;

            sphere.getBoundingBox().setPosition(X, Y);
            position.getBoundingBox().setPosition(X + 25, Y + 25);
            eyes.getBoundingBox().setPosition(X + 25, Y + 25);

            if (xOff != 0) 
            if (sphere.getBoundingBox().getPosition().X == xEnd)
            {
                inMove = false;
                xOff = yOff = 0;
                onMoveFinish(this);
            }
            // Both steps were zeroed on an x arrival, so this test fails then and onMoveFinish
            // fires only once.
            if( yOff!=0)
                if (sphere.getBoundingBox().getPosition().Y == yEnd)
                {
                    inMove = false;
                    xOff = yOff = 0;
                    onMoveFinish(this);
                }
        }

        /// <summary>
        /// Disposes sprites from both loadAsset and createPanel, so both must have run first.
        /// </summary>
        public void Dispose()
        {
            sphere.Dispose();
            playerTexture.Dispose();
            sphereTexture.Dispose();
            panel.Dispose();
            position.Dispose();
            playerPoints.Dispose();
            timeToMove.Dispose();
            point.Dispose();
            for (int i = 0; i < positionPlate.Length; i++)
                positionPlate[i].Dispose();
            eyes.Dispose();
            padTexture.Dispose();
        }

        /// <summary>
        /// Rotates the panel's contents; the panel sprite itself and the board sprites keep their
        /// rotation.
        /// </summary>
        internal void rotatePanel(float angle)
        {
            playerTexture.getBoundingBox().setRotation(angle);
            timeToMove.getBoundingBox().setRotation(angle);
            playerPoints.getBoundingBox().setRotation(angle);
            sphereTexture.getBoundingBox().setRotation(angle);
            padTexture.getBoundingBox().setRotation(angle);
        }
    }
}
