// Temporary scaffold: stands for the pages that have not joined the build yet, so that the pages
// in it compile. Each entry goes when its page joins; the file goes when it is empty.
using System;
using Xamarin.Forms;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        public Lev_Request(string a, string b, string c, string d, string e) { }
    }
}
