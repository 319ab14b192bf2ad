using System;
using System.Collections.Generic;
using Agilent.Apa;

// Fits a quadratic to data made from y = 1 + 2x + 3x^2
List<double> x = ArrayMath.PositiveIntegerList(6);
List<double> y = new List<double>();
foreach (double xi in x)
{
    y.Add(1 + 2 * xi + 3 * xi * xi);
}
ArrayMath.PolynomialCurvefit(x, y, 2, out List<double> coefs);
Console.WriteLine("fit of 1 + 2x + 3x^2: {0:F4}, {1:F4}, {2:F4}", coefs[0], coefs[1], coefs[2]);

// Down-converts a tone 2 cos(2 pi 0.2 n + 0.3) and reads its amplitude and phase back
List<double> tone = new List<double>();
for (int n = 0; n < 400; n++)
{
    tone.Add(2 * System.Math.Cos(2 * System.Math.PI * 0.2 * n + 0.3));
}
DspMath.IQCalc(tone, 0.2, 0.05, 0.02, out List<double> I, out List<double> Q, out int groupDelay);
int sample = 3 * groupDelay;
Console.WriteLine("tone of amplitude 2, phase 0.3: amplitude {0:F4}, phase {1:F4}",
    DspMath.Amplitude(Q, I, false)[sample], DspMath.PhaseFromIQ(Q, I, 0, I.Count, 0)[sample]);
