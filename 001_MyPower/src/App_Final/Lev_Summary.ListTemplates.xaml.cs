using System.Globalization;
using Xamarin.Forms;

namespace MyPower.App_Final
{
    // Members of the page that its pieces use but none of the others defines.
    public partial class Lev_Summary : ContentPage
    {
        public static CultureInfo ls_Culture = new CultureInfo("en-US");

        object LoadYear1ItemTemplate() => CreateSummaryCell();
        object LoadYear2ItemTemplate() => CreateSummaryCell();
        object LoadYear3ItemTemplate() => CreateSummaryCell();
        object LoadYear1GroupHeaderTemplate() => CreateNameCell();
        object LoadYear2GroupHeaderTemplate() => CreateNameCell();
        object LoadYear3GroupHeaderTemplate() => CreateNameCell();
    }
}
