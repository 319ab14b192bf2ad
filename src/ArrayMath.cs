using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.Apa.MfgTools.MfgUtils;

namespace Agilent.Apa
{
    /// <summary>
    /// Collection of commonly used math functions on  Lists with signal processing intended applications
    /// </summary>
    public static partial class ArrayMath
    {
        /// <summary>
        /// Returns a List of double starting at 0 and ending in N-1
        /// </summary>
        /// <param name="N"></param>
        /// <returns></returns>
        public static List<double> PositiveIntegerList(int N)
        {
            // N of 0 or below returns an empty list. Example: 4 gives [0, 1, 2, 3].
            List<double> array = new List<double>();
            for (int i = 0; i < N; i++)
            {
                array.Add(i);
            }
            return array;
        }
        /// <summary>
        /// Returns a positive incrementing list starting from zero with increment equal to dt
        /// </summary>
        /// <param name="N"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<double> IncrementFromZero(int N, double dt)
        {
            // Example: N 4 with dt 0.5 gives [0, 0.5, 1, 1.5].
            List<double> returnValue = PositiveIntegerList(N);
            returnValue = Scale(returnValue, dt);
            return returnValue;
        }
        /// <summary>
        /// Finds the max value of a List, if List is empty throws an Exception
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static double MaxValue(List<double> list)
        {
            Int32 i;
            // An empty list throws ArgumentOutOfRangeException. A NaN after the first element is
            // never chosen, since comparisons with NaN are false.
            double maxValue = list[0];
            for (i = 1; i < list.Count; i++)
            {
                if (list[i] > maxValue)
                {
                    maxValue = list[i];
                }
            }
            return maxValue;
        }
        /// <summary>
        /// Finds the min value in a List, if List is empty throws an Exception
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static double MinValue(List<double> array)
        {
            Int32 i;
            // An empty list throws ArgumentOutOfRangeException. A NaN after the first element is
            // never chosen.
            double minValue = array[0];
            for (i = 1; i < array.Count; i++)
            {
                if (array[i] < minValue)
                {
                    minValue = array[i];
                }
            }
            return minValue;
        }
        /// <summary>
        /// This algorithm finds two value we can interpolate between
        /// </summary>
        /// <returns></returns>
        public static double InterpolateArray(double indexFreq, List<double> indexArray, List<double> valueArray, Int32 numArrayElements)
        {
            Int32 bin;
            double returnVal = 0;

            // Below the first point it extrapolates along the first two. Example: index [1, 2]
            // with values [10, 20] at 0.5 gives 5. A single point returns its value.
            if (indexFreq <= indexArray[0])
            {
                if (indexArray.Count > 1 & valueArray.Count > 1)
                {
                    double m = (valueArray[1] - valueArray[0]) / (indexArray[1] - indexArray[0]);
                    double b = valueArray[0];
                    returnVal = (indexFreq - indexArray[0]) * m + b;
                }
                else
                    returnVal = valueArray[0];
                return returnVal;
            }
            // Above the last point it extrapolates along the last two. The end is taken from
            // numArrayElements, not indexArray.Count. Example: index [1, 2] with values [10, 20]
            // at 3 gives 30.
            if (indexFreq >= indexArray[numArrayElements - 1])
            {
                if (indexArray.Count > 1 & valueArray.Count > 1)
                {
                    double m = (valueArray[numArrayElements - 1] - valueArray[numArrayElements - 2]) / (indexArray[numArrayElements - 1] - indexArray[numArrayElements - 2]);
                    double b = valueArray[numArrayElements - 2];
                    returnVal = (indexFreq - indexArray[numArrayElements - 2]) * m + b;
                }
                else
                    returnVal = valueArray[numArrayElements - 1];
                return returnVal;
            }
            else
            {
                // Any exception during lookup or interpolation returns 0.
                try
                {
                    // indexArray must be ascending for the search.
                    bin = FindIndexLowerBound(indexArray, indexFreq);
                    // Guards against a bin with no upper neighbour within numArrayElements.
                    if (bin >= numArrayElements - 1)
                        return valueArray[numArrayElements - 1];
                    returnVal = Agilent.Apa.Math.LinearInterpolate(indexFreq, indexArray[bin], valueArray[bin], indexArray[bin + 1], valueArray[bin + 1]);
                }
                catch (Exception)
                {
                }
                return returnVal;
            }
        }
        /// <summary>
        /// Resamples a List of values at a given set of sample points using a new set of sample points
        /// uses InterpolateArray as part of the framework so if there is not data at the specified sample points
        /// it will use information from the points before and after
        /// </summary>
        /// <param name="originalSamplePoints"></param>
        /// <param name="values"></param>
        /// <param name="newSamplePoints"></param>
        /// <returns></returns>
        public static List<double> ResampleArray(List<double> originalSamplePoints, List<double> values, List<double> newSamplePoints)
        {
            List<double> returnValue = new List<double>();
            double value;//value at the returned axis value
            foreach (var i in newSamplePoints)
            {
                // values.Count sets the end points used, so originalSamplePoints needs at least
                // that many entries, in ascending order.
                value = InterpolateArray(i, originalSamplePoints, values, values.Count);
                returnValue.Add(value);
            }
            return returnValue;
        }
        /// <summary>
        /// Sets the values of the array from startIndex to stopIndex to value 
        /// if indices exceed the array bounds the array is extended up to stopIndex
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <param name="startIndex"></param>
        /// <param name="stopIndex"></param>
        public static void DefaultArray<T>(ref List<T> array, T value, Int32 startIndex, Int32 stopIndex)
        {
            Int32 arrayStart;
            arrayStart = array.Count;

            // Starting at the smaller of startIndex and Count also fills any gap past the old end
            // with value. Example: Count 3, start 5, stop 6 sets indices 3 to 6. stopIndex below
            // the start changes nothing.
            for (Int32 i = System.Math.Min(startIndex, arrayStart); i <= stopIndex; i++)
            {
                // i never passes Count here, so one Add makes index i valid.
                if (i >= array.Count)
                    array.Add(default(T));
                array[i] = value;
            }
        }
        /// <summary>
        /// Sets all values of the array to value input
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="value"></param>
        public static void DefaultArray<T>(ref List<T> array, T value)
        {
            // An empty list gives stopIndex -1, and nothing is changed.
            DefaultArray(ref array, value, 0, array.Count - 1);
        }
        /// <summary>
        /// Raises a list to a positive integer power
        /// </summary>
        /// <param name="array"></param>
        /// <param name="power"></param>
        /// <returns></returns>
        public static List<double> Pow(List<double> array, Int32 power)
        {
            // A power of 0 or below returns all ones. Example: [2, 3] to the power 3 gives [8,
            // 27].
            List<double> returnValue = Ones(array.Count);
            for (Int32 i = 0; i < power; i++)
            {
                for (Int32 j = 0; j < array.Count; j++)
                {
                    returnValue[j] *= array[j];
                }
            }
            return returnValue;
        }
        /// <summary>
        /// creates a List of ones with size specified
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static List<double> Ones(Int32 size)
        {
            List<double> array = new List<double>();
            for (int i = 0; i < size; i++)
            {
                array.Add(1);
            }
            return array;
        }
        /// <summary>
        /// Creates a List of zeros with size specified
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static List<double> Zeros(Int32 size)
        {
            List<double> array = new List<double>();
            for (int i = 0; i < size; i++)
            {
                array.Add(0);
            }
            return array;
        }
        /// <summary>
        /// Computes a List starting at start and ending at stop with stepSize between elements
        /// </summary>
        /// <param name="array"></param>
        /// <param name="start"></param>
        /// <param name="step"></param>
        /// <param name="stop"></param>
        public static void DefaultArray(ref List<double> array, double start, double step, double stop)
        {
            // Replaces whatever the list held.
            array.Clear();
            double value = start;
            // start is always added, even past stop. A step of 0 gives one element. Example: 0,
            // 0.5, 1 gives [0, 0.5, 1]. Repeated addition can round past stop and omit it.
            do
            {
                array.Add(value);
                value = value + step;
            } while ((step < 0 && value >= stop) || (step > 0 && value <= stop));
        }
        /// <summary>
        /// multiplies the elements in the value by the scale parameter
        /// </summary>
        /// <param name="list"></param>
        /// <param name="scaleValue"></param>
        /// <returns></returns>
        public static List<double> Scale(List<double> list, double scaleValue)
        {
            // Returns a new list, so the input is not changed.
            List<double> tempList = new List<double>();
            for (int i = 0; i < list.Count; i++)
            {
                tempList.Add(list[i] * scaleValue);
            }
            return tempList;
        }
        /// <summary>
        /// Performs a mathematical operation on two Lists. Lists must be the same size
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static List<double> MathOperation(List<double> array1, List<double> array2, char operation)
        {
            List<double> returnValue = new List<double>();
            // The size check runs before the operator check. Dividing by zero gives infinity or
            // NaN rather than throwing.
            if (array1.Count != array2.Count)
                throw new Exception("Error trying to perform math operation on Lists of different sizes in ArrayMath.MathOperation");
            switch (operation)
            {
                case '+':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] + array2[i]);
                    }
                    break;
                case '-':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] - array2[i]);
                    }
                    break;
                case '*':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] * array2[i]);
                    }
                    break;
                case '/':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] / array2[i]);
                    }
                    break;
                default:
                    throw new Exception(Convert.ToString(operation) + " operation not valid in ArrayMath.MathOperation");
            }
            return returnValue;
        }
        /// <summary>
        /// Performs an operation on a List and a scalar value
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="value"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static List<double> MathOperationScalar(List<double> array1, double value, char operation)
        {
            List<double> returnValue = new List<double>();
            switch (operation)
            {
                case '+':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] + value);
                    }
                    break;
                case '-':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] - value);
                    }
                    break;
                case '*':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] * value);
                    }
                    break;
                case '/':
                    for (int i = 0; i < array1.Count; i++)
                    {
                        returnValue.Add(array1[i] / value);
                    }
                    break;
                case '%': //modulus is taken on the magnitude, so the sign is added back on after the operation
                    for (int i = 0; i < array1.Count; i++)
                    {
                        // Example: -7.5 with 2 gives -1.5. Zero stays 0, and a value of 0 gives
                        // NaN.
                        returnValue.Add(System.Math.Sign(array1[i])*(System.Math.Abs(array1[i]) % value));
                    }
                    break;

                default:
                    throw new Exception(Convert.ToString(operation) + " operation not valid in ArrayMath.MathOperation");
            }
            return returnValue;
        }
        /// <summary>
        /// This algorithm both determines if a value is out of range on the low or high end of 
        /// the specified array, as well as determining which two array entries bound the given 
        /// value.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 FindIndexLowerBound(List<double> array, double value)
        {
            Int32 bottom, top, mid;
            Int32 index;
            bottom = 0;
            top = array.Count - 1;
            mid = 0;
            index = array.Count;
            if (array.Count > 1)
            {
                /* get rid of those points that are equal at the end of the array that will
                 * mess up this search, usually only happens for (-) values in the beginning
                 * or when two points are equal */
                while (array[top - 1] == array[top]  && bottom < top - 1)
                {
                    // Example: for [0, 1, 2, 2, 2], top steps from 4 down to 2, so the search
                    // treats the run as one point. The bottom < top - 1 guard keeps at least two
                    // elements.
                    top--;
                }
                do
                {
                    // Binary search, so array must be in ascending order. Example: [0, 1, 2, 3]
                    // with 1.5 narrows to bottom 1 and top 2, returning 1.
                    mid = (top + bottom) / 2;
                    // An exact match sets bottom to mid and top to mid + 1, which ends the loop.
                    if (array[mid] == value)
                    {
                        bottom = mid;
                        top = mid + 1;
                    }
                    else
                        if (array[mid] <= value)
                        {
                            bottom = mid;
                        }
                        else
                        {
                            top = mid;
                        }
                } while (1 + bottom < top);
                // Values below the first or above the last element fail this test and give -1. A
                // value equal to the last element returns Count - 2, so index + 1 is always a
                // valid element.
                if (array[bottom] <= value && array[top] >= value)
                {
                    index = bottom;
                }
                else index = -1;/* it is out of range */
            }
            else
                index = -1; /* there is on only one element in the array so */
            /* we are out of bounds automatically */
            return index;
        }
        /// <summary>
        /// Performs a polynomial curve fit to xData and yData with size specified by degree. Note that
        /// the matrix computation done in this function is numerically unstable (solves for the pseudo
        /// inverse of X) so for high degree fits it could fail
        /// </summary>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        /// <param name="degree"></param>
        /// <param name="polynomialCoefs"></param>
        /// <returns></returns>
        public static Boolean PolynomialCurvefit(List<double> xData, List<double> yData, Int32 degree, out List<double> polynomialCoefs)
        {
            const string PROCNAME = "MiscUtils.polynomialCurvefit";
            string errorMsg = "";
            const Int32 MAXDEGREE = 5;
            Boolean polyCurvefitOk = false;
            Int32 n;
            double X, Y, Z;
            double xMin, xMax, yMin, yMax;
            Int32 i, j, k = 0;
            double[,] array = new double[degree + 1, degree + 1];
            double[] W = new double[degree + 1];
            double[] X_NrmlEqns = new double[2 * (degree + 1)];
            double[] polyCoef = new double[degree+1];

            // These run before any check, so an empty xData or yData throws here instead of
            // logging.
            xMin = MinValue(xData);
            xMax = MaxValue(xData);
            yMin = MinValue(yData);
            yMax = MaxValue(yData);
            // x is scaled by its span but not shifted. y is shifted by yMin and scaled into [0,
            // 1]. Both keep the power sums of comparable size.
            Z = xMax - xMin;
            Y = yMax - yMin;

            n = xData.Count;

            // Failure branches leave W all zeros and return false. polynomialCoefs always has
            // degree + 1 entries.
            if (xData.Count != yData.Count)
            {
                errorMsg = "xData and yData must have the same number of elements.";
                LoggingUtils.logErrorMessage(PROCNAME, errorMsg);
            }
            else if (yMax == yMin) //handle special case of constant data, then solution = constant
            {
                // Constant y returns true with only W[0] set and no solve. It is tested before
                // constant x, so constant y with constant x still succeeds.
                W[0] = yMin;
                polyCurvefitOk = true;
            }
            else if (xMax == xMin)
            {
                errorMsg = "No Solution Possible.";
                LoggingUtils.logErrorMessage(PROCNAME, errorMsg);
            }
            else if (degree < 1)
            {
                errorMsg = "Degree must be greater than 0.";
                LoggingUtils.logErrorMessage(PROCNAME, errorMsg);
            }
            else if (n < degree + 1)
            {
                errorMsg = "Not enough data points for requested degree.";
                LoggingUtils.logErrorMessage(PROCNAME, errorMsg);
            }
            else
            {
                if (degree > MAXDEGREE)
                {
                    errorMsg = "Degree clipped to 5.";
                    LoggingUtils.logErrorMessage(PROCNAME, errorMsg);
                }

                for (i = 1; i <= n; i++)
                {
                    X = 1.0;
                    for (k = 1; k <= degree + 1; k++)
                    {
                        // Accumulates the right-hand side: entry k-1 is Σ y'·x'^(k-1).
                        polyCoef[k - 1] = polyCoef[k - 1] + (yData[i - 1] - yMin) / Y * X;
                        X = X * xData[i - 1] / Z;
                    }
                }

                // X_NrmlEqns[j] holds Σ x'^j for j = 0..2·degree. The j = 0 sum is the point
                // count.
                X_NrmlEqns[0] = n;
                for (i = 1; i <= n; i++)
                {
                    X = xData[i - 1] / Z;
                    for (j = 1; j <= 2 * degree; j++)
                    {
                        X_NrmlEqns[j] = X_NrmlEqns[j] + X;
                        X = X * xData[i - 1] / Z;
                    }
                }

                LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, "\nLeast-Squares Linear system of Equations AC = B");

                for (k = 1; k <= degree + 1; k++)
                {
                    errorMsg = "";
                    for (i = 1; i <= degree + 1; i++)
                    {
                        // Entry [k-1, i-1] is Σ x'^(k+i-2), so each anti-diagonal shares one power
                        // sum. For degree 1 this is [[n, Σx'], [Σx', Σx'²]].
                        array[k - 1, i - 1] = X_NrmlEqns[k + i - 2];
                        errorMsg += String.Format("{0,12:g11}{1}", array[k - 1, i - 1],"  ");
                    }
                    errorMsg += String.Format("{0}{1,12:g11}", " = ", polyCoef[k - 1]);
                    LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, errorMsg);
                }

                // The unscaling below runs whether or not the solver reports success.
                polyCurvefitOk = SolveLinearEquations(degree + 1, array, polyCoef, W);

                X = 1.0;
                for (k = 0; k <= degree; k++)
                {
                    // Undoes the scaling. Since y = Y·y' + yMin and x' = x/Z, coefficient k
                    // becomes W[k]·Y / Z^k, and the constant term then gets yMin back. Example: Y
                    // = 4, Z = 2 multiplies W[0] by 4 and W[1] by 2.
                    W[k] = W[k] * Y / X;
                    X *= Z;
                }
                W[0] = W[0] + yMin;

                errorMsg = String.Format("\n\n{0,3}{1,13}",  "Deg","polyCoef[i]");
                LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, errorMsg);

                for (k = 0; k <= degree; k++)
                {
                    errorMsg = String.Format("{0,3:d}{1}{2,12:g11}", k, "  ", W[k]);
                    LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, errorMsg);
                }

                errorMsg = String.Format("\n\n{0,3}{1,13}{2,13}{3,13}{4,13}", "pt", "xData[i]", "yData[i]", "Result","Error");
                LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, errorMsg);

                for (i = 0; i < n; i++)
                {

                    // Evaluation only feeds the DEV log. W is not changed.
                    X = Agilent.Apa.Math.EvaluatePolynomial(new List<double>(W), xData[i], degree);
                   
                    // X and Y are reused for the fitted value and residual. The unscaling loop
                    // must stay above because it still reads Y as the y span.
                    Y = yData[i] - X;

                    errorMsg = String.Format("{0,3:d}{1}{2,12:g11}{3}{4,12:g11}{5}{6,12:g11}{7}{8,12:g11}", i,"  ", xData[i],"  ", yData[i],"  ", X,"  ", Y);
                    LoggingUtils.WriteTextBasedOnVerbosity(LogVerbosityEnum.DEV, errorMsg);
                }
            }

            polynomialCoefs = new List<double>(W);
            return polyCurvefitOk;
        }
        /// <summary>
        /// Calculates the standard deviation of a List
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static double CalculateStdDev(List<double> values)
        {
            // Population deviation, dividing by Count, not Count - 1. Example: [1, 3] gives 1. An
            // empty list makes Average throw.
            double standardDeviation;
            //Compute the Average      
            double avg = values.Average();
            //Perform the Sum of (value-avg)_2_2      
            double sum = values.Sum(val => System.Math.Pow(val - avg, 2));
            //Put it all together      
            standardDeviation = System.Math.Sqrt((sum) / (values.Count()));
            return standardDeviation;
        }
    }

}
