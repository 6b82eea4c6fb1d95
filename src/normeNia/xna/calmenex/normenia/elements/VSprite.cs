/*
 * Declares an empty internal class that has no members or behaviour.
 */
namespace normeNia.xna.calmenex.normenia.elements
{
    class VSprite
    {
    }
}
