/*
 * Validates a subject and details entry, sends them through Core_Function.SetupRequest, and on
 * success swaps the form popup for a success popup. Tapping the back image opens a new FlyoutPage
 * with the main menu as a modal page. Both text-change handlers undo any edit that adds a newline
 * and then drop focus, so each field keeps its current line count.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Contact_Admin : ContentPage
    {
        public Contact_Admin()
        {
            InitializeComponent();
            // Each tap pushes a fresh FlyoutPage modally rather than popping this page off the
            // stack.
            Img_Back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new FlyoutPage
                    {
                        Flyout = new Mba_Regis_Navigation
                        {
                            Title = "Main Page",
                            IconImageSource = "Hamburger.png",
                        },
                        Detail = new NavigationPage(new MainMenu()),
                    });
                })
            });
        }

        private async void BtnSendMail_Button_OnClicked(object sender, EventArgs e)
        {
            lbl_Subject.TextColor = Color.Black;
            lbl_Details.TextColor = Color.Black;

            // A flag is 1 when its field is null or empty. Whitespace-only text still counts as
            // filled.
            int check1 = 0;
            int check2 = 0;

            if (EdtSubject.Text == null || EdtSubject.Text.Length == 0)
            {
                check1 = 1;
                lbl_Subject.TextColor = Color.Red;
            }

            if (EdtDetails.Text == null || EdtDetails.Text.Length == 0)
            {
                check2 = 1;
                lbl_Details.TextColor = Color.Red;
            }

            // The four branches choose which alert to show. Only when both flags are 0 is the
            // request sent.
            if (check1 == 1 && check2 == 1)
            {
                await DisplayAlert("", "Pleas check your Subject and Details.", "OK").ConfigureAwait(true);
            }
            else if (check1 == 1 && check2 == 0)
            {
                await DisplayAlert("", "Pleas check your Subject.", "OK").ConfigureAwait(true);
            }
            else if (check1 == 0 && check2 == 1)
            {
                await DisplayAlert("", "Pleas check your Details.", "OK").ConfigureAwait(true);
            }
            else if (check1 == 0 && check2 == 0)
            {
                string cls = "HRAdm";
                string subj = EdtSubject.Text;
                string mess = EdtDetails.Text;
                // The payload joins the fixed class, the subject and the message with commas, e.g.
                // "HRAdm,Hello,Body text".
                string datanet = await Core_Function.SetupRequest("MAIL", cls + "," + subj + "," + mess, "").ConfigureAwait(true);

                string msg;
                // Starting at 1 means an empty or whitespace reply counts as success. IndexOf
                // returns 0 only when the reply starts with "E", e.g. "E..." gives 0 and an error,
                // while "OK" gives -1 and success.
                int iPos = 1;
                if (datanet.Trim().Length > 0)
                {
                    iPos = Convert.ToInt32(datanet.IndexOf("E", 0));

                }

                if (iPos == 0)
                {
                    msg = Core_Function.getVerb("E", datanet, 0);
                    await DisplayAlert("", msg, "OK").ConfigureAwait(true);
                }
                else
                {
                    // On success the fields are cleared so the form starts empty the next time it
                    // is shown.
                    pop_FormSendMail.IsVisible = false;
                    pop_FormSendMailSuccess.IsVisible = true;
                    EdtDetails.Text = "";
                    EdtSubject.Text = "";
                }
            }
        }

        private void EdtSubject_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sOld = e.NewTextValue;
            string sNew = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                sNew = e.OldTextValue;
            }

            // This counts characters removed by stripping Environment.NewLine, so a two-character
            // newline counts 2. Both texts use the same rule, so the comparison still holds. For
            // example, old "ab" and new "ab\n" with a "\n" newline gives 1 > 0, and the edit is
            // reverted.
            int iOldNumberOfNewline = sOld.Length - sOld.Replace(Environment.NewLine, string.Empty).Length;
            int iNewNumberOfNewline = sNew.Length - sNew.Replace(Environment.NewLine, string.Empty).Length;
            if (iOldNumberOfNewline > iNewNumberOfNewline)
            {
                // Setting Text raises TextChanged again, but the restored text adds no newline, so
                // the handler does not revert a second time.
                EdtSubject.Text = sNew;
                EdtSubject.Unfocus();
            }
        }

        private void EdtDetails_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The Details field follows the same newline rule as the Subject handler.
            string sOld = e.NewTextValue;
            string sNew = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                sNew = e.OldTextValue;
            }

            int iOldNumberOfNewline = sOld.Length - sOld.Replace(Environment.NewLine, string.Empty).Length;
            int iNewNumberOfNewline = sNew.Length - sNew.Replace(Environment.NewLine, string.Empty).Length;
            if (iOldNumberOfNewline > iNewNumberOfNewline)
            {
                EdtDetails.Text = sNew;
                EdtDetails.Unfocus();
            }
        }
    }
}
