/*
 * Works out and runs the per-row actions of a leave request list. setPictureImageButton maps a
 * row's edit code, approval status, leave status and waiting flag to one packed string: document
 * info, icon file, action letter and a disable flag, joined by "|*|". It also writes the page
 * fields ls_AbsDocInfo and ls_ShowIcon as it goes. The button handlers take the row's Item2 from
 * the ImageButton's CommandParameter. Viewing opens Lev_Request modally, and deleting asks for
 * confirmation in Thai or English before calling Delete. The swipe handlers take no action on the
 * page.
 */
using Matcha.BackgroundService;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Xamarin.Forms;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        /// <summary>
        /// Branches are tried top to bottom and the first match wins, so an earlier, broader test
        /// hides later ones. Each branch appends "*" and the action letter to ls_AbsInfo and stores
        /// the result in the field ls_AbsDocInfo. It also picks an icon: every branch uses the bin
        /// image except the one that yields "C".
        /// </summary>
        public string setPictureImageButton(
            string ls_MobileEdit,
            string ls_ApprStatus,
            string ls_LeaveStatus,
            string ls_Wating,
            string ls_AbsInfo)
        {
            string ls_Disable = "";
            string ls_Icon = "";

            // With an empty edit code no branch runs. The return then carries whatever
            // ls_AbsDocInfo already held, followed by an empty icon, letter and flag.
            if (ls_MobileEdit.Length > 0)
            {
                // Edit code "2" is tested before any status, so it always gives "D" and disabled,
                // whatever the statuses say.
                if (ls_MobileEdit == "2")
                {
                    ls_AbsDocInfo = ls_AbsInfo + "*D";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "D";
                    ls_Disable = "True";
                }
                else if (ls_ApprStatus == "Approving" && ls_LeaveStatus == "Waiting")
                {
                    // Within Approving/Waiting, the waiting flag "1" takes priority over edit
                    // codes "5" and "6".
                    if (ls_Wating == "1")
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*W";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "W";
                        ls_Disable = "True";
                    }
                    else if (ls_MobileEdit == "5" || ls_MobileEdit == "6")
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*E";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "E";
                        ls_Disable = "False";

                    }
                    else
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*E";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "E";
                        ls_Disable = "True";

                    }
                }
                else if (ls_ApprStatus == "Completed" && ls_LeaveStatus != "Cancelled")
                {
                    // Edit code "7" or a Rejected leave status re-enables the button. Every other
                    // completed, not-cancelled row falls through to the cancel action.
                    if (ls_MobileEdit == "7" || ls_LeaveStatus == "Rejected")
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*E";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "E";
                        ls_Disable = "False";

                    }
                    else
                    {
                        // Example: edit "3", Completed, leave "Approved", info "A" gives
                        // A*C|*|img_SCancel.png|*|C|*|True.
                        ls_AbsDocInfo = ls_AbsInfo + "*C";
                        ls_Icon = "img_SCancel.png";
                        ls_ShowIcon = "C";
                        ls_Disable = "True";
                    }
                }
                else if (ls_ApprStatus == "Completed" && ls_LeaveStatus == "Cancelled")
                {
                    // The document info gets its suffix whatever the waiting flag and edit code
                    // are, as do the icon, letter and flag below.
                    ls_AbsDocInfo = ls_AbsInfo + "*E";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "E";
                    ls_Disable = "False";

                }
                else if (ls_ApprStatus == "Requested" && ls_LeaveStatus == "Cancelled")
                {
                    ls_AbsDocInfo = ls_AbsInfo + "*E";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "E";
                    ls_Disable = "True";

                }
                else if (ls_ApprStatus == "Cancelled" || ls_LeaveStatus == "Cancelled")
                {
                    ls_AbsDocInfo = ls_AbsInfo + "*E";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "E";
                    ls_Disable = "True";

                }
                else if (ls_ApprStatus == "Rejected" && ls_LeaveStatus == "Completed")
                {
                    ls_AbsDocInfo = ls_AbsInfo + "*E";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "E";
                    ls_Disable = "False";

                }
                else if (ls_ApprStatus == "Requested" && ls_LeaveStatus == "Waiting")
                {
                    ls_AbsDocInfo = ls_AbsInfo + "*W";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "W";
                    ls_Disable = "True";

                }
                else if (ls_ApprStatus == "Completed" && ls_LeaveStatus == "FinalApproved")
                {
                    if (ls_MobileEdit == "5" || ls_MobileEdit == "6")
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*E";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "E";
                        ls_Disable = "False";
                    }
                    else
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*W";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "W";
                        ls_Disable = "True";
                    }
                }
                else if (ls_ApprStatus == "Approving" && ls_LeaveStatus == "FinalApproved")
                {
                    if (ls_MobileEdit == "5" || ls_MobileEdit == "6")
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*E";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "E";
                        ls_Disable = "False";
                    }
                    else
                    {
                        ls_AbsDocInfo = ls_AbsInfo + "*W";
                        ls_Icon = "img_SBin.png";
                        ls_ShowIcon = "W";
                        ls_Disable = "True";
                    }
                }
                else
                {
                    // Any status pair not matched above becomes a disabled "W".
                    ls_AbsDocInfo = ls_AbsInfo + "*W";
                    ls_Icon = "img_SBin.png";
                    ls_ShowIcon = "W";
                    ls_Disable = "True";

                }
            }

            // A caller must split on the four-character "|*|" separator. The parts come in a fixed
            // order: document info, icon file name, action letter, then "True" or "False".
            return ls_AbsDocInfo + "|*|" + ls_Icon + "|*|" + ls_ShowIcon + "|*|" + ls_Disable;
        }
        /// <summary>
        /// The row's Data4 is copied into the shared ls_AbsDocInfo field before the detail page
        /// opens, overwriting the value setPictureImageButton left there.
        /// </summary>
        private void imb_View_Clicked(object sender, EventArgs e)
        {
            ImageButton img_SelectedImage = sender as ImageButton;
            Item2 q = img_SelectedImage.CommandParameter as Item2;

            ls_AbsDocInfo = q.Data4;
            Console.WriteLine("คลิก2" + ls_AbsDocInfo);

            string ls_Data = ls_AbsDocInfo;

            // Opens Lev_Request without animation, passing the row's data with the fixed arguments
            // "2", "List", "0" and "No".
            Navigation.PushModalAsync(new Lev_Request("2", ls_Data, "List", "0", "No"), false);
        }
        /// <summary>
        /// Picks a cancel-request or delete prompt from the row's action letter and the page
        /// language. It deletes only if the user accepts.
        /// </summary>
        private async void imb_Delete_Clicked(object sender, EventArgs e)
        {
            string ls_Text = "";
            string Ls_Text2 = "";
            string ls_No = "";

            ImageButton img_SelectedImage = sender as ImageButton;
            Item2 tapToDelete = img_SelectedImage.CommandParameter as Item2;
            // Data12 is read as the action letter and kept in the shared ls_ShowIcon field, which
            // the prompt choice below relies on.
            ls_ShowIcon = tapToDelete.Data12;
            Console.WriteLine("คลิก2" + tapToDelete.Data13);
            ls_Color = "OrangeRed";

            string ls_ItemNoVsMobileDocNoType = tapToDelete.Data4;
            string[] ls_ItmNoArray = new string[] { "", "" };
            string ls_ItmNo;
            // Only the text before the first '*' is kept as the item number, so "123*E" gives
            // "123". Split always returns at least one element, so index 0 exists even when Data4
            // has no '*'.
            ls_ItmNoArray = ls_ItemNoVsMobileDocNoType.Split('*');
            ls_ItmNo = ls_ItmNoArray[0];

            // Letter "C" asks whether to send a cancel request; any other letter asks whether to
            // delete. Any language code other than "THA" gets English text.
            if (ls_ShowIcon == "C")
            {
                if (ls_Language == "THA")
                {
                    ls_Text = "ต้องการส่งขอยกเลิก\t";
                    Ls_Text2 = "ใช่";
                    ls_No = "ไม่";
                }
                else
                {
                    ls_Text = "Do you want request cancel\t";
                    Ls_Text2 = "Yes";
                    ls_No = "No";
                }
            }
            else
            {
                if (ls_Language == "THA")
                {
                    ls_Text = "ต้องการลบรายการ\t";
                    Ls_Text2 = "ใช่";
                    ls_No = "ไม่";
                }
                else
                {
                    ls_Text = "Do you want Delete\t";
                    Ls_Text2 = "Yes";
                    ls_No = "No";
                }
            }


            // DisplayAlert returns true when the accept button is pressed. Both the cancel-request
            // and delete prompts end in the same Delete call with the item number.
            if (await DisplayAlert("", ls_Text, Ls_Text2, ls_No))
            {
                Delete(ls_ItmNo);
            }

        }

        /// <summary>
        /// Any exception here is caught and ignored, including one from reading BindingContext
        /// after the cast gives null. The item it reads is not used further.
        /// </summary>
        private void sv_Draft_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            try
            {
                var item = (sender as SwipeItem).BindingContext;

            }
            catch
            { }
        }

        /// <summary>
        /// The swipe-start handlers for Q4, Q3 and Q2, and the In1 invoke handler below, do
        /// nothing.
        /// </summary>
        private void sv_Q4_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {

        }
        private void sv_Q3_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {

        }
        private void sv_Q2_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {

        }

        private void stv_In1_Invoked(object sender, EventArgs e)
        {
            
        }

        private void stv_Draft_Invoked(object sender, EventArgs e)
        {
            // Reads the bound Item2 from the swiped view and only logs its Data13.
            var item = (sender as SwipeItemView).BindingContext as Item2;
            Console.WriteLine("Index++++" + item.Data13);
        }
    }
}
