/*
 * Keeps one shared static value, matrixDimension, initialised to 5.
 */
namespace Rotorize.calmenex.rotorize.context {
	public class MatrixData {
		public static int matrixDimension = 5;
	}
}
