using System;

namespace Agilent.Apa.MfgTools.MfgUtils
{
    /// <summary>
    /// Levels of the text written by WriteTextBasedOnVerbosity
    /// </summary>
    public enum LogVerbosityEnum
    {
        NONE,
        DEV
    }

    /// <summary>
    /// Writes the library's error messages and traces
    /// </summary>
    public static class LoggingUtils
    {
        /// <summary>
        /// The current level: text written at a level above it is not shown
        /// </summary>
        public static LogVerbosityEnum Verbosity = LogVerbosityEnum.NONE;

        /// <summary>
        /// Writes an error message of the procedure named to standard error
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="errorMsg"></param>
        public static void logErrorMessage(string procName, string errorMsg)
        {
            Console.Error.WriteLine(procName + ": " + errorMsg);
        }

        /// <summary>
        /// Writes text to standard output when verbosity is within the current level
        /// </summary>
        /// <param name="verbosity"></param>
        /// <param name="text"></param>
        public static void WriteTextBasedOnVerbosity(LogVerbosityEnum verbosity, string text)
        {
            if (verbosity <= Verbosity)
            {
                Console.WriteLine(text);
            }
        }
    }
}
