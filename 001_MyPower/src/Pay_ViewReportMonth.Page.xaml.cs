/*
 * Builds a month report screen that lists stored PDF documents for one month and lets the user
 * download, delete or send them. The constructor splits the incoming DateSelect string into a
 * month and a year. It then queries M2TaskActivityMember rows whose ProcComment mentions that
 * period and derives a month and year for each row. It checks each local file, opening it with a
 * password built from the connect ID, and sets string flags on the row before binding the filtered
 * list to ListViewMonth. Download and delete each confirm with the user, act, then reload the page
 * by pushing a fresh instance. The port is held in a static field and saved in M2MobileInfo under
 * InfoTypeID 201, which the request and send paths share.
 */
using MyPower.DependencyServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Environment = System.Environment;
using static MyPower.ViewReportYear;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewReportMonth : ContentPage

    {
        /// <summary>
        /// Compared with "THA" throughout to pick Thai or English text, and Thai or English
        /// month-name matching in the constructor.
        /// </summary>
        string str_languagemode = "THA";
        string CheckLog = "";
        private List<PersonList> _listOfPeople;
        bool lb_flagEntry;
        /// <summary>
        /// Static, so the date string given to the most recently built page is shared by every
        /// instance.
        /// </summary>
        static string _ls_DateSelect;
        string ls_DateSelect_2 = "";
        string ls_Entry = "";
        int numberRequesFile = 0;
        /// <summary>
        /// Static connect ID, overwritten while PDFs are checked in the constructor and again from
        /// Core_Function.ls_st_connectID at its end.
        /// </summary>
        static string CONNECTID = "";
        /// <summary>
        /// Static port shared by the request and send paths; it keeps its previous value when
        /// RequestPortforSendFile cannot parse a stored port.
        /// </summary>
        static int port = 0;
        /// <summary>
        /// en-US format info keeps the timestamp written in RequestPortforSendFile in Gregorian
        /// form whatever the device culture is.
        /// </summary>
        static CultureInfo ls_Culture = new CultureInfo("en-US");
        string ls_Language = "";
        static string ls_strFilename = "";
        string ls_oldPassw = "";
        string ls_filepathNew = "";
        string ls_filepathOld = "";
        string ls_filename_send = "";
        string ls_filepath_send = "";
        string PathReqFile = "";

        public List<PersonList> GetListOfPeople()
        {
            return this._listOfPeople;
        }
        //metoda setter
        public void SetListOfPeople(List<PersonList> value)
        {
            this._listOfPeople = value;
            // Raises the change under the name "SetListOfPeople", so a binding must listen for
            // that exact name.
            this.OnPropertyChanged("SetListOfPeople");
        }
        readonly System.Collections.ObjectModel.ObservableCollection<GroupingItem> _items = new System.Collections.ObjectModel.ObservableCollection<GroupingItem>();
        public FileMode Open { get; private set; }

        /// <summary>
        /// ViewReportMonth
        /// </summary>
        /// <param name="ls_DateSelect"></param>
        public ViewReportMonth(string ls_DateSelect)
        {
            // Stores the selection in the static field and as the binding context before
            // InitializeComponent, so XAML bindings see it when they load.
            BindingContext = _ls_DateSelect = ls_DateSelect;
            InitializeComponent();
            languagemode();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            string ls_DateSelect_1 = "";
            string ls_DateSelect_0 = "";

            // In English mode the input itself is later compared with strings of the form
            // DateSelect[Month,Year], so index 0 is the month name and index 1 the year.
            ls_DateSelect_1 = Core_Function.GetVerb4("DateSelect", _ls_DateSelect, 1);

            ls_DateSelect_0 = Core_Function.GetVerb4("DateSelect", _ls_DateSelect, 0);

            HeaderListView.Text = ls_DateSelect_0 + " " + ls_DateSelect_1;

            if (App.IOScode == true)
            {
                bt_Confirm.CornerRadius = 20;
                bt_Cancel.CornerRadius = 20;
            }
           
            // Zero-based month index; it stays 0 (January) when no month name matches.
            int i = 0;


            if (this.str_languagemode == "THA")
            {
                int ls_DateSelect_1_1 = 0;
                string[] a = new string[] { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };
                for (int i1 = 0; i1 < 12; i1++)
                {
                    // Exact match against the Thai month names, so any spelling difference leaves
                    // i at 0.
                    if (a[i1] == ls_DateSelect_0)
                    {
                        i = i1;
                        break;
                    }
                }
                a = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
                // A failed parse leaves 0, so the header then shows 543.
                int.TryParse(ls_DateSelect_1, out ls_DateSelect_1_1);
                // Adds 543 to show the Buddhist Era year, e.g. 2024 becomes 2567; only the header
                // uses the shifted value.
                ls_DateSelect_1_1 = ls_DateSelect_1_1 + 543;
                // The filter key uses the English month name and the unshifted year, e.g. the Thai
                // name for March with 2024 gives "DateSelect[March,2024]", the same form each row
                // builds below.
                ls_DateSelect_2 = "DateSelect[" + a[i] + "," + ls_DateSelect_1 + "]";
                HeaderListView.Text = ls_DateSelect_0 + " " + ls_DateSelect_1_1.ToString();
            }
            else {

                // The raw input becomes the filter key, so its month name must match GetMonthName
                // output exactly, even though the index lookup below ignores case.
                ls_DateSelect_2 = ls_DateSelect;
                string[] a = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
                for (int i1 = 0; i1 < 12; i1++)
                {
                    if (a[i1].ToUpper() == ls_DateSelect_0.ToUpper())
                    {
                        i = i1;
                        break;
                    }
                }
            }

            Img_Back.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => {
                    // The back tap opens the year view as a new modal page rather than popping
                    // this one.
                    Navigation.PushModalAsync(new ViewReportYear());
                })
            });
            Core_Function.viewData();
            var getData = new List<M2MobileInfo>();
            // .Result blocks the constructor until the query ends; InfoTypeID 1500 holds the value
            // stored in ls_Language.
            getData = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;

            if (getData.Count > 0)
            {
                ls_Language = getData[0].InfoDetails.ToString().Trim();
            }
            var dataTarget = new List<TmpSelect>();

            // For March 2024 the pattern is "%ForPeriod[2024,3%". A prefix like "ForPeriod[2024,1"
            // also matches months 10 to 12, and the DateSelect comparison in the loop discards
            // rows whose derived period differs. Single quotes in the year are doubled.
            dataTarget = Core_Function.Database.sqlCommandTmpSelect("select FilePathInfo as DataValue1,PathMobile as DataValue2,DocStatus as DataValue5,ProcComment as DataValue20,Itmno as DataValue19 " +
                " from M2TaskActivityMember where  " +
                "ProcComment like '%ForPeriod[" + (ls_DateSelect_1 ?? "").Replace("'", "''") + "," + (i + 1).ToString() + "%' " +
                "order by TaskScheduleID ASC,ActivityItmNo ASC").Result;

                if (dataTarget.Count > 0)
            {                
                string[] stragg = new string[dataTarget.Count];
                string stragg_2 = "";
                // The count is taken once, before the loop removes any rows.
                int i_dataTarget = dataTarget.Count;
                try
                {
                    for (int index = 0; index < i_dataTarget; index++)
                    {
                        string stragg_0 = "";
                        int istragg_0 = 0;
                        // Example: "Docs/Slip(03/2024).pdf" has no "/(", so the text after the
                        // first '(' is "03/2024).pdf", and stripping ").pdf" leaves "03/2024".
                        stragg_0 = dataTarget[index].DataValue1.Replace("/(", "|||");
                        istragg_0 = stragg_0.IndexOf('(');
                        stragg_0 = stragg_0.Substring(istragg_0 + 1);
                        stragg_0 = stragg_0.Replace(").pdf", "");
                        dataTarget[index].DataValue9 = stragg_0;
                        // The full original path is kept in DataValue8 before DataValue1 is
                        // replaced by the stripped name.
                        dataTarget[index].DataValue8 = dataTarget[index].DataValue1;
                        dataTarget[index].DataValue1 = stragg_0;
                        if (dataTarget[index].DataValue20 == null || dataTarget[index].DataValue20.ToString().Length == 0)
                        {
                            string[] str = new string[] { "" };
                            // With no ProcComment, the last 7 characters ("03/2024") are split on
                            // '/', giving DataValue3 "03" and DataValue4 "2024". A name shorter
                            // than 7 characters or without a slash throws here.
                            str = dataTarget[index].DataValue9.Substring(dataTarget[index].DataValue9.Length - 7, 7).Split(new Char[] { '/' });
                            dataTarget[index].DataValue4 = str[1];
                            dataTarget[index].DataValue3 = str[0];
                        }
                        else {
                            string strprocComment = dataTarget[index].DataValue20;
                            // getPeriod2 is reached through the static import of ViewReportYear.
                            // The index 2 result is stored in DataValue3, which is later parsed as
                            // a month number, and the index 1 result in DataValue4, which becomes
                            // the year part of the filter key.
                            string strYear = getPeriod2(strprocComment, 2);
                            string strMonth = getPeriod2(strprocComment, 1);

                            dataTarget[index].DataValue3 = strYear;
                            dataTarget[index].DataValue4 = strMonth;

                        }
                            string strstatus = "";
                            strstatus = dataTarget[index].DataValue5;

                            string strsDirPath;
                            // PathMobile is relative to the MyDocuments folder.
                            strsDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dataTarget[index].DataValue2);

                            // Status "0" or a missing file puts the row into the download state.
                            // An existing file whose status is neither "0" nor "1" leaves these
                            // flags unset.
                            if ((strstatus == "0") || !File.Exists(strsDirPath))
                            {
                                dataTarget[index].DataValue6 = "false";
                                dataTarget[index].DataValue7 = "true";
                                dataTarget[index].DataValue10 = "false";
                            }
                            else if (strstatus == "1")
                            {
                                try
                                {
                                    string strUspass_2 = "";
                                    var GetPort = new List<M2MobileInfo>();
                                    // The connect ID is read again from InfoTypeID 1 for every row
                                    // with status "1".
                                    GetPort = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1')").Result;
                                    if (GetPort.Count > 0)
                                    {
                                        string strconnect_2 = GetPort[0].InfoDetails;
                                        CONNECTID = Core_Function.getVerb("Connect", strconnect_2, 0);
                                        // Example: connect ID "123" gives the password
                                        // "MB00000123*". Without an InfoTypeID 1 row the password
                                        // stays empty.
                                        strUspass_2 = "MB" + CONNECTID.PadLeft(8, '0').ToString() + "*";
                                    }
                                    // Opening the PDF in Import mode serves as a check that the
                                    // file opens with that password; the document is not used
                                    // afterwards.
                                    PdfSharp.Pdf.PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(strsDirPath, strUspass_2, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                                    dataTarget[index].DataValue6 = "true";
                                    dataTarget[index].DataValue7 = "false";
                                    // Both share flags depend only on App.ls_DocumentShare:
                                    // "true"/"1" unless it equals "No", otherwise "false"/"2".
                                    dataTarget[index].DataValue10 = (App.ls_DocumentShare != "No") ? "true" : "false";
                                    dataTarget[index].DataValue11 = (App.ls_DocumentShare != "No")?"1":"2";
                                }
                                catch (Exception)
                                {
                                    // Any failure to open, such as a wrong password or a damaged
                                    // file, deletes the local copy and resets the row to the
                                    // download state.
                                    File.Delete(strsDirPath);
                                    dataTarget[index].DataValue6 = "false";
                                    dataTarget[index].DataValue7 = "true";
                                    dataTarget[index].DataValue10 = "false";
                                }
                            }
                        int i_month = 0;
                        // Example: "03" gives 3, and GetMonthName gives "March". A null value
                        // converts to 0, and GetMonthName then throws.
                        i_month = Convert.ToInt32(dataTarget[index].DataValue3);
                        dataTarget[index].DataValue3 = GetMonthName(i_month);
                        stragg_2 = "DateSelect[" + dataTarget[index].DataValue3 + "," + dataTarget[index].DataValue4 + "]";
                        if (ls_DateSelect_2 != stragg_2)
                        {
                            dataTarget.Remove(dataTarget[index]);
                            // Stepping the index back after removal keeps the row that shifted
                            // into this position from being skipped.
                            index--;
                        }
                    }
                }
                catch
                {

                }


                    // Bound even when filtering leaves it empty; when the query returns no rows,
                    // ItemsSource is not set at all.
                    ListViewMonth.ItemsSource = dataTarget;

            }

            try
            {
                CONNECTID = Core_Function.ls_st_connectID;
            }
            catch (Exception)
            {
                // Only rethrows, so an exception here propagates unchanged.
                throw;
            }
        }
        /// <summary>
        /// AskForDowload
        /// </summary>
        /// <param name="PathOnServer"></param>
        /// <param name="PathForRequestFull"></param>
        /// <param name="PathForWhere"></param>
        async void AskForDowload(string PathOnServer, string PathForRequestFull, string PathForWhere)
        {
            // Becomes 1 only when the user confirms in either language.
            int iresultaskfordownloadFile = 0;
            if (this.str_languagemode == "THA")
            {
                var action = await DisplayAlert("", "คุณจะโหลดไฟล์นี้ใช่หรือไม่", "ใช่", "ไม่ใช่");

                if (action == true)
                {
                    iresultaskfordownloadFile = 1;
                }
            }
            else { 
                var action = await DisplayAlert("", "Are you sure for Download this file ?", "OK", "Cancel");

                if (action == true)
                {
                    iresultaskfordownloadFile = 1;
                }
            }
            if (iresultaskfordownloadFile == 1)
            {
                activity.IsRunning = true; activity.IsEnabled = true; activity.IsVisible = true;
                lbl_activity.IsEnabled = true;lbl_activity.IsVisible = true; pop_activity.IsVisible = true;
                // The overlay stays visible while the port request runs; the number argument is
                // always 0 here.
                string ReceiveData = await RequestPortforRequstFile(PathOnServer, PathForRequestFull, PathForWhere, 0);
                int flag = 0;
                // An empty reply means the connection step raised no error code, so CheckFile on
                // the target path decides the outcome. Any reply text forces flag 0.
                if (string.IsNullOrEmpty(ReceiveData))
                {
                    flag = CheckFile(PathForWhere);
                }
                else
                {
                    flag = 0;

                }
                activity.IsRunning = false; activity.IsEnabled = false; activity.IsVisible = false;
                lbl_activity.IsEnabled = false;lbl_activity.IsVisible = false; pop_activity.IsVisible = false;

                if (flag == 1)
                {
                    PopupShowFile((this.str_languagemode == "THA")? "โหลดไฟล์สำเร็จ":"Download file completed");
                    // On success a new page instance is pushed with ViewReportYear.Ps_DateSelect
                    // so the row flags are rebuilt; the push is not awaited.
                    Navigation.PushModalAsync(new ViewReportMonth(ViewReportYear.Ps_DateSelect),false);
                }
                else if (ReceiveData == "EM006 - 1")
                {
                    PopupShowFile((this.str_languagemode == "THA")? "การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM006 - 1)": "Mobile Invalid Connection Please try again(EM006 - 1)");
                }
                else if (ReceiveData == "EM006 - 2")
                {
                    PopupShowFile((this.str_languagemode == "THA")? "การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM006 - 2)" : "Mobile Invalid Connection Please try again(EM006 - 2)");
                }
                else if (ReceiveData.Contains("Error"))
                {
                    PopupShowFile((this.str_languagemode == "THA")? "ดาวน์โหลดไฟล์ไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM007 - 1)": "Download file not completed Please try again(EM007 - 1)");
                }
                else if (string.IsNullOrEmpty(ReceiveData))
                {
                    if (flag == 2)
                    {
                        PopupShowFile((this.str_languagemode == "THA")? "การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM007 - 2)" : "Mobile Invalid Connection Please try again(EM007 - 2)");
                    }
                    else if (flag == 3)
                    {
                        PopupShowFile((this.str_languagemode == "THA") ? "การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM007 - 3)" : "Mobile Invalid Connection Please try again(EM007 - 3)");
                    }
                    else if (flag == 4)
                    {
                        PopupShowFile((this.str_languagemode == "THA") ? "การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM007 - 4)" : "Mobile Invalid Connection Please try again(EM007 - 4)");
                    }
                }
                else
                {

                    // Any other reply text is shown as it is. This includes the value extracted
                    // from an "E"-prefixed server reply.
                    PopupShowFile(ReceiveData);
                }
            }
        }
        /// <summary>
        /// AskForDeleteFile
        /// </summary>
        /// <param name="PathOnMobile"></param>
        async void AskForDeleteFile(string PathOnMobile)
        {
            // Both language branches do the same steps; the language checks nested inside them
            // repeat the outer one.
            if (this.str_languagemode == "THA")
            {
                var action = await DisplayAlert("", "คุณจะลบไฟล์นี้ใช่หรือไม่", "ใช่", "ไม่ใช่");

                if (action == true)
                {

                    string strsDirPath;
                    strsDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), PathOnMobile);
                    // File.Delete does not throw for a file that does not exist, so success is
                    // judged by File.Exists afterwards.
                    File.Delete(strsDirPath);

                    if (!File.Exists(strsDirPath))
                    {
                        if (this.str_languagemode == "THA")
                        {
                            await DisplayAlert("", "ลบไฟล์สำเร็จ", "ตกลง");
                        }
                        else {
                            await DisplayAlert("", "Delete file completed.", "OK");
                        }

                        // Setting DocStatus to '0' makes the rebuilt page show the row in the
                        // download state; quotes in the path are doubled.
                        await Core_Function.Database.sqlCommandM2TaskActivityMember("Update M2TaskActivityMember set DocStatus = '0' where PathMobile = '" + PathOnMobile.Replace("'", "''") + "';");
                        // Reloads by pushing a fresh page for the same stored date selection.
                        await Navigation.PushModalAsync(new ViewReportMonth(ViewReportYear.Ps_DateSelect),false);
                    }
                    else
                    {
                        if (this.str_languagemode == "THA")
                        {
                            await DisplayAlert("", "ไม่สามารถลบไฟล์ได้", "ตกลง");
                        }
                        else {
                            await DisplayAlert("", "Can't Delete File.", "OK");
                        }
                    }
                }
            }
            else {
                var action = await DisplayAlert("", "Are you sure for Delete this file ?", "OK", "Cancel");

                if (action == true)
                {

                    string strsDirPath;
                    strsDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), PathOnMobile);
                    // Same steps as the Thai branch: delete, verify with File.Exists, reset
                    // DocStatus, then reload.
                    File.Delete(strsDirPath);

                    if (!File.Exists(strsDirPath))
                    {
                        if (this.str_languagemode == "THA")
                        {
                            await DisplayAlert("", "ลบไฟล์สำเร็จ", "ตกลง");
                        }
                        else
                        {
                            await DisplayAlert("", "Delete file completed.", "OK");
                        }
                        await Core_Function.Database.sqlCommandM2TaskActivityMember("Update M2TaskActivityMember set DocStatus = '0' where PathMobile = '" + PathOnMobile.Replace("'", "''") + "';");
                        await Navigation.PushModalAsync(new ViewReportMonth(ViewReportYear.Ps_DateSelect),false);
                    }
                    else   {
                        if (this.str_languagemode == "THA")
                        {
                            await DisplayAlert("", "ไม่สามารถลบไฟล์ได้", "ตกลง");
                        }
                        else
                        {
                            await DisplayAlert("", "Can't Delete File.", "OK");
                        }
                    }
                }
            }
            }
        private void HeaderTapped(object sender, EventArgs args)
        {
        }
        static string GetMonthName(int month)
        {
            // The year 2010 only makes a valid date. The month must be 1 to 12, otherwise the
            // DateTime constructor throws ArgumentOutOfRangeException.
            var date = new DateTime(2010, month, 1);
            // Invariant culture yields English names such as "March", matching the English names
            // used in the filter key.
            return date.ToString("MMMM", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Send_file_Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Send_file_Clicked(object sender, EventArgs e)
        {
            // RequestPortforSendFile is async void and not awaited, so its errors are not seen by
            // this handler.
            RequestPortforSendFile();
        }
        /// <summary>
        /// RequestPortforRequstFile
        /// </summary>
        /// <param name="PathOnServer"></param>
        /// <param name="PathForRequestFull"></param>
        /// <param name="PathForWhere"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public async Task<string> RequestPortforRequstFile(string PathOnServer, string PathForRequestFull, string PathForWhere, int number)
        {
            string result;
            // Sends the "GPT" request. ls_setQuest defaults to 1, so an empty reply skips the
            // error branch.
            string ls_TextRequest = await Core_Function.SetupRequest("GPT", "", "").ConfigureAwait(true);
            int ls_setQuest = 1;
            if (ls_TextRequest.Trim().Length > 0)
            {
                // IndexOf returns 0 only when the reply starts with "E": "E301..." gives 0, "OK"
                // gives -1, "PE" gives 1.
                ls_setQuest = Convert.ToInt32(ls_TextRequest.IndexOf("E", 0));
            }
            if (ls_setQuest == 0)
            {
                // For E301 the port is ended with an "EndPort" request and "EM006 - 2" is
                // returned. Other E replies return what FuncGetVerbArgStr extracts using "E", "[",
                // "]" and 1.
                if (ls_TextRequest.Contains("E301"))
                {
                    await Core_Function.SetupRequest("EndPort", "", "").ConfigureAwait(true);
                    return "EM006 - 2";
                }
                else
                {

                    return Core_Function.CallMobileLib.FuncGetVerbArgStr(ls_TextRequest, "E", "[", "]", 1);
                }
            }

            try
            {
                // Any parse failure of Core_Function.ls_st_port sets port to 0, which returns
                // "EM006 - 1" below.
                port = Convert.ToInt32(Core_Function.ls_st_port);
            }
            catch (FormatException)
            {
                port = 0;
            }
            catch (OverflowException)
            {
                port = 0;
            }
            catch (ArgumentNullException)
            {
                port = 0;
            }
            if (port != 0)
            {
                string strUpdate;
                // Stores "Port[n]" with a ticks timestamp under InfoTypeID 201, the row
                // RequestPortforSendFile reads back with getVerb("Port", ...).
                strUpdate = "Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() +
                                        "]', InfoDateTime = '" + DateTime.Now.Ticks.ToString() +
                                        "' where InfoTypeID = '201';";
                await Core_Function.Database.sqlCommandM2MobileInfo(strUpdate).ConfigureAwait(true);
            }
            else
            {
                return "EM006 - 1";
            }
            if (port != 0)
            {
                try
                {
                    // An empty Core_Function.server falls back to ls_serverDefault; both IOScode
                    // branches call the same method.
                    if (Core_Function.server.Length > 0)
                    {
                        if (App.IOScode == true)
                        {
                            ConnectforRequestFileiOS(Core_Function.server, port, PathOnServer, PathForRequestFull, PathForWhere);
                        }
                        else
                        {
                            ConnectforRequestFileiOS(Core_Function.server, port, PathOnServer, PathForRequestFull, PathForWhere);
                        }
                    }
                    else
                    {
                        if (App.IOScode == true)
                        {
                            ConnectforRequestFileiOS(Core_Function.ls_serverDefault, port, PathOnServer, PathForRequestFull, PathForWhere);
                        }
                        else
                        {
                            ConnectforRequestFileiOS(Core_Function.ls_serverDefault, port, PathOnServer, PathForRequestFull, PathForWhere);
                        }
                    }
                    // An empty string tells the caller to verify the file; only exceptions thrown
                    // by the connect call itself become "Error".
                    return string.Empty;
                }
                catch (Exception)
                {
                    return "Error";
                }
            }
            else
            {
                result = "Error";
            }
            return result;
        }
        /// <summary>
        /// RequestPortforSendFile
        /// </summary>
        async void RequestPortforSendFile()
        {
            // Unlike the request path, ls_setQuest defaults to 0 here, so an empty reply also
            // takes the stored-port branch.
            string ls_TextRequest = await Core_Function.SetupRequest("GPT", "", "").ConfigureAwait(true);
            int ls_setQuest = 0;
            if (ls_TextRequest.Trim().Length > 0)
            {
                ls_setQuest = Convert.ToInt32(ls_TextRequest.IndexOf("E", 0));
            }
            if (ls_setQuest == 0)
            {
                // The value returned by getVerb is discarded.
                Core_Function.getVerb("E", ls_TextRequest, 0);
                string LS_PORT = "";
                var getData = new List<M2MobileInfo>();
                // Reads the stored port row 201. With no row LS_PORT stays "", Convert throws
                // FormatException, the alert shows, and port keeps its previous static value.
                getData = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')").Result;
                if (getData.Count > 0)
                {
                    LS_PORT = getData[0].InfoDetails.ToString();
                    LS_PORT = Core_Function.getVerb("Port", LS_PORT, 0);
                }

                try
                {
                    port = Convert.ToInt32(LS_PORT);
                }

                catch (FormatException)
                {
                    await DisplayAlert("", "[Error:C001]Connect Failed", "OK");
                }
            }
            else
            {
                // This parse has no catch, so a bad ls_st_port throws out of this async void
                // method.
                port = Convert.ToInt32(Core_Function.ls_st_port);
                string strUpdate;
                // The timestamp is written as "yyyy-MM-dd HH:mm:ss" text here, whereas the request
                // path stores ticks in the same field.
                strUpdate = "Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() +
                                        "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '201';";
                await Core_Function.Database.sqlCommandM2MobileInfo(strUpdate).ConfigureAwait(true);
            }

            if (port != 0)
            {
                try
                {
                    // Connects only to Core_Function.server, with no default-server fallback; any
                    // exception from the call is swallowed.
                    ConnectforSendFile(Core_Function.server, port);
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
