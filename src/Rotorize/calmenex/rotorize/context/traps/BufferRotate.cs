/*
 * Animates a half-turn of a sprite over timer ticks. start records the sprite's current rotation
 * and runs the timer, whose tick callback is update. Each tick adds Pi/120 to angle and applies
 * base rotation plus angle to the buffer, the time label and the active spheres' panels, until
 * angle reaches Pi. setBuffer must come before start, and updateTimer must pass game time to the
 * timer.
 */
using System;
using Microsoft.Xna.Framework;
using ROTORIZE.Rotorize.sphere;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.elements;

namespace Rotorize.calmenex.rotorize.context.traps
{
    public class BufferRotate
    {
        private VTexturedSprite buffer = null;
        private VFpsTimer timer = null;
        private float rot = 0;
        private VStringElement strTime = null;

        public bool rotation = false;
        public bool goodVisual = true;
        private double angle = 0;
        private Sphere[] spheres = null;

        public BufferRotate()
        {
            timer = new VFpsTimer(60);
            timer.setTickCallBack(new VFpsTimer.onTickDelegate(update));
        }

        public void setBuffer(VTexturedSprite buff, Sphere[] spheres, VStringElement strTime)
        {
            this.spheres = spheres;
            this.strTime = strTime;
            buffer = buff;
        }

        public void start()
        {
            angle = 0;
            rot = buffer.getBoundingBox().getRotation();
            rotation = true;
            // goodVisual flips on every start, so it alternates between consecutive runs.
            goodVisual = !goodVisual;
            timer.run();
        }

        public void updateTimer(GameTime gameTime)
        {
            timer.update(gameTime);
        }
        private void update()
        {
            if (angle >= Math.PI)
            {
                angle = 0;
                rotation = false;
                timer.stop();
            }
            else
            {
                angle += MathHelper.Pi / 120;
                
                // Scale is sin(angle)+1, which is 1 at the start, 2 at angle Pi/2 and back to
                // about 1 near Pi.
                buffer.getBoundingBox().setScale((float)Math.Sin(angle)+1, (float)Math.Sin(angle)+1);
                buffer.getBoundingBox().setRotation(rot + (float)angle);

                for (int i = 0; i < PadResources.numPlayersInGame; i++)
                    spheres[i].rotatePanel(rot + (float)angle);

                strTime.getBoundingBox().setRotation(rot + (float)angle);
                
            }
        }
    }
}
