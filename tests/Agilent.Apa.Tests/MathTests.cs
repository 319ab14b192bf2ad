/*
 * Checks the scalar helpers of Math, which here resolves to Agilent.Apa.Math ahead of System.Math;
 * this is why the other test files write System.Math in full.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Agilent.Apa.Tests
{
    public class MathTests
    {
        [Fact]
        public void ScalarHelpers()
        {
            Assert.Equal(-1, Math.Sgn(-2.5));
            // Sgn of zero gives 1, not 0.
            Assert.Equal(1, Math.Sgn(0));
            Assert.Equal(3.0, Math.MaxValue(3.0, -1.0));
            Assert.Equal(-1.0, Math.MinValue(3.0, -1.0));
            Assert.True(Math.IsEven(4));
            Assert.False(Math.IsEven(-3));
        }

        [Fact]
        public void ClipBelowInsideAboveAndInvertedLimits()
        {
            Assert.Equal(2, Math.Clip(-5, 2, 8));
            Assert.Equal(5, Math.Clip(5, 2, 8));
            Assert.Equal(8, Math.Clip(12, 2, 8));
            // With inverted limits, low 8 above high 2, the result is 0 rather than either bound.
            Assert.Equal(0, Math.Clip(5, 8, 2));
        }

        [Fact]
        public void LinearInterpolateBetweenTwoPoints()
        {
            // Halfway from (1, 5) to (2, 9): 5 + 0.5 x 4 = 7.
            Assert.Equal(7.0, Math.LinearInterpolate(1.5, 1.0, 5.0, 2.0, 9.0), 12);
        }

        [Fact]
        public void LinearInterpolateOutsideThrowsAndEqualXGivesY1()
        {
            // A point outside x1..x2 throws exactly System.Exception; with x1 = x2 = x, y1 comes
            // back.
            Assert.Throws<Exception>(() => Math.LinearInterpolate(0.5, 1.0, 5.0, 2.0, 9.0));
            Assert.Throws<Exception>(() => Math.LinearInterpolate(2.5, 1.0, 5.0, 2.0, 9.0));
            Assert.Equal(5.0, Math.LinearInterpolate(1.0, 1.0, 5.0, 1.0, 9.0));
        }

        /// <summary>
        /// The coefficients run from the constant term up: 1 + 2 x 2 + 3 x 4 = 17.
        /// </summary>
        [Fact]
        public void EvaluatePolynomial()
        {
            // 1 + 2x + 3x^2 at x = 2
            Assert.Equal(17.0, Math.EvaluatePolynomial(new List<double> { 1, 2, 3 }, 2.0, 2), 12);
        }
    }
}
