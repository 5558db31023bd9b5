// Stand-in of java.lang.NumberFormatException.
namespace Java.Lang
{
    public partial class NumberFormatException : System.Exception
    {
        /// <summary>
        /// Derives straight from System.Exception, unlike Xamarin.Android, where it extends
        /// Java.Lang.IllegalArgumentException.
        /// </summary>
        public NumberFormatException()
        {
        }
    }
}
