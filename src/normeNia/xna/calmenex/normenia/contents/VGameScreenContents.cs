using normeNia.xna.calmenex.normenia.managers;

namespace normeNia.xna.calmenex.normenia.contents {
    /// <summary>
    /// Holds screen load and dispose hooks; both are empty and not virtual, so derived classes
    /// cannot override them.
    /// </summary>
    public abstract class VGameScreenContents {
        /// <summary>
        /// Executado ao carregar a tela.
        /// </summary>
        public void onLoadingScreen() {

        }

        /// <summary>
        /// Executado ao desativar a tela.
        /// </summary>
        public void onDisposingScreen() {

        }
    }
}
