/*
 * Holds process-wide settings: the license token that the license check reads once at its first
 * use, and a settable logger.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace Valvonix.WheelPickerCore
{
    public static class Config
    {
        private static string _license;
        public static string License
        {
            get => _license;
            set
            {
                _license = value;
            }
        }

        public static ILogger NativeLogger { get; set; }
    }
}
