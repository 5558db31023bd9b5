/*
 * Builds a list of report months grouped by year from task activity rows in the local database,
 * and opens ViewReportMonth for the month the user picks. The constructor reads the language
 * setting first. It then parses a year and month out of each row's FilePathInfo or ProcComment
 * with getPeriod or getPeriod2, drops rows without a valid month, sorts the rest and keeps only
 * last year onward. It fills groupedItems with one Group per year and one Item per distinct month.
 * Both refresh handlers request new files at most once a minute, using a timestamp stored in
 * M2MobileInfo, then push a fresh copy of the page to rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using System.IO;
using MyPower.DependencyServices;
using MyPower.Tasks;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;


namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewReportYear : ContentPage
    {
        #region " Data Declaration "
        /// <summary>
        /// Language code loaded by languagemode. It is static, so a value read by one instance
        /// stays for later instances, and it is THA until a database row says otherwise. It picks
        /// Thai or English month names and whether the year headers get 543 added.
        /// </summary>
        private static string str_languagemode = "THA";
        /// <summary>
        /// Fixed en-US culture for every year parse and timestamp format in this class, so the text
        /// does not follow the device culture, whose calendar may not be Gregorian.
        /// </summary>
        private static CultureInfo ls_Culture = new CultureInfo("en-US");
        public List<PersonList> GetListOfPeople()
        {
            return _listOfPeople;
        }

        public void SetListOfPeople(List<PersonList> value)
        {
            _listOfPeople = value;
            OnPropertyChanged("SetListOfPeople");
        }

        private static string ps_DateSelect;
        /// <summary>
        /// Holds the last selection string built by the ItemSelected handler, in the form
        /// DateSelect[Title,Description]. It is static, so it outlives the page instance that set
        /// it.
        /// </summary>
        public static string Ps_DateSelect
        {
            set { ViewReportYear.ps_DateSelect = value; }
            get { return ViewReportYear.ps_DateSelect; }
        }
        /// <summary>
        /// Bound to ListViewYear: one Group per year, each holding one Item per month found for
        /// that year.
        /// </summary>
        private ObservableCollection<Group> groupedItems = new ObservableCollection<Group>();
        private List<PersonList> _listOfPeople;
        internal class GroupingItem : ObservableCollection<string>
        {
            public string SectionLabel { get; set; }
        }

        readonly ObservableCollection<GroupingItem> _items = new ObservableCollection<GroupingItem>();
        #endregion
        #region " Constructor "
        public ViewReportYear()
        {
            this.InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");
            On<iOS>().SetUseSafeArea(true);
            Core_Function.viewData();
            MessagingCenter.Send<string>("On", "WindowManagerFlags");

            // Must run before the rows are grouped below, because the +543 year shift and
            // GetMonthName_th both read str_languagemode.
            languagemode();
            if (App.IOScode == true)
            {
                imgbt_IconRefresh.Margin = new Thickness(0, -10, 0, 0);
            }

            // Aliases the columns into the generic TmpSelect fields: DataValue1 carries the file
            // path text and DataValue20 the comment text. Rows with an empty FilePathInfo are not
            // read.
            var ls_QUERY = "select FilePathInfo as DataValue1,ProcComment as DataValue20 from m2taskactivitymember where FilePathInfo != \"\"";
            // .Result blocks the constructor, and with it the UI thread, until the query ends.
            List<TmpSelect> res = Core_Function.Database.sqlCommandTmpSelect(ls_QUERY).Result;
            DateTime ldt_start = DateTime.Now;
            if (res.Count > 0)
            {
                string[] _date = new string[res.Count];
                int li_year = 0;
                int li_YearOld = 0;
                string ls_DateFirstMonth = "";
                string ls_DateMonth = "";
                int tmp = 0;

                for (int i = 0; i < res.Count; i++)
                {

                    // When ProcComment is set, its bracket form is used in place of the path's
                    // parentheses form. Either way DataValue17 gets the month text, DataValue3 its
                    // English name and DataValue4 the year text.
                    if (res[i].DataValue20 == null || res[i].DataValue20.Length == 0)
                    {
                        _date[i] = res[i].DataValue1;
                        int tmp1 = 0;
                        // TryParse leaves tmp1 at 0 on a bad value; a month outside 1 to 12 gets
                        // no name, and the row is left out below.
                        int.TryParse(getPeriod(_date[i], 1), out tmp1);
                        res[i].DataValue17 = getPeriod(_date[i], 1);
                        res[i].DataValue3 = tmp1 >= 1 && tmp1 <= 12 ? GetMonthName(tmp1) : null;
                        res[i].DataValue4 = getPeriod(_date[i], 0);
                    }
                    else
                    {
                        _date[i] = res[i].DataValue20;
                        int tmp1 = 0;
                        int.TryParse(getPeriod2(_date[i], 2), out tmp1);
                        res[i].DataValue17 = getPeriod2(_date[i], 2);
                        res[i].DataValue3 = tmp1 >= 1 && tmp1 <= 12 ? GetMonthName(tmp1) : null;
                        res[i].DataValue4 = getPeriod2(_date[i], 1);

                    }
                }
                // Drops every row whose month failed to parse or fell outside 1 to 12. The later
                // Convert.ToInt32 on DataValue17 parses the same text, so the GetMonthName_th
                // index stays in range.
                res.RemoveAll(r => r.DataValue3 == null);
                // LINQ ordering is stable, so sorting by month and then by year descending puts
                // the newest year first, with months ascending inside each year. Example: rows
                // 2023-05, 2024-03, 2024-01 come out as 2024-01, 2024-03, 2023-05.
                List<TmpSelect> resultyear = res.OrderBy(o => Convert.ToInt32(o.DataValue17)).ToList().OrderByDescending(o => Convert.ToInt32(o.DataValue4)).ToList();
                for (int i = 0; i < resultyear.Count; i++)
                {
                    ldt_start = DateTime.ParseExact(resultyear[i].DataValue4, "yyyy", ViewReportYear.ls_Culture.DateTimeFormat);
                    // Start of the current year, rebuilt from its four-digit year text in the
                    // fixed culture.
                    var ldt_NextYear = DateTime.ParseExact(System.DateTime.Now.ToString("yyyy", ViewReportYear.ls_Culture.DateTimeFormat), "yyyy", ViewReportYear.ls_Culture.DateTimeFormat);

                    // Keeps the previous year and the current or any later year. If the current
                    // year is Y, a row for Y-2 is skipped and adds nothing to the list.
                    if (ldt_start == ldt_NextYear.AddYears(-1) || ldt_start >= ldt_NextYear)
                    {

                        _date[i] = resultyear[i].DataValue1;

                        // The first sorted row opens the first group. groupedItems is still empty
                        // here, so index i (0) is that group's index.
                        if (i == 0)
                        {
                            Int32.TryParse(resultyear[i].DataValue4, out li_year);


                            li_YearOld = i;
                            var _year = resultyear[i].DataValue4;
                            // In THA mode the header shows the Thai Buddhist Era year, which is
                            // the Gregorian year plus 543. The Item still gets the Gregorian year
                            // text.
                            if (str_languagemode == "THA")
                            {
                                _year = (li_year + 543).ToString();
                            }
                            groupedItems.Add(new Group(_year, i.ToString(), true));

                            // ls_DateFirstMonth tracks the last month text added, and li_YearOld
                            // the index in groupedItems of the group being filled.
                            ls_DateFirstMonth = resultyear[i].DataValue17;
                            groupedItems[i].Add(new Item(GetMonthName_th(Convert.ToInt32(resultyear[i].DataValue17)),
                           resultyear[i].DataValue4));

                        }
                        else
                        {
                            tmp = Convert.ToInt32(resultyear[i].DataValue4);
                            ls_DateMonth = resultyear[i].DataValue17;
                            // Same year as the open group. Rows are month-sorted inside a year, so
                            // repeated months sit next to each other, and the string compare adds
                            // each month text only once.
                            if (li_year == tmp)
                            {
                                if (ls_DateFirstMonth != ls_DateMonth)
                                {
                                    ls_DateFirstMonth = ls_DateMonth;
                                    try
                                    {
                                        groupedItems[li_YearOld].Add(new Item(GetMonthName_th(Convert.ToInt32(resultyear[i].DataValue17)),
                                        resultyear[i].DataValue4));

                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                // A new year opens a new group. The li_YearOld = i below is
                                // replaced with count - 1, because i counts sorted rows, not
                                // groups.
                                var li_yearOld = li_year;
                                li_year = Convert.ToInt32(resultyear[i].DataValue4);
                                li_YearOld = i;
                                var _year = resultyear[i].DataValue4;
                                if (str_languagemode == "THA")
                                {
                                    _year = (li_year + 543).ToString();
                                }
                                groupedItems.Add(new Group(_year, i.ToString(), true));
                                var count = groupedItems.Count;
                                ls_DateMonth = resultyear[i].DataValue17;
                                // li_yearOld != tmp always holds in this branch because the years
                                // differ, so the first month of each new year is always added.
                                if (ls_DateFirstMonth != ls_DateMonth || li_yearOld != tmp)
                                {
                                    ls_DateFirstMonth = ls_DateMonth;
                                    li_YearOld = count - 1;
                                    groupedItems[count - 1].Add(new Item(GetMonthName_th(Convert.ToInt32(resultyear[i].DataValue17)), resultyear[i].DataValue4));
                                }

                            }
                        }
                        // Any row that passes the year filter hides the no-document panel.
                        sl_NoDoc.IsVisible = false;
                    }
                }

                ListViewYear.ItemsSource = groupedItems;
            }
            else
            {
                sl_NoDoc.IsVisible = true;
            }

            // Selecting a month builds DateSelect[Title,Description] from the Item. It stores the
            // string in ps_DateSelect and passes it to a modally pushed ViewReportMonth. A null
            // SelectedItem is ignored.
            ListViewYear.ItemSelected += async (sender, e) =>
            {
                if (e.SelectedItem != null)
                {
                    var item = (Item)e.SelectedItem;
                    var datesele = @"DateSelect[" + item.Title + "," + item.Description + "]";
                    ps_DateSelect = datesele;
                    await Navigation.PushModalAsync(new ViewReportMonth(datesele));
                }

            };

        }
        #endregion CloseConstructor
        #region " overridefunction"
        /// <summary>
        /// Only the month matters here; 2010 is just a fixed valid year. The DateTime constructor
        /// throws for a month outside 1 to 12, which is why the constructor checks the range before
        /// calling this.
        /// </summary>
        private static string GetMonthName(int month)
        {
            DateTime d = new DateTime(2010, month, 1);
            return d.ToString("MMMM", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Indexes month - 1, so month must be 1 to 12. The constructor passes only months that
        /// passed that range check.
        /// </summary>
        private static string GetMonthName_th(int month)
        {
            string[] Monthname = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            if (str_languagemode == "THA")
            {
                Monthname = new[] { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };

            }
            return Monthname[month - 1];
        }

        /// <summary>
        /// Decodes the bytes through StreamReader, which reads UTF-8 unless a byte order mark names
        /// another encoding.
        /// </summary>
        private static string BytesToString(byte[] byteStr)
        {
            using (MemoryStream ms = new MemoryStream(byteStr))
            {
                using (var sr = new StreamReader(ms))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Takes the text between the first ( and the next ), turns - into , and returns the part
        /// at index. Example: X(2024-03) gives 2024,03, so index 0 is 2024 and index 1 is 03. With
        /// no (, the search for ) starts at -1 and throws; with no ), the Substring length goes
        /// negative. Both are ArgumentOutOfRangeException and return an empty string, as a null
        /// input does.
        /// </summary>
        public static string getPeriod(string ls_str1, int index)
        {
            String startTag1;
            String endTag1;
            int startIndex1 = 0;
            int endIndex1 = 0;

            startTag1 = "(";
            endTag1 = ")";
            string subString1 = "";

            if (ls_str1 != null)
            {
                try
                {
                    startIndex1 = 0;
                    startIndex1 = ls_str1.IndexOf(startTag1, startIndex1);
                    endIndex1 = ls_str1.IndexOf(endTag1, startIndex1);

                    if (endIndex1 == 0)
                    {
                        endIndex1 = ls_str1.Length;
                    }
                    subString1 = ls_str1.Substring(startIndex1 + startTag1.Length, endIndex1 - (startIndex1 + startTag1.Length));
                    subString1 = subString1.Replace("-", ",");

                    var result1 = subString1.Split(Convert.ToChar(","));
                    if (result1.Length > index)
                    {
                        subString1 = result1[index];
                    }
                    else
                    {
                        subString1 = "";
                    }

                }
                catch (ArgumentNullException)
                {
                    subString1 = "";
                }
                catch (ArgumentOutOfRangeException)
                {
                    subString1 = "";
                }

            }
            return subString1;
        }
        /// <summary>
        /// Turns "[" and "]" into "," and splits. Example: "A[2024,3]" gives "A", "2024", "3", "",
        /// so index 1 is the year and index 2 the month. An index past the end gives "".
        /// </summary>
        public static string getPeriod2(string ls_str1, int index)
        {
            string subString1 = "";

            if (ls_str1 != null)
            {
                var result1 = ls_str1.Replace("[", ",").Replace("]", ",").Split(Convert.ToChar(","));
                subString1 = result1.Length > index ? result1[index] : "";
            }
            return subString1;
        }

        /// <summary>
        /// Returning true consumes the back button press, so the page stays open; leaving goes
        /// through imbtn_Back_Clicked.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Reads the selected item and does nothing more; navigation on selection is done by the
        /// ItemSelected handler added in the constructor.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem;
        }
        void ExpandedClicked(object sender, EventArgs e)
        {


        }
        /// <summary>
        /// Pushes a new flyout page with Mba_Regis_Navigation as the menu and MainMenu as the
        /// detail, modally and without animation, instead of popping this page.
        /// </summary>
        private async void imbtn_Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new FlyoutPage
            {


                Flyout = new Mba_Regis_Navigation
                {
                    Title = "Main Page",
                    IconImageSource = "Hamburger.png"
                },
                Detail = new NavigationPage(new MainMenu())

            }, false);

            return;

        }
        /// <summary>
        /// Shows the activity indicator, its label and panel, and disables the button. It then does
        /// the database and web work on a pool thread so the UI keeps responding.
        /// </summary>
        private void imbtn_Refresh_Clicked(object sender, EventArgs e)
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            lbl_activity.IsEnabled = true;
            lbl_activity.IsVisible = true;
            pop_activity.IsVisible = true;
            imbtn_Refresh.IsEnabled = false;
            sl_NoDoc.IsVisible = false;
            Task.Run(() =>
            {
                // The InfoTypeID 1506 row holds the time of the last file request, as yyyy-MM-dd
                // HH:mm:ss in en-US.
                var res = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] " +
              "WHERE InfoTypeID in ('1506')").Result;
                // When no row exists yet, it is created with the current time and the request is
                // sent at once.
                if (res.Count == 0)
                {
                    Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime)" +
                          " VALUES ( '99993','', '1506', '', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "');");
                    PeriodicWebCall.RequestPortforRequstFile(0);
                }
                else
                {
                    // Requests again only when the stored time is more than one minute old.
                    // Example: stored 10:00:00 and pressed at 10:00:40 gives no request, only a
                    // one second pause. Pressed at 10:01:05, it stamps the new time and requests.
                    if (Convert.ToDateTime(res[0].InfoDetails.ToString(), ViewReportYear.ls_Culture.DateTimeFormat) < System.DateTime.Now.AddMinutes(-1))
                    {

                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1506';");
                        PeriodicWebCall.RequestPortforRequstFile(0);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // Controls are changed back on the main thread. A new ViewReportYear is pushed so
                // its constructor reruns the query and rebuilds the groups.
                Device.BeginInvokeOnMainThread(() =>
                {
                    activity.IsRunning = false;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    lbl_activity.IsEnabled = false;
                    lbl_activity.IsVisible = false;
                    pop_activity.IsVisible = false;
                    imbtn_Refresh.IsEnabled = true;

                    Navigation.PushModalAsync(new ViewReportYear(), false);

                });
            });

        }

        /// <summary>
        /// Reads the InfoTypeID 1500 row; with no row, str_languagemode keeps its earlier value.
        /// Only the non-THA branch sets the no-document and loading texts.
        /// </summary>
        void languagemode()
        {
            var res = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] " +
                "WHERE InfoTypeID in ('1500')").Result;
            if (res.Count > 0)
            {
                str_languagemode = res[0].InfoDetails;
            }
            if (str_languagemode == "THA")
            {
                lbl_Heading.Text = "เอกสารของฉัน";
            }
            else
            {
                lbl_Heading.Text = "myDocument";
                abl_NoDoc1.Text = "No Document";
                abl_NoDoc2.Text = "Please press the button";
                lbl_activity.Text = "Loading..";
            }
        }

        /// <summary>
        /// Runs the same steps as imbtn_Refresh_Clicked, so a change to the one-minute throttle or
        /// the indicator handling belongs in both.
        /// </summary>
        void im_Refresh_Clicked(object sender, FocusEventArgs e)
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            lbl_activity.IsEnabled = true;
            lbl_activity.IsVisible = true;
            pop_activity.IsVisible = true;
            imbtn_Refresh.IsEnabled = false;
            sl_NoDoc.IsVisible = false;
            Task.Run(() =>
            {
                var res = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] " +
                "WHERE InfoTypeID in ('1506')").Result;
                if (res.Count == 0)
                {
                    Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime)" +
                          " VALUES ( '99993','', '1506', '', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "');");
                    PeriodicWebCall.RequestPortforRequstFile(0);
                }
                else
                {
                    if (Convert.ToDateTime(res[0].InfoDetails.ToString(), ViewReportYear.ls_Culture.DateTimeFormat) < System.DateTime.Now.AddMinutes(-1))
                    {

                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ViewReportYear.ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1506';");
                        PeriodicWebCall.RequestPortforRequstFile(0);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    activity.IsRunning = false;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    lbl_activity.IsEnabled = false;
                    lbl_activity.IsVisible = false;
                    pop_activity.IsVisible = false;
                    imbtn_Refresh.IsEnabled = true;

                    Navigation.PushModalAsync(new ViewReportYear(), false);

                });
            });

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #endregion
    }
}
