/*
 * Exposes one fixed tick count as a UTC DateTime.
 */
using System;

namespace Licensing
{
    internal static class Timestamps
    {
        public static DateTime FixedDate => new DateTime(FixedTicks, DateTimeKind.Utc);

        public static long FixedTicks = 637259520274132746L;
    }
}
