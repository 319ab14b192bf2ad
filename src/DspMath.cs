using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Agilent.SA.BackusDsp;
namespace Agilent.Apa
{
    public static class DspMath
    {

        //*********************
        //* Dont know why this function isnt available in ArrayMath.cs
        //* writeFiler: takes 2 inputs data[] and name of the file. Writes the data sample by sample on the file.
        //*********************/
        public static void writeFiler (double [] data, string Filer)
        {
           
            FileStream file = new FileStream(Filer, FileMode.Create);
            StreamWriter wFilter = new StreamWriter(file);
            // Writes the last sample first. FileMode.Create replaces any existing file.
            for (int ii = data.Length - 1; ii > -1; ii--)
            {
                wFilter.WriteLine(string.Format("{0}", data[ii]));
            }
            // The writer buffers text, and closing only the stream would not write that buffer, so
            // the writer is flushed first.
            wFilter.Flush();
            file.Flush();
            file.Close();
        }
        //*****************
        //* Orginal 
        //* IQCalc: takes 5 inputs Data, Digital frequency of the center. Returns with I, Q on bandpass data
        //*****************/
        /// <summary>
        /// sets I and Q using these parameters. data in time domain.
        /// </summary>
        public static void IQCalc(List<double> Data, double? CenterFreq_Dig,
            out List<double> I, out List<double> Q, out int Group_Delay)
        {
            if (CenterFreq_Dig == null)
                CenterFreq_Dig = 0.25;

            int N = 201;
            double Fc = 0.499;
            double TransBW = 0.001;

            // About 4000 taps for a 0.001 transition band.
            N = (int)System.Math.Ceiling(4.0 / TransBW);
            N = (N / 2) * 2 + N % 2;
            // Cutoff becomes 0.5, and the prototype below uses half of that, 0.25.
            Fc += TransBW;


            // Delay in samples of a symmetric FIR with N taps, (N - 1) / 2.
            Group_Delay = (N - 1) / 2;

            List<double> lp_i = BlackmanKaiserLP(N, Fc / 2, 3.95);

            // Both filters are centred at 0.25 whatever CenterFreq_Dig is. CenterFreq_Dig only
            // sets the spin in BandLimitedDownConversion.
            List<double> bp_i = TransformLPToBPCos(lp_i, 0.25);
            List<double> bp_q = TransformLPToBPSin(lp_i, 0.25);

            BandLimitedDownConversion(Data, CenterFreq_Dig, bp_i, bp_q, out I, out Q);
        }

        //********************
        //* IQCalc: similar to IQCalc just added the bandwidth and transition bandwidth for the callee.
        //********************/
        /// <summary>
        /// sets I and Q using these parameters. data must be in time domain.
        /// </summary>
        public static void IQCalc(List<double> Data, double? CenterFreq_Dig, double? BW_Dig, double? SixdBTransBW_Dig, 
             out List<double> I, out List<double> Q, out int Group_Delay)
        {
            List<double> bp_i = new List<double>();
            List<double> bp_q = new List<double>();
            
            // QuadBPCalc applies its own defaults for null arguments. CenterFreq_Dig is passed on
            // unchanged, so a null centre means no spin during downconversion.
            QuadBPCalc(CenterFreq_Dig, BW_Dig, SixdBTransBW_Dig, out bp_i, out bp_q, out Group_Delay);

            BandLimitedDownConversion(Data, CenterFreq_Dig, bp_i, bp_q, out I, out Q);
        }
         //*************
         //* sets I and Q using these parameters. data must be in time domain
        ///**************/
        public static void IQCalcResample(List<double> Data, double dT_s, double CenterFreq_Dig, double BW_Dig, 
            out List<double> I, out List<double> Q)
        {
            int Group_Delay;
            // Example: BW_Dig 0.1 gives a 0.02 transition band.
            double SixdBTransBW_Dig = BW_Dig / 5.0f;
            // dT_s is in seconds. Example: 1e-8 s gives 100 MHz.
            double SampleRate_MHz = (1e-6 / dT_s);
            // Half the digital band, in MHz. Example: 0.1 at 100 MHz gives 5 MHz.
            double BaseBandBW_MHz = BW_Dig / 2.0 * SampleRate_MHz;

            IQCalcResampleCommon(Data, CenterFreq_Dig, BW_Dig, SixdBTransBW_Dig,
                                  SampleRate_MHz, BaseBandBW_MHz, out I, out Q, out Group_Delay);
        }


