/*
 * Runs one round of a board game on a square grid of blocks drawn around the screen centre. One
 * sphere is created per player, starting at a corner, and pad input moves each sphere one cell at
 * a time. When every sphere has moved, fallen or lost, the board either takes a quarter turn or
 * stays put, as chosen by the icon that was drawn at random. `matrix` maps cells to indices in
 * `arrayBlock`, so `recalculateMatrix` permutes indices ring by ring while `checkRotationMatrix`
 * animates the sprites; `refreshPoint` then applies whatever lies under each sphere. The round
 * hands over to `ResultContext` on a win at the centre, when every sphere is out, when the timer
 * expires or when a player leaves, and `updateTransition` fades out and switches context.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using ROTORIZE.Rotorize.sphere;
using normeNia.rotorize.block;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.elements.framestrip; 
using normeNia.xna.calmenex.normenia.managers; 
using Rotorize.calmenex.rotorize.context;
using Rotorize.xna.calmenex.normenia.commons.helpers;
using Rotorize.calmenex.rotorize.context.levels;
using Rotorize.calmenex.rotorize.context.traps;

namespace Rotorize.calmenex.rotorize.context {
    /// <summary>
    /// A screen context: `onInitializeContext` builds everything, `onUpdate` drives the timer,
    /// animations and board turns, and `onInput` moves spheres or handles the pause and reconnect
    /// panels.
    /// </summary>
    public class MatrixScreenHandler : VAbstractScreenContext {
        /// <summary>
        /// Cell (x = column, y = row) to index into `arrayBlock`. A board turn permutes these
        /// indices; the `Block` objects themselves never move within the list.
        /// </summary>
        private int[,] matrix = null;
        /// <summary>
        /// Replaced by `MatrixData.matrixDimension` on every init. The goal cell is (dimension/2,
        /// dimension/2), e.g. (2, 2) for 5.
        /// </summary>
        public int dimension = 5;
        private string nameNextContext = null;
        private List<Block> arrayBlock = new List<Block>();
        private Vector2 origin;  
        /// <summary>
        /// 0 and 1 select the two turning branches of `rotateMatrix`, 2 means no turn this round,
        /// and 3 is resolved to 0 or 1 by a coin flip in `decideRotation`. Also indexes
        /// `proxRotation` for the visible icon.
        /// </summary>
        int actualRotationIcon = 0; 
        private Random randNumPoint = new Random();
        private Random randNumEmpty = new Random();
        private Random randRotation = new Random();
        /// <summary>
        /// Radians added to `rot` per update while the board turns; its sign gives the direction
        /// and it shrinks near the target angle.
        /// </summary>
        private float rotationStep = 0;
        private Random randRotationSense = new Random();
        /// <summary>
        /// Starting alpha of every rotation icon, so all begin hidden except the one shown
        /// explicitly.
        /// </summary>
        private int alphaIconRotation = 0;
        private bool matrixInRotation = false;
        private VTexturedSprite gear;
        private VTexturedSprite gear2;
        private VTexturedSprite gear3;
        private VFrameStrip smoke = null;
        /// <summary>
        /// Latches after the abandonment result is started so that branch of `onUpdate` runs only
        /// once.
        /// </summary>
        private bool terminateNoPlay = false; 
        /// <summary>
        /// Accumulated board angle in radians. It is not reset between turns; each turn ends near
        /// `numRotation` × π/2.
        /// </summary>
        private float rot = 0;
        /// <summary>
        /// Four icons stacked at the same spot; only the one at `actualRotationIcon` is made
        /// opaque.
        /// </summary>
        VTexturedSprite[] proxRotation = new VTexturedSprite[4];
        /// <summary>
        /// Net count of quarter turns, +1 per positive turn and −1 per negative one, which sets the
        /// absolute target angle for `rot`.
        /// </summary>
        private int numRotation = 0; 
        /// <summary>
        /// Number of spheres created and looped over everywhere in this class.
        /// </summary>
        public int selectedPlayer = 0;
        private Sphere[] sphere = null; 
        /// <summary>
        /// Decremented each time a sphere falls. `onUpdate` compares it with the live connected pad
        /// count to decide whether the timer runs.
        /// </summary>
        public int selectedPlayerInGame = 0;
        public Sphere winnerSphere = null;
        private bool endGame = false; 
        private VStringElement stringOnPanel = null;  
        private EffectParameter scalarShader;
        /// <summary>
        /// Phase fed to a sine each update to animate the level shader's `timeraslow` parameter.
        /// </summary>
        private float shaderMove = 2f;
        private VStringElement strTime = null;
        private VFpsTimer timerTime = null; 
        private int minuti;
        private int secondi;
        /// <summary>
        /// Row of `LevelsManager.levels`: column 0 is the background texture, 1 the pixel shader, 2
        /// the music.
        /// </summary>
        private int levelChoose = 0;
        
        /// <summary>
        /// Decremented each time a level is chosen in trial mode.
        /// </summary>
        public int timesToGameTrial = 3;
        /// <summary>
        /// While `trapRotate.rotation` is true, sphere input, plate handling and the end-of-round
        /// rotation decision are all suspended.
        /// </summary>
        public BufferRotate trapRotate;
        private VTexturedSprite pausePanel;
        private VTexturedSprite reconnectPanel;
        private bool firstDraw = true;

        public MatrixScreenHandler(VGameScreen screenParent, string contextName) : 
            base(screenParent, contextName) { }

        /// <summary>
        /// Setup order matters: level first (background, shader, music), then pads, then blocks,
        /// then spheres. Each later step reads what the earlier one produced.
        /// </summary>
        public override void onInitializeContext() {
            base.onInitializeContext();
            terminateNoPlay = false;
            Resources.load(_contentManagerHandler);
            // The grid size must be known before the level is built and before any loop over
            // cells.
            dimension = MatrixData.matrixDimension;
            chooseLevel();
            initializeSound();
            // Builds `padIndexesGamer`, which `prepareSphere` needs to choose each sphere's
            // corner.
            preparePads();
            //-- necessario quando si ritorna al menu di gioco --//
            arrayBlock.Clear();
            actualRotationIcon = 0; 
            rotationStep = 0;
            alphaIconRotation = 0; 
            rot = 0;
            matrixInRotation = false;
            numRotation = 0;
            winnerSphere = null; 
            stringOnPanel = null;                  
            endGame = false; 
            //-- necessario quando si ritorna al menu di gioco --//             
            calculateOrigin(); 
            // `origin` was just computed, and every block position depends on it. `arrayBlock` was
            // emptied above, so stored indices start at 0. The blocks must exist before
            // `prepareSphere`, which reads corner blocks through `getBlock`.
            createMatrix(dimension, dimension); 
            prepareSphere();
            // Must follow `prepareSphere`, because it walks the freshly built `sphere` array.
            createSphereStringPoints();
            activeTransitionOut(); 
            // Each tick of the outgoing transition runs `updateTransition`, which fades the back
            // buffer and switches to `nameNextContext`.
            getTransitionOut().setUpdateEntry(new VScreenTransition.onTickDelegate(updateTransition));
            setPixelShader(LevelsManager.levels[levelChoose, 1]);
            setShaderLevel(3);
            // Read after `setPixelShader` so the parameter belongs to this level's shader.
            // `onUpdate` only writes it when the level defines a shader.
            scalarShader = getPixelShader().Parameters["timeraslow"];
            setSoundContext(SoundsResources.sounds);
            getSoundContext().play(LevelsManager.levels[levelChoose, 2]);


            // A fresh trap, and the back texture is put back to angle 0 and scale 1, so a new
            // round starts unturned whatever state the previous round left.
            trapRotate = new BufferRotate();
            getGPUBuffer().getBackTexture().getBoundingBox().setRotation(0);
            getGPUBuffer().getBackTexture().getBoundingBox().setScale(1, 1);
             

            // Hidden until Back is pressed on the controller pad; while visible, `onInput` only
            // reads the pause commands.
            pausePanel = new VTexturedSprite(this, "background");
            pausePanel.loadTexture("content/backgrounds/pause");
            pausePanel.setVisible(false);
            pausePanel.getBoundingBox().setOriginToCenter();
            pausePanel.getBoundingBox().setPosition(640, 320); 


            // Shown by `onInput` when the controller pad is disconnected; while visible, only
            // Start on some pad is read.
            reconnectPanel = new VTexturedSprite(this, "background");
            reconnectPanel.loadTexture("content/backgrounds/reconnectcontroller");
            reconnectPanel.setVisible(false);
            reconnectPanel.getBoundingBox().setOriginToCenter();
            reconnectPanel.getBoundingBox().setPosition(640, 320); 
             

        }
        /// <summary>
        /// Sphere index to gamepad index, filled in order of the non-negative entries of
        /// `PadResources.playerPadsIndexes`.
        /// </summary>
        int[] padIndexesGamer = null; 
        /// <summary>
        /// Compacts the player pad table by skipping negative entries. For example {2, −1, 0, −1}
        /// with two players in game gives {2, 0}, so sphere 0 uses pad 2 and sphere 1 uses pad 0.
        /// </summary>
        private void preparePads() {
            padIndexesGamer = new int[PadResources.numPlayersInGame];
            int c = 0; 
            for (int i = 0; i < PadResources.playerPadsIndexes.Length; ++i) {
                if (PadResources.playerPadsIndexes[i] >= 0) {
                    padIndexesGamer[c] = PadResources.playerPadsIndexes[i];
                    c++; 
                }
            }
        }
        public override void draw(GameTime gameTime) {
            base.draw(gameTime);
        } 
        /// <summary>
        /// Trial mode always plays level 7 and uses up one trial. Otherwise `Next(0, 9)` picks a
        /// level from 0 to 8 inclusive.
        /// </summary>
        public void chooseLevel() {
            Random rand = new Random();  
                if (Guide.IsTrialMode) {
                    timesToGameTrial--;
                    levelChoose = 7;
                }
                else { 
                    levelChoose = rand.Next(0, 9);
                }
        }
        public void initializeSound() {

        }
        /// <summary>
        /// Starts a 2:00 countdown shown at (255, 345). `updateTime` is the tick callback, and the
        /// timer only advances when `onUpdate` calls `timerTime.update`.
        /// </summary>
        public void createTime() {
            strTime = new VStringElement(this, "time");
            strTime.loadFont("content/fonts/paint");
            strTime.setStringValue("02:00");
             minuti = 2;
             secondi = 0; 
            strTime.getBoundingBox().setOriginToCenter();
            strTime.getBoundingBox().setPosition(255, 345);
            timerTime = new VFpsTimer(1);
            timerTime.setTickCallBack(new VFpsTimer.onTickDelegate(updateTime));
            timerTime.run(); 
        }
        /// <summary>
        /// Counts down by one second, borrowing a minute at zero seconds; for example 2:00 becomes
        /// 1:59.
        /// </summary>
        public void updateTime() {
            if (secondi == 0) {
                secondi = 59;
                minuti--;
            }
            else secondi--;
            // Plays the siren once, when 0:30 remains.
            if (secondi == 30 && minuti == 0)
                SoundsResources.effect.play("siren");
            // Minutes are always a single digit here, so a fixed "0" prefix plus two-digit seconds
            // gives, for example, "01:05".
            strTime.setStringValue("0" + minuti + ":" + secondi.ToString("00"));
            // Reaching 0:00 ends the round through `ResultContext` with the time-up message.
            if (secondi == 0 && minuti == 0) {
                  
                    //game over
                    endGame = true;
                    if (endGame) {
                        ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                        r.setNumPlayer(selectedPlayer);
                        r.setMessage("Time is up");
                        nameNextContext = "ResultContext";
                        getTransitionOut().run();
                    }
             
            }
        }

        /// <summary>
        /// Calls `createPoint` once per sphere; needs `prepareSphere` to have filled `sphere`.
        /// </summary>
        private void createSphereStringPoints() {
            for (int i = 0; i < selectedPlayer; ++i) {
                sphere[i].createPoint();
            }
        }
        /// <summary>
        /// Creates one sphere per player, with textures numbered from 1 (`sphere01`, `sphere02`,
        /// …). Its starting corner, finish handler and panel position come from the pad index, not
        /// from the sphere index.
        /// </summary>
        private void prepareSphere() {
            sphere = null;
            sphere = new Sphere[selectedPlayer];
            for (int i = 0; i < selectedPlayer; ++i) {
                sphere[i] = new Sphere("content/matrix/spheres/sphere0" + (i + 1), this, i, SoundsResources.effect);
                sphere[i].loadAsset();
                sphere[i].sphere.getBoundingBox().setOriginToLeftCorner();
                #region position circle
                Block b = null;
                // Pad 0 starts at cell (0,0), pad 1 at (0, d−1), pad 2 at (d−1, 0) and pad 3 at
                // (d−1, d−1). These corners are kept free of pickups by `createGameMatrix`.
                switch (padIndexesGamer[i]) {
                    case 0:
                        b = getBlock(0, 0);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(0, 0);
                        sphere[i].onMoveFinish = new Sphere.onMoveFinishHandler(onMoveFinish1);
                        sphere[i].createPanel(180, 80, padIndexesGamer[i]);
                        break;
                    case 1:
                        b = getBlock(0, dimension - 1);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(0, dimension - 1);
                        sphere[i].onMoveFinish = new Sphere.onMoveFinishHandler(onMoveFinish2);
                        sphere[i].createPanel(900, 80, padIndexesGamer[i]);
                        break;
                    case 2:
                        b = getBlock(dimension - 1, 0);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(dimension - 1, 0);
                        sphere[i].onMoveFinish = new Sphere.onMoveFinishHandler(onMoveFinish3);
                        sphere[i].createPanel(180, 420, padIndexesGamer[i]);
                        break;
                    case 3:
                        b = getBlock(dimension - 1, dimension - 1);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(dimension - 1, dimension - 1);
                        sphere[i].onMoveFinish = new Sphere.onMoveFinishHandler(onMoveFinish4);
                        sphere[i].createPanel(900, 420, padIndexesGamer[i]);
                        break;
                }
                #endregion
                // Hooks `checkGameOver` so each sphere can report a loss, and starts its move
                // countdown if one is not already running.
                if (padIndexesGamer[i] >= 0) {
                    sphere[i].checkGameOverSphere = new Sphere.checkGameOverDelegate(checkGameOver);
                    if (!sphere[i].countdownActive)
                        sphere[i].activeCountDown();
                } 
            }
        }
        /// <summary>
        /// The board centre is the back buffer centre; for example 1280×720 gives (640, 360). All
        /// grid and gear positions are offsets from it.
        /// </summary>
        private void calculateOrigin() {
            int w = _gameManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int h = _gameManager.GraphicsDevice.PresentationParameters.BackBufferHeight;
            origin = new Vector2(w / 2, h / 2);
        } 
        public VTexturedSprite createSprite(string name) { 
            VTexturedSprite s = new VTexturedSprite(this, name);
            s.loadTexture(name);
            return s;
        }
        /// <summary>
        /// Same as the path overload, but every sprite made this way carries the element name
        /// "name".
        /// </summary>
        public VTexturedSprite createSprite(Texture2D texture) {
            VTexturedSprite s = new VTexturedSprite(this, "name");
            s.loadTexture(texture);
            return s;
        }

        /// <summary>
        /// On showing the screen, plays the air release sound and starts the smoke strip that
        /// `createMatrix` loaded.
        /// </summary>
        public override void onContextShow() {
            SoundsResources.effect.play("air_release");
            activeSmoke(); 
        }
         
       
        /// <summary>
        /// Creates the level background, the smoke strip, three gears around the centre, two smoke
        /// plumes, the board base, the LCD panels and timer, and the centre goal marker. Finally it
        /// builds the block grid.
        /// </summary>
        public void createMatrix(int X, int Y) {
            VTexturedSprite backCircuit = new VTexturedSprite(this, "background");
            backCircuit.loadTexture(LevelsManager.levels[levelChoose, 0]);
            smoke = new VFrameStrip(_gameManager);
            smoke.loadMultiFrames("content/particle/smoke/smoke", 100, 4);
            smoke.setTiming(20); 
            gear = createSprite("content/gears/gear02"); gear.getBoundingBox().setOriginToCenter();
            gear.getBoundingBox().setPosition(origin.X - 250, origin.Y);
            gear2 = createSprite("content/gears/gear01"); gear2.getBoundingBox().setOriginToCenter();
            gear2.getBoundingBox().setPosition(origin.X+250, origin.Y);
            gear3 = createSprite("content/gears/gear03"); gear3.getBoundingBox().setOriginToCenter();
            gear3.getBoundingBox().setPosition(origin.X+80, origin.Y-50);
            gear3.getBoundingBox().setScale(.5f, .5f);

            VTexturedSprite smokeL = new VTexturedSprite(this, "smoke");
            smokeL.setFrameSheet(smoke);
            smokeL.getBoundingBox().setOriginToCenter();
            smokeL.getBoundingBox().setPosition(origin.X - 520, origin.Y + 10);
            // Turned by π so the left plume faces the opposite way to the right one; both share
            // the same frame strip.
            smokeL.getBoundingBox().setRotation(-(float) Math.PI);

            VTexturedSprite smokeR = new VTexturedSprite(this, "smoke");
            smokeR.setFrameSheet(smoke);
            smokeR.getBoundingBox().setOriginToCenter();
            smokeR.getBoundingBox().setPosition(origin.X + 520, origin.Y);
            

            VTexturedSprite matrixBack = createSprite("content/matrix/base01");
            matrixBack.getBoundingBox().setOriginToCenter();
            matrixBack.getBoundingBox().setPosition(origin);

            // Also creates the rotation icons and starts the round timer.
            createLcd(); 
            
            VTexturedSprite goal = createSprite("content/matrix/blocks/goal");
            goal.getBoundingBox().setOriginToCenter();
            goal.getBoundingBox().setPosition(origin.X,origin.Y);

            createGameMatrix(X, Y);     
        }
        /// <summary>
        /// Lays out X×Y cells of 50 px with no spacing, centred on `origin`. For X = 5, m = 3 and
        /// centreX = 25 + 50×2 = 125, so columns start at origin.X −125, −75, −25, +25 and +75, and
        /// the middle cell is centred on origin.X.
        /// </summary>
        public void createGameMatrix(int X, int Y) {
            int cellSpacing = 0;
            float scala = 1f; 
            float spriteSize = (50 * scala);
            matrix = new int[X, Y];
            int m = (X / 2) + 1;
            int m2 = (Y / 2) + 1;
            float centerX = spriteSize / 2 + (cellSpacing * (X - m)) + (spriteSize * (X - m));
            float centerY = spriteSize / 2 + (cellSpacing * (Y - m2)) + (spriteSize * (Y - m2));
            int startPosX = (int)(origin.X - centerX);
            int startPosY = (int)(origin.Y - centerY);
            // j is the row and i the column; x restarts at the left edge on each row while y
            // advances by one cell.
            for (int j = 0; j < Y; ++j) {
                startPosX = (int)origin.X - (int)centerX;
                for (int i = 0; i < X; ++i) {                 
                        // Adds the cell's block and records its index in `matrix` before
                        // `getBlock` can be used for this cell.
                        createGraphicsMatrix(i, j, startPosX, startPosY);
                        Block blk = getBlock(i, j);
                        blk.nativeX = startPosX;
                        blk.nativeY = startPosY;
                        // No pickups go on the centre goal cell or on the four corner start cells.
                        if (i != (dimension / 2) || j != (dimension / 2)) {
                            if ((i != 0 || j != 0) &&
                                (i != 0 || j != (dimension - 1)) &&
                                (i != (dimension - 1) || j != (dimension - 1)) &&
                                (i != (dimension - 1) || j != 0))
                                createElementOnBlock(i, j, startPosX, startPosY);
                        }
                        // Scale is passed but the block is only positioned.
                        setBlockPositionTo(blk, startPosX, startPosY, scala);
                        startPosX += (int) spriteSize + cellSpacing;  
                }
                startPosY += (int)spriteSize + cellSpacing;
            }
        }
        private void activeSmoke() {
            smoke.play();
        }
        /// <summary>
        /// Puts the block's pivot at the cell's offset from the centre and the block itself at the
        /// centre. The cell is drawn at (X, Y), while any rotation of the block turns about the
        /// board centre, so the whole grid spins as one.
        /// </summary>
        private void setBlockPositionTo(Block block, int X, int Y, float scale) {
            block.block.getBoundingBox().setOriginTo(origin.X - X, origin.Y - Y);
            block.block.getBoundingBox().setPosition(origin.X, origin.Y);
        }
        /// <summary>
        /// Inclusive at both ends: `inRange(4, 1, 4)` is true.
        /// </summary>
        public bool inRange(int val, int start, int end) {
            if (val >= start && val <= end) 
                return true;
            return false;
        }
        /// <summary>
        /// Rolls `Next(1, 30)`, giving 1–29. Fruit comes from 1–4 with the roll as its value,
        /// normal pad from 15–16, reverse pad from 17–18, bomb from 14, 19 or 20, rotate from
        /// 10–11, and the other 16 values leave the cell empty.
        /// </summary>
        public void createElementOnBlock(int i, int j, int startPosX, int startPosY) {
            Block b = getBlock(i, j);
            
            // Holes get no pickup.
            if (!b.visible) return;

            int rnd = randNumPoint.Next(1, 30);

            if (inRange(rnd, 1, 4))
                b.setPoint(rnd, startPosX, startPosY, origin, "fruit");
            if (inRange(rnd, 17, 18)) {
                b.setPoint(Resources.reversePad, startPosX, startPosY, origin, "reversepad");
                // The pad icon's pivot is shifted by 7 px, so it sits offset within the cell
                // compared with the other pickups.
                b.elementPoint.getBoundingBox().setOriginTo(origin.X - startPosX - 7, origin.Y - startPosY - 7);
            } else if (inRange(rnd, 15, 16)) {
                b.setPoint(Resources.normalPad, startPosX, startPosY, origin, "normalpad");
                b.elementPoint.getBoundingBox().setOriginTo(origin.X - startPosX - 7, origin.Y - startPosY - 7);
            }else {
                if (inRange(rnd, 14, 20))
                    b.setPoint(Resources.bomb, startPosX, startPosY, origin, "bomb");
                if (inRange(rnd, 10, 11))
                    b.setPoint(Resources.bussola, startPosX, startPosY, origin, "rotate");
            }
        }
        /// <summary>
        /// Looks up the block currently sitting at cell (i, j), which changes after each board
        /// turn.
        /// </summary>
        public Block getBlock(int i, int j) {
            return arrayBlock[matrix[i, j]];
        } 
        /// <summary>
        /// Wires and two LCD displays at fixed screen positions, then the rotation icons on the
        /// right display, then the timer.
        /// </summary>
        private void createLcd() {
            VTexturedSprite wire1 = createSprite(Resources.wire);
            VTexturedSprite wire2 = createSprite(Resources.wire);
            VTexturedSprite display1 = createSprite(Resources.lcd);
            VTexturedSprite display2 = createSprite(Resources.lcd);
            wire1.getBoundingBox().setOriginToCenter();
            display1.getBoundingBox().setOriginToCenter();
            display2.getBoundingBox().setOriginToCenter();
            wire1.getBoundingBox().setPosition(946, 357);
            wire2.getBoundingBox().setRotation((float)Math.PI);
            wire2.getBoundingBox().setPosition(388, 390);
            display1.getBoundingBox().setPosition(1040, 349);
            display2.getBoundingBox().setPosition(250, 349);

            #region rotation icon
            // Icon order follows `actualRotationIcon`: 0 right, 1 left, 2 stop, 3 the random one.
            for (int i = 0; i < proxRotation.Length; ++i) {
                string paths="";  
                switch (i){
                    case 0:
                        paths = "content/matrix/rotation/right";
                        break;
                    case 1:
                        paths = "content/matrix/rotation/left";
                        break;
                    case 2:
                        paths = "content/matrix/rotation/stop";
                        break;
                    case 3:
                        paths = "content/matrix/rotation/uhmm"; 
                        break;
                } 
                proxRotation[i] = createSprite(paths);
                proxRotation[i].getBoundingBox().setOriginToCenter();
                proxRotation[i].getBoundingBox().setPosition(1040, 344);
                proxRotation[i].getColor().setAlphaChannel(alphaIconRotation); 
            }
            // `actualRotationIcon` starts at 0 on init, so the matching icon is shown.
            proxRotation[0].getColor().setAlphaChannel(255);
            #endregion
            createTime();
        }
        /// <summary>
        /// Appends one block for the cell. The second `Block` argument is the ring number: 1 on the
        /// border, 2 one cell in, 3 and 4 further in. The centre cell is an invisible block with
        /// −1.
        /// </summary>
        public void createGraphicsMatrix(int x, int y, int startPosX, int startPosY) {
            if (x != dimension/2 || y!= dimension/2) {
            // The outer ring is always solid, so corner starts and edge moves always have ground.
            if (y == 0 || x == 0 || y == (dimension - 1) || x == (dimension - 1)) { 
                arrayBlock.Add(new Block(this, 1, startPosX, startPosY, true));
                matrix[x, y] = arrayBlock.Count - 1;  
            } else {
                    // About 6 in 19 interior cells (rolls 3–8) may become holes. They only do so
                    // when both coordinates lie outside the band m−1 … m+1 around the centre.
                    int rnd = randNumEmpty.Next(1, 20);
                    if (inRange(rnd, 3, 8)) {
                        int m = ((dimension - 1) / 2);
                        // For dimension 5, m = 2 and interior coordinates 1–3 never leave the band
                        // 1–3, so no holes appear. For dimension 9, m = 4, and holes can only land
                        // where x and y are both in {1, 2, 6, 7}.
                        if ((x < m - 1 || x > m + 1) && (y < m - 1 || y > m + 1))
                            arrayBlock.Add(new Block(this, -1, startPosX, startPosY, false));
                        else  
                        if (y == 1 || x == 1 || y == (dimension - 2) || x == (dimension - 2)) {
                            arrayBlock.Add(new Block(this, 2, startPosX, startPosY, true));
                        }
                        else if (y == 2 || x == 2 || y == (dimension - 3) || x == (dimension - 3)) {
                            arrayBlock.Add(new Block(this, 3, startPosX, startPosY, true));
                        } else if (y == 3 || x == 3 || y == (dimension - 4) || x == (dimension - 4))  {
                            arrayBlock.Add(new Block(this, 4, startPosX, startPosY, true)); 
                        }
                        matrix[x, y] = arrayBlock.Count - 1; 
                    }
                    else {
                        // No hole: the ring number is the distance from the nearest border plus 1.
                        if (y == 1 || x == 1 || y == (dimension - 2) || x == (dimension - 2)) {
                            arrayBlock.Add(new Block(this, 2, startPosX, startPosY, true));
                        }
                        else if (y == 2 || x == 2 || y == (dimension - 3) || x == (dimension - 3)) {
                            arrayBlock.Add(new Block(this, 3, startPosX, startPosY, true));
                        }
                        else if (y == 3 || x == 3 || y == (dimension - 4) || x == (dimension - 4)) {
                            arrayBlock.Add(new Block(this, 4, startPosX, startPosY, true));
                        }
                        matrix[x, y] = arrayBlock.Count - 1;
                    }
                }
            } else {
                 // The centre goal cell is an invisible block, so `checkSpherePositionOnMatrix`
                 // leaves it to the win check in the `onMoveFinish` handlers.
                 arrayBlock.Add(new Block(this, -1, startPosX, startPosY, false));
                 matrix[x, y] = arrayBlock.Count - 1; 
            }
        }
        /// <summary>
        /// Frame update. The guide overlay stops everything, a lost player ends the game, and the
        /// pause panel freezes play after the base update. Otherwise timer, shader, smoke, round
        /// logic, board turn, falling and plates advance, in that order.
        /// </summary>
        public override void onUpdate(GameTime gameTime) { 
            // While the platform guide is open, vibration is stopped and nothing else is updated.
            if (Guide.IsVisible){
                for (int i = 0; i < selectedPlayer; ++i) {
                    GamePad.SetVibration(sphere[i].myPlayer.PlayerIndex, 0, 0);
                }
                return;
            }     
                
            // Fewer pads in game than spheres means a player left. After the first pass,
            // `terminateNoPlay` sends later updates down the normal path while the fade-out runs.
            if (PadResources.numPlayersInGame < selectedPlayer && !terminateNoPlay) {
                terminateNoPlay = true; 
                
        
                SoundsResources.effect.play("power_down");
                ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                r.setNumPlayer(selectedPlayer);
                r.setMessage("Finished game. A challenger has abandoned the game.");
                nameNextContext = "ResultContext";
                getTransitionOut().run();              
        }
        else {
            base.onUpdate(gameTime);
            
            // Pause still lets the base context update, but freezes the timer and all game logic.
            if (pausePanel.isVisible())
                return;
            
            // The timer only runs while every sphere still in play has a connected pad, so
            // unplugging a live player's pad stops the clock.
            int padsConnected = getConnectedPad(); 
            if(padsConnected == selectedPlayerInGame) 
                timerTime.update(gameTime);  

            // The shader parameter oscillates between −0.01 and +0.01 as `shaderMove` grows by
            // 0.01 per update.
            if (LevelsManager.levels[levelChoose, 1] != null) {
                shaderMove += 0.01f;
                scalarShader.SetValue(((float)Math.Sin(shaderMove)) * .01f); 
            }
            smoke.update(gameTime);
            // `checkSphere` may start a turn and moves spheres, and then `checkRotationMatrix`
            // advances or finishes a turn in the same update.
            checkSphere();
            checkRotationMatrix();
            
            for (int i = 0; i < selectedPlayer; ++i) {
                if (sphere[i].falling && !sphere[i].gameOver)
                    sphere[i].animateFalling();
            }
            // Plates and countdowns only update when neither the board nor the trap is turning.
            if (!matrixInRotation && !trapRotate.rotation) checkSphereMovement(gameTime);
            if (trapRotate.rotation) {
                trapRotate.updateTimer(gameTime);
                trapRotate.setBuffer(getGPUBuffer().getBackTexture(), sphere, strTime);  
            }
        }
    }
        /// <summary>
        /// Counts spheres that are neither falling nor out and whose pad reports connected;
        /// compared in `onUpdate` with `selectedPlayerInGame`.
        /// </summary>
        public int getConnectedPad() {
            int ct = 0;
            for (int i = 0; i < selectedPlayer; ++i) {
                if (!sphere[i].falling && !sphere[i].gameOver && GamePad.GetState(sphere[i].myPlayer.PlayerIndex).IsConnected) { ct++; }
            }
            return ct; 
        }
        /// <summary>
        /// Per sphere: advances its countdown and plate, hides the plate while the sphere cannot
        /// act, and otherwise places it once and keeps spinning it.
        /// </summary>
        public void checkSphereMovement(GameTime gameTime) {

            if (reconnectPanel.isVisible() || pausePanel.isVisible())
                return; 

            for (int i = 0; i < selectedPlayer; ++i) {
                if (sphere[i].countdownActive && !sphere[i].gameOver) sphere[i].updateCountDown(gameTime);
                if (!sphere[i].gameOver) sphere[i].updatePositionPlate();

                // A sphere that is moving or has already moved this round, a turning board, or a
                // lost sphere all hide the plate by alpha 0.
                if (sphere[i].inMove ||
                    matrixInRotation ||
                    sphere[i].hasMoved || sphere[i].gameOver) {

                    sphere[i].activePlate(false);
                    sphere[i].position.getColor().setAlphaChannel(0);
                } else {
                    // `positionPlateActive` makes placement happen once per idle period, not every
                    // update.
                    if (!sphere[i].positionPlateActive) {
                        sphere[i].activePlate(true);
                        sphere[i].positioningPlate(matrix, dimension, arrayBlock);
                        sphere[i].position.getColor().setAlphaChannel(255);
                    }
                    // This local `rot` is the plate's own angle, advanced by 0.05 rad per update,
                    // not the board angle field.
                    float rot = sphere[i].position.getBoundingBox().getRotation();
                    sphere[i].position.getBoundingBox().setRotation(rot+0.05f);
                }
            }
        }
        /// <summary>
        /// Shifts the outer ring of the square sub-grid starting at (start, start) with side
        /// `subdim` by one position. The result depends only on `actualRotationIcon`, and any value
        /// other than 0 or 1 leaves `matrix` unchanged.
        /// </summary>
        public void rotateMatrix(int start, int subdim, int direction) {
            if (actualRotationIcon == 0) { 
                List<int> p1 = new List<int>();
                List<int> p2 = new List<int>();
                List<int> p3 = new List<int>();
                List<int> p4 = new List<int>();

                // Corners, in order: top-left, top-right, bottom-right, bottom-left, with x as
                // column and y as row.
                int primoElemento = matrix[start, start];
                int secondoElemento = matrix[start + subdim - 1, start];
                int terzoElemento = matrix[start + subdim - 1, start + subdim - 1];
                int quartoElemento = matrix[start, start + subdim - 1];

                // Edges without corners: p1 is the top row and p3 the bottom row, both left to
                // right; p2 is the right column and p4 the left column, both top to bottom.
                for (int i = start + 1; i < subdim - 1 + start; ++i) {
                    p1.Add(matrix[i, start]);
                    p3.Add(matrix[i, subdim - 1 + start]);
                }
                for (int i = start + 1; i < subdim - 1 + start; ++i) {
                    p2.Add(matrix[subdim + start - 1, i]);
                    p4.Add(matrix[start, i]);
                }

                // With y growing downward, this moves every index clockwise on screen: top-left to
                // top-right, top-right to bottom-right, and so on.
                matrix[start + subdim - 1, start] = primoElemento;
                matrix[start + subdim - 1, start + subdim - 1] = secondoElemento;
                matrix[start, start + subdim - 1] = terzoElemento;
                matrix[start, start] = quartoElemento;


                // The top edge becomes the right edge in the same order, and the right edge
                // becomes the bottom edge reversed. The bottom edge becomes the left edge in the
                // same order, and the left edge becomes the top edge reversed.
                for (int i = start + 1, c = 0; i < subdim + start - 1; ++i, ++c)
                    matrix[subdim + start - 1, i] = p1[c];
                for (int i = start + 1, c = p2.Count - 1; i < subdim + start - 1; ++i, --c)
                    matrix[i, subdim + start - 1] = p2[c];
                for (int i = start + 1, c = 0; i < subdim + start - 1; ++i, ++c)
                    matrix[start, i] = p3[c];
                for (int i = start + 1, c = p2.Count - 1; i < subdim + start - 1; ++i, --c)
                    matrix[i, start] = p4[c]; 
            } else if (actualRotationIcon == 1) { 
                List<int> p1 = new List<int>();
                List<int> p2 = new List<int>();
                List<int> p3 = new List<int>();
                List<int> p4 = new List<int>();

                int primoElemento = matrix[start, start];
                int secondoElemento = matrix[start + subdim - 1, start];
                int terzoElemento = matrix[start + subdim - 1, start + subdim - 1];
                int quartoElemento = matrix[start, start + subdim - 1];

                for (int i = start + 1; i < subdim - 1 + start; ++i) {
                    p1.Add(matrix[i, start]);
                    p3.Add(matrix[i, subdim - 1 + start]);
                }
                for (int i = start + 1; i < subdim - 1 + start; ++i) {
                    p2.Add(matrix[subdim + start - 1, i]);
                    p4.Add(matrix[start, i]);
                }

                // The opposite direction: bottom-right to top-right, bottom-left to bottom-right,
                // top-left to bottom-left, top-right to top-left.
                matrix[start + subdim - 1, start] = terzoElemento;
                matrix[start + subdim - 1, start + subdim - 1] = quartoElemento;
                matrix[start, start + subdim - 1] = primoElemento;
                matrix[start, start] = secondoElemento;


                // The right edge becomes the top edge and the left edge the bottom edge, both in
                // the same order. Below, the bottom and top edges become the right and left edges
                // reversed.
                for (int i = start + 1, c = 0; i < subdim + start - 1; ++i, ++c) { 
                    matrix[i, start] = p2[c];                  
                    matrix[i, subdim + start - 1] = p4[c];
                }
                for (int i = start + 1, c = p3.Count - 1; i < subdim + start - 1; ++i, --c) {
                    matrix[subdim + start - 1, i] = p3[c];   
                    matrix[start, i] = p1[c];
                }
               
            }  
        }
        /// <summary>
        /// Recomputes each block's `nativeX`/`nativeY` from its new cell, using the same 50 px
        /// layout as `createGameMatrix`. Spheres moving to `getBlock` of a cell then land on the
        /// right pixels after a turn.
        /// </summary>
        public void calculateCoordinate() {
            int cellSpacing = 0;
            float scala = 1;
            float spriteSize = (50 * scala);
            int m = (dimension / 2) + 1;
            int m2 = (dimension / 2) + 1;
            float centerX = spriteSize / 2 + (cellSpacing * (dimension - m)) + (spriteSize * (dimension - m));
            float centerY = spriteSize / 2 + (cellSpacing * (dimension - m2)) + (spriteSize * (dimension - m2));
            int startPosX = (int)(origin.X - centerX);
            int startPosY = (int)(origin.Y - centerY);
            for (int j = 0; j < (dimension); ++j) {
                startPosX = (int)origin.X - (int)centerX;
                for (int i = 0; i < (dimension); ++i) {
                    Block b = getBlock(i, j);
                    b.nativeX = startPosX;
                    b.nativeY = startPosY;
                    startPosX += (int)spriteSize + cellSpacing;
                }
                startPosY += (int)spriteSize + cellSpacing;
            }


        }
        /// <summary>
        /// Animates a running turn. `rot` advances by `rotationStep`, and within 0.5 rad of the
        /// target the step loses 0.0001 per update, easing out. A 0.01 step runs out after about
        /// 100 such updates.
        /// </summary>
        public void checkRotationMatrix() {
            if (matrixInRotation) {
                if (rotationStep > 0) {
                    matrixInRotation = true;
                    // Passing the target angle ends the turn: every sphere may move again, and the
                    // logical grid is rotated to match.
                    if (rot > numRotation * (Math.PI / 2)) {
                        for (int i = 0; i < selectedPlayer; ++i) {
                            sphere[i].hasMoved = false;
                        }

                        matrixInRotation = false;
                        recalculateMatrix();
                        return;
                    }
                    rot += rotationStep;
                    // Decelerating in the last 0.5 rad before the target.
                    if (rot > (numRotation * (Math.PI / 2)) - 0.5)
                        rotationStep -= .0001f;
                } else if (rotationStep < 0) {
                    // Mirror of the branch above for a negative step, with the target approached
                    // from above.
                    matrixInRotation = true;
                    if (rot < numRotation * (Math.PI / 2)) {
                        for (int i = 0; i < selectedPlayer; ++i) {
                            sphere[i].hasMoved = false;
                        }

                        matrixInRotation = false;
                        recalculateMatrix();
                        return;
                    }
                    rot += rotationStep;
                    if (rot < (numRotation * (Math.PI / 2)) + 0.5) rotationStep += .0001f;
                } else {
                    // A step of exactly zero also finishes the turn at once.
                    for (int i = 0; i < selectedPlayer; ++i) {
                        sphere[i].hasMoved = false;
                    }
                    matrixInRotation = false;
                    recalculateMatrix();
                }
                 
                // The gears and every block share the same absolute angle, so the board spins as
                // one piece.
                gear.getBoundingBox().setRotation(rot);
                gear2.getBoundingBox().setRotation(rot);
                gear3.getBoundingBox().setRotation(rot);
                for (int j = 0; j < dimension; ++j) {
                    for (int i = 0; i < dimension; ++i) {
                            getBlock(i, j).rotate(rot);
                    }
                }

            } 
        }
        /// <summary>
        /// Permutes each ring from the outside in, refreshes pixel positions, applies what lies
        /// under each sphere, and then draws the next icon. `rotateMatrix` runs before
        /// `loadProxRotation`, so it still sees the icon of the turn just animated.
        /// </summary>
        public void recalculateMatrix() {
            // For dimension 5: ring 0 with side 5, then ring 1 with side 3. The centre cell is
            // never moved.
            for (int i = dimension / 2, c = dimension, k = 0; k < i; ++k) {
                rotateMatrix(k, c, 0);
                c -= 2;
            }
            calculateCoordinate();
            refreshPoint();
            loadProxRotation();
        }
        /// <summary>
        /// Ends the round only when every sphere is out.
        /// </summary>
        public void checkGameOver() {
            int pl = 0;
            for (int i = 0; i < selectedPlayer; ++i) {
                if (sphere[i].gameOver) pl++; 
            }
            if (pl == selectedPlayer) {

                //GAME OVER
                endGame = true;
                if (endGame) {
                    SoundsResources.effect.play("power_down");
                    ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                    r.setNumPlayer(selectedPlayer);
                    r.setMessage("Game Over");
                    nameNextContext = "ResultContext";
                    getTransitionOut().run();
                }
            }
        }
        /// <summary>
        /// Spheres keep their cell indices through a turn, so this applies the effect of whatever
        /// block now lies under each living sphere and restarts its countdown.
        /// </summary>
        public void refreshPoint() {
            for (int i = 0; i < selectedPlayer; ++i) {
                if (!sphere[i].gameOver) checkSpherePositionOnMatrix(sphere[i]);
                if (!sphere[i].countdownActive && !sphere[i].gameOver)
                    sphere[i].activeCountDown();
            }  
        }
        /// <summary>
        /// Resets the eyes of the first `selectedPlayerInGame` spheres. It then picks a random icon
        /// from 0 to 3 and shows it; the previous icon was hidden by `activeMatrixRotation`.
        /// </summary>
        public void loadProxRotation() { 
            for (int i = 0; i < selectedPlayerInGame; ++i)
                sphere[i].eyes.loadTexture(Resources.eye[0]);
            actualRotationIcon = randRotation.Next(0, 4); 
                proxRotation[actualRotationIcon].getColor().setAlphaChannel(255); 
        }
        /// <summary>
        /// Checked only after a board turn or a "stop" round, not when a sphere arrives. A hole
        /// away from the centre row and column drops the sphere. Otherwise a visible pickup takes
        /// effect and is then hidden, so each pickup works once.
        /// </summary>
        public void checkSpherePositionOnMatrix(Sphere mySphere) {
            Block b = getBlock(mySphere.idxPosX, mySphere.idxPosY);
            // A sphere standing on a hole falls and leaves play, which lowers the count the timer
            // check uses.
            if (!b.visible && mySphere.idxPosX != dimension/2 && mySphere.idxPosY != dimension/2) {
                mySphere.hasMoved = true;
                selectedPlayerInGame--;
                mySphere.doFall(); 
            } else { 
                if (b.elementPoint == null) return; 
                if (b.elementPoint.getElementName().Equals("fruit") && b.elementPoint.isVisible()) { 
                     mySphere.animatePoint(trapRotate.goodVisual);
                }
                // A bomb drops the sphere and turns its block into a hole for the rest of the
                // round.
                if (b.elementPoint.getElementName().Equals("bomb") && b.elementPoint.isVisible()) {
                    mySphere.hasMoved = true;
                    selectedPlayerInGame--;
                    mySphere.doFall();
                    b.block.setVisible(false);
                    b.visible = false;  
                }
                // A rotate pickup starts the trap, which pauses moves and round decisions while it
                // runs.
                if (b.elementPoint.getElementName().Equals("rotate") && b.elementPoint.isVisible()) {
                    rotateBuffer(); 
                }
                if (b.elementPoint.getElementName().Equals("reversepad") && b.elementPoint.isVisible()) {
                    SoundsResources.effect.play("Fast swoosh reverb");
                    mySphere.animateString("reversed controls", trapRotate.goodVisual);
                    mySphere.padTexture.loadTexture(Resources.reversePad);
                    mySphere.reversePad = true;
                }
                if (b.elementPoint.getElementName().Equals("normalpad") && b.elementPoint.isVisible()) {
                    SoundsResources.effect.play("Fast swoosh reverb");
                    mySphere.animateString("normal controls", trapRotate.goodVisual);
                    mySphere.padTexture.loadTexture(Resources.normalPad);
                    mySphere.reversePad = false;
                }
                // Hides the pickup so a later check of the same cell does nothing.
                b.elementPoint.setVisible(false);  
            }
        }
        /// <summary>
        /// Hands the current back texture, the spheres and the timer text to the trap, then starts
        /// it.
        /// </summary>
        private void rotateBuffer() {
            SoundsResources.effect.play("rotate");
            trapRotate.setBuffer(getGPUBuffer().getBackTexture(), sphere, strTime);
            trapRotate.start();
        }
        /// <summary>
        /// Called when sphere 0's move ends. It marks the sphere as done for this round and
        /// declares it the winner if it stopped on the centre cell. Handlers 2–4 have the same
        /// behaviour.
        /// </summary>
        public void onMoveFinish1(Sphere me) {  
            me.hasMoved = true;
            me.eyes.loadTexture(Resources.eye[0]);

            if (me.idxPosX == (dimension / 2) && me.idxPosY == (dimension / 2)) {
                 
                //game over

                endGame = true;
                if (endGame) {
                    ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                    r.setNumPlayer(selectedPlayer);
                    r.setMessage("W I N N E R :      " + me.myPlayer.Gamertag);
                    nameNextContext = "ResultContext";
                    getTransitionOut().run();

                }
            }
        }
        /// <summary>
        /// Direction 0 only draws a new icon. Otherwise it counts a quarter turn toward the new
        /// target angle, sets the step, starts the animation, replays the smoke and changes the
        /// living spheres' eyes.
        /// </summary>
        public void activeMatrixRotation(float direction) {
            proxRotation[actualRotationIcon].getColor().setAlphaChannel(0);
            if (direction == 0) {
                loadProxRotation();
            } else {
                SoundsResources.effect.play("hydraulic_motor"); 
                if (direction < 0) numRotation--; else numRotation++;
                rotationStep = direction;
                matrixInRotation = true; 
                this.smoke.restart();
                for (int i = 0; i < selectedPlayerInGame; ++i)
                    sphere[i].eyes.loadTexture(Resources.eye[5]); 
            }
        }
        /// <summary>
        /// Called once all spheres have finished the round. It frees the living spheres to move
        /// again and acts on the shown icon.
        /// </summary>
        public void decideRotation() {
            for( int i = 0; i < selectedPlayer; ++i)
                if(!sphere[i].gameOver) sphere[i].hasMoved = false;
            switch (actualRotationIcon) {
                case 0:
                    activeMatrixRotation(.01f);
                    break;
                case 1:
                    activeMatrixRotation(-.01f);
                    break;
                case 2:
                    // "Stop" applies pickups at once, since no turn will trigger
                    // `recalculateMatrix`, and then draws the next icon.
                    matrixInRotation = false;
                    refreshPoint();
                    activeMatrixRotation(0);
                    break;
                case 3:
                    // `Next(1, 3)` yields 1 or 2. The icon is rewritten after
                    // `activeMatrixRotation` has hidden icon 3, so `rotateMatrix` later sees 0 or
                    // 1 matching the chosen direction.
                    int rnd = randRotationSense.Next(1,3);
                    if (rnd == 1) {
                        activeMatrixRotation(-.01f);
                        actualRotationIcon = 1;
                    } else {
                        activeMatrixRotation(.01f);
                        actualRotationIcon = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// Finish handler bound to pad 1's sphere; same behaviour as `onMoveFinish1`.
        /// </summary>
        public void onMoveFinish2(Sphere me) {
            me.hasMoved = true;
            me.eyes.loadTexture(Resources.eye[0]);

            if (me.idxPosX == (dimension / 2) && me.idxPosY == (dimension / 2)) {
                
                //game over

                endGame = true;
                if (endGame) {
                    ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                    r.setNumPlayer(selectedPlayer);
                    r.setMessage("W I N N E R :      " + me.myPlayer.Gamertag);
                    nameNextContext = "ResultContext";
                    getTransitionOut().run();
                     
                }
            }
        }
        /// <summary>
        /// Finish handler bound to pad 2's sphere; same behaviour as `onMoveFinish1`.
        /// </summary>
        public void onMoveFinish3(Sphere me) {
            me.hasMoved = true;
            me.eyes.loadTexture(Resources.eye[0]);

            if (me.idxPosX == (dimension / 2) && me.idxPosY == (dimension / 2)) {
                 
                //game over

                endGame = true;
                if (endGame) {
                    ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                    r.setNumPlayer(selectedPlayer);
                    r.setMessage("W I N N E R :      " + me.myPlayer.Gamertag);
                    nameNextContext = "ResultContext";
                    getTransitionOut().run();
                     
                }
            }
        }
        /// <summary>
        /// Finish handler bound to pad 3's sphere; same behaviour as `onMoveFinish1`.
        /// </summary>
        public void onMoveFinish4(Sphere me) {
            me.hasMoved = true;
            me.eyes.loadTexture(Resources.eye[0]);

            if (me.idxPosX == (dimension / 2) && me.idxPosY == (dimension / 2)) {
                 
                //game over

                endGame = true;
                if (endGame) {
                    ResultContext r = (ResultContext)_screenParent.getScreenContext("ResultContext");
                    r.setNumPlayer(selectedPlayer);
                    r.setMessage("W I N N E R :      " + me.myPlayer.Gamertag);
                    nameNextContext = "ResultContext";
                    getTransitionOut().run();
                }
            }
        }
        /// <summary>
        /// The pause and reconnect panels take over input while visible. The controller pad decides
        /// disconnect and pause. Otherwise each sphere reads its own pad.
        /// </summary>
        public override void onInput(XnaInput.Input gameInput) {

            if (pausePanel.isVisible()) {
                checkPauseCommand(gameInput);

            } else if (reconnectPanel.isVisible()) {
                checkReconnectCommand(gameInput);

            } else { 
                // The panel is turned by π when `trapRotate.goodVisual` is false, as the pause
                // panel is below.
                if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected) {
                    if (trapRotate.goodVisual)
                        reconnectPanel.getBoundingBox().setRotation(0);
                    else
                        reconnectPanel.getBoundingBox().setRotation((float)Math.PI);
                    reconnectPanel.setVisible(true); 
                }                
                else if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.Back)) {
                    // Vibration is stopped before pausing so no pad keeps rumbling behind the
                    // panel.
                    for (int i = 0; i < selectedPlayer; ++i) {
                        GamePad.SetVibration(sphere[i].myPlayer.PlayerIndex, 0, 0);
                    }
                    if (trapRotate.goodVisual)
                        pausePanel.getBoundingBox().setRotation(0);
                    else
                        pausePanel.getBoundingBox().setRotation((float)Math.PI);
                    pausePanel.setVisible(true);  
                } else {

                    // No moves are accepted while the board is turning.
                    if (matrixInRotation) {
                        return;
                    }
                    for (int i = 0; i < selectedPlayer; ++i) {
                        int p = padIndexesGamer[i];
                        if (sphere[i].inMove) {
                            continue;
                        }
                        // A sphere gets one move per round: once `hasMoved` is set by its finish
                        // handler it waits for the next decision. Falling or lost spheres and a
                        // running trap also block input.
                        if (sphere[i].hasMoved || sphere[i].falling || sphere[i].gameOver || trapRotate.rotation)
                            continue;

                        #region MOVE_SPHERE






                        // Right normally steps x by +1. With reversed controls it steps −1, using
                        // a different eye texture. A successful shift sends the sphere to the new
                        // cell's block and stops its countdown.
                        if ((gameInput.GamePads[(PlayerIndex)p].JustPressedLeftThumbSticksX(1) ||
                            gameInput.GamePads[(PlayerIndex)p].JustPressedLeftDPadRight(ButtonState.Pressed))) {
                            if (!sphere[i].reversePad) {
                                if (sphere[i].shiftX(1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[4]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            } else {
                                if (sphere[i].shiftX(-1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[3]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            }
                        }


                        if ((gameInput.GamePads[(PlayerIndex)p].JustPressedLeftThumbSticksX(-1) ||
                            gameInput.GamePads[(PlayerIndex)p].JustPressedLeftDPadLeft(ButtonState.Pressed))) {
                            if (!sphere[i].reversePad) {
                                if (sphere[i].shiftX(-1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[4]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            } else {
                                if (sphere[i].shiftX(1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[3]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            }
                        }


                        // Up steps y by −1 because rows grow downward; reversed controls step +1
                        // instead.
                        if ((gameInput.GamePads[(PlayerIndex)p].JustPressedLeftThumbSticksY(1) ||
                            gameInput.GamePads[(PlayerIndex)p].JustPressedLeftDPadUp(ButtonState.Pressed))) {
                            if (!sphere[i].reversePad) {
                                if (sphere[i].shiftY(-1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[2]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            } else {
                                if (sphere[i].shiftY(1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[1]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            } 
                        }





                        if ((gameInput.GamePads[(PlayerIndex)p].JustPressedLeftThumbSticksY(-1) ||
                            gameInput.GamePads[(PlayerIndex)p].JustPressedLeftDPadDown(ButtonState.Pressed))) {
                            if (!sphere[i].reversePad) {
                                if (sphere[i].shiftY(1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[1]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            } else {
                                if (sphere[i].shiftY(-1, dimension, matrix, arrayBlock)) {
                                    sphere[i].eyes.loadTexture(Resources.eye[2]);
                                    sphere[i].moveTo(getBlock(sphere[i].idxPosX, sphere[i].idxPosY));
                                    sphere[i].countdownActive = false;
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
        } 
        /// <summary>
        /// The first pad, checked from One to Four, that presses Start becomes the controller pad.
        /// In a one-player game it also becomes the pad that moves the sphere.
        /// </summary>
        private void checkReconnectCommand(XnaInput.Input gameInput) {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i = (PlayerIndex)((int)i + 1)) {
                if (gameInput.GamePads[i].JustPressed(Buttons.Start)) {
                    PadResources.controllerPadIdx = i;
                    reconnectPanel.setVisible(false); 
                    if (selectedPlayer == 1) padIndexesGamer[0] = (int)i;
                    return;
                }
            }
        }
        /// <summary>
        /// B leaves for the main menu through the fade-out, and A resumes play.
        /// </summary>
        private void checkPauseCommand(XnaInput.Input gameInput) {
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B)) {
                nameNextContext = "mainScreenContext";
                getTransitionOut().run();
            }
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A)) {
                pausePanel.setVisible(false);
                return;
            }
        }
        /// <summary>
        /// Lowers the back buffer's alpha by 15 per tick; from 255 it reaches 0 on the 17th tick.
        /// It then stops the music and the transition, restores full alpha for the next use, and
        /// activates `nameNextContext`.
        /// </summary>
        public void updateTransition() {
            if (getTransitionOut().isFinished())
                return;
            int a = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();
            a -= 15;
            if (a <= 0) {
                getSoundContext().stop();
                getTransitionOut().stop();
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
            }
            else
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(a);
        }
        /// <summary>
        /// Resets every sphere and puts sphere i at the corner for its array position. This differs
        /// from `prepareSphere`, which uses the pad index.
        /// </summary>
        private void resetSphere() {
            selectedPlayerInGame = selectedPlayer;
            for (int i = 0; i < selectedPlayer; ++i) { 
                sphere[i].resetMe();
                Block b = null;
                switch (i) {
                    case 0:
                        b = getBlock(0, 0);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(0, 0);
                        break;
                    case 1:
                        b = getBlock(0, dimension - 1);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(0, dimension - 1);
                        break;
                    case 2:
                        b = getBlock(dimension - 1, 0);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(dimension - 1, 0);
                        break;
                    case 3:
                        b = getBlock(dimension - 1, dimension - 1);
                        sphere[i].setPosition(b.nativeX, b.nativeY);
                        sphere[i].setIndices(dimension - 1, dimension - 1);
                        break;
                }
            } 
        }

        /// <summary>
        /// Check sphere of all players. If all these don't move or if players sphere isn't falling
        /// on hole of matrix, in game-matrix doesn't rotate. 
        /// </summary>
        private void checkSphere() {
            // `plR` counts spheres that are finished for this round: moved, falling or out.
            int plR = 0;
            if (!matrixInRotation && !trapRotate.rotation) {
                for (int i = 0; i < selectedPlayer; ++i) {
                    if (sphere[i].hasMoved || sphere[i].falling || sphere[i].gameOver)
                        plR++;
                }
                // Every sphere being finished triggers the next board decision. This is skipped
                // while a turn or the trap is running, so `decideRotation` runs once per round.
                if (plR == selectedPlayer) {
                    decideRotation();
                }
            }
            // Point animations and in-progress moves continue every update, even during turns.
            for (int i = 0; i < selectedPlayer; ++i) {
                if (sphere[i].isPointAnimated && !sphere[i].gameOver) sphere[i].refreshPointAnimation();
                if (sphere[i].inMove && !sphere[i].gameOver) sphere[i].move();
            }
        }
    }
}
