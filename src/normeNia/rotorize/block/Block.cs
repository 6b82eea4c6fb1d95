/*
 * Holds one grid cell as a textured sprite, plus an optional point sprite on top of it. The block
 * texture comes either from a name under content/matrix/blocks/ or from a 1-based index into
 * Resources.plate, and hidden blocks load the empty block texture instead. The setPoint overloads
 * differ only in where the point texture comes from. rotate and Dispose act on both sprites,
 * skipping the point while it is null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements;
using Rotorize.calmenex.rotorize.context;


namespace normeNia.rotorize.block
{
    public class Block : IDisposable
    {
        public float nativeX;
        public float nativeY;

        public VAbstractScreenContext context;
        public float rotation = 0f;
        public bool visible = true;
        public VTexturedSprite block = null;
        public VTexturedSprite elementPoint = null;

        /// <summary>
        /// When visible is false, name is ignored and emptyBlock is loaded from the same folder.
        /// </summary>
        public Block(VAbstractScreenContext context, string name, int X, int Y, bool visible)
        {
            this.context = context;  
            
            block = new VTexturedSprite(context, "block");
            //---Choose visible elements
            if (visible) 
                block.loadTexture("content/matrix/blocks/"+name);
            else
                block.loadTexture("content/matrix/blocks/emptyBlock");                              
            this.visible = visible;            
        }

        /// <summary>
        /// Works like the name-based constructor, but textures come from Resources rather than from
        /// a path built here.
        /// </summary>
        public Block(VAbstractScreenContext context, int idxGrBlock, int X, int Y, bool visible)
        {
            this.context = context;

            block = new VTexturedSprite(context, "block");
            if (visible)
            {
                // idxGrBlock counts from 1, so 3 loads plate[2]; 0 and negative values load the
                // empty block.
                if (idxGrBlock > 0)   
                    block.loadTexture(Rotorize.calmenex.rotorize.context.Resources.plate[idxGrBlock-1]);
                else
                    block.loadTexture(Rotorize.calmenex.rotorize.context.Resources.emptyBlock);                    
            }
            else
            {
                block.loadTexture(Rotorize.calmenex.rotorize.context.Resources.emptyBlock);                    
            }
            this.visible = visible;
        }

        public void setPoint(string point,int X, int Y, Vector2 origin, string name)
        {
            elementPoint = new VTexturedSprite(context, name);
            elementPoint.loadTexture(point);
            // The point sprite sits at origin, and its own origin is set to origin minus (X,Y)
            // minus 10 on each axis, so origin (400,300) with X=100 and Y=50 gives (290,240).
            elementPoint.getBoundingBox().setOriginTo(origin.X - X - 10, origin.Y - Y - 10);
            elementPoint.getBoundingBox().setPosition(origin.X, origin.Y);
        }

        public void setPoint(int point, int X, int Y, Vector2 origin, string name)
        {
            elementPoint = new VTexturedSprite(context, name);
            // point counts from 1, so point 1 loads eat[0].
            elementPoint.loadTexture(Rotorize.calmenex.rotorize.context.Resources.eat[point-1]);
            elementPoint.getBoundingBox().setOriginTo(origin.X - X - 10, origin.Y - Y - 10);
            elementPoint.getBoundingBox().setPosition(origin.X, origin.Y);
        }

        public void setPoint(Texture2D point, int X, int Y, Vector2 origin, string name)
        {
            elementPoint = new VTexturedSprite(context, name);
            elementPoint.loadTexture(point);
            elementPoint.getBoundingBox().setOriginTo(origin.X - X - 10, origin.Y - Y - 10);
            elementPoint.getBoundingBox().setPosition(origin.X, origin.Y);
        }
      
        public void rotate(float rotation)
        {
            block.getBoundingBox().setRotation(rotation);
            // elementPoint stays null until a setPoint call, hence the check.
            if (elementPoint !=null) elementPoint.getBoundingBox().setRotation(rotation);
        }

        #region IDisposable Members

        public void Dispose()
        {
            block.Dispose();
            if (elementPoint != null) elementPoint.Dispose();
        }

        #endregion
    }
}