        /////////////////*************
        //////////////*** sets I and Q with a given 6 dB transition bandwidth. data must be in time domain
        /////*************/
        public static void IQCalcResample(List<double> Data, double dT_s, double CenterFreq_Dig, double BW_Dig, double SixdBTransBW_Dig, 
            out List<double> I, out List<double> Q)
        {
            int Group_Delay;
            double SampleRate_MHz = (1e-6 / dT_s);
            double BaseBandBW_MHz = BW_Dig / 2.0 * SampleRate_MHz;

            IQCalcResampleCommon(Data, CenterFreq_Dig, BW_Dig, SixdBTransBW_Dig,
                                 SampleRate_MHz, BaseBandBW_MHz, out I, out Q, out Group_Delay);
        }
        //***********************/
        //* IQCalcResampleCommon: *one* callee
        //*   takes 9 inputs, data[], Center frequency, Bandwidth, 6DBBw, sampleRate(MHz), BaseBandBandWidth (MHz), out I, out Q, out Group_Delay
        //* All the resampling functionality was added here. 
        //***********************/
        private static void IQCalcResampleCommon(List<double> Data, double CenterFreq_Dig, double BW_Dig, double SixdBTransBW_Dig,
             double SampleRate_MHz, double BaseBandBW_MHz, out List<double> I, out List<double> Q, out int Group_Delay)
        {
            // Takes the narrow-band path when the band is under 0.01 or the transition band is
            // wider than the band.
            if (BW_Dig < 0.01 || BW_Dig < SixdBTransBW_Dig)
            {
                // Keeps the transition band no wider than the centre frequency by capping it at
                // half the centre.
                if (CenterFreq_Dig < SixdBTransBW_Dig) { SixdBTransBW_Dig = CenterFreq_Dig / 2.0f; }
                IQCalc(Data, CenterFreq_Dig, 0.01, SixdBTransBW_Dig, out I, out Q, out Group_Delay);
                I.RemoveRange(0, Group_Delay);
                Q.RemoveRange(0, Group_Delay);
                // floor(1 / 0.05) = 20, so this picks every 20th sample with no spline step. The
                // sample rate is divided by 20.
                I = Resample2(1, 0.05, I);
                Q = Resample2(1, 0.05, Q);
                double newSampleRate_MHz = SampleRate_MHz / 20.0f;
                double new_BW_Dig = BW_Dig * 10.0f;
                // N = ceil(20 / new_BW_Dig). Example: BW_Dig 0.005 becomes 0.05, giving N = 400,
                // which the next line makes 401.
                int N = (int)System.Math.Ceiling(4.0f / (new_BW_Dig / 5.0f));
                N = 2 * (N / 2) + 1;
                List<double> Filter = BlackmanKaiserLP(N, new_BW_Dig, 3.95);
                I = DspMath.Filter(I, Filter);
                Q = DspMath.Filter(Q, Filter);
                // Example: new_BW_Dig 0.05 gives a target of 0.125 of the current rate, which is a
                // further factor-of-8 pick.
                I = Resample2(1, 2.5f * new_BW_Dig, I);
                Q = Resample2(1, 2.5f * new_BW_Dig, Q);
            }
            else
            {
                IQCalc(Data, CenterFreq_Dig, BW_Dig, SixdBTransBW_Dig, out I, out Q, out Group_Delay);
                I.RemoveRange(0, Group_Delay);
                Q.RemoveRange(0, Group_Delay);

                // Output rate is 2.5 times the baseband bandwidth. Example: dT_s 1e-8 gives 100
                // MHz, and BW_Dig 0.1 gives 5 MHz baseband and a 12.5 MHz target. That is a pick
                // of every 8th sample.
                I = Resample2(SampleRate_MHz, 2.5f * BaseBandBW_MHz, I);
                Q = Resample2(SampleRate_MHz, 2.5f * BaseBandBW_MHz, Q);
            }
        }

        /*********************/
        /* CleanEdgeNoiseRedcution takes input Data, Filter_Coeff(Kaiser Window), errorDelta returns with cleanedEdgeData
         */
        /********************/
        public static void CleanEdgeNoiseReduction(List<double> Data, List<double> Filter_Coeff, double errorDelta,
            out List<double> cleanEdgeData)
        {
            int M = Filter_Coeff.Count;
            int Group_Delay = (M-1)/2;
            List<double> filteredData = Filter(Data, Filter_Coeff);

            // Filter removed (M - 1) / 2 leading samples. Repeating the last filtered value as
            // many times restores the length, which MathOperation requires to match Data.
            for (int i = 0; i < Group_Delay; i++)
                filteredData.AddRange(filteredData.GetRange(filteredData.Count - 1, 1));

            List<double> deltaData = ArrayMath.MathOperation(Data, filteredData, '-');
            List<double> deltaFromIdealAmbiguity = new List<double>();
            foreach (double Delta in deltaData)
            {
                // Rounds each residual toward zero to a whole multiple of errorDelta. Example:
                // with errorDelta 1, 2.7 gives 2 and -2.7 gives -2. Residuals smaller than one
                // step become 0, so those samples take the filtered value.
                deltaFromIdealAmbiguity.Add(System.Math.Sign(Delta) *
                    (System.Math.Floor(System.Math.Abs(Delta) / errorDelta)) * errorDelta);
            }
            cleanEdgeData = ArrayMath.MathOperation(filteredData, deltaFromIdealAmbiguity, '+') ;
        }              
        /*********************//*********************/
        /* Unwrapper():   
        * Unwraps phase
        *  takes double inputs in a list; returns unwrapped in a list. data[]
        *  actually a plug, unwrapping is done in place.
        */
        /********************/
        /********************/
        public static List<double> Unwrapper(List<double> Data)
        {
            // ToArray copies, so Data is not changed.
            DspVector temp = new DspVector(Data.ToArray(), false);
            temp.Inplace_Unwrap();
            return temp.Data.ToList();
        }

        /***********
        * Unwrap Proto:
        * used in IQ_EVM. Uses the clean edge noise identification algorithms.
        *******/
        public static void UnwrapperProto(List<double> Data, double threshold,
            out List<double> cleanEdgeData)
        {
            List<double> filter_coef = new List<double>() { 1.0f, -1.0f };
            List<double> g = new List<double>();
            List<double> d;
            List<double> data1;
            // A two-tap [1, -1] filter has (2 - 1) / 2 = 0 samples of delay removed.
            List<double> filteredData = Filter(Data, filter_coef);

            // Jumps are quantized toward zero to multiples of threshold, so jumps smaller than
            // threshold contribute nothing.
            foreach (double Delta in filteredData)
            {
                g.Add(System.Math.Sign(Delta) *
                    (System.Math.Floor(System.Math.Abs(Delta) / threshold)) * threshold);
            }
            // Shifts the quantized steps left by one and pads with a zero, keeping the length
            // equal to Data's.
            g.RemoveRange(0, 1);
            g.Add(0.0f);
            d = CumulativeSum(g);
            // Adding g before subtracting its running sum cancels each sample's own term. Sample i
            // is left reduced by the sum of g over earlier positions only.
            data1 = ArrayMath.MathOperation(Data, g, '+');
            cleanEdgeData = ArrayMath.MathOperation(data1, d, '-');
        }
        //* cumulative sums all the elements in a list right now we use this for unwrapper proto.
        //**************/
        private static List<double>CumulativeSum (List<double> Data)
        {
            // Running total. Example: [1, 2, 3] gives [1, 3, 6]. An empty input gives an empty
            // result.
            List<double> CumSum = new List<double>();
            double sum = 0.0f;
            foreach (double n in Data)
            {
                sum += n;
                CumSum.Add(sum);
            }
            return CumSum;
        }


