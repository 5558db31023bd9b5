/*
 * Converts angles between degrees and radians for double, float and int inputs, and offers a First
 * that returns a fallback value instead of throwing.
 */
using System;
using System.Linq;

namespace Licensing
{
	internal static class MathExtensions
	{
		public static double ToRadians(this double valueInDegre)
			=> valueInDegre * Math.PI / 180.0;
		public static double ToRadians(this float valueInDegre)
			=> valueInDegre * Math.PI / 180.0;
		/// <summary>
		/// The result is cast to float, so it keeps only single precision; for example, Math.PI as
		/// input gives about 180.
		/// </summary>
		public static float ToDegrees(this float valueInRadians)
			=> (float)(valueInRadians * 180.0f / Math.PI);
		public static double ToRadians(this int valueInDegre)
			=> valueInDegre * Math.PI / 180.0;

        /// <summary>
        /// Catches any exception from First, so an empty sequence, a null source or a failure
        /// during enumeration all return defaultValue.
        /// </summary>
        public static T FirstOrFallback<T>(this System.Collections.Generic.IEnumerable<T> self,T defaultValue)
        {
            try
            {
                return self.First();
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}
