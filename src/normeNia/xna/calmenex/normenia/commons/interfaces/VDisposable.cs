/*
 * Declares an internal interface whose implementers supply a parameterless onDisposing method.
 */
namespace normeNia.xna.calmenex.normenia.Commons.interfaces
{
    interface VDisposable
    {
        void onDisposing();
    }
}