        /**************************/
        /* InstantenousSTandardDeviation: currently used used in IQ_EVM. Takes 2 inputs Data, STD Sampe Size. Returns with the instantenous standard Deviation.!
         * **********/
        public static List<double> InstantenousStandardDeviation(List<double> Data, int STDSampleSize)
        {
            List<double> CriteriaData = new List<double>();
            List<double> SlidingWindow = new List<double>();
            int AdditionalSamples = (int)(STDSampleSize / 2.0f);

            for (int i = 0; i < Data.Count; i++)
            {
                AdditionalSamples = (int)(STDSampleSize / 2.0f);
                if ((i - AdditionalSamples) > -1)
                {
                    // Centred window of STDSampleSize samples. Near the end it uses the last
                    // STDSampleSize samples. Data must hold at least STDSampleSize samples, or
                    // GetRange throws.
                    if (i - AdditionalSamples + STDSampleSize < Data.Count())
                        SlidingWindow = Data.GetRange(i - AdditionalSamples, STDSampleSize);
                    else
                        SlidingWindow = Data.GetRange(Data.Count() - STDSampleSize, STDSampleSize);
                }
                else
                    SlidingWindow = Data.GetRange(0, i + AdditionalSamples + 1);

                // Each value is a population deviation over its window. Example: size 5 at i = 0
                // uses Data[0..2], three samples.
                CriteriaData.Add(ArrayMath.CalculateStdDev(SlidingWindow));
            }
            return CriteriaData;
        }

        
        /*************************/
        /* Adaption Creteria Processor, useful if you are filtering a long data set and you want to have variable averaging (low when you have a tone system)
         *              and high when you have a ton of noise. Returns with adaptations gong from Min_Taps and Max_Taps.
        ********************/
        public static List<int> FilterAdaptationCriteriaProcessor(List<double> CriteriaList,
            int Max_Taps, int Min_Taps, int Init_Taps, int Adaptation_inc,
            double Threshold2Decrease, double Threshold2Increase, bool exponentialAdaptation)
        {
            List<double> Taps = ArrayMath.Scale(ArrayMath.Ones(CriteriaList.Count), Init_Taps);
            List<int> FilterAdaptation = Taps.Select(i => (int)i).ToList();
            int numC2I = 1;
            int numI2C = 1;
            for (int i = 0; i < CriteriaList.Count; i++)
            {
                // Only entry i + 1 is written, so entry 0 always stays Init_Taps and the last
                // criterion is never read.
                if ((i + 1) < CriteriaList.Count)
                {
                    // When Threshold2Increase >= Threshold2Decrease, a value meeting both takes
                    // this branch.
                    if (CriteriaList[i] <= Threshold2Increase)
                    {
                        // decrease noise filter
                        numI2C = 1;

                        // (x / 2) * 2 + 1 forces an odd tap count so the averaging window centres
                        // on its sample. Example: 9 + 4 gives 13, and 10 gives 11.
                        FilterAdaptation[i + 1] = ((FilterAdaptation[i] + numC2I * Adaptation_inc) / 2 * 2 + 1);
                        if (FilterAdaptation[i + 1] > Max_Taps)
                        {
                            FilterAdaptation[i + 1] = Max_Taps;
                            numC2I = 1;
                        }
                        else
                        {
                            // With exponential adaptation, each consecutive step in one direction
                            // grows by another Adaptation_inc (inc, 2·inc, 3·inc...), up to
                            // Max_Taps / 2 multiples. The count resets on hitting a limit or
                            // changing direction.
                            if (exponentialAdaptation == true && numC2I < Max_Taps / 2)
                                numC2I = numC2I + 1;
                        }
                    }
                    else if (CriteriaList[i] >= Threshold2Decrease)
                    {
                        // increase noise filter
                        numC2I = 1;
                        // At 9 taps or fewer the count steps down by 2, which keeps an odd count
                        // odd.
                        if (FilterAdaptation[i] > 9)
                            FilterAdaptation[i + 1] = ((FilterAdaptation[i] - numI2C * Adaptation_inc) / 2 * 2 + 1);
                        else
                            FilterAdaptation[i + 1] = FilterAdaptation[i] - 2;

                        // Clamps to Min_Taps. The clamped value is odd only if Min_Taps is odd,
                        // and the same holds for Max_Taps above.
                        if (FilterAdaptation[i + 1] < Min_Taps)
                        {
                            FilterAdaptation[i + 1] = Min_Taps;
                            numI2C = 1;
                        }
                        else
                        {
                            if (exponentialAdaptation == true && numI2C < Max_Taps / 2)
                                numI2C = numI2C + 1;
                        }
                    }
                }
            }
            return FilterAdaptation;
        }
        /************************/
        /* Adaptive average filter: works in conjunction with the FilterAdaptationCriteriaProcessor.
        /************************/
         public static List<double> AdaptiveAveragingFilter(List<double> Data, List<int> Taps)
        {
            int halfTaps = Taps.Min() / 2;
            List<double> FilteredData = new List<double>(Data);
            for (int i = 0; i < Data.Count; i++)
            {
                // Taps needs at least Data.Count entries, each at least 1. A zero count averages
                // an empty range, which throws.
                halfTaps = Taps[i] / 2;

                if ((i - halfTaps) > -1)
                {
                    // Odd counts give halfTaps samples on each side. Near the end the last Taps[i]
                    // samples are used, so Taps[i] must not exceed Data.Count.
                    if (i - halfTaps + Taps[i] < Data.Count())
                        FilteredData[i] = Data.GetRange(i - halfTaps, Taps[i]).Average();
                    else
                        FilteredData[i] = Data.GetRange(Data.Count() - Taps[i], Taps[i]).Average();

                }
                else
                    FilteredData[i] = Data.GetRange(0, i + halfTaps).Average();
            }
            return FilteredData;
        }

