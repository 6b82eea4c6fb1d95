/*
 * A base for components that release their resources through an overridable hook.
 */
#region Using directives
using System;
using normeNia.xna.calmenex.normenia.constants;
#endregion

namespace normeNia.xna.calmenex.normenia.elements.generics
{
    public class VDisposableComponent : IDisposable, Commons.interfaces.VDisposable
    {
        protected bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Dispose calls this with true. The onDisposing hook runs only when disposing is true and
        /// _disposed is false.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    onDisposing();
                }
            }
        }
        /// <summary>
        /// Subclasses override this to free their own resources; the base version does nothing.
        /// </summary>
        public virtual void onDisposing()
        {
        }
    }
}
