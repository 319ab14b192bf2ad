// Stand-in for Agilent's BackusDsp library (Agilent.SA.BackusDsp), which cannot be had here.
// It holds only what Agilent.Apa.DspMath calls, on real (not complex) data.
using System;

namespace Agilent.SA.BackusDsp
{
    public class DspVector
    {
        /// <summary>
        /// The samples of the vector
        /// </summary>
        public double[] Data;

        public DspVector()
        {
            Data = new double[0];
        }

        public DspVector(double[] data, bool complex)
        {
            Data = data;
        }

        /// <summary>
        /// Unwraps the phase in Data: each step larger than pi is brought into [-pi, pi] by adding
        /// a multiple of 2 pi to that sample and every later one
        /// </summary>
        public void Inplace_Unwrap()
        {
            double offset = 0;
            double previous = Data.Length > 0 ? Data[0] : 0;
            for (int i = 1; i < Data.Length; i++)
            {
                double step = Data[i] - previous;
                previous = Data[i];
                if (System.Math.Abs(step) > System.Math.PI)
                {
                    offset -= 2 * System.Math.PI * System.Math.Round(step / (2 * System.Math.PI));
                }
                Data[i] += offset;
            }
        }

        /// <summary>
        /// Sets Data to the causal FIR filter of input by coefficients, as long as input
        /// </summary>
        public void DigFilter_Fir(DspVector input, DspVector coefficients, DspVector error)
        {
            double[] x = input.Data;
            double[] h = coefficients.Data;
            double[] y = new double[x.Length];
            for (int n = 0; n < x.Length; n++)
            {
                for (int k = 0; k < h.Length && k <= n; k++)
                {
                    y[n] += h[k] * x[n - k];
                }
            }
            Data = y;
        }

        /// <summary>
        /// Sets Data to input's samples 0, factor, 2 factor, ...
        /// </summary>
        public void DigFilter_Decimate(DspVector input, int factor, DspVector error)
        {
            double[] y = new double[(input.Data.Length + factor - 1) / factor];
            for (int n = 0; n < y.Length; n++)
            {
                y[n] = input.Data[n * factor];
            }
            Data = y;
        }
    }
}