        //****************/
         /* Band Limited down conversion
          *   takes inputs: Data, Center Freq, band pass filter coefficients for I and Q, out I, Q
          *   filters the data with both and spins the result down by the center frequency.
          *     */
        /***************************/
        private static void BandLimitedDownConversion(List<double> Data, double? CenterFreq_Dig, 
            List<double> BPI, List<double>BPQ, out List<double> I, out List<double> Q)
        {
            DspVector temp_i = new DspVector(BPI.ToArray(), false);
            DspVector temp_q = new DspVector(BPQ.ToArray(), false);

            DspVector I_temp = new DspVector(Data.ToArray(), false);
            // The same input is filtered twice, once by the cosine and once by the sine band-pass,
            // to form the quadrature pair.
            DspVector Q_temp = new DspVector(Data.ToArray(), false);
            DspVector errorVector = new DspVector();

                I_temp.DigFilter_Fir(I_temp, temp_i, errorVector);
                // Each filter call gets its own error vector.
                errorVector = new DspVector();

                Q_temp.DigFilter_Fir(Q_temp, temp_q, errorVector);

                List<double> I_Local = I_temp.Data.ToList();
                List<double> Q_Local = Q_temp.Data.ToList();
                // Each loop pass overwrites this with the angle of the current filtered (I, Q)
                // pair.
                double pCalc = 0.0f;
                double SpinFactor = 0.0f;

                if (CenterFreq_Dig != null)
                    SpinFactor = 2 * System.Math.PI * (double)CenterFreq_Dig;

                List<double> Amp = DspMath.Amplitude(Q_Local, I_Local, false);

                for (int i = 0; i < I_Local.Count(); i++)
                {
                    pCalc = System.Math.Atan2(Q_Local[i], I_Local[i]);

                    // Rotates each (I, Q) point by -2π·CenterFreq_Dig·i radians, which moves the
                    // band at the centre frequency down to DC. Example: a centre of 0.25 turns the
                    // phase back a quarter turn per sample. A null centre leaves SpinFactor 0, so
                    // points keep their angle.
                    I_Local[i] = Amp[i] * System.Math.Cos(pCalc - SpinFactor * i);
                    Q_Local[i] = Amp[i] * System.Math.Sin(pCalc - SpinFactor * i);

                }
                I = I_Local;
                Q = Q_Local;
        }
        /*
         * QuadBPCalc Quadrature Band Pass Filter, BW_Dig, center frequency, out left for BPI, output right for  BPQ 
         */
        public static void QuadBPCalc(double? CenterFreq_Dig, double? BW_Dig, double? SixdBTransBW_Dig,
           out List<double> BPI, out List<double> BPQ, out int Group_Delay)
        {
            int N = 201;
             if (CenterFreq_Dig == null)
                CenterFreq_Dig = 0.25;

            List<double> temp_lp;
            
            // Either value null: 0.001 transition band, about 4000 taps, and a 0.498 band.
            if (BW_Dig == null || SixdBTransBW_Dig == null)
            {
                SixdBTransBW_Dig = 0.001;
                N = (int)System.Math.Ceiling(4.0 / (double)SixdBTransBW_Dig);

                BW_Dig = 0.498;
            }
            else if (SixdBTransBW_Dig > BW_Dig || SixdBTransBW_Dig == null)
                N = (int)System.Math.Ceiling(8.0 / (double) BW_Dig);
            else
                N = (int)System.Math.Ceiling(4.0 / (double) SixdBTransBW_Dig);

            // Forces an odd length so the filter has a centre tap and a whole-sample group delay.
            // 200 becomes 201, and 201 stays 201.
            N = (N / 2) * 2 + 1;

            // The band is widened by the transition band before it sets the cutoffs. Example: 0.1
            // + 0.02 = 0.12.
            BW_Dig = (BW_Dig + SixdBTransBW_Dig);

            Group_Delay = (N - 1) / 2;

            BPI = new List<double>();
            BPQ = new List<double>();

            if (BW_Dig != null)
            {
                // Calculate Low Pass Filters
                if (CenterFreq_Dig - BW_Dig / 2 - 2 * SixdBTransBW_Dig > 0.0f)
                {
                    // High Pass Filter

                    temp_lp = BlackmanKaiserLP(N, (double)BW_Dig / 2.0f, 3.95);
                    // Taken when CenterFreq_Dig - BW/2 - 2·transition > 0, so the band stays clear
                    // of DC. Example: 0.25 - 0.06 - 0.04 = 0.15, giving a prototype cut at 0.06
                    // shifted to 0.25.
                    BPI = TransformLPToBPCos(temp_lp, (double)CenterFreq_Dig);
                    BPQ = TransformLPToBPSin(temp_lp, (double)CenterFreq_Dig);
                }
                else
                {
                    // Low Pass Filter

                    temp_lp = BlackmanKaiserLP(N, (double)BW_Dig / 4.0f, 3.95);
                    // Band too close to DC: a prototype cut at BW/4 is shifted up to BW/4 +
                    // 1.5·transition instead of to the centre frequency.
                    BPI = TransformLPToBPCos(temp_lp, (double)(BW_Dig / 4.0f + 1.5f * SixdBTransBW_Dig));
                    BPQ = TransformLPToBPSin(temp_lp, (double)(BW_Dig / 4.0f + 1.5f * SixdBTransBW_Dig));
                }

                
            }
        }

        //***********
        //* BlackmanKaiserLP
        //*  inputs: M number of Taps, Fcut: BW_Dig/2 or low band/4
        //* Calucates the Blackman Kaiser window given inputs, M number of Taps. Fcut is the digital BW_Dig/2 or low band/4 
        //*   Gain 1.
        //***********/
        public static List<double> BlackmanKaiserLP(int M, double Fcut, double Beta)
        {
            List<double> Window = ArrayMath.MathOperation(BlackmanWindow(M, 1), Sinc(M, Fcut), '*');
            Window = ArrayMath.MathOperation(Window, KaiserWindow(M, 1, 3.95), '*');
            // Dividing by the absolute tap sum gives a DC gain of magnitude 1.
            return Norm(Window);
        }


