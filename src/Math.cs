using System;
using System.Collections.Generic;
using Agilent.Apa.MfgTools.MfgUtils;

namespace Agilent.Apa
{
    /// <summary>
    /// Collection of commonly used math functions with signal processing intended applications
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// Return the sign of the value input
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int Sgn(double value)
        {
            int signReturn = 0;
            // Zero counts as positive and returns 1. NaN fails this test and returns -1.
            if (value >= 0)
            {
                signReturn = 1;
            }
            else
            {
                signReturn = -1;
            }
            return signReturn;//return positive or negative 1 depending on sign of value
        }

        /// <summary>
        /// Returns the max of the value inputs
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static double MaxValue(double value1, double value2)
        {
            // Ties, and any NaN input, return value2.
            if (value1 > value2)
            {
                return value1;
            }
            return value2;
        }

        /// <summary>
        /// Returns the min of the value inputs
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static double MinValue(double value1, double value2)
        {
            // Ties, and any NaN input, return value2.
            if (value1 < value2)
            {
                return value1;
            }
            return value2;
        }

        /// <summary>
        /// Clips an integer value such that lowwerLimit <= value <= upperLimit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns></returns>
        public static Int32 Clip(Int32 value, Int32 lowerLimit, Int32 upperLimit)
        {
            Int32 returnVal = 0;
            if (lowerLimit > upperLimit)
            {
            }
            else
            {
                // Both limits are inclusive.
                if (value < lowerLimit)
                {
                    returnVal = lowerLimit;
                }
                else if (value > upperLimit)
                {
                    returnVal = upperLimit;
                }
                else
                {
                    returnVal = value;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Returns true if value is an even number
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsEven(Int32 value)
        {
            // Comparing with 0 rather than 1 keeps negatives right, since -3 % 2 is -1.
            return value % 2 == 0;
        }

        /// <summary>
        /// Performs Linear Interpolation
        /// </summary>
        /// <param name="X"></param>
        /// <param name="X1"></param>
        /// <param name="Y1"></param>
        /// <param name="X2"></param>
        /// <param name="Y2"></param>
        /// <returns></returns>
        public static double LinearInterpolate(double X, double X1, double Y1, double X2, double Y2)
        {
            double slope = 0.0;
            // X must lie within [X1, X2]. If X1 > X2, this always throws.
            if (X < X1 || X > X2)
            {
                throw new Exception("Error in Agilent.Apa.Math.LinearIterpolate: Target (" + X.ToString() + ") not bound by X1 (" + X1.ToString() + ") and X2 (" + X2.ToString());
            }
            // When X1 equals X2, Y1 is returned rather than dividing by zero.
            if (X2 - X1 != 0)
            {
                slope = ((Y2 - Y1) / (X2 - X1));
            }
            else
            {
                return Y1;
            }
            // Example: X = 2 between (1, 10) and (3, 30) gives slope 10 and result 10 + 10*1 = 20.
            return (Y1 + (slope * (X - X1)));
        }

        /// <summary>
        /// Evaluates a polynomial which is coefficients is stored in a List
        /// </summary>
        /// <param name="polynomialCoefs"></param>
        /// <param name="evaluationPoint"></param>
        /// <param name="polynomialDegree"></param>
        /// <returns></returns>
        public static double EvaluatePolynomial(List<double> polynomialCoefs, double evaluationPoint, int polynomialDegree)
        {
            // Polynomial evaluation using Horners method
            // Link on Horners can be found at http://en.wikipedia.org/wiki/Horner's_method

            double evaluationResult = polynomialCoefs[polynomialDegree];
            // Coefficients are lowest degree first, and polynomialDegree must be a valid index.
            // Example: coefs [1, 2, 3], degree 2, x = 2 gives 3, then 2 + 2*3 = 8, then 1 + 2*8 =
            // 17.
            for (int i = polynomialDegree - 1; i >= 0; i--)
            {
                evaluationResult = polynomialCoefs[i] + (evaluationPoint * evaluationResult);
            }
            return evaluationResult;
        }
    }
}
