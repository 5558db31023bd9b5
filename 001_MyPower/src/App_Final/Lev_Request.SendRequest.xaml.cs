/*
 * Validates a leave request entered on the Lev_Request page, checks it against leave rows stored
 * in the M2TaskActivity table, and submits it. SendRequest turns the chosen time into minutes,
 * asks for confirmation and runs input checks that each stop with a Thai or English alert. It then
 * queries stored rows of the same year that overlap the dates. A multi-day request is refused if
 * any of them is still active. A single-day one is weighed against the 480 minutes of the day and
 * against half-day, leave-code and clock clashes. Passing requests go to sendrequestLeaveForUADS,
 * whose reply chooses the local update or insert.
 */
using System;
using SQLite;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Sockets;
using System.Runtime.Serialization;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;


using Xamarin.Essentials;

namespace MyPower.App_Final
{
	public partial class Lev_Request : ContentPage
	{
		/// <summary>
		/// Runs as async void, so a caller can neither await it nor catch its exceptions. Every
		/// outcome is an alert, a database write, or calls to RequestPortforSendFile and
		/// AfterSendRequest. It reads page members set elsewhere, such as ls_Feature, ls_Language,
		/// ls_MinHour, ls_flagFeature and ls_Leavecode. On the submit path it reassigns ls_Feature,
		/// ls_dateFromresume and ls_dateToresume, so those keep this request's values after it
		/// returns.
		/// </summary>
		public async void SendRequest()
		{
			// Minimum request length in minutes. It stays 0 when ls_MinHour is null or empty, and
			// then only a negative total fails the later minimum check.
			int li_MinHourHost=0;
			int li_TotalMinute = 0;
			Double ldec_TotalMinute = 0;
			if (ls_MinHour != null && ls_MinHour != "")
			{
				// Convert.ToInt32 throws FormatException if ls_MinHour is not a whole number, and
				// nothing in this method catches it.
				li_MinHourHost = System.Convert.ToInt32(ls_MinHour);
				
			}
			if (ls_Feature == "Clock")
			{
				// The requested length is end minus start on the two pickers, so 09:00 to 10:30
				// gives 90.0, stored as 90. An end earlier than the start gives a negative total,
				// which fails any minimum of zero or more.
				TimeSpan timeOne = this.TimePicker_start.Time;
				TimeSpan timeTwo = this.TimePicker_end.Time;
				ldec_TotalMinute = timeTwo.TotalMinutes - timeOne.TotalMinutes;
				// Convert.ToInt32 on a double rounds to the nearest whole number, with halves
				// going to the even neighbour.
				li_TotalMinute = System.Convert.ToInt32(ldec_TotalMinute);
			}
			else if (ls_Feature == "Hour")
			{
				// A blank hour or minute box counts as 0. Text that is not a whole number makes
				// the Convert.ToInt32 below throw.
				string a = edt_Hour.Text;
				string b = edt_Minute.Text;
				if (a.Length == 0 || a == null)
				{
					a = "0";
				}
				if (b.Length == 0 || b == null)
				{
					b = "0";
				}
				// The two boxes are hours and minutes. For example, "1" and "30" give 90 minutes,
				// as the entry stored as "1.30" is read back below.
				li_TotalMinute = System.Convert.ToInt32(a) * 60 + System.Convert.ToInt32(b);
			}


			bool answer;

			// Only this prompt tests for "THA", while the later alerts test for "ENG". A language
			// value that is neither gets an English prompt here and Thai messages afterwards.
			if (ls_Language=="THA")
			{
				// ConfigureAwait(true) resumes on the captured context, so the reads of pickers,
				// entries and labels that follow stay on the thread that owns those controls.
				answer = await DisplayAlert("", "ต้องการส่งขออนุมัติ" + "\t", "ใช่", "ไม่").ConfigureAwait(true);
			}
			else
			{
				answer = await DisplayAlert("", "Do you want submit for approval" + "\t", "YES", "NO").ConfigureAwait(true);
			}
			// Declining ends the method with no checks, alerts or writes.
			if (answer == true)
			{
				string ls_Reason = "";
				ls_Reason = edt_reason.Text;
				
				// A reason is required only when ls_ReasonFlag is "Yes". Only zero-length text
				// counts as missing here, so a reason made of spaces passes this check.
				if (ls_ReasonFlag== "Yes" && ls_Reason.Length==0)
				{
					if (ls_Language == "ENG")
					{
						await DisplayAlert("", "Can't send because reason is empty", "OK").ConfigureAwait(true);
					}
					else
					{
						await DisplayAlert("", "จำเป็นต้องระบุเหตุผล", "ตกลง").ConfigureAwait(true);
					}
				}
				else
				{
					// This minimum check is the only validation that returns early. Each later
					// failed check just shows its alert, and because the checks form one else-if
					// chain, nothing else runs after that alert either. Features other than Clock
					// and Hour skip the minimum, since their li_TotalMinute stays 0.
					if (ls_Feature=="Clock" || ls_Feature=="Hour")
					{
						// With ls_MinHour "30", an Hour request of 0 and 20 gives 20 minutes. That
						// is below 30, so the alert shows and the method returns.
						if (li_TotalMinute < li_MinHourHost)
						{
							if (ls_Language == "ENG")
							{
								await DisplayAlert("", "Can't Request" + li_MinHourHost.ToString()+"Min.", "OK").ConfigureAwait(true);
							}
							else
							{
								await DisplayAlert("", "ไม่สามารถลาน้อยกว่า" + li_MinHourHost.ToString() + "นาที", "ตกลง").ConfigureAwait(true);
							}
							return;
						}
					}
					// All three alternatives test the same pair, so this branch is taken exactly
					// when ls_AttachFlag is "Yes" and tmpFileFlag is "0".
					if ( ls_AttachFlag == "Yes" && tmpFileFlag == "0" || ls_AttachFlag == "Yes" && tmpFileFlag == "0" || ls_AttachFlag == "Yes" && tmpFileFlag == "0")
					{
						if (ls_Language == "ENG")
						{
							await DisplayAlert("", "Can't send because file is empty", "OK").ConfigureAwait(true);
						}
						else
						{
							await DisplayAlert("", "จำเป็นต้องแนบเเอกสาร", "ตกลง").ConfigureAwait(true);
						}
					}
					else if ((edt_Hour.Text == "0" && edt_Minute.Text == "00" &&  Radio_Feature4.IsChecked) || (edt_Hour.Text == "0" && edt_Minute.Text == "0" && Radio_Feature4.IsChecked) || ( lbl_Warning.Text.Length > 0 && Radio_Feature4.IsChecked) || ( edt_Hour.Text.ToString().Trim().Length==0 && edt_Minute.Text.ToString().Trim().Length==0 && Radio_Feature4.IsChecked))
					{
						// Reached only when Radio_Feature4 is checked and one of these holds: the
						// hour box reads "0" with the minute box "0" or "00", both boxes are blank
						// after trimming, or lbl_Warning shows any text. A minute box of "000" or
						// an hour box of "00" does not match the zero tests.
						if (ls_Language == "ENG")
						{
							await DisplayAlert("", "Can't Send Because Clock-In and Clock-OUT is Empty", "OK").ConfigureAwait(true);
						}
						else
						{
							await DisplayAlert("", "ระบุเวลาที่ต้องการลา", "ตกลง").ConfigureAwait(true);
						}
					}
					else if (ls_Reason.Length==1 && ls_Reason.Trim()=="-")
					{
						// Only a reason of exactly one hyphen is refused here. "--" or "- " have
						// other lengths and pass.
						if (ls_Language == "ENG")
						{
							await DisplayAlert("", "Format specified is incorrect.Please specify again", "OK").ConfigureAwait(true);
						}
						else
						{
							await DisplayAlert("", "รูปแบบการกรอกข้อมูลไม่ถูกต้องโปรดกรอกอีกครั้ง", "ตกลง").ConfigureAwait(true);
						}
					}
					else if (lbl_Result.Text.Length == 0)
					{
						// An empty lbl_Result stands for no leave type chosen yet.
						if (ls_Language == "ENG")
						{
							await DisplayAlert("", "Please Select Leave Type", "OK").ConfigureAwait(true);
						}
						else
						{
							await DisplayAlert("", "ยังไม่ได้เลือกประเภทการลา", "ตกลง").ConfigureAwait(true);
						}
					}
					else if (ls_Level1.Length == 0)
					{
						// An empty ls_Level1 stops the request before any query or send, with a
						// message that no approver is set.
						if (ls_Language == "ENG")
						{
							await DisplayAlert("", "Don't have  header for approving", "OK").ConfigureAwait(true);
						}
						else
						{
							await DisplayAlert("", "ยังไม่มีหัวหน้าที่ทำการอนุมัติ", "ตกลง").ConfigureAwait(true);
						}
					}
					else
					{
						string[] string_DateArray = {""};
						string ls_Year = "";
						// The year comes from DateTime.Now through ls_Culture's date format, so it
						// follows that culture's calendar. It filters the overlap queries by
						// TaskScheduleID and is written as TaskScheduleID by some inserts.
						ls_Year = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
						// Both dates use the yyyy-MM-dd pattern. Strings in that pattern compare
						// as text in the same order as the dates, and the range tests in the SQL
						// below depend on that.
						string ls_ActivityDateFrom = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
						string ls_ActivityDateTo = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
						
						// ls_dateFromresume and ls_dateToresume are not locals, so these dates
						// stay on the page. The Resume rows inserted later take their dates from
						// these two.
						ls_dateFromresume = ls_ActivityDateFrom;
						ls_dateToresume = ls_ActivityDateTo;
						int li_Day = 0;
						// edt_Day is parsed with ls_Culture. A value above 1 takes the multi-day
						// branch, while 1, 0 or a negative value takes the single-day branch. Text
						// that is not a whole number throws FormatException.
						li_Day = Convert.ToInt32(edt_Day.Text,ls_Culture);
						
						// ls_AprovStatus "Requested" goes both to sendrequestLeaveForUADS and to
						// every AfterSendRequest call below. ls_approverState goes only to
						// sendrequestLeaveForUADS.
						string ls_approverState = "Waiting";
						string ls_AprovStatus = "Requested";
						string ls_ItmNo = "";
						// ls_FlagRecord is written as RecordType by the UPDATE statements.
						// ls_RecordType filters the overlap queries and is written by the inserts
						// that use ls_Year. Both are "1".
						string ls_FlagRecord = "1";
						
						// ls_MobileEdit is written as MobileEditFlag by the inserts that use
						// ls_Year. The overlap queries leave out rows whose flag is '4'.
						string ls_MobileEdit = "3";
						
						string ls_RecordGrp = "L";
						string ls_RecordType = "1";
						// ls_LevStatus2 stays empty unless an overlap query returns rows. The
						// inserts that use ls_Year write it as ApprStatus, so its value at that
						// point matters.
						string ls_LevStatus2 = "";
						string ls_ProcStatus = "";
						// ls_TimeOverlap becomes "1" in the single-day loop when a stored clock
						// range meets the picked range.
						string ls_TimeOverlap = "0";

						// From here ls_Feature is overwritten with the encoded form passed to
						// sendrequestLeaveForUADS, so after this block it no longer holds "Clock"
						// or "Hour". "Wholeday" is folded into "WholeDay", which the single-day
						// loop compares exactly. The FHalf and SHalf branches keep the value as it
						// is.
						if (ls_Feature == "Wholeday" || ls_Feature == "WholeDay")
						{
							ls_Feature = "WholeDay";
						}
						else if(ls_Feature == "FHalf")
						{
							ls_Feature = "FHalf";
						}
						else if(ls_Feature == "SHalf")
						{
							ls_Feature = "SHalf";
						}
						else if(ls_Feature == "Clock")
						{
							TimeSpan timeOne = this.TimePicker_start.Time;
							TimeSpan timeTwo = this.TimePicker_end.Time;
							// For a time under a day, TimeSpan.ToString gives "hh:mm:ss", so
							// splitting on ':' and keeping the first two parts yields hours and
							// minutes.
							string ls_TimeTemp = timeOne.ToString();
							string ls_TimeTemp1 = timeTwo.ToString();

							string[] date_itemsTemplate = ls_TimeTemp.Split(':');
							string[] date_itemsTemplate1 = ls_TimeTemp1.Split(':');

							// Picked times of 08:05 and 17:00 encode as "08:05-17:00". That is the
							// range form the single-day loop splits on '-' and parses with
							// "HH:mm".
							ls_Feature = date_itemsTemplate[0] + ":" + date_itemsTemplate[1] + "-" + date_itemsTemplate1[0] + ":" + date_itemsTemplate1[1];
						}
						else if (ls_Feature == "Hour")
						{
							string a = edt_Hour.Text;
							string b = edt_Minute.Text;
							if (a.Length == 0 || a == null)
							{
								a = "0";
							}
							if (b.Length == 0 || b == null)
							{
								b = "0";
							}
							// The two boxes are joined as given, so "1" and "5" encode as "1.5".
							// The single-day loop reads that back as 60 + 5 = 65 minutes, not as
							// one and a half hours.
							ls_Feature = a + "." + b;
						}
						
						
						
						
						
						// A multi-day request is refused if any overlapping row is active. Unlike
						// the single-day branch, no minutes are counted here.
						if (li_Day > 1)
						{
							List<string> items_Feature = new List<string>();
							
							DateTime dt_FromDate = DateTime.ParseExact(ls_ActivityDateFrom, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
							DateTime dt_ToDate = DateTime.ParseExact(ls_ActivityDateTo, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
							// A stored row overlaps when it starts inside the requested range,
							// ends inside it, or covers it. For a request from day 10 to day 12, a
							// row from 9 to 11 matches the second test and one from 8 to 15
							// matches the third. Rows are limited to TaskScheduleID equal to
							// ls_Year, RecordType '1' and MobileEditFlag other than '4'. Reading
							// .Result waits for the query synchronously.
							List<M2TaskActivity> StructActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_Year + "' AND RecordType = '" + ls_RecordType + "' AND ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' AND ActivityDateFrom <= '" + ls_ActivityDateTo + "') OR (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo <= '" + ls_ActivityDateTo + "' ) OR (ActivityDateFrom <=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo >= '" + ls_ActivityDateTo + "' )) AND MobileEditFlag != '4'").Result;
							if (StructActivity.Count > 0)
							{
								string[] items_PropertyDataValue = new string[] {"", "" };
								// PropertyDataValue is a comma list with the status as field 6, so
								// it must have at least seven fields. The first active overlapping
								// row is taken, else the last row.
								foreach (M2TaskActivity row in StructActivity)
								{
									items_PropertyDataValue = row.PropertyDataValue.Split(',');
									ls_LevStatus2 = items_PropertyDataValue[6];
									
									// Uppercasing makes the status tests ignore case, so
									// "Rejected" and "REJECTED" both count as inactive.
									ls_LevStatus2 = ls_LevStatus2.ToUpper();
									if (ls_LevStatus2!="REJECTED" && ls_LevStatus2!="CANCELLED" && ls_LevStatus2!="DRAFTM")
									{
										break;
									}
								}
								// ls_LevStatus2 is active here only if some row is, because the
								// loop stops at the first active one. One such row is enough to
								// refuse the whole request and return.
								if (ls_LevStatus2!="REJECTED" && ls_LevStatus2!="CANCELLED" && ls_LevStatus2!="DRAFTM")
								{
									if (ls_Language == "ENG")
									{
										await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
									}
									else
									{
										await DisplayAlert("", "ไม่สามารถลาได้เพราะวันนี้ได้ใช้สิทธิ์ครบแล้ว", "ตกลง").ConfigureAwait(true);
									}
									return;
								}

								string ls_PropertyDataValue = "";
								
								// When the send reply is non-zero, this text is the ActivityItmNo
								// that the UPDATE targets. Empty text sends the request down the
								// insert path instead.
								ls_ItmNo = lbl_HideAbsView.Text;
								if (ls_ItmNo.Trim().Length>0)
								{
									// The leave code and names, the dates, the encoded ls_Feature,
									// the reason and the three temporary files all go to
									// sendrequestLeaveForUADS. Its reply must contain "|*|". The
									// text before it becomes the stored PropertyDataValue, and the
									// text after it must parse as a whole number, or the indexing
									// or Convert.ToInt32 throws. A reply "V|*|0" stores "V" and
									// takes the 0 branch.
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai , ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									// A second field of 0 leads to a lookup followed by an update
									// or insert, plus a Resume row. Any other number leads to a
									// direct write and a call to RequestPortforSendFile.
									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										// The lookup matches on both dates and the exact
										// PropertyDataValue. A stored row for the same dates with
										// different content is not found, so a new row is inserted
										// beside it.
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '"+ EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											// Rewrites the first matching row. The topic becomes
											// the leave code, RecordType becomes ls_FlagRecord,
											// MobileEditFlag becomes '3', and UpdateDatetime
											// becomes the current time in ls_Culture's format.
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											// This insert writes ls_LeaveReqState as
											// TaskScheduleID and leaves ApprStatus and ProcStatus
											// empty. The overlap queries filter TaskScheduleID by
											// ls_Year, so they find this row only when
											// ls_LeaveReqState equals that year string.
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> ResultAll = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										// Adds a Resume row holding ls_CollectFile, with
										// ActivityDetail 'Document' and the dates kept in
										// ls_dateFromresume and ls_dateToresume. It is inserted
										// whether the row above was updated or newly inserted.
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");

										// Every AfterSendRequest call in this method passes "1"
										// and ls_AprovStatus, which is always "Requested".
										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										string ls_UpdateFlag = "3";
										// Here the row to rewrite is chosen by the ActivityItmNo
										// from lbl_HideAbsView rather than by a lookup, and
										// MobileEditFlag comes from ls_UpdateFlag.
										string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '" + ls_UpdateFlag + "' WHERE ActivityItmNo = '" + EscapeSql(ls_ItmNo) + "'";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);

										// This branch calls RequestPortforSendFile("") instead of
										// inserting a Resume row. The call comes after the awaited
										// UPDATE has finished.
										RequestPortforSendFile("");

										AfterSendRequest("1", ls_AprovStatus);
									}
								}
								else
								{
									// A new request sends the same arguments as the edit path. A 0
									// reply is handled the same way, but a non-zero reply inserts
									// a fresh row instead of updating one.
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai , ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2,tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> resultPicture = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");

										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										// This insert uses ls_Year as TaskScheduleID, so the
										// overlap queries can find the row later, and it writes
										// ls_LevStatus2 as ApprStatus. In this branch every
										// overlapping row was inactive, so that value is the
										// uppercased status of the last row, such as "CANCELLED".
										string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + ls_Year + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + EscapeSql(ls_LevStatus2) + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery).ConfigureAwait(true);

										RequestPortforSendFile("");

										AfterSendRequest("1", ls_AprovStatus);
									}
								}
							}
							else
							{
								// No overlapping row was found, so ls_LevStatus2 is still empty.
								// The writes below follow the same edit-or-new and reply-driven
								// choices as when only inactive rows overlap.
								string ls_PropertyDataValue = "";
								ls_ItmNo = lbl_HideAbsView.Text;
								if (ls_ItmNo.Trim().Length>0)
								{
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode, ls_LeaveThai, ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> ResultAll = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");

										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										string ls_UpdateFlag = "3";
										string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '" + ls_UpdateFlag + "' WHERE ActivityItmNo = '" + EscapeSql(ls_ItmNo) + "'";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);

										RequestPortforSendFile("");

										AfterSendRequest("1", ls_AprovStatus);
									}
								}
								else
								{
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai,ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> resultProcStatus = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");
										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										// With no overlapping rows, the ApprStatus written here is
										// empty.
										string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + ls_Year + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + EscapeSql(ls_LevStatus2) + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery).ConfigureAwait(true);

										RequestPortforSendFile("");

										AfterSendRequest("1", ls_AprovStatus);
									}
								}
							}

						}
						else
						{
							// Same overlap query as the multi-day branch, now also reading
							// ActivityTopic. The main-row writes in this method fill that column
							// with ls_Leavecode.
							List<M2TaskActivity> StructActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityTopic FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_Year + "' AND RecordType = '" + ls_RecordType + "' AND ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' AND ActivityDateFrom <= '" + ls_ActivityDateTo + "') OR (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo <= '" + ls_ActivityDateTo + "' ) OR (ActivityDateFrom <=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo >= '" + ls_ActivityDateTo + "' )) AND MobileEditFlag != '4'").Result;
							if (StructActivity.Count > 0)
							{
								string FeatureEdit = "";
								string FeatureEditHalfFirst="";
								string FeatureEditHalfSecond="";
								string PropertyDataValue = "";
								string[] items_PropertyDataValue = new string[] { "", "" };
								string FeatureEdit1="";
								int li_Mintues=0;
								int li_FinalResult = 0;
								int li_TotalWorkingTime = 0;
								string TimeStart="";
								string TimeEnd="";
								int li_TimeRemain = 0;
								string ls_TimeFrom = "";
								string ls_TimeTo = "";
								
								// li_TotalWorkingTime is the length of the new request in minutes,
								// chosen by ls_flagFeature. "1" gives 480, "2" and "3" give 240,
								// "0" comes from the hour and minute boxes, and "4" comes from the
								// pickers. Any other value leaves 0.
								if (ls_flagFeature.Trim() == "1")
								{
									li_TotalWorkingTime = 480;
								}
								else if (ls_flagFeature.Trim() == "2")
								{
									li_TotalWorkingTime = 240;
								}
								if (ls_flagFeature.Trim() == "3")
								{
									li_TotalWorkingTime = 240;
								}
								if(ls_flagFeature.Trim() == "0")
								{
									// Flag "0" reads the boxes the way the Hour check at the top
									// does. Boxes of 2 and 15 give 2 * 60 + 15 = 135.
									TimeStart = edt_Hour.Text;
									TimeEnd = edt_Minute.Text;
									if(TimeStart.Length == 0 || TimeStart == null)
									{
										TimeStart = "0";
									}
									if(TimeEnd.Length == 0 || TimeEnd == null)
									{
										TimeEnd = "0";
									}
									li_TotalWorkingTime = (Convert.ToInt32(TimeStart) * 60) + Convert.ToInt32(TimeEnd);
								}

								if (ls_flagFeature.Trim() == "4")
								{
									try
									{
										// Flag "4" uses end minus start on the pickers, which is
										// negative when the end is earlier. Any exception while
										// reading or converting leaves the length at 0.
										TimeSpan timeOneHour = this.TimePicker_start.Time;
										TimeSpan timeTwoHour = this.TimePicker_end.Time;
										ldec_TotalMinute = timeTwoHour.TotalMinutes - timeOneHour.TotalMinutes;
										li_TotalWorkingTime = System.Convert.ToInt32(ldec_TotalMinute);
									}
									catch
									{
										li_TotalWorkingTime = 0;
									}
								}

								int countData = StructActivity.Count;
								// lb_ActiveRow turns true at the first row that is not rejected,
								// cancelled or draft. From then on, inactive rows no longer change
								// ls_LevStatus2.
								bool lb_ActiveRow = false;

								// Adds up the minutes of every active overlapping record for the
								// day.
								for (int i = 0; i < countData; i++)
								{
									PropertyDataValue = StructActivity[i].PropertyDataValue;
									// A rejected, cancelled or draft record takes no time and
									// blocks nothing. Its status stands for the day only while no
									// active record has been seen.
									string ls_RowStatus = PropertyDataValue.Split(',')[6].ToUpper();
									if (ls_RowStatus=="REJECTED" || ls_RowStatus=="CANCELLED" || ls_RowStatus=="DRAFTM")
									{
										if (!lb_ActiveRow)
										{
											ls_LevStatus2 = ls_RowStatus;
										}
										continue;
									}
									lb_ActiveRow = true;
									string topic = StructActivity[i].ActivityTopic;
									// FeatureEdit is overwritten on each active row, so after the
									// loop it holds only the topic of the last active row.
									FeatureEdit = StructActivity[i].ActivityTopic;
									items_PropertyDataValue = PropertyDataValue.Split(',');

									// ls_LevStatus2 holds the last active record's status.
									ls_LevStatus2 = items_PropertyDataValue[6];

									string ls_MobileEditTest = StructActivity[i].MobileEditFlag;

									// Field 5 is read in six forms: WholeDay, FHalf, SHalf, an
									// "HH:mm-HH:mm" range, an "h.m" pair, or a plain number of
									// minutes. The first five match the encodings of ls_Feature
									// above.
									FeatureEdit1 = items_PropertyDataValue[5];

									if (FeatureEdit1 == "WholeDay")
									{
										li_Mintues = 480;
									}
									else if (FeatureEdit1 == "FHalf")
									{
										li_Mintues = 240;
										// A stored first half clashes by itself only with a new
										// first-half request. A new SHalf or whole day beside it
										// is judged by the minutes alone.
										if (ls_Feature == "FHalf") {
											FeatureEditHalfFirst = "2";
										}
									}
									else if (FeatureEdit1 == "SHalf")
									{
										li_Mintues = 240;
										if (ls_Feature == "SHalf") {
											FeatureEditHalfSecond = "3";
										}
									}
									else if (FeatureEdit1.Split('-').Length == 2)
									{
										// A stored "09:00-10:30" counts as 90 minutes. The range
										// needs a '-' between two times, and any part ParseExact
										// cannot read as HH:mm throws.
										string[] arrTimeFeturee = FeatureEdit1.Split('-');
										TimeSpan tsSplitTime = (DateTime.ParseExact(arrTimeFeturee[1], "HH:mm", ls_Culture.DateTimeFormat) - DateTime.ParseExact(arrTimeFeturee[0], "HH:mm", ls_Culture.DateTimeFormat));
										li_Mintues = Convert.ToInt32(tsSplitTime.TotalMinutes);

										DateTime dtFirst = DateTime.ParseExact(arrTimeFeturee[0], "HH:mm", ls_Culture.DateTimeFormat);
										DateTime dtSecond = DateTime.ParseExact(arrTimeFeturee[1], "HH:mm", ls_Culture.DateTimeFormat);
										// The picked range comes from the pickers whatever the new
										// request's feature is. A whole-day or half-day request is
										// therefore also compared with stored clock ranges.
										TimeSpan ClockFrom = this.TimePicker_start.Time;
										TimeSpan ClockTo = this.TimePicker_end.Time;
										ls_TimeFrom = ClockFrom.ToString();
										ls_TimeTo = ClockTo.ToString();
										string[] arr_TimeFirst = ls_TimeFrom.Split(':');
										string[] arr_TimeSecond = ls_TimeTo.Split(':');
										ls_TimeFrom = arr_TimeFirst[0] + ":" + arr_TimeFirst[1];
										ls_TimeTo = arr_TimeSecond[0] + ":" + arr_TimeSecond[1];
										
										DateTime ClockFromFirst = DateTime.ParseExact(ls_TimeFrom, "HH:mm", ls_Culture.DateTimeFormat);
										DateTime ClockToSecond = DateTime.ParseExact(ls_TimeTo, "HH:mm", ls_Culture.DateTimeFormat);

										// Bounds are inclusive, so ranges that only touch count.
										// Against a stored 09:00-10:00, a picked 10:00-11:00 meets
										// the first test. A picked 08:00-12:00 is caught by the
										// third test, which covers the stored range.
										if(ClockFromFirst.TimeOfDay >= dtFirst.TimeOfDay && ClockFromFirst.TimeOfDay <= dtSecond.TimeOfDay)
										{
											ls_TimeOverlap = "1";
										}
										else if(ClockToSecond.TimeOfDay >= dtFirst.TimeOfDay  && ClockToSecond.TimeOfDay <= dtSecond.TimeOfDay)
										{
											ls_TimeOverlap = "1";
										}
										else if(ClockFromFirst.TimeOfDay <= dtFirst.TimeOfDay && ClockToSecond.TimeOfDay >= dtSecond.TimeOfDay)
										{
											ls_TimeOverlap = "1";
										}
										else if (ls_TimeOverlap != "1")
										{
											// An overlap found on an earlier range row stands.
											ls_TimeOverlap = "0";
										}
										
									}
									else if (FeatureEdit1.IndexOf('.') >= 0)
									{
										string[] stringHourArra = new string[] { "", "" };
										// A stored "2.15" reads as 2 * 60 + 15 = 135 minutes. Both
										// parts must be whole numbers.
										stringHourArra = FeatureEdit1.Split('.');

										int li_MintuesHour = 0;
										string ls_HourHour = stringHourArra[0].ToString();
										string ls_MinuteHour = stringHourArra[1].ToString();

										int li_CalHourHour = System.Convert.ToInt32(ls_HourHour) * 60;
										li_MintuesHour = System.Convert.ToInt32(ls_MinuteHour);

										li_Mintues = li_CalHourHour + li_MintuesHour;



									}
									else
									{
										// Any other value must be a whole number of minutes, such
										// as "120". Other text throws FormatException.
										li_Mintues = System.Convert.ToInt32(FeatureEdit1);
									}
									// li_FinalResult starts at 0, so setting it on the first row
									// and adding afterwards give the same total. This holds even
									// when row 0 was skipped as inactive.
									if (i == 0) {
										li_FinalResult = li_Mintues;
									}
									else
									{
										li_FinalResult = li_FinalResult + li_Mintues;
									}
								}

								// A day is taken as 480 minutes. One active FHalf row (240) and
								// one "1.30" row (90) leave 150. With no active row the total
								// stays 0 and all 480 remain. Two active WholeDay rows leave -480.
								li_TimeRemain = 480 - li_FinalResult;

								
								// The active branch stored field 6 without uppercasing, so it is
								// uppercased here before the same three status tests.
								ls_LevStatus2 = ls_LevStatus2.ToUpper();
								// The blocking checks below run only when a record of the day is
								// still active. They are applied in order: time left, first half,
								// second half, same leave code, then clock overlap.
								if (ls_LevStatus2!="REJECTED" && ls_LevStatus2!="CANCELLED" && ls_LevStatus2!="DRAFTM")
								{
									// With 150 minutes left, a two-hour request of 120 passes this
									// test and a whole day of 480 does not. A negative remainder
									// refuses every request, even one whose length is 0.
									if (li_TotalWorkingTime > li_TimeRemain)
									{
										if (ls_Language == "ENG")
										{
											await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
										}
										else
										{
											await DisplayAlert("", "ไม่สามารถลาได้เพราะวันนี้ได้ใช้สิทธิ์ครบแล้ว", "ตกลง").ConfigureAwait(true);
										}
									}
									else if (FeatureEditHalfFirst == "2")
									{
										// Raised when an active row is FHalf and the new request
										// is FHalf too. The English text is the same for this and
										// every other clash here, and only the Thai text names the
										// cause.
										if (ls_Language == "ENG")
										{
											await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
										}
										else
										{
											await DisplayAlert("", "ลาครึ่งแรกแล้ว", "ตกลง").ConfigureAwait(true);
										}
										FeatureEditHalfFirst = "0";
									}
									else if (FeatureEditHalfSecond == "3")
									{
										// The same rule for the second half: an active SHalf row
										// refuses a new SHalf request.
										if (ls_Language == "ENG")
										{
											await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
										}
										else
										{
											await DisplayAlert("", "ลาครึ่งหลังแล้ว", "ตกลง").ConfigureAwait(true);
										}
										FeatureEditHalfSecond = "0";
									}
									else if (FeatureEdit == ls_Leavecode)
									{
										// Compares only the last active row's topic with the new
										// leave code. A matching code on an earlier active row
										// does not trigger this.
										if (ls_Language == "ENG")
										{
											await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
										}
										else
										{
											await DisplayAlert("", "ไม่สามารถลาประเภทเดียวกันในวันนี้ได้", "ตกลง").ConfigureAwait(true);
										}
										
									}
									else if(ls_TimeOverlap == "1")
									{
										// Checked last, so a request that clashes in several ways
										// gets the time, half-day or leave-code message instead of
										// this one.
										if (ls_Language == "ENG")
										{
											await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
										}
										else
										{
											await DisplayAlert("", "ไม่สามารถลาได้เนื่องจากมีลาช่วงนี้อยู่แล้ว", "ตกลง").ConfigureAwait(true);
										}
									}
									else
									{
										// Every blocking test passed, so the request is sent and
										// written with the same reply-driven choices as in the
										// multi-day branch.
										string ls_PropertyDataValue = "";
										ls_ItmNo = lbl_HideAbsView.Text;
										if (ls_ItmNo.Trim().Length>0)
										{
											ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai, ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
											string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
											ls_PropertyDataValue = string_SendUADS[0].ToString();

											if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
											{
												List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
												if (items_M2TaskActivityResult.Count > 0)
												{
													string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
													await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
												}
												else
												{
													string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
													Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
													List<M2TaskActivity> ResultStatus = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
												}
												Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");
												AfterSendRequest("1", ls_AprovStatus);
											}
											else
											{
												string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + EscapeSql(ls_ItmNo) + "'";
												await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);

												RequestPortforSendFile("");

												AfterSendRequest("1", ls_AprovStatus);
											}
										}
										else
										{
											ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai , ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
											string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
											ls_PropertyDataValue = string_SendUADS[0].ToString();

											if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
											{
												List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
												if (items_M2TaskActivityResult.Count > 0)
												{
													string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
													await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
												}
												else
												{
													string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
													Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
													List<M2TaskActivity> ResultAll = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
												}
												Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");

												AfterSendRequest("1", ls_AprovStatus);
											}
											else
											{
												// Here ls_LevStatus2 is the uppercased status of the
												// last active row, and it becomes the ApprStatus of
												// the new row.
												string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + ls_Year + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + EscapeSql(ls_LevStatus2) + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
												await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery).ConfigureAwait(true);

												RequestPortforSendFile("");

												AfterSendRequest("1", ls_AprovStatus);
											}
										}
								}
								}
								else if (ls_LevStatus2=="REJECTED" && li_TotalWorkingTime > li_TimeRemain)
								{
									// No record was active, and the request needs more minutes
									// than the day has left.
									if (ls_Language == "ENG")
									{
										// No row was active, so li_FinalResult is 0 and
										// li_TimeRemain is 480. This alert needs a request over
										// 480 minutes, such as 9 hours in the boxes with
										// ls_flagFeature "0". A last status of CANCELLED or DRAFTM
										// never reaches this test and goes on to the send below.
										await DisplayAlert("", "Can't leave beacause Right not enought", "OK").ConfigureAwait(true);
									}
									else
									{
										await DisplayAlert("", "จำนวนสิทธิ์วันที่ต้องการลาคงเหลือไม่พอ", "ตกลง").ConfigureAwait(true);
									}
								}
								else
								{
									// No record was active and there is enough time left, so the
									// request goes through without the half-day, leave-code or
									// overlap checks.
									string ls_PropertyDataValue = "";
									// Reached when no row is active and either the last status is
									// CANCELLED or DRAFTM, or it is REJECTED and the request fits
									// in 480 minutes.
									ls_ItmNo = lbl_HideAbsView.Text;
									if (ls_ItmNo.Trim().Length>0)
									{
										ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai , ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
										string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
										ls_PropertyDataValue = string_SendUADS[0].ToString();

										if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
										{
											List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
											if (items_M2TaskActivityResult.Count > 0)
											{
												string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
												await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
											}
											else
											{
												string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
												Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
												List<M2TaskActivity> ResultPicture = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
											}
											Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");

											AfterSendRequest("1", ls_AprovStatus);
										}
										else
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + EscapeSql(ls_ItmNo) + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);

											RequestPortforSendFile("");

											AfterSendRequest("1", ls_AprovStatus);
										}
									}
									else
									{
										ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode, ls_LeaveThai, ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
										string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
										ls_PropertyDataValue = string_SendUADS[0].ToString();

										if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
										{
											List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
											if (items_M2TaskActivityResult.Count > 0)
											{
												string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
												await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
											}
											else
											{
												string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
												Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
												List<M2TaskActivity> Result = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
											}
											Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");
											AfterSendRequest("1", ls_AprovStatus);
										}
										else
										{
											// ApprStatus here is the status of the last inactive
											// row, uppercased before the status tests above.
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + ls_Year + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + EscapeSql(ls_LevStatus2) + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery).ConfigureAwait(true);

											RequestPortforSendFile("");

											AfterSendRequest("1", ls_AprovStatus);
										}
									}
								}
	

							}
							else
							{
								// No overlapping row exists for the day, so no minutes or clashes
								// are checked and the request is sent directly.
								string ls_PropertyDataValue = "";
								
								ls_ItmNo = lbl_HideAbsView.Text;
								if (ls_ItmNo.Trim().Length>0)
								{
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai,ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2, tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> resultProcSta = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');") ;
										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + EscapeSql(ls_ItmNo) + "'";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);

										RequestPortforSendFile("");
										AfterSendRequest("1", ls_AprovStatus);
									}
								}
								else
								{
									ls_PropertyDataValue = await sendrequestLeaveForUADS(ls_Year, ls_Leavecode,ls_LeaveThai, ls_LeaveEng, ls_ActivityDateFrom, ls_ActivityDateTo, ls_Feature, ls_approverState, ls_AprovStatus, ls_Reason, tmpFile1, tmpFile2,tmpFile3,ls_ApproverStat).ConfigureAwait(true);
									string[] string_SendUADS = ls_PropertyDataValue.Split(new string[] { "|*|" }, StringSplitOptions.None);
									ls_PropertyDataValue = string_SendUADS[0].ToString();

									if (System.Convert.ToInt32(string_SendUADS[1].ToString()) == 0)
									{
										List<M2TaskActivity> items_M2TaskActivityResult = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "'and  PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "'").Result;
										if (items_M2TaskActivityResult.Count > 0)
										{
											string ls_UpdateQueryHour = "Update M2TaskActivity SET PropertyDataValue = '" + EscapeSql(ls_PropertyDataValue) + "',RecordDataType ='1', UpdateDatetime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' , ActivityTopic = '" + EscapeSql(ls_Leavecode) + "', ActivityDateFrom = '" + ls_ActivityDateFrom + "', ActivityDateTo = '" + ls_ActivityDateTo + "' , RecordType = '" + ls_FlagRecord + "' , MobileEditFlag = '3' WHERE ActivityItmNo = '" + items_M2TaskActivityResult[0].ActivityItmNo.ToString() + "'";
											await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQueryHour).ConfigureAwait(true);
										}
										else
										{
											string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + EscapeSql(ls_LeaveReqState) + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','L','1','','','3','1');";
											Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery);
											List<M2TaskActivity> resultProc = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_ActivityDateFrom + "' and ActivityDateTo = '" + ls_ActivityDateTo + "' and ActivityTopic = 'Resume'").Result;
										}
										Core_Function.Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,ProcStatus) VALUES ('" + EscapeSql(ls_CollectFile) + "','Resume','" + ls_dateFromresume + "','" + ls_dateToresume + "','Document');");
										List<M2TaskActivity> resultProcResume = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = 'Resume' and ActivityDetail ='Document' ").Result;
										AfterSendRequest("1", ls_AprovStatus);
									}
									else
									{
										// ls_LevStatus2 was never set on this path, so the new
										// row's ApprStatus is an empty string.
										string ls_UpdateQuery = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) VALUES ('" + EscapeSql(ls_PropertyDataValue) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSql(ls_Leavecode) + "','" + ls_Year + "','" + ls_ActivityDateFrom + "','" + ls_ActivityDateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + EscapeSql(ls_LevStatus2) + "','" + ls_ProcStatus + "','" + ls_MobileEdit + "','1');";
										await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateQuery).ConfigureAwait(true);

										RequestPortforSendFile("");

										AfterSendRequest("1", ls_AprovStatus);
									}
								}
							}
						}
					}
				}
			}
			
		}

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal: it's becomes
		/// it''s. Null comes back as null, which string concatenation turns into an empty string,
		/// so the literal reads ''.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
