using System;

namespace Agilent.Apa
{
    public static partial class ArrayMath
    {
        /// <summary>
        /// Solves the n by n linear system a*x = b by Gaussian elimination with partial pivoting.
        /// a and b are overwritten. Returns false if the system is singular
        /// </summary>
        /// <param name="n"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static Boolean SolveLinearEquations(Int32 n, double[,] a, double[] b, double[] x)
        {
            // Swaps rows so the largest remaining entry in column k is the pivot, which keeps
            // every factor within [-1, 1] and limits rounding growth.
            Int32 i, j, k, pivot;
            double temp, factor;
            for (k = 0; k < n; k++)
            {
                pivot = k;
                for (i = k + 1; i < n; i++)
                {
                    if (System.Math.Abs(a[i, k]) > System.Math.Abs(a[pivot, k]))
                    {
                        pivot = i;
                    }
                }
                // Only an exact zero counts as singular, so a tiny pivot is accepted; n = 0
                // returns true untouched.
                if (a[pivot, k] == 0)
                {
                    return false;
                }
                // Columns left of k are never read again, so only k..n-1 are swapped.
                for (j = k; j < n; j++)
                {
                    temp = a[k, j];
                    a[k, j] = a[pivot, j];
                    a[pivot, j] = temp;
                }
                temp = b[k];
                b[k] = b[pivot];
                b[pivot] = temp;

                for (i = k + 1; i < n; i++)
                {
                    // For example, pivot row [2, 4] and row [1, 3] give factor 0.5, so the row
                    // becomes [0, 1].
                    factor = a[i, k] / a[k, k];
                    for (j = k; j < n; j++)
                    {
                        a[i, j] -= factor * a[k, j];
                    }
                    b[i] -= factor * b[k];
                }
            }
            // Back substitution runs upward because x[i] needs every later x; each a[i,i] passed
            // the zero check.
            for (i = n - 1; i >= 0; i--)
            {
                temp = b[i];
                for (j = i + 1; j < n; j++)
                {
                    temp -= a[i, j] * x[j];
                }
                x[i] = temp / a[i, i];
            }
            return true;
        }
    }
}
