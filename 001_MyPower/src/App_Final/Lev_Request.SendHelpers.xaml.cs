using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MyPower.App_Final
{
    // Members of the form that its pieces use but none of the others defines.
    public partial class Lev_Request : ContentPage
    {
        int li_LevelWaiting = 0;
        int li_TotalHeadLevel = 0;
        int li_indexCurDoc = 0;

        /// <summary>
        /// Sends the request to the host as UADS LeaveReqState[year[LeaveReq[record]]] and returns
        /// "record|*|code": the record to keep (with the number the host answered), and the
        /// reply's IndexOf("E") (0 = refused).
        /// </summary>
        async Task<string> sendrequestLeaveForUADS(string ls_Year, string ls_Code, string ls_Thai, string ls_Eng, string ls_From, string ls_To,
            string ls_Feature, string ls_State, string ls_Status, string ls_Reason, string ls_File1, string ls_File2, string ls_File3, string ls_Approver)
        {
            string ls_Record = "L01[Info[" + ls_Code + ",TH[" + ls_Thai + "],EN[" + ls_Eng + "]," + ls_From + "," + ls_To + "," + ls_Feature + ","
                + ls_State + "," + ls_Status + ",1,Reason[" + ls_Reason + "],AttachFile[" + ls_File1 + "," + ls_File2 + "," + ls_File3
                + "],Approver[Name[" + ls_Approver + "]]]],RecRefNo[Mobile,0]]]";
            string resp = await Core_Function.SetupRequest("UADS", "LeaveReqState[" + ls_Year + "[LeaveReq[" + ls_Record + "]]]", "").ConfigureAwait(true);
            int li_Code = 1;
            if (resp != null && resp.Trim().Length > 0)
            {
                li_Code = resp.IndexOf("E", 0, StringComparison.Ordinal);
                // The host answers the request it keeps, with its number: the record keeps that number.
                string ls_RefNo = Core_Function.getVerbLeave(Core_Function.getVerbLeave(resp, "RecRefNo"), "RecRefNo2");
                if (ls_RefNo.Length > 0)
                {
                    ls_Record = ls_Record.Replace("RecRefNo[Mobile,0]", "RecRefNo[" + ls_RefNo + "]");
                }
            }
            return ls_Record + "|*|" + li_Code.ToString(ls_Culture);
        }

        /// <summary>Tells the user the request went out, then shows the day's requests again.</summary>
        async void AfterSendRequest(string ls_Flag, string ls_Status)
        {
            ls_CheckDraft = "";
            if (ls_Flag == "1")
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Request sent (" + ls_Status + ")", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "ส่งใบขอลาเรียบร้อย", "ตกลง").ConfigureAwait(true);
                }
            }
            setCountDoc();
            CheckAbsPerDay();
            setbuttonpreviousnext();
        }

        /// <summary>
        /// Uploads the attachments (or the one named) over the document socket: X11 with the file's
        /// size and name, then the bytes once the host answers I001 (X59 refuses).
        /// </summary>
        async void RequestPortforSendFile(string ls_File)
        {
            List<string> lsl_Files = new List<string>();
            foreach (string ls_Name in ls_File.Length > 0 ? new[] { ls_File } : new[] { tmpFile1, tmpFile2, tmpFile3 })
            {
                if (ls_Name.Length > 0)
                {
                    lsl_Files.Add(ls_Name);
                }
            }
            if (lsl_Files.Count == 0)
            {
                return;
            }
            string lsl = await Core_Function.SetupRequest("GPTLev", "", "").ConfigureAwait(true);
            if (lsl.Trim().Length > 0 && lsl.IndexOf("E", 0, StringComparison.Ordinal) == 0)
            {
                return;
            }
            port = Convert.ToInt32(Core_Function.ls_st_port);
            string ls_Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            foreach (string ls_Name in lsl_Files)
            {
                string ls_Path = Path.Combine(ls_Folder, ls_Name);
                if (port == 0 || !File.Exists(ls_Path))
                {
                    continue;
                }
                byte[] lb_File = File.ReadAllBytes(ls_Path);
                using (TcpClient clientSocket = new TcpClient())
                {
                    clientSocket.Connect(server, port);
                    NetworkStream serverStream = clientSocket.GetStream();
                    string ConnectString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X11,0000,Parm[.pdf," + lb_File.Length + "," + ls_Name + "," + lb_File.Length + "]]";
                    byte[] outStream = Encoding.UTF8.GetBytes(Core_Function.getCypherText(ConnectString));
                    serverStream.Write(outStream, 0, outStream.Length);
                    byte[] numArray = new byte[clientSocket.ReceiveBufferSize];
                    int li_Read = serverStream.Read(numArray, 0, numArray.Length);
                    string Datas = getDecryptString(Encoding.UTF8.GetString(numArray, 0, li_Read).Replace("\0", ""));
                    if (Core_Function.getVerb("RC", Datas, 0) == "I001")
                    {
                        serverStream.Write(lb_File, 0, lb_File.Length);
                        serverStream.Flush();
                        serverStream.Read(numArray, 0, numArray.Length);
                    }
                }
            }
            UpdatePortAfterEndConnected();
        }

        /// <summary>Tells the host that the document port is free again.</summary>
        void UpdatePortAfterEndConnected()
        {
            _ = Core_Function.SetupRequest("EndPort", "", "");
        }

        /// <summary>Decrypts a reply of the document socket.</summary>
        string getDecryptString(string original)
        {
            return Core_Function.getDecryptStringSocket(original);
        }

        /// <summary>Copies the file just picked into the phone's pictures under its slot's name, and notes the attachments.</summary>
        void WriteFileIntoMobile()
        {
            string ls_Name = flag == "1" ? tmpFile1 : flag == "2" ? tmpFile2 : flag == "3" ? tmpFile3 : "";
            if (ls_Name.Length > 0 && File.Exists(ls_filepath_send))
            {
                string ls_Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create);
                File.Copy(ls_filepath_send, Path.Combine(ls_Folder, ls_Name), true);
            }
            ls_CollectFile = tmpFile1 + "," + tmpFile2 + "," + tmpFile3;
        }

        /// <summary>How many Saturdays and Sundays fall in li_Day days from the start date.</summary>
        int CheckDayOfWeek(int li_Day)
        {
            int li_Count = 0;
            for (int i = 0; i < li_Day; i++)
            {
                DayOfWeek ld_Day = startDatePicker.Date.AddDays(i).DayOfWeek;
                if (ld_Day == DayOfWeek.Saturday || ld_Day == DayOfWeek.Sunday)
                {
                    li_Count++;
                }
            }
            return li_Count;
        }

        /// <summary>Recomputes the form for the start date: its day type, the end date and the total.</summary>
        void Recalculate()
        {
            CheckDayType();
            endDatePicker.Date = startDatePicker.Date;
            edt_Day_Radio();
        }

        /// <summary>Keeps the request's total (flag "1": days) in the hidden count.</summary>
        void setTotalday(string ls_Flag, int li_Total)
        {
            if (ls_Flag == "1")
            {
                lbl_HideCount.Text = li_Total.ToString(ls_Culture);
            }
        }

        /// <summary>Empties the form: type, days, reason and attachments.</summary>
        void Clear()
        {
            lbl_HideAbsView.Text = "";
            lbl_Hideleavecode.Text = "";
            lbl_Result.Text = "";
            edt_Day.Text = "1";
            edt_reason.Text = "";
            tmpFile1 = "";
            tmpFile2 = "";
            tmpFile3 = "";
            img_Doc1.IsVisible = true;
            img_Doc2.IsVisible = true;
            img_Doc3.IsVisible = true;
            img_View1.IsVisible = false;
            img_View2.IsVisible = false;
            img_View3.IsVisible = false;
            img_Deletet1.IsVisible = false;
            img_Deletet2.IsVisible = false;
            img_Deletet3.IsVisible = false;
            lbl_HideCountInsert.Text = "0";
            lbl_CountDoc.Text = ls_Language == "ENG" ? "Attachment 0 file" : "เอกสารแนบ 0 ไฟล์";
            Radio_Vacation.IsChecked = false;
            Radio_Sick.IsChecked = false;
            Radio_Business.IsChecked = false;
            layout_TypeLeave.IsVisible = true;
            layout_Typeresult.IsVisible = false;
            layout_ClickDetail.IsVisible = false;
            layout_detailInfo.IsVisible = false;
            layout_Detailinfo2.IsVisible = false;
        }

        /// <summary>Opens a new request for the shown date.</summary>
        void DefaultAbs()
        {
            Clear();
            EnableAbs();
            img_DelCanel.IsVisible = false;
            lbl_AbdDraft.IsVisible = false;
            endDatePicker.Date = startDatePicker.Date;
            ls_Mode = "Normal";
            setCountDoc();
        }

        /// <summary>Locks the form of a request that is no longer a draft.</summary>
        void DisableAbs()
        {
            SetAbsEnabled(false);
            img_Change.IsVisible = false;
        }

        /// <summary>Unlocks the form for a draft or a new request.</summary>
        void EnableAbs()
        {
            SetAbsEnabled(true);
        }

        void SetAbsEnabled(bool lb_Enabled)
        {
            layout_TypeLeave.IsEnabled = lb_Enabled;
            layout__DatePicker.IsEnabled = lb_Enabled;
            layout_Feature.IsEnabled = lb_Enabled;
            layout_reason.IsEnabled = lb_Enabled;
            img_Doc1.IsEnabled = lb_Enabled;
            img_Doc2.IsEnabled = lb_Enabled;
            img_Doc3.IsEnabled = lb_Enabled;
            img_Deletet1.IsEnabled = lb_Enabled;
            img_Deletet2.IsEnabled = lb_Enabled;
            img_Deletet3.IsEnabled = lb_Enabled;
            bt_Request.IsEnabled = lb_Enabled;
            btn_Drafe.IsEnabled = lb_Enabled;
        }
    }
}