        //**********
        //* BlackmanKaiserBP Set, Returns the sine (quadrature) or cosine band pass depending on Quadrature
        //****************/
        public static List<double> BlackmanKaiserBP(int M, double BW, double TransBW, double Fc, double Beta, bool Quadrature)
        {
            // Prototype cutoff is half the band plus the full transition band.
            List<double> temp_lp = BlackmanKaiserLP(M, BW/2+TransBW, Beta);
            if (Quadrature)
                return TransformLPToBPSin(temp_lp, Fc);
            else
                return TransformLPToBPCos(temp_lp, Fc);
        }


        //*********************
        //* ApplyIIRNotch
        //* Applies an IIR notch filter at F_Dig, with the gain normalized at DC.
        //****

        public static List<double> ApplyIIRNotch(List<double> data, double radius,
            double F_Dig)
        {
            // The numerator 1 - a·z⁻¹ + z⁻² puts zeros on the unit circle at ±F_Dig. The
            // denominator puts poles at the same angle at the given radius. The poles lie inside
            // the unit circle, as stability needs, only for radius < 1.
            double a = 2 * System.Math.Cos(2 * System.Math.PI * F_Dig);
            double b = System.Math.Pow(radius, 2);

            List<double> filteredData = ArrayMath.Zeros(data.Count);

            List<double> denominator = new List<double> { 1, -a * radius, b };
            List<double> numerator = new List<double> { 1, -a, 1 };
           
            // Gain R
            double R = (denominator.Sum() / numerator.Sum());

            // At DC (z = 1) the response is sum(numerator) / sum(denominator), so scaling by R
            // gives unit gain there. Example: F_Dig 0.25 and radius 0.9 give numerator sum 2 and
            // denominator sum 1.81, so R ≈ 0.905. F_Dig 0 makes the numerator sum 0 and R
            // infinite.
            numerator = ArrayMath.Scale(numerator, R);

            // The recursion needs two earlier inputs and outputs, so outputs 0 and 1 stay 0.
            for (int i = 2; i < data.Count; i++)
            {
                filteredData[i] = numerator[0] * data[i] + numerator[1] * data[i - 1] + numerator[2] * data[i - 2] -
                    denominator[1] * filteredData[i - 1] - denominator[2] * filteredData[i - 2];
            }
            return filteredData;
        }
        //****************
        //* DeciAverage
        //* decimates by averaging and returns
        //********/
        //
        public static List<double> DeciAverage(List<double> deciData, int factor)
        {
            int Ndata = deciData.Count;

            // Zeros are inserted at the front of the caller's list itself.
            for (int i = 0; i < (factor + 1) / 2; i++)
                deciData.Insert(0, 0);


            int NewN = Ndata / factor;

            double sum = 0;

            List<double> newData = new List<double>();

            // The bound uses the count from before padding. Example: 10 samples with factor 2 pads
            // one zero, stops before 8, and yields averages at 0, 2, 4 and 6.
            for (int i = 0; i < ((Ndata - 1) - (factor + 1) / 2); i += factor)
            {

                for (int j = 0; j < factor; j++)
                {
                    sum += deciData[i + j];
                }

                newData.Add(sum / factor);

                // Reset so each block averages only its own factor samples.
                sum = 0;

            }
            return newData;
        }

        //****
        //DEci
        //* deciates given input of data, factor
        //*
        //***
        public static List<double> Deci(List<double> deciData, int factor)
        {
            int Ndata = deciData.Count;

            // Pads the caller's list in place, so the first sample taken is a padded zero.
            for (int i = 0; i < (factor + 1) / 2; i++)
                deciData.Insert(0, 0);


            int NewN = Ndata / factor;

            List<double> newData = new List<double>();

            for (int i = 0; i < ((Ndata - 1) - (factor + 1) / 2); i += factor)
            {

                // Example: 10 samples with factor 2 yields [0, x1, x3, x5] from the padded list.
                newData.Add(deciData[i]);

            }
            return newData;
        }
        //***************
        //* Decimate
        //* takes 2 inputs List<double>deciData and a factor.
        //* returns data sample by decimated.
        //**************/
        public static List<double> Decimate(List<double> deciData, int factor)
        {
            // ToArray copies, so the caller's list is not changed.
            DspVector decimated_vector = new DspVector(deciData.ToArray(), false);
            DspVector errorVector = new DspVector();

            decimated_vector.DigFilter_Decimate(decimated_vector, factor, errorVector);

            deciData = decimated_vector.Data.ToList();

            return deciData;
        }
        
