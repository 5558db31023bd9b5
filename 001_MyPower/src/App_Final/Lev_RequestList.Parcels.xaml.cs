/*
 * Shows a parcel list page. Each constructor normalizes the incoming filter arguments and hands
 * them to a Logistic_viewmodel, which becomes the binding context. The start and end dates are
 * padded to dd/MM/yyyy, a type of "none" becomes "ALL", and a price-type code becomes a Thai
 * label. The constructor then binds lv_Q5 to ln_Driver5. Row handlers walk the visual tree, from a
 * tapped control or from each item's sv view, to sibling SwipeViews at fixed child indexes, so
 * they depend on the XAML child order. Toolbar handlers close open swipe views and push other
 * pages; the scan handler pushes a ZXing scanner page and passes a code taken from the scanned URL
 * to Logisticbal.SearchTaxCode.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;

using MyPower.Classes;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_RequestList : ContentPage
    {
        #region Classes
        // วันที่รายการเริ่มต้น
        private string FistDate;
        // วันที่รายการสิ้นสุด
        private string EndDate;
        // ประเภทรายการ
        private string types;
        // เลขที่สลิป(เลขที่เอกสาร)
        private string Slip;
        // เลขที่ใบกำกับ
        private string InvoiceId;
        // เลขที่เอกสาร
        private string ShipmentId;
        // รหัสลูกค้า
        private string ClientCode;
        // ประเภทราคา
        private string PriceType;
        //ประเภทลงทะเบีบน
        private string Regis;
        // แปลงเลขที่สลิป
        private string new_Slip;
        // เลขที่เอกสารvats
        private string new_sharemenId;
        // แปลงวันที่รายการเริ่มต้น
        private string new_Fistdate;
        // แปลงวันที่รายการิ้นสุด
        private string new_Enddate;
        //แปลงประเภทรายการ
        private string new_types;
        //เอาข้อมูล ประเภทราคา
        private string new_pricetype;
        // เปิดปิดรับยอดค้างชำระ
        private string opcl;
        #endregion

        /// <summary>
        /// Builds the page with the target fixed to "-1". The body otherwise matches the overload
        /// that takes Target, so any change to the argument handling must be made in both.
        /// </summary>
        public Lev_RequestList(string data_Fistdate, string data_Enddate, string data_types, string data_Slip, string data_InvoiceId, string data_shipmentId, string data_ClientCode, string data_pricetype, string data_StateOPCL)
        {
            InitializeComponent();
            // Runs before BindingContext and ItemsSource are set in this constructor.
            // CloseSwipeView returns at once when lv_Q5 has no ItemsSource.
            CloseSwipeView();
            NavigationPage.SetBackButtonTitle(this, "");

            #region Set Title Bar
            // The shipment id takes precedence over the invoice id for the slip text. If both are
            // null, the text box keeps its XAML value and new_sharemenId stays null.
            if (data_shipmentId != null)
            {
                txt_Slip.Text = data_shipmentId;
                // Drops the first two and last seven characters, so a 15-character id yields the 6
                // characters starting at index 2. An id shorter than 9 characters makes Substring
                // throw.
                new_sharemenId = data_shipmentId.Substring(2, data_shipmentId.Length - 9);
            }
            else if (data_InvoiceId != null)
            {
                txt_Slip.Text = data_InvoiceId;
                // Drops the first two and last five characters, so a 12-character invoice id
                // yields 5 characters starting at index 2. An id shorter than 7 characters makes
                // Substring throw.
                new_sharemenId = data_InvoiceId.Substring(2, data_InvoiceId.Length - 7);
            }
            #endregion

            #region Setcode datetime format
            // ----- Set Default Data ------
            if (data_Fistdate == null)
            {
                // The default is written as day/month/year with '/' separators, which is the
                // layout the split below expects.
                data_Fistdate = DateTime.Now.ToString("d'/'M'/'yyyy");
            }
            if (data_Enddate == null)
            {
                // The default window ends six months after today.
                data_Enddate = DateTime.Now.AddMonths(6).ToString("d'/'M'/'yyyy");
            }
            if (data_ClientCode == null)
            {
                // "-1" marks that no client is chosen. This value is passed on to the view model.
                data_ClientCode = "-1";
            }

            // ----- Set fistdate ------
            string fd = data_Fistdate;
            // Anything after the first space is dropped, such as the time part in "5/3/2024
            // 10:00:00".
            string[] dataSplit1 = fd.Split(' ');
            new_Fistdate = dataSplit1[0];
            // The date part must have at least three '/'-separated pieces in day, month, year
            // order; otherwise the indexing below throws.
            string[] wordSplit1 = new_Fistdate.Split('/');
            string Day1 = wordSplit1[0];
            string Month1 = wordSplit1[1];
            string Year1 = wordSplit1[2];

            // A single-digit day or month gets a leading zero, so "5/3/2024" becomes "05/03/2024".
            // The year is kept as given.
            if (Day1.Length == 1)
            {
                Day1 = "0" + Day1;
            }
            if (Month1.Length == 1)
            {
                Month1 = "0" + Month1;
            }

            new_Fistdate = Day1 + "/" + Month1 + "/" + Year1;

            // ----- Set Enddate ------
            string ed = data_Enddate;
            // Same parsing as the start date. The end date is not checked against the start date.
            string[] dataSplit2 = ed.Split(' ');
            new_Enddate = dataSplit2[0];
            string[] wordSplit2 = new_Enddate.Split('/');
            string Day2 = wordSplit2[0];
            string Month2 = wordSplit2[1];
            string Year2 = wordSplit2[2];

            if (Day2.Length == 1)
            {
                Day2 = "0" + Day2;
            }
            if (Month2.Length == 1)
            {
                Month2 = "0" + Month2;
            }

            new_Enddate = Day2 + "/" + Month2 + "/" + Year2;

            // ----- Set types ------
            string tp = data_types;
            // tp2 is always "ALL", so the test reduces to data_types == "none". Any other value,
            // null included, is passed through unchanged.
            string tp2 = "ALL";
            // สลับเอาค่าที่ต้องการ (ALL)
            if (tp == "none" && tp2 == "ALL")
            {
                new_types = tp2;
            }
            else
            {
                new_types = data_types;
            }

            // ----- Set PriceType ------
            string pt = data_pricetype;
            // Codes "01" and "02" map to the Thai labels for cash and credit. Any other code, or
            // null, maps to the label for all, and the view model receives the label rather than
            // the code.
            if (pt == "01")
            {
                new_pricetype = "เงินสด";
            }
            else if (pt == "02")
            {
                new_pricetype = "เงินเชื่อ";
            }
            else
            {
                new_pricetype = "ทั้งหมด";
            }
            #endregion

            // opcl is kept in a field and is also passed to the view model.
            opcl = data_StateOPCL;

            // The view model gets the parsed dates, type and price type, and the slip, shipment,
            // invoice and client arguments. "-1" is passed as the target.
            this.BindingContext = new ViewModels.Logistic_viewmodel(new_Fistdate, new_Enddate, new_types, data_Slip, data_shipmentId, data_InvoiceId, data_ClientCode, new_pricetype,"-1", opcl);
            this.lv_Q5.ItemsSource = ln_Driver5;
        }

        #region Navigate
        /// <summary>
        /// Same steps as the other constructor, but the caller's Target goes to the view model in
        /// place of "-1".
        /// </summary>
        public Lev_RequestList(string data_Fistdate, string data_Enddate, string data_types, string data_Slip, string data_InvoiceId, string data_shipmentId, string data_ClientCode, string data_pricetype, string data_StateOPCL, string Target)
        {
            InitializeComponent();
            CloseSwipeView();
            NavigationPage.SetBackButtonTitle(this, "");

            #region Set Title Bar
            if (data_shipmentId != null)
            {
                txt_Slip.Text = data_shipmentId;
                new_sharemenId = data_shipmentId.Substring(2, data_shipmentId.Length - 9);
            }
            else if (data_InvoiceId != null)
            {
                txt_Slip.Text = data_InvoiceId;
                new_sharemenId = data_InvoiceId.Substring(2, data_InvoiceId.Length - 7);
            }
            #endregion

            #region Setcode datetime format
            // ----- Set Default Data ------
            if (data_Fistdate == null)
            {
                data_Fistdate = DateTime.Now.ToString("d'/'M'/'yyyy");
            }
            if (data_Enddate == null)
            {
                data_Enddate = DateTime.Now.AddMonths(6).ToString("d'/'M'/'yyyy");
            }
            if (data_ClientCode == null)
            {
                data_ClientCode = "-1";
            }

            // ----- Set fistdate ------
            string fd = data_Fistdate;
            string[] dataSplit1 = fd.Split(' ');
            new_Fistdate = dataSplit1[0];
            string[] wordSplit1 = new_Fistdate.Split('/');
            string Day1 = wordSplit1[0];
            string Month1 = wordSplit1[1];
            string Year1 = wordSplit1[2];

            if (Day1.Length == 1)
            {
                Day1 = "0" + Day1;
            }
            if (Month1.Length == 1)
            {
                Month1 = "0" + Month1;
            }

            new_Fistdate = Day1 + "/" + Month1 + "/" + Year1;

            // ----- Set Enddate ------
            string ed = data_Enddate;
            string[] dataSplit2 = ed.Split(' ');
            new_Enddate = dataSplit2[0];
            string[] wordSplit2 = new_Enddate.Split('/');
            string Day2 = wordSplit2[0];
            string Month2 = wordSplit2[1];
            string Year2 = wordSplit2[2];

            if (Day2.Length == 1)
            {
                Day2 = "0" + Day2;
            }
            if (Month2.Length == 1)
            {
                Month2 = "0" + Month2;
            }

            new_Enddate = Day2 + "/" + Month2 + "/" + Year2;

            // ----- Set types ------
            string tp = data_types;
            string tp2 = "ALL";
            // สลับเอาค่าที่ต้องการ (ALL)
            if (tp == "none" && tp2 == "ALL")
            {
                new_types = tp2;
            }
            else
            {
                new_types = data_types;
            }

            // ----- Set PriceType ------
            string pt = data_pricetype;
            if (pt == "01")
            {
                new_pricetype = "เงินสด";
            }
            else if (pt == "02")
            {
                new_pricetype = "เงินเชื่อ";
            }
            else
            {
                new_pricetype = "ทั้งหมด";
            }
            #endregion

            opcl = data_StateOPCL;

            // The remaining arguments are the normalized dates, type and price label computed
            // above, plus the raw slip, shipment, invoice and client values.
            this.BindingContext = new ViewModels.Logistic_viewmodel(new_Fistdate, new_Enddate, new_types, data_Slip, data_shipmentId, data_InvoiceId, data_ClientCode, new_pricetype,Target, opcl);
            this.lv_Q5.ItemsSource = ln_Driver5;
        }
        #endregion

        #region SwipeView Methoid
        /// <summary>
        /// Both orientations do the same thing: if lv_Q5 uses uneven rows, it is switched to fixed
        /// rows 30 units high. Once HasUnevenRows is false, later size changes leave the row height
        /// alone.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > height)
            {
                if (lv_Q5.HasUnevenRows)
                {
                    lv_Q5.HasUnevenRows = false;
                    lv_Q5.RowHeight = 30;
                }
            }
            else
            {
                if (lv_Q5.HasUnevenRows)
                {
                    lv_Q5.HasUnevenRows = false;
                    lv_Q5.RowHeight = 30;
                }
            }
        }

        /// <summary>
        /// ปิดSwipeView
        /// </summary>
        private void CloseSwipeView()
        {
            // Returns early when the list has no items source, so the loop below never runs on an
            // unbound list.
            if (lv_Q5.ItemsSource == null)
            {
                return;
            }

            #region Close SwipeView
            // For each item, the parent StackLayout of its sv view must hold SwipeViews at
            // children 0 and 1. A different layout makes the casts yield null.
            foreach (var child in lv_Q5.ItemsSource)
            {
                bt_ViewMore.IsVisible = true;
                var layout = ((child as Classes.DataLogistic5).sv.Parent as StackLayout);
                var swipeView = layout.Children[0] as SwipeView;
                var swipeView1 = layout.Children[1] as SwipeView;
                swipeView.Close();
                swipeView1.Close();
            }
            #endregion
        }

        /// <summary>
        /// Runs when a row's SwipeView starts a swipe. It first closes both swipe views of every
        /// row. Then, in the swiped row, it shows the SwipeViews at children 1 and 3 of the Grid at
        /// child 2 of the parent StackLayout, and gives the first of them a single "View" right
        /// item.
        /// </summary>
        private void sv_Q3_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            #region ใช้ตอน Verticle
            foreach (var child in lv_Q5.ItemsSource)
            {
                bt_ViewMore.IsVisible = true;
                var layout = ((child as Classes.DataLogistic5).sv.Parent as StackLayout);
                var swipeView = layout.Children[0] as SwipeView;
                var swipeView1 = layout.Children[1] as SwipeView;
                swipeView.Close();
                swipeView1.Close();
            }

            var parent = ((sender as SwipeView).Parent as StackLayout);
            var parent2 = parent.Children[2] as Grid;
            var swipeView3 = parent2.Children[1] as SwipeView;
            var swipeView30 = parent2.Children[3] as SwipeView;
            swipeView3.IsVisible = true;
            swipeView30.IsVisible = true;

            // Both branches build the same item, so the swipe direction does not change the
            // outcome. A new SwipeItems is created on each swipe and replaces the previous
            // RightItems.
            if (e.SwipeDirection == SwipeDirection.Left || e.SwipeDirection == SwipeDirection.Right)
            {
                var swipeItems = new SwipeItems();
                swipeItems.Add(new SwipeItem { Text = "View" });

                swipeView3.BackgroundColor = Color.Transparent;
                swipeView3.RightItems = swipeItems;
            }
            else
            {
                var swipeItems = new SwipeItems();
                swipeItems.Add(new SwipeItem { Text = "View" });

                swipeView3.BackgroundColor = Color.Transparent;
                swipeView3.RightItems = swipeItems;
            }
            #endregion
        }
        #endregion

        #region Toolbar Methoid
        /// <summary>
        /// ปุ่มเมนูเลื่อน
        /// </summary>
        private void toolB_Menu_Clicked(object sender, EventArgs e)
        {
            // Open swipe views are closed before the master menu is shown.
            CloseSwipeView();
            MyPower.Master_Detail_Page.MasterDetail.IsPresented = true;
        }

        /// <summary>
        /// ปุ่มลงทะเบียน
        /// </summary>
        private async void toolB_Register_Clicked(object sender, EventArgs e)
        {
            try
            {
                CloseSwipeView();
                // The register page receives the fixed value "001Regis", which is also kept in the
                // Regis field.
                Regis = "001Regis";
                this.Regis = Regis;
                await Navigation.PushAsync(new MyPower.App_Final.Register_customer(Regis));
            }
            catch (Exception ee)
            {
                await DisplayAlert("สแกน QR-Code : Error ", ee.Message, "ตกลง");
            }
        }

        /// <summary>
        /// ปุ่มสแกน QrCode
        /// </summary>
        private async void toolB_Scan_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZXingScannerPage();

            // The handler runs on the scanner's callback, so the UI work below is moved to the
            // main thread.
            scanPage.OnScanResult += (result) =>
            {
                // Stop scanning
                scanPage.IsScanning = false;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    #region while true
                    // The loop body runs at most once because every path ends in break. A scan is
                    // processed only while progressBar.Progress is above zero, and that progress
                    // is reset to zero first.
                    while (true)
                    {
                        if (progressBar.Progress > 0)
                        {
                            progressBar.Progress = 0;

                            //Search QR TAXcode
                            try
                            {
                                var QR_Code = result.Text;
                                //Check String Parameter
                                var parameters = QR_Code.Split('/');
                                if ((parameters[0] == "http:" || parameters[0] == "https:") && parameters[2] == "account.rd.go.th")
                                {
                                    var qr_rdCode = parameters[6];
                                    var parameters1 = qr_rdCode.Split('=');
                                    var recive_Code = parameters1[1];
                                    await Logisticbal.SearchTaxCode(recive_Code);

                                    break;
                                }
                                else
                                {
                                    await DisplayAlert("ข้อความ", "ไม่สามารถสแกนคิวอาร์โค้ดได้", "ตกลง");
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The full exception text, stack trace included, is shown to the
                                // user.
                                await DisplayAlert("ข้อความ", ex.ToString(), "ตกลง");
                                break;
                            }

                        }
                        else
                        {
                            break;
                        }
                    }
                    #endregion
                });
            };

            // Navigate to our scanner page
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// ปุ่มข้อมูลส่วนตัว
        /// </summary>
        private async void toolB_Profile_Clicked(object sender, EventArgs e)
        {
            CloseSwipeView();
            // Open swipe views are closed before the profile page is pushed.
            await Navigation.PushAsync(new MyPower.App_Final.Profile());
        }

        /// <summary>
        /// ปุ่มค้นหารายการ
        /// </summary>
        private async void toolB_Search_Clicked(object sender, EventArgs e)
        {
            // Slip takes the current text box value, so the search page receives an edited slip
            // number.
            CloseSwipeView();
            Slip = txt_Slip.Text;
            // The client code comes from stored preferences, not from the constructor argument,
            // and is null when none is stored.
            var code_Client = Preferences.Get("ClientCode",null);
            await Navigation.PushAsync(new MyPower.App_Final.Record_TrackItem_add(new_Fistdate, new_Enddate, new_types, Slip, InvoiceId, ShipmentId, code_Client, new_pricetype));
        }
        #endregion

        #region SwipeView Clicked Event
        /// <summary>
        /// ปุ่ม View
        /// </summary>
        private async void imb_Delete_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The row's DataLogistic5 is read from the SwipeItemView two levels above the
                // tapped ImageButton.
                var get_Parent1 = (((sender as ImageButton).Parent as Grid).Parent as SwipeItemView).BindingContext as Classes.DataLogistic5;

                var set_s_id = get_Parent1.Data3;

                // The number shown is Data22 and Data13 joined with '&'; Data1 is shown as sender
                // and Data14 as receiver.
                bool idd = await DisplayAlert("แจ้งข้อมูล ", "ยกเลิกการนำส่ง" + "\n" + "หมายเลข" + " " + get_Parent1.Data22 + "" + "&" + "" + get_Parent1.Data13 + "\n" + "ผู้ส่ง" + " " + get_Parent1.Data1 + "\n" + "ผู้รับ" + " " + get_Parent1.Data14, "ใช่", "ไม่");
                // Compares the bool's string form, which is "True" only when the user picked the
                // confirm button.
                if (idd.ToString() == "True")
                {
                    // The status call is awaited before SetParcelWIPS, and both take the row's
                    // Data3.
                    await ViewModels.Logistic_viewmodel.GetInsertStatus(set_s_id);
                    await first_Driver.SetParcelWIPS(set_s_id);
                }
            }
            catch (Exception ee)
            {
                await DisplayAlert("ข้อความ Error", "" + ee.ToString(), "Confirm");
            }
        }

        /// <summary>
        /// ปุ่มดูรายละเอียด
        /// </summary>
        private async void imb_View_Clicked(object sender, EventArgs e)
        {
            // Only Data10 and Data29 come from the tapped row. The invoice, shipment and client
            // arguments are this page's fields, and the second argument is always null.
            var get_Parent = ((sender as ImageButton).Parent as Grid).Parent as SwipeItemView;
            var get_Parent_BC = get_Parent.BindingContext as Classes.DataLogistic5;
            var data_Shipment = get_Parent_BC.Data10;
            var data_get_opcl = get_Parent_BC.Data29;
            await Navigation.PushAsync(new MyPower.App_Final.Info_pages(data_Shipment, null, InvoiceId, ShipmentId, ClientCode, data_get_opcl));
        }
        #endregion

        #region ListView Clicked Event
        /// <summary>
        /// Runs when a row's view-more button is tapped. It closes every visible swipe view in the
        /// list. In the tapped row, it then shows the SwipeViews at children 1 and 3 of the
        /// StackLayout two Grids above the button, and sets a single "View" right item on the
        /// first.
        /// </summary>
        private void bt_ViewMore_Clicked(object sender, EventArgs e)
        {
            #region Close SwipeView
            foreach (var child in lv_Q5.ItemsSource)
            {
                bt_ViewMore.IsVisible = true;
                var layout = ((child as Classes.DataLogistic5).sv.Parent as StackLayout);
                var swipeView = layout.Children[0] as SwipeView;
                var swipeView1 = layout.Children[1] as SwipeView;
                // Unlike CloseSwipeView, a swipe view is closed here only if it is visible.
                if (swipeView.IsVisible == true)
                {
                    bt_ViewMore.IsVisible = true;
                    swipeView.Close();
                }
                if (swipeView1.IsVisible == true)
                {
                    bt_ViewMore.IsVisible = true;
                    swipeView1.Close();
                }
            }
            #endregion

            // The button must sit in a Grid inside a Grid inside the row's StackLayout. The
            // swipe-start handler instead reaches its SwipeViews through the Grid at child 2.
            var parent = ((sender as ImageButton).Parent as Grid).Parent as Grid;
            var parent2 = parent.Parent as StackLayout;

            var swipeView3 = parent2.Children[1] as SwipeView;
            var swipeView30 = parent2.Children[3] as SwipeView;
            swipeView3.IsVisible = true;
            swipeView30.IsVisible = true;

            var swipeItems = new SwipeItems();
            swipeItems.Add(new SwipeItem { Text = "View" });

            swipeView3.BackgroundColor = Color.Transparent;
            swipeView3.RightItems = swipeItems;
        }
        #endregion
    }
}
