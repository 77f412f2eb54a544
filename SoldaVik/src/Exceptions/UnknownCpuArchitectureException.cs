/*
 * Exception whose message names the given Architecture value, which string.Format inserts into a
 * fixed template before passing it to the base constructor.
 */
using System;

namespace SoldaVik.Exceptions
{
    public class UnknownCpuArchitectureException : Exception
    {
        private const string UnknownCpuArchitectureMessage = "The CPU architecture {0} is unknown or unsupported!";

        public UnknownCpuArchitectureException(Architecture cpuArchitecture)
            : base(string.Format(UnknownCpuArchitectureMessage, cpuArchitecture))
        { }
    }
}