        //**********************/
        /* A method of Resample, calls the Resample2 method, which is a custom resample for symbol rates.
         *  Takes in 4 inputs, numPoints, newSample rate, sample rate, deciData,
         **********/
        public static List<double> Resample(int numPoints, double newSampleRate_MHz, double SampleRate_MHz, List<double> deciData)
        {
            // Resample2 takes the current rate first and the target rate second, the reverse of
            // this method's parameter order.
            return DspMath.Resample2(SampleRate_MHz, newSampleRate_MHz, deciData);
        }
        /*********/
        /* Resample2
         * when putting in DeciData values keep in mind that this method modifies the input list.
         * Decimates by the integer factor, then calls the determineLCM method and the Uniform B Spline method to resample the data.
         * 
         * *************************/
        public static List<double> Resample2(double SampleRate_MHz, double newSampleRate_MHz, List<double> DeciData)
        {
            // Whole-number rate ratios of 2 or more are handled first by plain sample picking, so
            // the spline covers only the remaining fraction. Example: 100 MHz to 12.5 MHz gives a
            // factor of 8, the rate becomes exactly 12.5, and the method returns at the count
            // check below.
            if (System.Math.Floor(SampleRate_MHz / newSampleRate_MHz) > 1)
            {
                int factor = (int)System.Math.Floor(SampleRate_MHz / newSampleRate_MHz);
                // Deci inserts zeros into the list it is given, so the caller's list grows by
                // (factor + 1) / 2 elements.
                DeciData = DspMath.Deci(DeciData, factor);
                SampleRate_MHz = (SampleRate_MHz) / factor;
            }

            long index = DeciData.Count;
            long newIndex = (int)System.Math.Floor(index * newSampleRate_MHz / SampleRate_MHz);

            // When no change in count is needed, the list passed in (or the one Deci returned) is
            // handed back as the same object.
            if (index == newIndex)
                return DeciData;

            // The least common multiple of the old and new counts is a grid fine enough to hold
            // both sample spacings exactly. Example: 10 samples to 4 gives LCM 20, kStepSize 20 /
            // 4 * 10 = 50 and zeroIndex 200. The loop then visits 50, 100, 150 and 200, which are
            // input positions 2.5, 5, 7.5 and 10.
            long LCM = determineLCM(index, newIndex);
            double ratio = 1.0 / (2.0 * LCM);
            long kMag = LCM;
            long kStepSize = (long)(LCM * 1.0 / newIndex * index);
            long zeroIndex = index * kMag;

            List<double> newData = new List<double>();
            // Starts one step in, not at zero, so the last output lands on position index. Exactly
            // newIndex values are produced when kStepSize divides zeroIndex.
            for (long i = kStepSize; i < zeroIndex + kStepSize; i += kStepSize)
            {
                int j = (int)System.Math.Floor(i / (kMag * 1.0));
                if (j + 2 < index)
                {
                    // The cubic needs samples j-1 through j+2, and j-1 is clamped at 0 for the
                    // first segment. Near the end of the data the previous sample is copied
                    // instead of interpolating.
                    newData.Add(UniformBSpline(i / (kMag * 1.0) - j, DeciData[System.Math.Max(j - 1, 0)], DeciData[j], DeciData[j + 1], DeciData[j + 2]));
                }
                else
                    newData.Add(DeciData[j - 1]);
            }// End forLoop

            return newData;
        }

        // ***************** FUNCTIONS FOR USE WTIH RESAMPLE ******************//

        //******************
        //* UniformBSpline
        //***********/
        public static double UniformBSpline(double t, double p0, double p1, double p2, double p3)
        {
            // Basis for a uniform cubic B-spline segment between p1 and p2, with t in [0, 1). At t
            // = 0 the value is (p0 + 4·p1 + p2) / 6, so the curve passes near p1 rather than
            // through it. Example: p = 0, 6, 0, 0 at t = 0 gives 4.
            double r = (-1.0f * p0 + 3.0f * p1 - 3.0f * p2 + 1.0f * p3) / 6.0f;
            double q = (3.0f * p0 - 6.0f * p1 + 3.0f * p2 + 0.0f * p3) / 6.0f;
            double p = (-3.0f * p0 + 0.0f * p1 + 3.0f * p2 + 0.0f * p3) / 6.0f;
            double s = (1.0f * p0 + 4.0f * p1 + 1.0f * p2 + 0.0f * p3) / 6.0f;

            double x = System.Math.Pow(t, 3);
            double y = System.Math.Pow(t, 2);
            return x * r + y * q + t * p + s;
        }


        //***********************
        //* GCD: Not used.
        // ********************/
        static int GCD(int a, int b)
        {
            // Invoke Euclid's  algorithm to recursively calculate the
            // greatest common divisor of the two numbers.
            return b == 0 ? a : GCD(b, a % b);
        }


        //******************
        //* determineLCM
        //* 
        //***********/
        public static long determineLCM(long a, long b)
        {
            long large, small;
            // First determine what the biggest number is.
            if (a > b)
            {
                large = a;
                small = b;
            }
            else
            {
                large = b;
                small = a;
            }

            // Now step through all the numbers starting at 1 until we reach the
            // smallest.

            for (long i = 1; i <= small; i++)
            {
                if ((large * i) % small == 0)
                // If the leftover is 0 after dividing by the smallest number then this is the
                // least common multiple because we first multiplied it by another number.
                {
                    // Any multiple large * i that small divides is the least common multiple. By i
                    // = small, large * small always divides, so the loop returns for any positive
                    // small. Example: (10, 4) tests 10 and then returns 20.
                    return (i * large);
                }
            }

            // Reached only when small is zero or negative. Zero returns 0.
            return small;
        }// End method LCM
        //**************/
        //* PhaseFromIQ: takes inputs List<double> q, List<double>i, Digital frequency, N - points, shift - phase shift. returns an list.
        //*
        //*************/
        public static List<double> PhaseFromIQ(List<double> qd, List<double> id,
            double Fc, int N, double shift)
        {
            // Copies, so the callers' lists are not changed.
            List<double> i = new List<double>(id);
            List<double> q = new List<double>(qd);

            double pCalc = 0.0f;

            double SpinFactor = 0.0f;

            SpinFactor = 2 * System.Math.PI * Fc;
            


            if (Fc > 0)
            {
                for (int n = 0; n < i.Count(); n++)
                {
                    pCalc = System.Math.Atan2(q[n], i[n]);

                    // Only the angle is kept, so each point is placed on the unit circle before
                    // the angle is taken again.
                    i[n] = System.Math.Cos(pCalc - SpinFactor * n);
                    q[n] = System.Math.Sin(pCalc - SpinFactor * n);

                    q[n] = System.Math.Atan2(q[n], i[n]);

                }
            }
            else
            {
                for (int n = 0; n < i.Count(); n++)
                {
                    // Fc of 0 or below skips derotation. Results lie in (-π, π].
                    q[n] = System.Math.Atan2(q[n], i[n]);
                }
            }
            return q;
        }

