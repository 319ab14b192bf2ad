/*
 * Checks DspMath end to end: file output, window and kernel design, FIR and notch filtering,
 * quadrature band-pass design, I/Q down-conversion, phase, amplitude and instantaneous frequency,
 * unwrapping, adaptive averaging, decimation and resampling. Tone builds the test signals with
 * frequencies in cycles per sample, so 0.25 is four samples a period. Most checks first skip a
 * filter length or two group delays, where the filters are still filling, then require every
 * remaining value to lie within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Agilent.Apa.Tests
{
    public class DspMathTests
    {
        /// <summary>
        /// amplitude * cos(2 pi f n + phase), n = 0 .. length - 1
        /// </summary>
        private static List<double> Tone(int length, double f, double amplitude, double phase)
        {
            return Enumerable.Range(0, length).Select(n => amplitude * System.Math.Cos(2 * System.Math.PI * f * n + phase)).ToList();
        }

        private static void AssertAll(double expected, IEnumerable<double> values, double tolerance)
        {
            // The tolerance is absolute, and Assert.All passes on an empty sequence, so a Skip
            // past the end of a list would check nothing.
            Assert.All(values, v => Assert.Equal(expected, v, tolerance));
        }

        [Fact]
        public void WriteFilerWritesOneSampleALine()
        {
            string path = Path.GetTempFileName();
            // One sample is written to a line, in reverse order.
            DspMath.writeFiler(new double[] { 1, 2, 3 }, path);
            Assert.Equal(new[] { "3", "2", "1" }, File.ReadAllLines(path));
            File.Delete(path);
        }

        [Fact]
        public void DesignWindowsAndKernels()
        {
            List<double> hamming = DspMath.HammWindow(11, 1);
            // The Hamming ends are 0.54 - 0.46 = 0.08 and the Blackman ends 0.42 - 0.5 + 0.08 = 0;
            // both windows reach exactly 1 at centre index 5, and Hamming is symmetric.
            Assert.Equal(0.08, hamming[0], 12);
            Assert.Equal(1.0, hamming[5]);
            Assert.Equal(hamming[2], hamming[8], 12);
            List<double> blackman = DspMath.BlackmanWindow(11, 1);
            Assert.Equal(0.0, blackman[0], 12);
            Assert.Equal(1.0, blackman[5]);
            Assert.Equal(1.0, DspMath.KaiserWindow(11, 1, 3.95)[5], 4);
            Assert.Equal(1.0, DspMath.Bessel0(0));
            Assert.Equal(120, DspMath.Factorial(5));
            Assert.Equal(1, DspMath.Factorial(0));
            List<double> sinc = DspMath.Sinc(11, 0.25);
            // The sinc's centre is 2 x 0.25 = 0.5; two taps out its argument reaches pi, giving 0.
            // The Hilbert kernel is 0 at the centre and 2 / pi one tap to the right.
            Assert.Equal(0.5, sinc[5], 12);
            Assert.Equal(0.0, sinc[7], 12);
            List<double> hilbert = DspMath.HilbertSinc(11, 0.5);
            Assert.Equal(0.0, hilbert[5]);
            Assert.Equal(2 / System.Math.PI, hilbert[6], 12);
        }

        [Fact]
        public void DesignLowPassAndBandPassFilters()
        {
            Assert.Equal(new List<double> { 0.25, 0.75 }, DspMath.Norm(new List<double> { 1, 3 }));
            List<double> lowPass = DspMath.BlackmanKaiserLP(101, 0.1, 3.95);
            // A unit sum means unit gain at DC; a 0.4 tone, far above the 0.1 cutoff, must be gone
            // once 100 outputs have passed.
            Assert.Equal(1.0, lowPass.Sum(), 12);
            AssertAll(0.0, DspMath.Filter(Tone(300, 0.4, 1, 0), lowPass).Skip(100), 1e-4);

            List<double> pair = new List<double> { 1, 1 };
            // These match the taps times 2 cos(2 pi 0.25 n) and 2 sin(2 pi 0.25 n) at n = 0, 1;
            // rounding absorbs cos(pi/2) not being exactly 0 in floating point.
            Assert.Equal(new[] { 2.0, 0.0 }, DspMath.TransformLPToBPCos(pair, 0.25).Select(v => System.Math.Round(v, 12)));
            Assert.Equal(new[] { 0.0, 2.0 }, DspMath.TransformLPToBPSin(pair, 0.25).Select(v => System.Math.Round(v, 12)));

            List<double> tone = Tone(300, 0.25, 1, 0);
            List<double> i = DspMath.Filter(tone, DspMath.BlackmanKaiserBP(101, 0.1, 0.02, 0.25, 3.95, false));
            List<double> q = DspMath.Filter(tone, DspMath.BlackmanKaiserBP(101, 0.1, 0.02, 0.25, 3.95, true));
            // Q goes first to Amplitude; together, the cos and sin filters return the tone's
            // amplitude of 1.
            AssertAll(1.0, DspMath.Amplitude(q, i, false).Skip(100), 1e-4);

            List<double> derivative = DspMath.BWDigLimitDeriv(0.5, 1, 11);
            Assert.Equal(0.0, derivative[5]);
            // The kernel is antisymmetric: zero at the centre, positive before it and negative
            // after it.
            Assert.True(derivative[4] > 0 && derivative[6] < 0);
        }

        [Fact]
        public void LowPassCoefForEachWindow()
        {
            List<double> sinc = DspMath.Sinc(21, 0.12);
            Dictionary<string, List<double>> windows = new Dictionary<string, List<double>>
            {
                { "Kaiser", DspMath.KaiserWindow(21, 1, 3.95) },
                { "Hamming", DspMath.HammWindow(21, 1) },
                { "Blackman", DspMath.BlackmanWindow(21, 1) },
            };
            foreach (KeyValuePair<string, List<double>> window in windows)
            {
                // Each result divided by the plain sinc gives back the named window; the centre is
                // 2 x 0.12 = 0.24 and the sum is near 1.
                List<double> coef = DspMath.LowPassCoef(window.Key, 21, 0.12, 1);
                Assert.Equal(0.24, coef[10], 3);
                Assert.Equal(1.0, coef.Sum(), 1);
                Assert.Equal(window.Value[1], coef[1] / sinc[1], 12);
            }
        }

        [Fact]
        public void QuadBPCalcDefaultsHighPassAndLowPass()
        {
            // The defaults give a group delay of 2000 and 2 x 2000 + 1 = 4001 taps.
            DspMath.QuadBPCalc(null, null, null, out List<double> bpi, out List<double> bpq, out int groupDelay);
            Assert.Equal(2000, groupDelay);
            Assert.Equal(4001, bpi.Count);

            List<double> centre = Tone(600, 0.25, 1, 0);
            List<double> low = Tone(600, 0.0475, 1, 0);
            // centre 0.25 clears the band: a band pass at the centre
            DspMath.QuadBPCalc(0.25, 0.05, 0.02, out bpi, out bpq, out groupDelay);
            // With a group delay of 100, skipping 200 outputs leaves only settled values.
            Assert.Equal(100, groupDelay);
            AssertAll(1.0, DspMath.Amplitude(DspMath.Filter(centre, bpq), DspMath.Filter(centre, bpi), false).Skip(200), 1e-4);
            AssertAll(0.0, DspMath.Amplitude(DspMath.Filter(low, bpq), DspMath.Filter(low, bpi), false).Skip(200), 1e-4);
            // centre 0.05 does not: a band pass at BW/4 + 1.5 * transition = 0.0475
            DspMath.QuadBPCalc(0.05, 0.05, 0.02, out bpi, out bpq, out groupDelay);
            // The roles swap from the run above: the 0.0475 tone now passes at amplitude 1 and the
            // 0.25 tone is rejected.
            AssertAll(1.0, DspMath.Amplitude(DspMath.Filter(low, bpq), DspMath.Filter(low, bpi), false).Skip(200), 1e-4);
            AssertAll(0.0, DspMath.Amplitude(DspMath.Filter(centre, bpq), DspMath.Filter(centre, bpi), false).Skip(200), 1e-4);
        }

        [Fact]
        public void FilterData()
        {
            List<double> filtered = DspMath.Filter(ArrayMath.PositiveIntegerList(10), new List<double> { 0.25, 0.5, 0.25 });
            // The outputs match 0.25 x[n] + 0.5 x[n-1] + 0.25 x[n-2] for n = 1..9; for example, n
            // = 2 gives 0.5 + 0.5 + 0 = 1. Ten inputs give nine outputs, and the ramp comes out
            // one sample late.
            Assert.Equal(new List<double> { 0.25, 1, 2, 3, 4, 5, 6, 7, 8 }, filtered);

            List<double> notched = DspMath.ApplyIIRNotch(ArrayMath.MathOperationScalar(Tone(200, 0.1, 1, 0), 1, '+'), 0.9, 0.1);
            Assert.Equal(0.0, notched[1]);
            // By sample 150, only the offset of 1 under the 0.1 tone is left.
            AssertAll(1.0, notched.Skip(150), 1e-3);
        }

        [Fact]
        public void IQCalcRecoversAmplitudeAndPhase()
        {
            DspMath.IQCalc(Tone(400, 0.2, 2, 0.3), 0.2, 0.05, 0.02, out List<double> I, out List<double> Q, out int groupDelay);
            Assert.Equal(100, groupDelay);
            // Amplitude 2 and phase 0.3 give I = 2 cos 0.3 and Q = 2 sin 0.3.
            AssertAll(2 * System.Math.Cos(0.3), I.Skip(2 * groupDelay), 1e-4);
            AssertAll(2 * System.Math.Sin(0.3), Q.Skip(2 * groupDelay), 1e-4);

            // the full band overload: amplitude, and phase relative to another run
            DspMath.IQCalc(Tone(4400, 0.2, 2, 0.3), 0.2, out I, out Q, out groupDelay);
            // Only the phase difference 0.8 - 0.3 = 0.5 and the magnitude 2 are checked, at every
            // fiftieth sample, using the second call's group delay.
            DspMath.IQCalc(Tone(4400, 0.2, 2, 0.8), 0.2, out List<double> I2, out List<double> Q2, out groupDelay);
            for (int n = 2 * groupDelay + 2; n < 4400; n += 50)
            {
                Assert.Equal(2.0, System.Math.Sqrt(I[n] * I[n] + Q[n] * Q[n]), 4);
                Assert.Equal(0.5, System.Math.Atan2(Q2[n], I2[n]) - System.Math.Atan2(Q[n], I[n]), 4);
            }
        }

        [Fact]
        public void IQCalcResampleRecoversAmplitudeAndPhase()
        {
            List<double> tone = Tone(3000, 0.2, 2, 0.3);
            DspMath.IQCalcResample(tone, 1e-8, 0.2, 0.05, out List<double> I, out List<double> Q);
            DspMath.IQCalcResample(tone, 1e-8, 0.2, 0.05, 0.01, out List<double> I2, out List<double> Q2);
            // With or without the 0.01 argument, the lists must match exactly.
            Assert.Equal(I, I2);
            Assert.Equal(Q, Q2);
            // 100 MHz resampled to 2.5 times the 2.5 MHz base band: one sample in 16
            Assert.InRange(I.Count, 2900 / 16 - 10, 2900 / 16);
            AssertAll(2 * System.Math.Cos(0.3), I.Skip(20), 1e-3);
            AssertAll(2 * System.Math.Sin(0.3), Q.Skip(20), 1e-3);
        }

        [Fact]
        public void IQCalcResampleBelowTheNarrowestBandwidth()
        {
            DspMath.IQCalcResample(Tone(20000, 0.2, 2, 0.3), 1e-8, 0.2, 0.005, out List<double> I, out List<double> Q);
            // decimated by 20, filtered to 10 times the bandwidth, then resampled by 8
            Assert.InRange(I.Count, 80, 20000 / 160);
            AssertAll(2 * System.Math.Cos(0.3), I.Skip(30), 1e-3);
            AssertAll(2 * System.Math.Sin(0.3), Q.Skip(30), 1e-3);
        }

        [Fact]
        public void PhaseAmplitudeAndInstantaneousFrequency()
        {
            List<double> I = Tone(100, 0.1, 3, 0.4);
            List<double> Q = Tone(100, 0.1, 3, 0.4 - System.Math.PI / 2);
            AssertAll(0.4, DspMath.PhaseFromIQ(Q, I, 0.1, I.Count, 0), 1e-9);
            AssertAll(3.0, DspMath.Amplitude(Q, I, false), 1e-9);

            // a phase ramp has a constant instantaneous frequency, in proportion to its slope
            List<double> slow = ArrayMath.IncrementFromZero(300, 2 * System.Math.PI * 0.05);
            List<double> fast = ArrayMath.IncrementFromZero(300, 2 * System.Math.PI * 0.1);
            List<double> slowFreq = DspMath.InstFreq(slow, 300, 10).Skip(120).ToList();
            List<double> fastFreq = DspMath.InstFreq(fast, 300, 10).Skip(120).ToList();
            // The result is negative and doubles with the slope; only its sign and the ratio are
            // pinned, not its scale.
            Assert.True(slowFreq[0] < 0);
            AssertAll(slowFreq[0], slowFreq, 1e-9);
            AssertAll(2 * slowFreq[0], fastFreq, 1e-9);
            List<double> bandLimited = DspMath.InstFreq(fast, 300, 10, 0.25, 51).Skip(60).ToList();
            AssertAll(bandLimited[0], bandLimited, 1e-9);
            // The band-limited overload settles after 60 samples and keeps the 2:1 ratio.
            Assert.Equal(2.0, bandLimited[0] / DspMath.InstFreq(slow, 300, 10, 0.25, 51)[100], 9);
        }

        [Fact]
        public void PhaseWithoutSpinAndLogAmplitude()
        {
            List<double> I = Tone(20, 0.1, 1, 0.4);
            List<double> Q = Tone(20, 0.1, 1, 0.4 - System.Math.PI / 2);
            List<double> phase = DspMath.PhaseFromIQ(Q, I, 0, I.Count, 0);
            for (int n = 0; n < 20; n++)
            {
                // Frequency 0 leaves the spin in the phase; comparing cosines ignores 2 pi
                // offsets.
                Assert.Equal(System.Math.Cos(2 * System.Math.PI * 0.1 * n + 0.4), System.Math.Cos(phase[n]), 9);
            }
            List<double> dBm = DspMath.Amplitude(new List<double> { 0, 0 }, new List<double> { System.Math.Sqrt(50), System.Math.Sqrt(500) }, true);
            Assert.Equal(-30.0, dBm[0], 9);
            Assert.Equal(-20.0, dBm[1], 9);
        }

        [Fact]
        public void UnwrapPhaseAndCleanEdges()
        {
            List<double> ramp = ArrayMath.IncrementFromZero(40, 0.4);
            List<double> wrapped = ramp.Select(v => System.Math.Atan2(System.Math.Sin(v), System.Math.Cos(v))).ToList();
            // Past pi a value wraps, so 3.2 becomes 3.2 - 2 pi, about -3.08; steps of 0.4 stay
            // well under pi, so each wrap shows up as a jump that Unwrapper can undo.
            AssertAll(0.0, ArrayMath.MathOperation(DspMath.Unwrapper(wrapped), ramp, '-'), 1e-9);

            List<double> jumped = ArrayMath.IncrementFromZero(20, 0.1).Select((v, n) => n < 10 ? v : v + 2 * System.Math.PI).ToList();
            DspMath.UnwrapperProto(jumped, System.Math.PI, out List<double> unjumped);
            // The 2 pi jump at index 10 exceeds the threshold of pi and is removed.
            AssertAll(0.0, ArrayMath.MathOperation(unjumped, ArrayMath.IncrementFromZero(20, 0.1), '-'), 1e-9);

            List<double> step = Enumerable.Range(0, 20).Select(n => n < 10 ? 0.09 : 1.10).ToList();
            DspMath.CleanEdgeNoiseReduction(step, new List<double> { 0.25, 0.5, 0.25 }, 0.5, out List<double> cleaned);
            // Samples 0, 9 and 10, at the list start and at the step, go unchecked; the levels on
            // both sides must stay untouched.
            AssertAll(0.09, cleaned.GetRange(1, 8), 1e-9);
            AssertAll(1.10, cleaned.Skip(11), 1e-9);
        }

        [Fact]
        public void AdaptiveAveraging()
        {
            List<double> ramp = ArrayMath.PositiveIntegerList(30);
            List<double> criteria = DspMath.InstantenousStandardDeviation(ramp, 4);
            // Four consecutive integers lie 0.5 and 1.5 either side of their mean, giving (2.25 +
            // 0.25 + 0.25 + 2.25) / 4 = 1.25, between the thresholds 2.0 and 0.5 used below.
            AssertAll(System.Math.Sqrt(1.25), criteria.Skip(1), 1e-12);
            // criteria between the thresholds: the taps stay at their initial 3
            List<int> taps = DspMath.FilterAdaptationCriteriaProcessor(criteria, 9, 1, 3, 2, 2.0, 0.5, false);
            Assert.All(taps, t => Assert.Equal(3, t));
            // a centred average gives a ramp back
            Assert.Equal(ArrayMath.PositiveIntegerList(29), DspMath.AdaptiveAveragingFilter(ramp, taps).Take(29));
            // each average takes the input, not samples already averaged, and the input is kept
            List<double> spike = new List<double> { 0, 0, 3, 0, 0 };
            // Index 3 is (3 + 0 + 0) / 3 = 1 from the input; using the averaged 1 at index 2
            // instead would give 1/3.
            Assert.Equal(new List<double> { 0, 1, 1, 1, 1 }, DspMath.AdaptiveAveragingFilter(spike, new List<int> { 3, 3, 3, 3, 3 }));
            Assert.Equal(new List<double> { 0, 0, 3, 0, 0 }, spike);
        }

        [Fact]
        public void AdaptationRisesToMaxTapsAndFallsToMinTaps()
        {
            // quiet, then alternating +-1: standard deviation 0, then 1
            List<double> data = Enumerable.Range(0, 30).Select(n => n < 15 || n % 2 == 0 ? 1.0 : -1.0).ToList();
            List<double> criteria = DspMath.InstantenousStandardDeviation(data, 4);
            List<int> taps = DspMath.FilterAdaptationCriteriaProcessor(criteria, 9, 1, 5, 2, 0.8, 0.2, false);
            // A deviation under 0.2 raises the taps by 2 a sample, from 5 up to the cap of 9; a
            // deviation over 0.8, in the alternating half, lowers them by 2 down to the floor of
            // 1.
            Assert.Equal(new[] { 5, 7, 9, 9 }, taps.Take(4));
            Assert.Equal(9, taps[14]);
            Assert.Equal(new[] { 7, 5, 3, 1, 1 }, taps.Skip(15).Take(5));
            Assert.Equal(1, taps[29]);
        }

        [Fact]
        public void DecimateAndResample()
        {
            // Decimate keeps samples 0, 4, 8 and so on. DeciAverage's 3.5 and 7.5 are the means of
            // 2..5 and 6..9, and after 0, Deci returns the first samples of those blocks: 2, 6,
            // 10, 14.
            Assert.Equal(new List<double> { 0, 2, 6, 10, 14 }, DspMath.Deci(ArrayMath.PositiveIntegerList(20), 4));
            Assert.Equal(new List<double> { 0.25, 3.5, 7.5, 11.5, 15.5 }, DspMath.DeciAverage(ArrayMath.PositiveIntegerList(20), 4));
            Assert.Equal(new List<double> { 0, 4, 8, 12, 16 }, DspMath.Decimate(ArrayMath.PositiveIntegerList(20), 4));
            // The LCM of 4 and 6 is 12; halfway between the middle points 1 and 2 of a straight
            // line, the spline gives 1.5.
            Assert.Equal(12, DspMath.determineLCM(4, 6));
            Assert.Equal(1.5, DspMath.UniformBSpline(0.5, 0, 1, 2, 3), 12);

            // 100 MHz to 30 MHz: decimated by 3 to 66 samples 3 apart, then splined to 59
            List<double> resampled = DspMath.Resample(0, 30, 100, ArrayMath.PositiveIntegerList(200));
            Assert.Equal(59, resampled.Count);
            for (int k = 2; k < 55; k++)
            {
                // Each output step spans 3 x 66 / 59, about 3.36 input samples; the ends are not
                // checked.
                Assert.Equal(3 * 66.0 / 59, resampled[k] - resampled[k - 1], 9);
            }
        }

        [Fact]
        public void Resample2IntegerAndFractionalRatios()
        {
            // 100 / 25 = 4 is a whole number, so the result must equal Deci by 4.
            Assert.Equal(DspMath.Deci(ArrayMath.PositiveIntegerList(200), 4), DspMath.Resample2(100, 25, ArrayMath.PositiveIntegerList(200)));

            List<double> resampled = DspMath.Resample2(100, 80, ArrayMath.PositiveIntegerList(200));
            Assert.Equal(160, resampled.Count);
            for (int k = 0; k < 150; k++)
            {
                // 200 x 0.8 = 160 samples; output k sits at 1.25 (k + 1), so the outputs are
                // spaced 1.25 apart and start at 1.25, not 0.
                Assert.Equal(1.25 * (k + 1), resampled[k], 9);
            }

            // up-sampling: the first new sample lies before the second old one
            List<double> upsampled = DspMath.Resample2(100, 150, ArrayMath.PositiveIntegerList(20));
            // 20 x 1.5 = 30 samples spaced 2/3 apart: index k - 1 holds 2k/3, so index 1 is 4/3.
            Assert.Equal(30, upsampled.Count);
            for (int k = 2; k <= 26; k++)
            {
                Assert.Equal(2.0 * k / 3, upsampled[k - 1], 9);
            }
        }
    }
}
