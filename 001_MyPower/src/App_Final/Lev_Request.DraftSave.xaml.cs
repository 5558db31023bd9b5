/*
 * Saves the leave request on the page as a draft in the local M2TaskActivity table. It builds a
 * feature text from the pickers and fields, then looks for existing rows of the current year whose
 * date range touches the chosen range. Depending on what it finds and the newest row's status, it
 * inserts a new draft row, updates the newest row in place, or totals the minutes already booked
 * and passes the decision to CheckConditionDraft. Several page fields are read, and ls_Feature,
 * ls_timeStart and ls_timeEnd are overwritten. Every path ends with the same refresh calls.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using System.Threading.Tasks;
using ImageCircle.Forms.Plugin.Abstractions;
using System.IO.Compression;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Flow: read the UI, normalise ls_Feature, query overlapping rows, then branch on whether
        /// rows exist, the newest row's MobileEditFlag and status, and the day count in edt_Day.
        /// Being async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void DraftRequest()
        {
            int index = 0;
            string ls_reasonall = "";
            string ls_RecordStatus = "";
            int li_TimeOfFeature = 0;
            string ls_checkTime = "";
            // These flags stay empty unless an existing FHalf or SHalf row matches a requested
            // half day of the same kind. In that case they become "2" or "3" and are passed to
            // CheckConditionDraft.
            string ls_flagFHafl = "";
            string ls_flagSHalf = "";
            int li_sumTime = 0;
            int li_remaintime = 0;
            // The current year, not the picked dates, becomes the TaskScheduleID filter. A request
            // made in one year for dates in the next is therefore matched against this year's
            // rows.
            string ls_UserYear = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            // This value is written as the seventh comma field of PropertyDataValue, the same slot
            // read back as the record status. A row saved here reads back as "DRAFTM" and is
            // treated as a draft by the status check below.
            string ls_ParaName = "DraftM";

            // Fixed values written with every draft: MobileEditFlag "2", RecordGrp "L" and
            // RecordType "1". The query below also filters on RecordType "1".
            string ls_MobileEdit = "2";
            string ls_RecorGroup = "L";
            string ls_Recordtype = "1";
            string ls_ApprStatus = "";
            string ls_ProcStatus = "";
            string ls_ActItemno = "";
            string ls_Time = "";

            // The yyyy-MM-dd form makes the string comparisons in the SQL range tests follow
            // calendar order.
            string ls_ActivityDateFrom = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_ActivityDateTo = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            int ticket = 0;
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text. A value above 1 selects the multi-day path when no overlapping row
            // exists.
            ticket = Convert.ToInt32(edt_Day.Text);
            TimeSpan Starttime = TimePicker_start.Time;
            ls_timeStart = Starttime.ToString();
            TimeSpan Endtime = TimePicker_end.Time;
            ls_timeEnd = Endtime.ToString();
            ls_reasonall = edt_reason.Text;

            // Both spellings become "WholeDay", the spelling that stored features are compared
            // against in the totalling loops.
            if (ls_Feature == "Wholeday" || ls_Feature == "WholeDay")
            {
                ls_Feature = "WholeDay";
            }
            else if (ls_Feature == "FHalf")
            {
                ls_Feature = "FHalf";
            }
            else if (ls_Feature == "SHalf")
            {
                ls_Feature = "SHalf";
            }
            else if (ls_Feature == "Clock")
            {
                // TimeSpan.ToString gives "hh:mm:ss" for times under a day, so only the first two
                // parts are kept. For example, 08:30 to 12:00 becomes "08:30-12:00".
                string[] packagestartTime = TimePicker_start.Time.ToString().Split(':');
                string[] packageendTime = TimePicker_end.Time.ToString().Split(':');
                ls_Feature = packagestartTime[0] + ":" + packagestartTime[1] + "-" + packageendTime[0] + ":" + packageendTime[1];
            }
            else if (ls_Feature == "Hour")
            {
                string tmp_hour = edt_Hour.Text;
                string tmp_minute = edt_Minute.Text;
                // Empty or null hour and minute fields become "0", so the stored value always has
                // a number on each side of the dot. For example, hour "2" with an empty minute
                // gives "2.0".
                if (tmp_hour == null || tmp_hour.Length == 0)
                {
                    tmp_hour = "0";
                }
                if (tmp_minute == null || tmp_minute.Length == 0)
                {
                    tmp_minute = "0";
                }
                ls_Feature = tmp_hour + "." + tmp_minute;
            }

            // A row matches when its start or its end falls inside the chosen range, or when it
            // covers the whole range. Rows with MobileEditFlag '4' are excluded, and only
            // RecordDataType 1 or 2 is kept. Sorting by Activityitmno descending puts the newest
            // row first. .Result blocks until the query task completes.
            var Drafttmp = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag,ActivityItmNo FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_UserYear + "' AND RecordType = '" + ls_Recordtype + "' AND ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' AND ActivityDateFrom <= '" + ls_ActivityDateTo + "') OR (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo <= '" + ls_ActivityDateTo + "' )OR (ActivityDateFrom <=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo >= '" + ls_ActivityDateTo + "' )) AND MobileEditFlag != '4' AND (RecordDataType = '1' OR RecordDataType = '2') order by Activityitmno desc").Result;


            if (Drafttmp.Count > 0)
            {
                // The newest matching row's item number is the key used by the UPDATE statements
                // below.
                ls_ActItemno = Drafttmp[0].ActivityItmNo.ToString();
                // A newest row whose MobileEditFlag is already "2" is overwritten directly,
                // without checking its status.
                if (Drafttmp[0].MobileEditFlag.ToString() != "2")
                {
                    string ls_PropertyData = "";

                    ls_PropertyData = Drafttmp[0].PropertyDataValue;
                    // Splitting on commas puts the leave code, the TH and EN names, the from date,
                    // the to date, the feature and the status in fields 0 to 6. This holds only
                    // while none of those values contains a comma.
                    ls_RecordStatus = ls_PropertyData.Split(',')[6];
                    ls_RecordStatus = ls_RecordStatus.ToUpper();


                    // Any other status counts as booked leave, so the minutes of every matching
                    // row are totalled before deciding.
                    if (ls_RecordStatus != "REJECTED" && ls_RecordStatus != "CANCELLED" && ls_RecordStatus != "DRAFTM")
                    {
                        string ls_Featuretmp = "";
                        int nall = 0;
                        // The value from ChecKDraftSendBalance is not used here. It is passed
                        // unchanged to CheckConditionDraft.
                        index = ChecKDraftSendBalance(ls_flagFeature);
                        nall = Drafttmp.Count;

                        for (int i = 0; i < nall; i++)
                        {
                            // Each matching row's feature is converted to minutes. A whole day is
                            // 480 and a half day is 240.
                            ls_PropertyData = Drafttmp[i].PropertyDataValue;
                            ls_Time = Drafttmp[i].ActivityTopic;
                            string[] packagestatus = ls_PropertyData.Split(',');
                            ls_RecordStatus = packagestatus[6];
                            ls_Featuretmp = packagestatus[5];
                            if (ls_Featuretmp == "WholeDay")
                            {
                                li_TimeOfFeature = 480;
                            }
                            else if (ls_Featuretmp == "FHalf")
                            {
                                li_TimeOfFeature = 240;
                                // The half-day flag is set only when the stored half matches the
                                // requested half. An FHalf row does not flag an SHalf request.
                                if (ls_Feature == "FHalf")
                                {
                                    ls_flagFHafl = "2";
                                }
                            }
                            else if (ls_Featuretmp == "SHalf")
                            {
                                li_TimeOfFeature = 240;
                                if (ls_Feature == "SHalf")
                                {
                                    ls_flagSHalf = "3";
                                }

                            }
                            else if (ls_Featuretmp.Split('-').Length == 2)
                            {
                                var packageSplit = ls_Featuretmp.Split('-');
                                // t1 is the stored end and t2 the stored start. "08:00-10:30"
                                // gives 150 minutes, and ParseExact throws if either part is not
                                // HH:mm.
                                var t1 = DateTime.ParseExact(packageSplit[1], "HH:mm", ls_Culture.DateTimeFormat);
                                var t2 = DateTime.ParseExact(packageSplit[0], "HH:mm", ls_Culture.DateTimeFormat);
                                var total = t1 - t2;
                                li_TimeOfFeature = Convert.ToInt32(total.TotalMinutes);
                                // tc1 and tc2 hold the same stored end and start again, for
                                // comparison with the picker times.
                                DateTime tc1 = DateTime.ParseExact(packageSplit[1], "HH:mm", ls_Culture.DateTimeFormat);
                                DateTime tc2 = DateTime.ParseExact(packageSplit[0], "HH:mm", ls_Culture.DateTimeFormat);

                                TimeSpan Starttimetmp = TimePicker_start.Time;
                                TimeSpan Endtimetmp = TimePicker_end.Time;


                                string[] PackageStartNow = Starttimetmp.ToString().Split(':');
                                string[] packageEndNow = Endtimetmp.ToString().Split(':');
                                // The picker start and end are rebuilt as HH:mm values so they can
                                // be compared by time of day with the stored range.
                                DateTime tc3 = DateTime.ParseExact(PackageStartNow[0] + ":" + PackageStartNow[1], "HH:mm", ls_Culture.DateTimeFormat);
                                DateTime tc4 = DateTime.ParseExact(packageEndNow[0] + ":" + packageEndNow[1], "HH:mm", ls_Culture.DateTimeFormat);

                                // ls_checkTime becomes "1" when any of the three comparisons
                                // against the stored end (tc1) and start (tc2) holds, otherwise
                                // "0". It is overwritten on each clock-range row, so only the last
                                // such row's result reaches CheckConditionDraft.
                                if (tc3.TimeOfDay >= tc1.TimeOfDay && tc3.TimeOfDay <= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else if (tc4.TimeOfDay >= tc1.TimeOfDay && tc4.TimeOfDay <= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else if (tc3.TimeOfDay <= tc1.TimeOfDay && tc4.TimeOfDay >= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else
                                {
                                    ls_checkTime = "0";
                                }


                            }

                            else if (ls_Featuretmp.IndexOf('.') >= 0)
                            {
                                // An "hours.minutes" value is read with its right part taken as
                                // whole minutes. "2.30" gives 150, "2.5" gives 125, and "2.0"
                                // gives 120.
                                string[] sumhour = new string[] { "", "" };
                                sumhour = ls_Featuretmp.Split('.');
                                int hourtmp = 0;
                                String hourtmp2 = sumhour[0].ToString();
                                String hourtmp3 = sumhour[1].ToString();
                                int li_Hour = Convert.ToInt32(hourtmp2) * 60;
                                hourtmp = Convert.ToInt32(hourtmp3);
                                li_TimeOfFeature = li_Hour + hourtmp;
                            }
                            else
                            {
                                // A feature with no dash and no dot is taken as a plain minute
                                // count. Non-numeric text throws FormatException.
                                li_TimeOfFeature = Convert.ToInt32(ls_Featuretmp);
                            }
                            // li_sumTime starts at 0, so assigning on the first pass gives the
                            // same total as adding.
                            if (i == 0)
                            {
                                li_sumTime = li_TimeOfFeature;
                            }
                            else
                            {
                                li_sumTime = li_sumTime + li_TimeOfFeature;
                            }
                        }

                        // The remainder is measured against a 480-minute day. For example, an
                        // FHalf row plus a "1.30" row gives 240 + 90 = 330, leaving 150.
                        li_remaintime = 480 - li_sumTime;

                        // No row is written in this branch. Saving or refusing is left to
                        // CheckConditionDraft, which receives the totals, the flags and the fixed
                        // column values.
                        CheckConditionDraft(index, li_remaintime, ls_flagFHafl, ls_flagSHalf, ls_Time, ls_checkTime, ls_ActivityDateFrom, ls_ActivityDateTo, ls_ParaName, ls_reasonall, ls_UserYear,
                            ls_RecorGroup, ls_ApprStatus, ls_ProcStatus, ls_MobileEdit);
                    }

                    else if (ls_RecordStatus == "REJECTED" || ls_RecordStatus == "CANCELLED")
                    {
                        // When the newest overlapping row was rejected or cancelled, a fresh draft
                        // row is inserted and the old row is left unchanged.
                        string ls_PropertyDataValue1 = ("L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," + ls_ParaName + ",,1,Reason[" + ls_reasonall + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");
                        string Insert2 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType)" +
                        " VALUES ('" + ls_PropertyDataValue1.Replace("'", "''") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_Leavecode + "','" + ls_UserYear + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecorGroup + "','" + ls_Recordtype + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
                        // The insert is awaited, so the alert shows after the row is written.
                        var InsertData = await Core_Function.Database.sqlCommandM2TaskActivity(Insert2).ConfigureAwait(true);

                        // Messages are in English only when ls_Language is "ENG"; every other
                        // value gets the non-English text.
                        if (ls_Language == "ENG")
                        {
                            await DisplayAlert("", "Draft already", "ok").ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง").ConfigureAwait(true);
                        }
                    }
                    // change
                    else
                    {

                        // Any remaining status here can only be DRAFTM, a draft saved earlier by
                        // this method. That row is overwritten in place, keyed by the newest row's
                        // ActivityItmNo.
                        string ls_PropertyDataValue1 = ("L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," + ls_ParaName + ",,1,Reason[" + ls_reasonall + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");
                        var Draftbal = Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "',RecordDataType = '1',PropertyDataValue = '" + ls_PropertyDataValue1.Replace("'", "''") + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + ls_ActItemno + "'");
                        if (ls_Language == "ENG")
                        {
                            await DisplayAlert("", "draft complete", "ok").ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง").ConfigureAwait(true);
                        }
                    }

                }
                else
                {
                    // This is the MobileEditFlag "2" case. The newest row is overwritten with the
                    // current values, regardless of its status.
                    string ls_PropertyDataValue1 = ("L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," + ls_ParaName + ",,1,Reason[" + ls_reasonall + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");
                    var Draftbal = Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "',RecordDataType = '1',PropertyDataValue = '" + ls_PropertyDataValue1.Replace("'", "''") + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + ls_ActItemno + "'");
                    if (ls_Language == "ENG")
                    {
                        await DisplayAlert("", "draft complete", "ok").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง").ConfigureAwait(true);
                    }
                }
            }
            else
            {
                // With no overlapping row, a request for more than one day is checked once more
                // before inserting.
                if (ticket > 1)
                {
                    // This check drops the covering-range clause and the RecordDataType filter.
                    // Any row that starts or ends inside the range blocks the insert and shows the
                    // failure message.
                    var Record1 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_UserYear + "' AND RecordType = '" + ls_Recordtype + "' AND ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' AND ActivityDateFrom <= '" + ls_ActivityDateTo + "') OR (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo <= '" + ls_ActivityDateTo + "' )) AND MobileEditFlag != '4'").Result;
                    if (Record1.Count > 0)
                    {
                        if (ls_Language == "ENG")
                        {
                            await DisplayAlert("", "Don't Complete", "ok").ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlert("", "บันทึกฉบับร่างไม่สำเร็จ", "ตกลง").ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        // The same PropertyDataValue layout is used throughout, so its status
                        // field carries "DraftM". Single quotes in the text are doubled so they
                        // survive inside the SQL literal.
                        string ls_PropertyDataValue1 = ("L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," + ls_ParaName + ",,1,Reason[" + ls_reasonall + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");
                        string Insert = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType)" +
                        " VALUES ('" + ls_PropertyDataValue1.Replace("'", "''") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_Leavecode + "','" + ls_UserYear + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecorGroup + "','" + ls_Recordtype + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
                        var abc = await Core_Function.Database.sqlCommandM2TaskActivity(Insert).ConfigureAwait(true);
                        if (ls_Language == "ENG")
                        {
                            await DisplayAlert("", "Draft already", "ok").ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง").ConfigureAwait(true);
                        }
                    }

                    // This runs whether the insert happened or was refused.
                    CheckDraftPerDay(ls_MobileEdit, ls_ActivityDateFrom, ls_ActivityDateFrom);
                }
                else
                {
                    // This repeats the multi-day overlap query for a single-day request.
                    var getTime = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_UserYear + "' AND RecordType = '" + ls_Recordtype + "' AND ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' AND ActivityDateFrom <= '" + ls_ActivityDateTo + "') OR (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo <= '" + ls_ActivityDateTo + "' )) AND MobileEditFlag != '4'").Result;
                    if (Drafttmp.Count > 0)
                    {
                        string ls_PropertyData = "";
                        string ls_Featuretmp = "";
                        int n = 0;
                        index = ChecKDraftSendBalance(ls_flagFeature);
                        n = Drafttmp.Count;
                        // Same minute totalling and flag setting as in the branch for existing
                        // non-draft rows.
                        for (int i = 0; i < n; i++)
                        {
                            ls_PropertyData = Drafttmp[i].PropertyDataValue;
                            ls_Time = Drafttmp[i].ActivityTopic;
                            string[] packagestatus = ls_PropertyData.Split(',');
                            ls_RecordStatus = packagestatus[6];
                            ls_Featuretmp = packagestatus[5];
                            if (ls_Featuretmp == "WholeDay")
                            {
                                li_TimeOfFeature = 480;
                            }
                            else if (ls_Featuretmp == "FHalf")
                            {
                                li_TimeOfFeature = 240;
                                if (ls_Feature == "FHalf")
                                {
                                    ls_flagFHafl = "2";
                                }
                            }
                            else if (ls_Featuretmp == "SHalf")
                            {
                                li_TimeOfFeature = 240;
                                if (ls_Feature == "SHalf")
                                {
                                    ls_flagSHalf = "3";
                                }

                            }
                            else if (ls_Featuretmp.Split('-').Length == 2)
                            {
                                var packageSplit = ls_Featuretmp.Split('-');
                                var t1 = DateTime.ParseExact(packageSplit[1], "HH:mm", ls_Culture.DateTimeFormat);
                                var t2 = DateTime.ParseExact(packageSplit[0], "HH:mm", ls_Culture.DateTimeFormat);
                                var total = t1 - t2;
                                li_TimeOfFeature = Convert.ToInt32(total.TotalMinutes);
                                DateTime tc1 = DateTime.ParseExact(packageSplit[1], "HH:mm", ls_Culture.DateTimeFormat);
                                DateTime tc2 = DateTime.ParseExact(packageSplit[0], "HH:mm", ls_Culture.DateTimeFormat);

                                TimeSpan Starttimetmp = TimePicker_start.Time;
                                TimeSpan Endtimetmp = TimePicker_end.Time;


                                string[] PackageStartNow = Starttimetmp.ToString().Split(':');
                                string[] packageEndNow = Endtimetmp.ToString().Split(':');
                                DateTime tc3 = DateTime.ParseExact(PackageStartNow[0] + ":" + PackageStartNow[1], "HH:mm", ls_Culture.DateTimeFormat);
                                DateTime tc4 = DateTime.ParseExact(packageEndNow[0] + ":" + packageEndNow[1], "HH:mm", ls_Culture.DateTimeFormat);

                                if (tc3.TimeOfDay >= tc1.TimeOfDay && tc3.TimeOfDay <= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else if (tc4.TimeOfDay >= tc1.TimeOfDay && tc4.TimeOfDay <= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else if (tc3.TimeOfDay <= tc1.TimeOfDay && tc4.TimeOfDay >= tc2.TimeOfDay)
                                {
                                    ls_checkTime = "1";
                                }
                                else
                                {
                                    ls_checkTime = "0";
                                }


                            }
                            else if (ls_Featuretmp.IndexOf('.') >= 0)
                            {
                                string[] sumhour = new string[] { "", "" };
                                sumhour = ls_Featuretmp.Split('.');
                                int hourtmp = 0;
                                String hourtmp2 = sumhour[0].ToString();
                                String hourtmp3 = sumhour[1].ToString();
                                int li_Hour = Convert.ToInt32(hourtmp2) * 60;
                                hourtmp = Convert.ToInt32(hourtmp3);
                                li_TimeOfFeature = li_Hour + hourtmp;
                            }
                            else
                            {
                                li_TimeOfFeature = Convert.ToInt32(ls_Featuretmp);
                            }
                            if (i == 0)
                            {
                                li_sumTime = li_TimeOfFeature;
                            }
                            else
                            {
                                li_sumTime = li_sumTime + li_TimeOfFeature;
                            }
                        }

                        li_remaintime = 480 - li_sumTime;

                        CheckConditionDraft(index, li_remaintime, ls_flagFHafl, ls_flagSHalf, ls_Time, ls_checkTime, ls_ActivityDateFrom, ls_ActivityDateTo, ls_ParaName, ls_reasonall, ls_UserYear,
                            ls_RecorGroup, ls_ApprStatus, ls_ProcStatus, ls_MobileEdit);
                    }
                    // Insert
                    else
                    {
                        // A new single-day draft row is inserted with MobileEditFlag "2" and
                        // RecordDataType '1', the same columns used by every insert in this
                        // method.
                        string ls_PropertyDataValue1 = ("L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," + ls_ParaName + ",,1,Reason[" + ls_reasonall + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");
                        string Insert = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType)" +
                        " VALUES ('" + ls_PropertyDataValue1.Replace("'", "''") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_Leavecode + "','" + ls_UserYear + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecorGroup + "','" + ls_Recordtype + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
                        var abc = await Core_Function.Database.sqlCommandM2TaskActivity(Insert).ConfigureAwait(true);

                        if (ls_Language == "ENG")
                        {
                            DisplayAlert("", "Draft already", "ok");
                        }
                        else
                        {
                            DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง");
                        }
                    }

                    // Unlike the multi-day path, this passes the real end date.
                    CheckDraftPerDay(ls_MobileEdit, ls_ActivityDateFrom, ls_ActivityDateTo);
                }

            }

            // These four calls run after every branch, including the refusal paths. Each runs only
            // after whatever awaits came before it.
            WriteFileIntoMobile();
            setCountDoc();
            CheckAbsPerDay();
            setbuttonpreviousnext();
        }
    }
}