        //***********
        //* BWDigLimitDeriv
        //*  returns band limited derivative taps, windowed by a Kaiser window
        // **********/
        public static List<double> BWDigLimitDeriv(double dig_freq_cutoff, double sampling_freq, int N)
        {
            double[] out_ = new double[N];

            double fd = 0; // Digital Freq.

            for (int i = (-N) / 2; i < N / 2; i++)
            {
                fd = 2 * System.Math.PI * dig_freq_cutoff;
                // Ideal band-limited differentiator response fs·(ωc·n·cos(ωc·n) - sin(ωc·n)) /
                // (π·n²), with ωc = 2π·dig_freq_cutoff.
                out_[i + N / 2] = sampling_freq * (fd * i * System.Math.Cos(fd * i) - System.Math.Sin(fd * i)) / (System.Math.PI * System.Math.Pow(i, 2));

                // The formula is 0/0 at n = 0. A differentiator's centre tap is 0, so it is set
                // directly.
                if (i == 0)
                {
                    out_[i + N / 2] = 0;
                }
            }

            // Tapered by a Kaiser window with Beta 30.
            return ArrayMath.MathOperation(out_.ToList(), KaiserWindow(N, 1, 30), '*');
        }
        public static List<double> InstFreq(List<double> Phase_Pass, int N, double fs)
        {

            double[] out_ = new double[N];

            int N_Deriv = 101;
            DspVector errorVector = new DspVector();
            DspVector phase_pass = new DspVector(Phase_Pass.ToArray(), false);
            // A fixed 101-tap derivative with cutoff 0.5, the full band.
            DspVector deriv_vector = new DspVector(BWDigLimitDeriv(0.50f, 1.0f, N_Deriv).ToArray(), false);

            phase_pass.DigFilter_Fir(phase_pass, deriv_vector, errorVector);
            out_ = phase_pass.Data;
            // With taps for a unit sample rate, the derivative is in radians per sample.
            // Multiplying by fs / (2π) gives frequency in the units of fs, with the sign inverted.
            // N must not exceed the filtered length.
            for (int i = 0; i < N; i++)
                out_[i] = out_[i] * -fs / (2 * System.Math.PI);

            return out_.ToList();
        }



        //************************/
        /* InstFreq: frequency analog of a phase shift 
         * takes numerous inputs. Phase_Pass data, N, sampling frequency sf, bandwidth Dig, M.
        */
        /********************/
        public static List<double> InstFreq(List<double> Phase_Pass, int N, double fs, double BW_Dig, int M)
        {
            double[] out_ = new double[N];

            M = (M / 2) * 2 + M % 2;

            DspVector errorVector = new DspVector();
            DspVector phase_pass = new DspVector(Phase_Pass.ToArray(), false);
            DspVector deriv_vector = new DspVector(BWDigLimitDeriv(BW_Dig, 1.0, M).ToArray(), false);

            phase_pass.DigFilter_Fir(phase_pass, deriv_vector, errorVector);
            out_ = phase_pass.Data;
            for (int i = 0; i < N; i++)
                out_[i] = out_[i] * -fs / (2 * System.Math.PI);

            return out_.ToList();
        }

        //**************
        //* Amplitud(List<double> qd, List<double> id, bool logScale)
        //* takes sqare root of all the in phase and quadrature components and returns an array with amplitude. has an option to convert to log10() if necessary.
        //******************************/
        public static List<double> Amplitude(List<double> qd, List<double> id, bool logScale)
        {
            double[] amplitude = new double[qd.Count()];
            if (logScale)
            {
                for (int i = 0; i < qd.Count(); i++)
                {
                    amplitude[i] = 10.0f * System.Math.Log10((0.001) * System.Math.Abs(System.Math.Pow(qd[i], 2) + System.Math.Pow(id[i], 2)) / 50.0f);
                }
            }
            else
            {
                for (int i = 0; i < qd.Count(); i++)
                {
                    // qd and id are paired by index, so id needs at least qd.Count entries.
                    amplitude[i] = System.Math.Sqrt(System.Math.Pow(qd[i], 2) + System.Math.Pow(id[i], 2));
                }
            }
            return amplitude.ToList();

        }

        public static List<double> TransformLPToBPCos(List<double> x, double Fc)
        {
            double[] bpFILT = new double[x.Count()];

            for (int n = 0; n < x.Count(); n++)
                bpFILT[n] = x[n] * (2 * System.Math.Cos(2 * System.Math.PI * n * Fc));

            return bpFILT.ToList();
        }

        public static List<double> TransformLPToBPSin(List<double> x, double Fc)
        {
            double[] bpFILT = new double[x.Count()];

            for (int n = 0; n < x.Count(); n++)
                bpFILT[n] = x[n] * (2 * System.Math.Sin(2 * System.Math.PI * n * Fc));

            return bpFILT.ToList();
        }
        public static List<double> Norm(List<double> FILTER)
        {
            // A zero tap sum makes every result infinite or NaN.
            double sum = System.Math.Abs(FILTER.Sum());
            double[] Gain = new double[FILTER.Count()];
            for (int n = 0; n < FILTER.Count(); n++)
                Gain[n] = FILTER[n] / sum;
            return Gain.ToList();
        }

        public static List<double> HammWindow(int N, double Gain)
        {
            double[] win = new double[N];

            double tempFN = N;
            // pass
            for (int n = 0; n < N / 2 + 1; n++)
            {
                // Each pass fills one sample from each end, so the window is symmetric.
                win[n] = win[N - n - 1] = Gain * (0.54 + 0.46 * System.Math.Cos(2 * System.Math.PI * (n / tempFN - 0.5f)));

            }
            // For odd N the centre tap is set to exactly Gain.
            if (N % 2 == 1)
                win[N / 2] = Gain * 1;

            return win.ToList();
        }
        
