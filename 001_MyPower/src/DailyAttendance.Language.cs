/*
 * Keeps one language flag shared by every DailyAttendance page instance.
 */
namespace MyPower
{
    public partial class DailyAttendance : Xamarin.Forms.ContentPage
	{
		/// <summary>
		/// Static, so a change here affects all pages at once.
		/// </summary>
		private static string Flag_language = "THA";
	}
}
