/*
 * Holds the game's shared textures in static fields that stay null until load is called with a
 * ContentManager, so load must run before any drawing code reads them. Every field is static, so
 * one load serves the whole program. Instances carry no state of their own. load fills each list
 * in a fixed order and assigns the single textures by asset path.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using normeNia.xna.calmenex.normenia.managers;
namespace Rotorize.calmenex.rotorize.context
{
    public class Resources
    {        
        /// <summary>
        /// The lists are indexed from zero in the order load adds them: plate and eat each hold
        /// four textures, and eye holds seven.
        /// </summary>
        public static List<Texture2D> plate = null;
        public static List<Texture2D> eat = null;
        public static List<Texture2D> eye = null;
        public static Texture2D bomb = null;
        public static Texture2D normalPad = null;
        public static Texture2D reversePad = null;
        public static Texture2D bussola = null;
        public static Texture2D positionArrow = null;
        public static Texture2D emptyBlock = null;
        public static Texture2D invisibleBlock = null;
        public static Texture2D spherePanel = null;
        public static Texture2D lcd = null;
        public static Texture2D wire = null;
        /// <summary>
        /// Each call builds new lists, so code still holding an earlier list keeps its old
        /// contents. ContentManager caches assets by name, so a repeated call gets the same texture
        /// instances back. If an asset is missing, Load throws partway through, leaving earlier
        /// fields set and later ones unchanged.
        /// </summary>
        public static void load(ContentManager content)
        {
            plate = new List<Texture2D>();
            plate.Add(content.Load<Texture2D>("content/matrix/blocks/plate1"));
            plate.Add(content.Load<Texture2D>("content/matrix/blocks/plate2"));
            plate.Add(content.Load<Texture2D>("content/matrix/blocks/plate3"));
            plate.Add(content.Load<Texture2D>("content/matrix/blocks/plate4"));
            eat = new List<Texture2D>();
            eat.Add(content.Load<Texture2D>("content/matrix/points/eat01"));
            eat.Add(content.Load<Texture2D>("content/matrix/points/eat02"));
            eat.Add(content.Load<Texture2D>("content/matrix/points/eat03"));
            eat.Add(content.Load<Texture2D>("content/matrix/points/eat04"));
            eye = new List<Texture2D>();
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye01"));
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye02"));
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye03"));
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye04"));
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye05"));
            // The eye numbering skips here, so index 5 is eye07 and index 6 is eye09, not eye06
            // and eye07.
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye07"));
            eye.Add(content.Load<Texture2D>("content/matrix/spheres/eyes/eye09"));
            bomb = content.Load<Texture2D>("content/matrix/traps/Bomb");
            bussola = content.Load<Texture2D>("content/matrix/traps/rotate");
            normalPad = content.Load<Texture2D>("content/matrix/traps/normalPad");
            reversePad = content.Load<Texture2D>("content/matrix/traps/reversePad");
            positionArrow = content.Load<Texture2D>("content/matrix/spheres/position");
            emptyBlock = content.Load<Texture2D>("content/matrix/blocks/emptyblock");
            lcd = content.Load<Texture2D>("content/matrix/tv/tv");
            wire = content.Load<Texture2D>("content/matrix/tv/wire");
            spherePanel = content.Load<Texture2D>("content/matrix/panels/panel");
        }
        public Resources()
        {

        }
    }
}
