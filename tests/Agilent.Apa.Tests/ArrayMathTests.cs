/*
 * Checks ArrayMath's list builders, DefaultArray's fill and ramp forms, statistics, element-wise
 * arithmetic and its errors, table lookup and extrapolation, and polynomial fitting. X and Y, the
 * line y = 1 + 2x at 0..3, are shared by several tests so their answers are easy to check by hand.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Agilent.Apa.Tests
{
    public class ArrayMathTests
    {
        /// <summary>
        /// Readonly fixes the references, not the contents: a test that changed these lists would
        /// alter every test that uses them.
        /// </summary>
        private static readonly List<double> X = new List<double> { 0, 1, 2, 3 };
        private static readonly List<double> Y = new List<double> { 1, 3, 5, 7 }; // 1 + 2x

        [Fact]
        public void BuildLists()
        {
            Assert.Equal(new List<double> { 0, 1, 2 }, ArrayMath.PositiveIntegerList(3));
            Assert.Equal(new List<double> { 0, 0.5, 1 }, ArrayMath.IncrementFromZero(3, 0.5));
            Assert.Equal(new List<double> { 1, 1 }, ArrayMath.Ones(2));
            Assert.Equal(new List<double> { 0, 0 }, ArrayMath.Zeros(2));

            List<double> list = ArrayMath.Zeros(4);
            // With integer arguments only the elements at indices 1 and 2 change; the rest keep
            // their zeros.
            ArrayMath.DefaultArray(ref list, 2.0, 1, 2);
            Assert.Equal(new List<double> { 0, 2, 2, 0 }, list);
            ArrayMath.DefaultArray(ref list, 3.0);
            Assert.Equal(new List<double> { 3, 3, 3, 3 }, list);
            // Double arguments replace the list with a ramp from 0 to 2 in steps of 0.5, stop
            // included, so four elements become five.
            ArrayMath.DefaultArray(ref list, 0.0, 0.5, 2.0);
            Assert.Equal(new List<double> { 0, 0.5, 1, 1.5, 2 }, list);
        }

        [Fact]
        public void DefaultArrayExtendsPastTheEndAndStepsToANegativeStop()
        {
            List<double> list = ArrayMath.Zeros(2);
            // Reaching index 3 of a two-element list grows it to four elements rather than
            // throwing.
            ArrayMath.DefaultArray(ref list, 5.0, 1, 3);
            Assert.Equal(new List<double> { 0, 5, 5, 5 }, list);
            ArrayMath.DefaultArray(ref list, 0.0, -0.5, -2.0);
            Assert.Equal(new List<double> { 0, -0.5, -1, -1.5, -2 }, list);
            // the step, not the stop, sets the direction
            ArrayMath.DefaultArray(ref list, -2.0, 0.5, -1.0);
            // (-1 - -2) / 0.5 + 1 = 3 elements.
            Assert.Equal(new List<double> { -2, -1.5, -1 }, list);
        }

        [Fact]
        public void ListStatistics()
        {
            List<double> values = new List<double> { 2, 4, 4, 4, 5, 5, 7, 9 };
            Assert.Equal(9.0, ArrayMath.MaxValue(values));
            Assert.Equal(2.0, ArrayMath.MinValue(values));
            // Mean 5, squared deviations sum to 32, 32 / 8 = 4, root 2: the divisor is the count,
            // where count - 1 would give about 2.14.
            Assert.Equal(2.0, ArrayMath.CalculateStdDev(values), 12);
        }

        [Fact]
        public void ElementWiseArithmetic()
        {
            List<double> a = new List<double> { 1, 2, 3 };
            List<double> b = new List<double> { 4, 5, 6 };
            Assert.Equal(new List<double> { 1, 4, 9 }, ArrayMath.Pow(a, 2));
            Assert.Equal(new List<double> { 2, 4, 6 }, ArrayMath.Scale(a, 2));
            Assert.Equal(new List<double> { 5, 7, 9 }, ArrayMath.MathOperation(a, b, '+'));
            Assert.Equal(new List<double> { -3, -3, -3 }, ArrayMath.MathOperation(a, b, '-'));
            Assert.Equal(new List<double> { 4, 10, 18 }, ArrayMath.MathOperation(a, b, '*'));
            // Operand order is kept: b / a gives 4/1, 5/2, 6/3, and in the scalar calls below the
            // list is the left operand, so a - 2 gives -1, 0, 1.
            Assert.Equal(new List<double> { 4, 2.5, 2 }, ArrayMath.MathOperation(b, a, '/'));
            Assert.Equal(new List<double> { 3, 4, 5 }, ArrayMath.MathOperationScalar(a, 2, '+'));
            Assert.Equal(new List<double> { -1, 0, 1 }, ArrayMath.MathOperationScalar(a, 2, '-'));
            Assert.Equal(new List<double> { 2, 4, 6 }, ArrayMath.MathOperationScalar(a, 2, '*'));
            Assert.Equal(new List<double> { 0.5, 1, 1.5 }, ArrayMath.MathOperationScalar(a, 2, '/'));
        }

        [Fact]
        public void ArithmeticErrorsAndSignedModulus()
        {
            // Assert.Throws requires exactly System.Exception, so a derived exception type would
            // fail these checks.
            Assert.Throws<Exception>(() => ArrayMath.MathOperation(X, new List<double> { 1 }, '+'));
            Assert.Throws<Exception>(() => ArrayMath.MathOperation(X, Y, '^'));
            Assert.Throws<Exception>(() => ArrayMath.MathOperationScalar(X, 2, '^'));
            // The remainder keeps the dividend's sign, as C#'s % does: -7 % 3 is -1, where a
            // floored modulus would give 2.
            Assert.Equal(new List<double> { -1, 1, 1.5 }, ArrayMath.MathOperationScalar(new List<double> { -7, 7, 7.5 }, 3, '%'));
        }

        [Fact]
        public void LookUpAndResampleATable()
        {
            // 1.5 lies between X[1] = 1 and X[2] = 2, giving index 1, and interpolating between
            // (1, 3) and (2, 5) gives 4.
            Assert.Equal(1, ArrayMath.FindIndexLowerBound(X, 1.5));
            Assert.Equal(4.0, ArrayMath.InterpolateArray(1.5, X, Y, X.Count), 12);
            Assert.Equal(new List<double> { 2, 6 }, ArrayMath.ResampleArray(X, Y, new List<double> { 0.5, 2.5 }));
        }

        [Fact]
        public void TableExtrapolatesOutsideAndFindsNoIndexOutOfRange()
        {
            // The end segments are extended: 1 + 2(-1) = -1 and 1 + 2(5) = 11, while the index
            // search gives -1 on both sides.
            Assert.Equal(-1.0, ArrayMath.InterpolateArray(-1, X, Y, X.Count), 12);
            Assert.Equal(11.0, ArrayMath.InterpolateArray(5, X, Y, X.Count), 12);
            Assert.Equal(-1, ArrayMath.FindIndexLowerBound(X, 5));
            Assert.Equal(-1, ArrayMath.FindIndexLowerBound(X, -1));
        }

        [Fact]
        public void PolynomialCurvefitReturnsTheCoefficientsThatMadeTheData()
        {
            List<double> x = ArrayMath.PositiveIntegerList(6);
            List<double> y = new List<double>();
            foreach (double xi in x)
            {
                y.Add(1 + 2 * xi + 3 * xi * xi);
            }
            Assert.True(ArrayMath.PolynomialCurvefit(x, y, 2, out List<double> coefs));
            Assert.Equal(1.0, coefs[0], 9);
            Assert.Equal(2.0, coefs[1], 9);
            Assert.Equal(3.0, coefs[2], 9);
        }

        [Fact]
        public void PolynomialCurvefitConstantDataAndBadInputs()
        {
            Assert.True(ArrayMath.PolynomialCurvefit(X, new List<double> { 4, 4, 4, 4 }, 2, out List<double> coefs));
            // Exact equality with no tolerance: constant data must give exactly zero higher terms.
            Assert.Equal(new List<double> { 4, 0, 0 }, coefs);

            // Each call returns false: y shorter than x; all x equal, so no slope can be found;
            // degree 0; and degree 4, which needs five coefficients from four points.
            Assert.False(ArrayMath.PolynomialCurvefit(X, new List<double> { 1, 3, 5 }, 1, out coefs));
            Assert.False(ArrayMath.PolynomialCurvefit(new List<double> { 2, 2, 2, 2 }, Y, 1, out coefs));
            Assert.False(ArrayMath.PolynomialCurvefit(X, Y, 0, out coefs));
            Assert.False(ArrayMath.PolynomialCurvefit(X, Y, 4, out coefs));
        }
    }
}
