// Out of the build: another app's report page under the same class name (see README).
using EMVA_Library;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using System;
using System.IO;
using System.Text;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using static PowerMobileLib.Services.GatewayV2Service;
using iOS_LIBRARY;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Globalization;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("App_Final\\Pay_ViewReportMonth.xaml")]

    public partial class ViewReportMonth : ContentPage
    {
        public ViewReportMonth()
        {
            InitializeComponent();

            this.BackgroundColor = (Color)new ColorTypeConverter().ConvertFromInvariantString("#F3F3F3");

            Pay_Report_old.File_Function.createLog();

            Model_Utitlity Utility = new Model_Utitlity();
            Utility.AppUnitCode = Config.PEAUnitCode;
            var re_data = Utility.Call_SP("ru_GetUnit", null, "", "140265");

            HeaderListView.Text = (re_data?.data != null && re_data.data.Rows.Count > 0) ? re_data.data.Rows[0]["CodeAddress"].ToString() : "";

            Call_DataReport(Pay_Report_old.File_Function.Get_Param_Date());

            DisplayIsNormal = new EventHandler((sender, args) => { rlt_layout.Opacity = 1; });

            DisplayIsReverted = new EventHandler((sender, args) => { rlt_layout.Opacity = 0.1; });
#if DEBUG

            Test_SaveFile.IsVisible = true;
#else

                Test_SaveFile.IsVisible =false;

#endif




        }

        async void Call_DataReport(string u_date)
        {
            try
            {

                pop_activity.IsVisible = true;
                activity.IsVisible = true;

                View_MPowerMonth_result_list List_Result = new View_MPowerMonth_result_list();
                Pay_Report_old.Function_Service.Service_GetReportPaymentMonth View_service = new Pay_Report_old.Function_Service.Service_GetReportPaymentMonth();

                List_Result.ListResult = await View_service.GetListDataOnline(1, 0, 0, u_date, u_date, Config.PEAUnitCode);


                if (List_Result.ListResult == null)
                {
                    Pay_Report_old.File_Function.Set_TextResponseStatus("No data response.");
                    Test_SaveFile.IsVisible = false;
                    activity.IsVisible = false;
                    pop_activity.IsVisible = false;
                    lbl_activity.Text = "Empty Report.";
                    lbl_Showresult.Text = "";
                    return;
                }

                if (List_Result.ListResult.Rows.Count <= 0)
                {

                    Pay_Report_old.File_Function.Set_TextResponseStatus("Empty Report.");
                    Test_SaveFile.IsVisible = false;
                    activity.IsVisible = false;
                    pop_activity.IsVisible = false;
                    lbl_activity.Text = "Empty Report.";
                    lbl_Showresult.Text = "";
                    return;
                }
                else
                {
                    int count = List_Result.ListResult.Rows.Count + 3;
                    int Row = 25 * count;
                    int DefaultHeight = 2000;

                    ListViewMonth.HeightRequest = Row + DefaultHeight;
                }

                Pay_Report_old.File_Function.Set_TextResponseStatus("Response Success");

                string strResult = Pay_Report_old.File_Function.Generate_CSVV2(List_Result.ListResult, "Month");

                string DateString = Pay_Report_old.File_Function.Get_Param_Date();
                string date = DateTime.ParseExact(DateString, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");

                DataTable dtSummary = Pay_Report_old.File_Function.LoadDataReportSummary(DateString, Config.PEAUnitCode, "1");
                int Rown = dtSummary.Rows.Count;

                string strSummary = Pay_Report_old.File_Function.Generate_CSVTotalSummary(dtSummary, "Month", Config.PEAUnitCode, "1");

                string Blank_PEA = Pay_Report_old.File_Function.Gen_BlankPEA(true);
                string Blank = Pay_Report_old.File_Function.Gen_BlankPEA(false);

                string txtBlank_PEA = Blank_PEA.ToString() + '\n' + Blank_PEA.ToString();
                string txtBlank = '\n' + Blank.ToString() + '\n' + Blank.ToString();

                string txt = "Total of bill types approve (Payment Online) for 1 month (" + date + ")  :" + txtBlank;

                string strResultAll = strResult + txtBlank_PEA + txtBlank_PEA + txt + '\n' + strSummary;

                string filename = "RE4MONTH.csv";

                byte[] Buffer = new UTF8Encoding().GetBytes(strResultAll);
                Stream fileStream = new MemoryStream(Buffer, 0, Buffer.Length);

                Pay_Report_old.File_Function.Save_FileReport(filename, fileStream);

                
                Device.BeginInvokeOnMainThread(() =>
                {
                    Test_SaveFile.IsVisible = false;
                    activity.IsVisible = false;
                    pop_activity.IsVisible = false;
                    lbl_Showresult.Text = "";
                    ListViewMonth.ItemsSource = List_Result.ListResult;
                });


            }
            catch (Exception ex)
            {
                pop_activity.IsVisible = false;
                activity.IsVisible = false;

                string message = ex.Message;
                await DisplayAlert("แจ้งเตือน!", message, "ตกลง");
            }
        }


        #region pupup button
        private void OnButtonPressed(object sender, EventArgs e)
        {
            (sender as Button).BackgroundColor = (Color)new ColorTypeConverter().ConvertFromInvariantString("#ccc");
        }

        private void OnButtonReleased(object sender, EventArgs e)
        {
            (sender as Button).BackgroundColor = new Color(0, 0, 0, 0);
        }
        #endregion

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (rlt_layout.IsVisible == true)
            {
                await Navigation.PushAsync(new Pay_ReportListPage(), false);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 3]);
            }
            else
            { return; }


        }
        private async void bt_Cancel_Clicked(object sender, EventArgs e)
        {
            Popup_RequestPassw.IsVisible = false;
            fr_newPassw.IsVisible = false;
            inp_Passw.Text = "";
            await System.Threading.Tasks.Task.Delay(350);
            DisplayIsNormal?.Invoke(this, EventArgs.Empty);


        }
        private async void bt_Confirm_Clicked(object sender, EventArgs e)
        {
            bool isPin = await Service_Pin.CheckPinV2(inp_Passw.Text);
            if (isPin == true)
            {
                Popup_RequestPassw.IsVisible = false;
                fr_newPassw.IsVisible = false;
                inp_Passw.Text = "";
                ImgButtonEye.ImageSource = "IconEyeHide.png";
                inp_Passw.IsPassword = true;

                await Navigation.PushAsync(new Pay_ReportList());


            }
            else if (isPin == false)
            {
                await DisplayAlert("Sorry!", "Invalid Passcode.", "OK");
            }
            else
            {
                await DisplayAlert("Sorry!", "Not Found Passcode.", "OK");
            }
        }

        private void inp_Passw_Focused(object sender, FocusEventArgs e)
        {
            (sender as Entry).BackgroundColor = (Color)new ColorTypeConverter().ConvertFromInvariantString("#e8e8e9");
        }

        private void inp_Passw_TextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as Entry).BackgroundColor = (Color)new ColorTypeConverter().ConvertFromInvariantString("#e8e8e9");
        }

        private void Test_SaveFile_Clicked(object sender, EventArgs e)
        {
        }

    }
}
