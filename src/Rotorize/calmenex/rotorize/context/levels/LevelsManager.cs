/*
 * Holds a fixed table of ten level entries, read by row and column index.
 */
namespace Rotorize.calmenex.rotorize.context.levels
{
    class LevelsManager
    {
        /// <summary>
        /// Each row is {background texture path, shader path, third string}, so levels[i, 1] is row
        /// i's shader. Third-column values repeat across rows: "lev04" appears in rows 3 and 5.
        /// </summary>
        public static string[,] levels = new string[,] { 
        {"content/backgrounds/underwater","content/shaders/rock", "lev01"},
        {"content/backgrounds/ttt","content/shaders/invert", "lev02"},
        {"content/backgrounds/frac","content/shaders/color", "lev03"},
        {"content/backgrounds/clouds","content/shaders/rock", "lev04"},
        {"content/backgrounds/blok","content/shaders/invert", "lev05"}, 
        {"content/backgrounds/cerchi","content/shaders/color", "lev04"}, 
        {"content/backgrounds/fegato","content/shaders/invert", "lev03"}, 
        {"content/backgrounds/nuv","content/shaders/rock", "lev02"}, 
        {"content/backgrounds/sph","content/shaders/invert", "lev03"},  
        {"content/backgrounds/tende","content/shaders/color", "lev01"}
        };
    }
}