        /// <summary>
        /// BlackmanWindow, takes N, Gain. Used as a input in the BlackmanKaiser
        /// </summary>
        public static List<double> BlackmanWindow(int N, double Gain)
        {
            double[] win = new double[N];

            double tempFN = N;
            // pass
            for (int n = 0; n < N / 2 + 1; n++)
            {
                win[n] = win[N - n - 1] = Gain * (0.42 + 0.5f * System.Math.Cos(2 * System.Math.PI * (n / (tempFN - 1) - 0.5f)) + 0.08 * System.Math.Cos(4 * System.Math.PI * (n / (tempFN - 1) - 0.5f)));

            }
            // For N = 1 the loop computes 0/0, which this line overwrites with Gain.
            if (N % 2 == 1)
                win[N / 2] = Gain * 1;

            return win.ToList();
        }
        /// <summary>
        /// KaiserWindow, takes N, Gain, Beta.
        /// </summary>
        public static List<double> KaiserWindow(int N, double Gain, double Beta)
        {

            double[] win = new double[N];
            double norm_bf0 = Bessel0(Beta);
            double tempArg = 0;

            for (int n = (-N) / 2; n < N / 2; n++)
            {
                tempArg = System.Math.Sqrt(1.0f - System.Math.Pow((2.0f * n) / (double)N, 2.0f));
                // Dividing by I0(Beta) makes the centre sample equal Gain. For even N the first
                // sample has a zero argument and equals Gain / I0(Beta).
                win[n + N / 2] = Gain * (Bessel0((Beta) * tempArg, 18) / norm_bf0);
            }

            return win.ToList();
        }

        //*
        //* Filter: uses the Backusdsp Fir filter and removes the group delay from the start.
        //*
        /// <summary>
        /// FIR
        /// </summary>
        public static List<double> Filter(List<double> listIn, List<double> Filter_Coef)
        {
            DspVector temp_vector = new DspVector(listIn.ToArray(), false);
            DspVector filter_coef = new DspVector(Filter_Coef.ToArray(), false);
            DspVector errorVector = new DspVector();

            temp_vector.DigFilter_Fir(temp_vector, filter_coef, errorVector);
            List<double> FilteredData = temp_vector.Data.ToList();
            // Removes (M - 1) / 2 leading samples, the delay of a symmetric M-tap filter. Example:
            // 101 taps removes 50. One or two taps remove nothing.
            FilteredData.RemoveRange(0, (Filter_Coef.Count - 1) / 2);
            return FilteredData;
        }

        /********************/
        /* Low Pass Coeficients: pass in a window size, choose specific types of windows (Kaiser with beta 3.95,
         * Blackman or Hamming. returns filter_coeffieicents.
         * ***********/
        public static List<double> LowPassCoef(string Window, int M, double Fcut, double Gain)
        {
            List<double> Filter_Coef = new List<double>();
            switch (Window)
            {
                case "Kaiser":
                    // Unlike BlackmanKaiserLP, these taps are not normalized. An unrecognized
                    // window name returns an empty list.
                    Filter_Coef = ArrayMath.MathOperation(KaiserWindow(M, 1, 3.95), Sinc(M, Fcut), '*');
                    break;
                case "Hamming":
                    Filter_Coef = ArrayMath.MathOperation(HammWindow(M, 1), Sinc(M, Fcut), '*');
                    break;
                case "Blackman":
                    Filter_Coef = ArrayMath.MathOperation(BlackmanWindow(M, 1), Sinc(M, Fcut), '*');
                    break;
            }
            return Filter_Coef;
        }


        
        // Bessel - Partial
        private static long[] factors64 = { 1, 1, 2, 6, 24, 120, 720, 5040, 40320,
                                  362880, 3628800, 39916800, 479001600, 6227020800, 
                                  87178291200, 1307674368000, 20922789888000, 
                                  355687428096000, 6402373705728000, 
                                  121645100408832000, 2432902008176640000 };
        /// <summary>
        /// gets factor
        /// </summary>
        public static long Factorial(int factor)
        {
            // The table stops at 20! because 21! does not fit in a long. factor outside 0..20
            // throws.
            return factors64[factor];
        }

        /// <summary>
        /// Bessel0 
        /// </summary>
        public static double Bessel0(double x, int N = 16)
        {

            double BesselZero = 1;

            for (int i = 1; i < N; i++)
            {
                // Series I0(x) = Σ ((x/2)^k / k!)², starting from the k = 0 term 1. N above 21
                // runs past the factorial table. Example: x = 2 gives 1 + 1 + 0.25 + 0.028 ≈ 2.28.
                BesselZero += System.Math.Pow((System.Math.Pow((x / 2), i) / Factorial(i)), 2.0f);
            }

            return BesselZero;
        }
        /// <summary>
        /// generates a sinc between what we need.
        /// </summary>
        public static List<double> Sinc(int N, double Fc)
        {
            double[] Sinc = new double[N];
            double t_ = 0;
            int center = N / 2;
            int factor2 = 0;
            if (N % 2 == 0) { factor2 = 1; }
            else
                Sinc[N / 2] = 2.0f * Fc;


            // Even Heredity - Borrowed logic
            for (int x = 1; x < N / 2 + 1; x++)
            {
                t_ = 2.0f * System.Math.PI * Fc * (x - 0.5f * factor2);
                // Odd N has a centre tap set to 2·Fc, the limit at t = 0. Even N has no centre
                // tap, so taps sit at half-sample offsets ±0.5, ±1.5 and so on. Example: N = 4
                // fills indices 2 and 1, then 3 and 0. Fc = 0 gives 0/0.
                Sinc[center + x - factor2] = Sinc[center - x] = 2 * Fc * System.Math.Sin(t_) / t_;
            }

            return Sinc.ToList();
        }


        /// <summary>
        /// Useful for taking the Hilbert transform 
        /// </summary>
        public static List<double> HilbertSinc(int N, double Fc)
        {
            double[] Sinc = new double[N];
            double t_ = 0;
            int center = N / 2;
            int factor2 = 0;
            if (N % 2 == 0) { factor2 = 1; }
            else
                Sinc[N / 2] = 0;


            // Even Heredity - Borrowed logic
            for (int x = 1; x < N / 2 + 1; x++)
            {
                t_ = 2.0f * System.Math.PI * Fc * (x - 0.5f * factor2);
                // (1 - cos t) / t tends to 0 as t → 0, which is why the odd-N centre is 0.
                Sinc[center + x - factor2] = Sinc[center - x] = 2.0f * Fc * (1.0f - System.Math.Cos(t_)) / t_;
            }

            return Sinc.ToList();
        }

    }
}
