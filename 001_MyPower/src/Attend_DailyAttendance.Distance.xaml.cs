/*
 * Polls the attendance page for the date in lbl_DateOfDisplay1 while lb_Taskloops is true. It
 * repaints the status label and image, the record-time, end-day and add buttons, and the edit
 * controls for up to three in/out pairs. Each pass first picks a branch from codeshift, the group
 * from ShiftInfoType, _Status, ii_OverShift and the day offset between the shown date and today.
 * It then reads Daily State, IN-OUT and TmpInOut2 rows of M2TaskActivity through
 * Core_Function.Database and splits their values with Core_Function.getVerb. In the live branches,
 * ldb_Distance against int_redius gates btn_RecTime, and conditiondistance gets the rest of the
 * distance handling. A shared tail after every branch decides which stamp slots can still be
 * deleted, whether an approval-pending message locks editing, and whether btn_AddInOut shows, then
 * waits two seconds before the next pass.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MyPower
{
	public partial class DailyAttendance : ContentPage
	{
		/// <summary>
		/// Declared async void, so whoever starts it does not wait for it. Every control write
		/// happens between the two-second awaits at the end of each pass, on the context captured
		/// when the method started.
		/// </summary>
		private async void DisplayDistance()
		{
			// F_DpSA works as a latch: only a call that finds it at 0 enters the loop. Setting it
			// to 1 before looping makes any call made while it stays 1 skip the whole body,
			// instead of starting a second polling loop that would write the same controls.
			if (F_DpSA == 0)
			{
				F_DpSA = 1;
				// The loop runs while lb_Taskloops is true. Clearing it elsewhere stops the loop
				// after the current pass and its delay. Each pass rebuilds the view from the
				// database, so a value read here is at most one pass old.
				while (lb_Taskloops == true)
				{
					// Called at the start of every pass, before any branch reads the labels or
					// queries the database.
					setFrameTimezone();
					// Reset to 999 on each pass. Every conditiondistance call below gets it
					// unchanged, because nothing in this method assigns it again.
					double ldb_Areatrue = 999;
					// Only the exact text normal takes this branch. Any other codeshift value,
					// null included, goes to the shift-group logic in the outer else.
					if (codeshift == "normal") //ช่วงเวลาทำงานปกติ
					{
						// The shown date is compared as text with today's date written as
						// yyyy-MM-dd through ls_Culture. The live branch opens only when the label
						// holds exactly that string. Any other date, past or future, or a label in
						// another format, goes to the read-only else branch.
						if (lbl_DateOfDisplay1.Text == System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat)) //ถ้าเท่ากับวันที่จริงให้แสดงปุ่มบันทึกเวลา
						{
							// Once the status reads Finished Work in either language, this block
							// is skipped, so a finished day keeps the button and location settings
							// it already had.
							if (lbl_StatusWorking.Text != "เลิกงานแล้ว" && lbl_StatusWorking.Text != "Finished Work")
							{
								// btn_RecTime visibility is only touched while lbl_HHOut3 still
								// reads HH. Once it holds anything else, the button keeps the
								// visibility it had on the previous pass.
								if (lbl_HHOut3.Text == "HH")
								{
									// Visible unless the calendar mode is View or clock stamping
									// is Manual. Either of those hides the record-time button.
									btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
								}
								// The location line shows only for a non-empty ls_Areaname.
								// Reading Length needs ls_Areaname to be non-null before the loop
								// starts.
								lbl_Location.IsVisible = (ls_Areaname.Length > 0) ? true : false;
								// The label prefix follows Flag_language: the Thai prefix for THA,
								// the English Location prefix for any other value.
								lbl_Location.Text = (Flag_language == "THA") ? "ตำแหน่งที่ทำงาน : " + ls_Areaname : "Location : " + ls_Areaname;
								// Reached only while the day is not finished, after btn_RecTime
								// and the location label have been set for this pass.
								CheckButtonAndDisplayButton();
							}
							// Today in the same yyyy-MM-dd form used for every ActivityDateFrom
							// and ActivityDateTo comparison in this branch.
							string ls_todaydate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
							// Looks for today's Daily State row, with both activity dates equal to
							// today. The date comes from DateTime.ToString, so, unlike the
							// label-based dates in other branches, it is not quote-escaped.
							string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

							// Result waits for the query before the count is read. If there is no
							// Daily State row for today, this branch leaves the status label and
							// image as they were.
							var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result; //Daily Attn State
							if (cmdM2TaskActivity.Count > 0)
							{
								// When several rows match, only the first one is used.
								string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;

								// getVerb with DailyAttnStateWorkStampTime turns the state value
								// into a work code, taking position 0. The loop below splits that
								// code with WorkStampTime.
								string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
								int ll_KeyWorkStampTime = 0;
								// Counts how many of the six WorkStampTime positions, 0 through 5,
								// hold non-blank text after trimming. Example: a code with text
								// only at positions 0 and 1 gives 2. A code where all six are
								// blank gives 0, which sends control to the IN-OUT fallback
								// further down.
								for (int ll_row = 0; ll_row < 6; ll_row++)
								{
									if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
									{
										ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
									}
								}
								// A count above zero means the state code itself carries stamps.
								// In that case the IN-OUT row is not consulted for the status.
								if (ll_KeyWorkStampTime > 0)
								{
									// Unlike the Daily State query, this TmpInOut2 query filters
									// on ActivityDateFrom alone. A row starting today counts
									// whatever its end date is.
									ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
									var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									// Any TmpInOut2 row hands the status display to
									// DisplayInOutTimeDisable. Without one, the page shows Working
									// with the working image.
									if (cmdM2TaskActivity1.Count > 0)
									{
										DisplayInOutTimeDisable();
									}
									else
									{
										lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
										img_BarLocation.Source = "ImageStatusWorkingType0.png";
										// The working image is sized 150 by 150. The holiday icon
										// used elsewhere is 100 with a margin, and the future-day
										// image is 230.
										img_BarLocation.HeightRequest = 150;
										img_BarLocation.WidthRequest = 150;
										img_BarLocation.IsVisible = true;
									}
									// Distance gate for btn_RecTime. Example with int_redius 100:
									// ldb_Distance 150 disables the button and sets its background
									// to F78B7E. A distance of 80 calls CheckTimeIn when
									// li_StatusBtnRecTime is 1, and disables the button when it is
									// 0. A negative ldb_Distance matches neither branch, so the
									// button stays as it was.
									if (ldb_Distance > int_redius)
									{
										btn_RecTime.IsEnabled = false;
										btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
									}
									else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
									{
										// Inside the radius, any li_StatusBtnRecTime value other
										// than 0 or 1 leaves btn_RecTime unchanged.
										if (li_StatusBtnRecTime == 1)
										{
											CheckTimeIn();
										}
										else if (li_StatusBtnRecTime == 0)
										{
											btn_RecTime.IsEnabled = false;
											btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
										}
									}
								}
								else if (ll_KeyWorkStampTime == 0)
								{
									// Fallback when the state code has no stamps: look for today's
									// IN-OUT row. Its value is split with the same WorkStampTime
									// positions.
									var sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
									var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(sql).Result;
									if (cmdM2TaskActivity2.Count > 0)
									{
										int ll_KeyWorkStampTime1 = 0;
										string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
										// Counts non-blank stamps directly in the IN-OUT value,
										// over positions 0 through 5. The result decides between
										// the Working path and the absence/late path.
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
											}
										}
										if (ll_KeyWorkStampTime1 > 0)
										{
											// The same TmpInOut2 test as in the branch above,
											// again matched on the start date only.
											sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
											var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(sql).Result;
											if (cmdM2TaskActivity_Holi1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
												img_BarLocation.Source = "ImageStatusWorkingType0.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
											// A copy of the distance gate above. If the radius
											// rule changes, every copy in this method has to
											// change with it.
											if (ldb_Distance > int_redius)
											{
												btn_RecTime.IsEnabled = false;
												btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
											}
											else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
											{
												if (li_StatusBtnRecTime == 1)
												{
													CheckTimeIn();
												}
												else if (li_StatusBtnRecTime == 0)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
											}
										}
										else if (ll_KeyWorkStampTime1 == 0)
										{
											// The day type is read from the lbl_TypeWorking text,
											// in Thai or as DayOff. A day off shows a dash and the
											// holiday icon at 100 by 100, with a top margin of 10
											// and a bottom margin of 5.
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												// On a workday with no stamps the status starts as
												// Absence, and the image is made visible. The time
												// test below may replace the text with Late.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
											}
											// Both values start at DateTime.Now, so a value that
											// fails to parse still holds a usable time.
											DateTime timenow = System.DateTime.Now;
											DateTime timestartwork = System.DateTime.Now;
											string ls_workfromshift = GetShiftTime("Workfrom");
											// Spaces are removed before parsing, so text such as 8
											// : 30 becomes 8:30. DateTime.Parse gives a time-only
											// string today's date, so the clock and the shift
											// start compare on the same day.
											string ls_timenow = lbl_Time.Text;
											ls_timenow = ls_timenow.Replace(" ", "");
											// This copy parses without length checks, so an empty
											// clock label or shift time throws FormatException.
											// The catch then resets the start to the current
											// clock. If the clock label is the one that fails,
											// timenow keeps its earlier Now while the catch takes
											// a later Now, so the at-or-before-start branch runs.
											try
											{
												timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
												timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
											}
											catch (System.FormatException)
											{
												timestartwork = System.DateTime.Now;
											}
											// At or before the shift start, only the distance
											// handling runs and Absence stays. After the start,
											// the status becomes Late, or the dash on a day off,
											// before the distance handling. Example: with a start
											// of 08:00, a clock of 07:55 keeps Absence and 08:01
											// shows Late.
											if (timenow <= timestartwork)
											{
												conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
											}
											else if (timenow > timestartwork)///////ตรวจ distance
											{
												if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
												{
													lbl_StatusWorking.Text = "-";
													img_BarLocation.Source = "IconHolidayOnAttendance.png";
													img_BarLocation.HeightRequest = 100;
													img_BarLocation.WidthRequest = 100;
													img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
													img_BarLocation.IsVisible = true;
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
												}
												conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
											}
										}
									}
									else if (cmdM2TaskActivity2.Count == 0)
									{
										// There is no IN-OUT row for today. The day-off or Absence
										// status is set first and then refined by comparing the
										// clock with both the start and the end of the shift.
										if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
										{
											lbl_StatusWorking.Text = "-";
											img_BarLocation.Source = "IconHolidayOnAttendance.png";
											img_BarLocation.HeightRequest = 100;
											img_BarLocation.WidthRequest = 100;
											img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
											img_BarLocation.IsVisible = true;
										}
										else
										{
											lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
											img_BarLocation.IsVisible = true;
										}

										// All three times default to Now. Each parse below runs
										// only for non-empty text, so an empty shift end, for
										// example, keeps Now.
										DateTime timenow = System.DateTime.Now;
										DateTime timestartworkonlyday = System.DateTime.Now;
										DateTime timeendworkonlyday = System.DateTime.Now;
										string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
										string ls_workendshiftonlyday = GetShiftTime("WorkTo");
										string ls_timenowonlyday = lbl_Time.Text;
										ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
										// A FormatException resets only the end time. Any value
										// parsed before the failing one keeps its parsed time, and
										// the ones after it stay at their Now default.
										try
										{
										if (ls_timenowonlyday.Length > 0)
										{
											timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
										}
										if (ls_workfromshiftonlyday.Length > 0)
										{
											timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
										}
										if (ls_workendshiftonlyday.Length > 0)
										{
											timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
										}
										}
										catch (System.FormatException)
										{
											timeendworkonlyday = System.DateTime.Now;
										}
										// Four cases, comparing the clock with shift start S and
										// end E. Example with S 08:00 and E 17:00: 07:50 is before
										// the start and keeps Absence. 09:00 is between them and
										// shows Late. 18:00 is after both and shows Absence.
										// Exactly 17:00 fits none of the three tests, so the final
										// else disables btn_RecTime and btn_EndDay.
										if (timenow <= timestartworkonlyday && timenow < timeendworkonlyday)
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)///////ตรวจ distance
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else if (timenow > timestartworkonlyday && timenow > timeendworkonlyday)
										{
											// After the shift end the status returns to Absence,
											// or to the dash on a day off, and the distance
											// handling still runs.
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else
										{
											// Reached when no test above matches, for example when
											// the clock equals the shift end. Both buttons are
											// disabled, and the status text already set in this
											// pass stays.
											btn_RecTime.IsEnabled = false;
											btn_EndDay.IsEnabled = false;
											img_BarLocation.IsVisible = true;
										}
									}
								}
							}
						}
						else
						{
							// Read-only view for a date that is not today. Both action buttons are
							// hidden before the stored records decide the status.
							btn_EndDay.IsVisible = false;
							btn_RecTime.IsVisible = false;

							//ถ้ากด endday แล้วแสดงสถานะเวลา
							string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
							string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

							// The same Daily State lookup as the live branch, but for the shown
							// date. With no row, the status stays as it was.
							var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
							if (cmdM2TaskActivity.Count > 0)
							{
								string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;

								// The work code and its six-slot count are worked out exactly as
								// in the live branch.
								string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
								int ll_KeyWorkStampTime = 0;
								for (int ll_row = 0; ll_row < 6; ll_row++)
								{
									if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
									{
										ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
									}
								}
								if (ll_KeyWorkStampTime > 0)
								{
									// In the read-only view, the check after a non-zero count is
									// the active Daily State row with ActiveFlag 1, not TmpInOut2.
									// A match hands the display to DisplayInOutTimeDisable.
									// Otherwise the day shows Finished Work with the end-day
									// image.
									ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
									var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;//Daily Attn State
									if (cmdM2TaskActivity1.Count > 0)
									{
										DisplayInOutTimeDisable();
									}
									else
									{
										lbl_StatusWorking.Text = "เลิกงานแล้ว";
										// The text follows Flag_language: Thai for THA, Finished
										// Work for any other value.
										lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
										img_BarLocation.Source = "ImageStatusEndDay.png";
										img_BarLocation.HeightRequest = 150;
										img_BarLocation.WidthRequest = 150;
										img_BarLocation.IsVisible = true;
									}
								}
								else if (ll_KeyWorkStampTime == 0)
								{
									// When the state code has no stamps, the IN-OUT row for the
									// shown date decides between Finished Work, Absence, Late and
									// the no-record cases.
									ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
									var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity2.Count > 0)
									{
										int ll_KeyWorkStampTime1 = 0;
										// The IN-OUT value is counted over positions 0 to 5, the
										// same as in the live branch.
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
											}
										}
										if (ll_KeyWorkStampTime1 > 0)
										{
											// Stamps found in IN-OUT lead to the same active-row
											// test as above, and the same Finished Work result
											// when there is no active row.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
											var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity_Holi1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
												img_BarLocation.Source = "ImageStatusEndDay.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
										}
										else if (ll_KeyWorkStampTime1 == 0)
										{
											// No stamps in IN-OUT: Absence is shown first. It is
											// overwritten only when the clock is after the shift
											// start.
											lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
											img_BarLocation.IsVisible = true;
											DateTime timenow = System.DateTime.Now;
											DateTime timestartwork = System.DateTime.Now;
											string ls_workfromshift = GetShiftTime("Workfrom");
											string ls_workendshift = GetShiftTime("WorkTo");
											string ls_timenow = lbl_Time.Text;
											ls_timenow = ls_timenow.Replace(" ", "");
											// Each parse runs only for non-empty text. A
											// FormatException moves the start to the current clock
											// and keeps whatever the clock parsed to.
											try
											{
												if (ls_timenow.Length > 0)
												{
													timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
												}
												if (ls_workfromshift.Length > 0)
												{
													timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
												}
											}
											catch (System.FormatException)
											{
												timestartwork = System.DateTime.Now;
											}
											// The negated test lets the inner block run only when
											// the clock is after the start. At or before the
											// start, the Absence text set above stays.
											if (!(timenow <= timestartwork))
											{
												if (timenow > timestartwork)
												{
													// After the start, a day off shows the dash with the
													// holiday icon and any other day shows Late. No
													// distance handling runs in this read-only view.
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
													}
												}
											}
										}
									}
									else if (cmdM2TaskActivity2.Count == 0)
									{
										// There are no records at all for the shown date.
										// lbl_DateOfPage is rewritten with today's date, and the
										// gap between the shown date and today decides between a
										// future-day notice and an absence mark.
										lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
										string ls_DateOfPage = lbl_DateOfPage.Text;
										string ls_DateOfDisplay1 = lbl_DateOfDisplay1.Text;
										System.DateTime dt_ls_DateOfPage = Convert.ToDateTime(ls_DateOfPage, ls_Culture.DateTimeFormat);
										// Shown date minus today: the day after today gives 1 and
										// the day before gives -1.
										System.TimeSpan ReaslnumberTimeDay = Convert.ToDateTime(ls_DateOfDisplay1, ls_Culture.DateTimeFormat) - dt_ls_DateOfPage;
										// TotalDays is written through ls_Culture and parsed back
										// as an int. That works only for a whole number, so both
										// labels must hold dates with no time part. One day ahead
										// or more hides all six stamp panels and shows Not yet
										// time to work with the 230 image. Zero or earlier shows
										// the dash on a day off, or the absent text and image.
										if (int.Parse(ReaslnumberTimeDay.TotalDays.ToString(ls_Culture)) >= 1)
										{
											sv_In1.IsVisible = false;
											sv_Out1.IsVisible = false;
											sv_In2.IsVisible = false;
											sv_Out2.IsVisible = false;
											sv_In3.IsVisible = false;
											sv_Out3.IsVisible = false;
											lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ถึงเวลาเริ่มงาน" : "Not yet time to work";
											img_BarLocation.Source = "waitforworking.png";
											img_BarLocation.HeightRequest = 230;
											img_BarLocation.WidthRequest = 230;
										}
										else
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff") //วันหยุด
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												// A past workday with no records uses the absent
												// image, not the working or end-day image.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ขาดงาน" : "Absence";
												img_BarLocation.Source = "ImageStatusAbsent.png";
												img_BarLocation.IsVisible = true;
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// Shift-group branch: ShiftInfoType fills ls_GroupShift, and _Status is
						// copied to ls_IsOvernightshift and compared with N below.
						ls_GroupShift = ShiftInfoType();
						string ls_IsOvernightshift = _Status;
						string ls_tpMonth = lbl_DateOfDisplay1.Text;//หน้าจอ Attendance

						// lbl_DateOfPage is reset to today on every pass before the day offset is
						// worked out from it.
						lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
						string ls_DateOfPage = lbl_DateOfPage.Text;
						string ls_DateOfDisplay1 = lbl_DateOfDisplay1.Text;
						System.DateTime dt_ls_DateOfPage = Convert.ToDateTime(ls_DateOfPage, ls_Culture.DateTimeFormat);
						// day is the shown date minus today in whole days: 1 for the day after
						// today, -1 for the day before, 0 for today. As in the read-only branch,
						// int.Parse needs a whole number, so the display label must hold a date
						// with no time part.
						System.TimeSpan ReaslnumberTimeDay = Convert.ToDateTime(ls_DateOfDisplay1, ls_Culture.DateTimeFormat) - dt_ls_DateOfPage;
						int day = int.Parse(ReaslnumberTimeDay.TotalDays.ToString(ls_Culture));

						// When ls_IsOvernightshift is N, the day offset and ii_OverShift limit
						// which dates get the live view. Any other value uses the live view for
						// every date, in the final else.
						if (ls_IsOvernightshift == "N")
						{
							// Group NX rules: day 0 is live when ii_OverShift is 1, otherwise
							// CheckNotTimeWorkDisable runs. Day -1 is live when ii_OverShift is 0,
							// otherwise read-only. Two or more days back is read-only. One or more
							// days ahead runs CheckNotTimeWorkDisable.
							if (ls_GroupShift == "NX")
							{
								if (day == 0)
								{
									if (ii_OverShift == 1)
									{
										// The same unfinished-day check as the normal live view.
										// It sets btn_RecTime, the location line and
										// CheckButtonAndDisplayButton only while the status is not
										// Finished Work.
										if (lbl_StatusWorking.Text != "เลิกงานแล้ว" && lbl_StatusWorking.Text != "Finished Work")
										{
											if (lbl_HHOut3.Text == "HH")
											{
												btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
											}
											lbl_Location.IsVisible = (ls_Areaname.Length > 0) ? true : false;
											lbl_Location.Text = (Flag_language == "THA") ? "ตำแหน่งที่ทำงาน : " + ls_Areaname : "Location : " + ls_Areaname;
											CheckButtonAndDisplayButton();

										}
										// In this live view the status image is made visible
										// before the records are read, whatever they turn out to
										// be.
										img_BarLocation.IsVisible = true;
										// This live view queries by the escaped display date
										// rather than by a date built from the clock.
										string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
										string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

										// With no Daily State row for the shown date, nothing
										// below runs and the status stays as it was.
										var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
										if (cmdM2TaskActivity.Count > 0)
										{
											string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
											string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
											int ll_KeyWorkStampTime = 0;
											for (int ll_row = 0; ll_row < 6; ll_row++)
											{
												if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
												{
													ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
												}
											}
											if (ll_KeyWorkStampTime > 0)
											{
												// Stamps in the state code lead to the TmpInOut2
												// test and then the distance gate, as in the
												// normal-shift live view.
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
												var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity1.Count > 0)
												{
													DisplayInOutTimeDisable();
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
													img_BarLocation.Source = "ImageStatusWorkingType0.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													img_BarLocation.IsVisible = true;
												}
												// Distance gate: beyond int_redius disables
												// btn_RecTime. Inside it, CheckTimeIn runs or the
												// button is disabled, depending on
												// li_StatusBtnRecTime. A negative distance leaves
												// the button untouched.
												if (ldb_Distance > int_redius)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
												else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
												{
													if (li_StatusBtnRecTime == 1)
													{
														CheckTimeIn();
													}
													else if (li_StatusBtnRecTime == 0)
													{
														btn_RecTime.IsEnabled = false;
														btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
													}
												}
											}
											else if (ll_KeyWorkStampTime == 0)
											{
												// There are no state stamps, so the IN-OUT row for
												// the shown date is read next.
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
												var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity2.Count > 0)
												{
													int ll_KeyWorkStampTime1 = 0;
													for (int ll_row = 0; ll_row < 6; ll_row++)
													{
														if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
														{
															ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
														}
													}
													if (ll_KeyWorkStampTime1 > 0)
													{
														// Here, unlike the normal-shift live view, the
														// second test after IN-OUT stamps is the active
														// Daily State row rather than TmpInOut2.
														ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
														var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
														if (cmdM2TaskActivity_Holi1.Count > 0)
														{
															DisplayInOutTimeDisable();
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
															img_BarLocation.Source = "ImageStatusWorkingType0.png";
															img_BarLocation.HeightRequest = 150;
															img_BarLocation.WidthRequest = 150;
															img_BarLocation.IsVisible = true;
														}
														if (ldb_Distance > int_redius)
														{
															btn_RecTime.IsEnabled = false;
															btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
														}
														else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
														{
															if (li_StatusBtnRecTime == 1)
															{
																CheckTimeIn();
															}
															else if (li_StatusBtnRecTime == 0)
															{
																btn_RecTime.IsEnabled = false;
																btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
															}
														}
													}
													else if (ll_KeyWorkStampTime1 == 0)
													{
														// No IN-OUT stamps: the status starts as Absence
														// before the clock is compared with the shift start.
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
														DateTime timenow = System.DateTime.Now;
														DateTime timestartwork = System.DateTime.Now;
														string ls_workfromshift = GetShiftTime("Workfrom");
														string ls_workendshift = GetShiftTime("WorkTo");
														string ls_timenow = lbl_Time.Text;
														ls_timenow = ls_timenow.Replace(" ", "");
														// Each parse runs only for non-empty text, and a
														// FormatException moves the start to the current
														// clock.
														try
														{
															if (ls_timenow.Length > 0)
															{
																timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
															}
															if (ls_workfromshift.Length > 0)
															{
																timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
															}
														}
														catch (System.FormatException)
														{
															timestartwork = System.DateTime.Now;
														}
														// At or before the start, the Absence text stays.
														// After it, the text becomes Late or the dash, and
														// distance handling runs below the comparison.
														if (timenow <= timestartwork)
														{
															conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
														}
														else if (timenow > timestartwork)///////ตรวจ distance
														{
															if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
															{
																lbl_StatusWorking.Text = "-";
																img_BarLocation.Source = "IconHolidayOnAttendance.png";
																img_BarLocation.HeightRequest = 100;
																img_BarLocation.WidthRequest = 100;
																img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
																img_BarLocation.IsVisible = true;
															}
															else
															{
																lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
																img_BarLocation.IsVisible = true;
															}
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
												}
												else if (cmdM2TaskActivity2.Count == 0)
												{
													// There is no IN-OUT row in this live view. Absence
													// is shown with the BarLocation7 image at 150 before
													// the clock tests below adjust the text.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
													img_BarLocation.IsVisible = true;
													img_BarLocation.Source = "BarLocation7.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartworkonlyday = System.DateTime.Now;
													DateTime timeendworkonlyday = System.DateTime.Now;
													string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
													string ls_workendshiftonlyday = GetShiftTime("WorkTo");
													string ls_timenowonlyday = lbl_Time.Text;
													ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
													// A FormatException from any of the three parses
													// sets only the end to the current clock. Values
													// parsed before the failure keep their parsed times.
													try
													{
														if (ls_timenowonlyday.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshiftonlyday.Length > 0)
														{
															timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
														}
														if (ls_workendshiftonlyday.Length > 0)
														{
															timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timeendworkonlyday = System.DateTime.Now;
													}
													// At or before the start keeps Absence, or shows the
													// dash on a day off. After the start shows Late or
													// the dash. Both paths call conditiondistance.
													if (timenow <= timestartworkonlyday)
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartworkonlyday)///////ตรวจ distance
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
												}
											}
										}
									}
									else
									{
										// The shown date is today but ii_OverShift is not 1, so
										// CheckNotTimeWorkDisable sets up the view instead of the
										// live branch.
										CheckNotTimeWorkDisable();
									}
								}
								else if (day == -1)
								{
									// For the day before today, the live view applies only when
									// ii_OverShift is 0. Any other value shows that day read-only
									// in the else branch below.
									if (ii_OverShift == 0)///เวลาทํางานปกติ
									{
										if (lbl_StatusWorking.Text != "เลิกงานแล้ว" && lbl_StatusWorking.Text != "Finished Work")
										{
											if (lbl_HHOut3.Text == "HH")
											{
												btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
											}
											lbl_Location.IsVisible = (ls_Areaname.Length > 0) ? true : false;
											lbl_Location.Text = (Flag_language == "THA") ? "ตำแหน่งที่ทำงาน : " + ls_Areaname : "Location : " + ls_Areaname;
											CheckButtonAndDisplayButton();

										}
										img_BarLocation.IsVisible = true;
										// The live view for the previous day uses that day's
										// escaped date for every query in this block.
										string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
										string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

										var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
										if (cmdM2TaskActivity.Count > 0)
										{
											string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
											string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
											int ll_KeyWorkStampTime = 0;
											for (int ll_row = 0; ll_row < 6; ll_row++)
											{
												if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
												{
													ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
												}
											}
											// The same sequence as the live branch for today: the
											// TmpInOut2 test, the status image, then the distance
											// gate.
											if (ll_KeyWorkStampTime > 0)
											{
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
												var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity1.Count > 0)
												{
													DisplayInOutTimeDisable();
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
													img_BarLocation.Source = "ImageStatusWorkingType0.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													img_BarLocation.IsVisible = true;
												}
												if (ldb_Distance > int_redius)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
												else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
												{
													if (li_StatusBtnRecTime == 1)
													{
														CheckTimeIn();
													}
													else if (li_StatusBtnRecTime == 0)
													{
														btn_RecTime.IsEnabled = false;
														btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
													}
												}
											}
											else if (ll_KeyWorkStampTime == 0)
											{
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
												var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity2.Count > 0)
												{
													int ll_KeyWorkStampTime1 = 0;
													string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
													for (int ll_row = 0; ll_row < 6; ll_row++)
													{
														if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
														{
															ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
														}
													}
													// With stamps in IN-OUT, the active Daily State row
													// decides between DisplayInOutTimeDisable and the
													// Working status, followed by the distance gate.
													if (ll_KeyWorkStampTime1 > 0)
													{
														ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
														var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
														if (cmdM2TaskActivity_Holi1.Count > 0)
														{
															DisplayInOutTimeDisable();
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
															img_BarLocation.Source = "ImageStatusWorkingType0.png";
															img_BarLocation.HeightRequest = 150;
															img_BarLocation.WidthRequest = 150;
															img_BarLocation.IsVisible = true;
														}
														if (ldb_Distance > int_redius)
														{
															btn_RecTime.IsEnabled = false;
															btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
														}
														else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
														{
															if (li_StatusBtnRecTime == 1)
															{
																CheckTimeIn();
															}
															else if (li_StatusBtnRecTime == 0)
															{
																btn_RecTime.IsEnabled = false;
																btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
															}
														}
													}
													else if (ll_KeyWorkStampTime1 == 0)
													{
														// No IN-OUT stamps for the previous day: Absence
														// first, then Late or the dash when the clock is
														// after the shift start.
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
														DateTime timenow = System.DateTime.Now;
														DateTime timestartwork = System.DateTime.Now;
														string ls_workfromshift = GetShiftTime("Workfrom");
														string ls_workendshift = GetShiftTime("WorkTo");
														string ls_timenow = lbl_Time.Text;
														ls_timenow = ls_timenow.Replace(" ", "");
														try
														{
															if (ls_timenow.Length > 0)
															{
																timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
															}
															if (ls_workfromshift.Length > 0)
															{
																timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
															}
														}
														catch (System.FormatException)
														{
															timestartwork = System.DateTime.Now;
														}
														// Both outcomes end with a conditiondistance call
														// with the same three values.
														if (timenow <= timestartwork)
														{
															conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
														}
														else if (timenow > timestartwork)///////ตรวจ distance
														{
															if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
															{
																lbl_StatusWorking.Text = "-";
																img_BarLocation.Source = "IconHolidayOnAttendance.png";
																img_BarLocation.HeightRequest = 100;
																img_BarLocation.WidthRequest = 100;
																img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
																img_BarLocation.IsVisible = true;
															}
															else
															{
																lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
																img_BarLocation.IsVisible = true;
															}
															conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
														}
													}
												}
												else if (cmdM2TaskActivity2.Count == 0)
												{
													// There is no IN-OUT row for the previous day.
													// Absence is shown with the BarLocation7 image
													// before the start-time test.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
													img_BarLocation.IsVisible = true;
													img_BarLocation.Source = "BarLocation7.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartworkonlyday = System.DateTime.Now;
													DateTime timeendworkonlyday = System.DateTime.Now;
													string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
													string ls_workendshiftonlyday = GetShiftTime("WorkTo");
													string ls_timenowonlyday = lbl_Time.Text;
													ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
													try
													{
														if (ls_timenowonlyday.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshiftonlyday.Length > 0)
														{
															timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
														}
														if (ls_workendshiftonlyday.Length > 0)
														{
															timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timeendworkonlyday = System.DateTime.Now;
													}
													// The clock is compared with the shift start. At or
													// before it keeps Absence; after it shows Late; a
													// day off shows the dash either way.
													if (timenow <= timestartworkonlyday)
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartworkonlyday)///////ตรวจ distance
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
												}
											}
										}
									}
									else
									{
										// Read-only view for the day before today: the first in
										// and out panels are shown and both action buttons are
										// hidden.
										sv_In1.IsVisible = true;
										sv_Out1.IsVisible = true;
										btn_RecTime.IsVisible = false;
										btn_EndDay.IsVisible = false;
										// This read-only query escapes quotes in the label date,
										// like the other label-based queries.
										string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
										string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

										var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
										if (cmdM2TaskActivity.Count > 0)
										{
											string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
											string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
											int ll_KeyWorkStampTime = 0;
											for (int ll_row = 0; ll_row < 6; ll_row++)
											{
												if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
												{
													ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
												}
											}
											if (ll_KeyWorkStampTime > 0)
											{
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
												var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;//Daily Attn State
												// Only the no-active-row case sets Finished Work
												// here. When an active row exists, the status is
												// left as it was.
												if (cmdM2TaskActivity1.Count == 0)
												{
													lbl_StatusWorking.Text = "เลิกงานแล้ว";
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
													img_BarLocation.Source = "ImageStatusEndDay.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													img_BarLocation.IsVisible = true;
												}
											}
											else if (ll_KeyWorkStampTime == 0)
											{
												// With no state stamps, the IN-OUT row for that day
												// decides the status.
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
												var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity2.Count > 0)
												{
													int ll_KeyWorkStampTime1 = 0;
													string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
													for (int ll_row = 0; ll_row < 6; ll_row++)
													{
														if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
														{
															ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
														}
													}
													if (ll_KeyWorkStampTime1 > 0)
													{
														// With IN-OUT stamps, an active Daily State row
														// hands the display to DisplayInOutTimeDisable.
														// Otherwise flex picks the text.
														ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
														var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
														if (cmdM2TaskActivity_Holi1.Count > 0)
														{
															DisplayInOutTimeDisable();
														}
														else if (flex == "1")
														{
															// flex equal to 1 shows Finished Work with the
															// end-day image. Any other value falls through to
															// Working with the working image. Both images are
															// 150.
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
															img_BarLocation.Source = "ImageStatusEndDay.png";
															img_BarLocation.HeightRequest = 150;
															img_BarLocation.WidthRequest = 150;
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
															img_BarLocation.Source = "ImageStatusWorkingType0.png";
															img_BarLocation.HeightRequest = 150;
															img_BarLocation.WidthRequest = 150;
															img_BarLocation.IsVisible = true;
														}
													}
													else if (ll_KeyWorkStampTime1 == 0)
													{
														// The English text here is Not yet working. After
														// the shift start it becomes Late, or the dash on a
														// day off. At or before the start it stays.
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Not yet working.";
														img_BarLocation.IsVisible = true;
														DateTime timenow = System.DateTime.Now;
														DateTime timestartwork = System.DateTime.Now;
														string ls_workfromshift = GetShiftTime("Workfrom");
														string ls_timenow = lbl_Time.Text;
														ls_timenow = ls_timenow.Replace(" ", "");
														// Each parse runs only for non-empty text. A
														// FormatException moves the start to the current
														// clock.
														try
														{
															if (ls_timenow.Length > 0)
															{
																timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
															}
															if (ls_workfromshift.Length > 0)
															{
																timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
															}
														}
														catch (System.FormatException)
														{
															timestartwork = System.DateTime.Now;
														}
														if (!(timenow <= timestartwork))
														{
															if (timenow > timestartwork)
															{
																if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
																{
																	lbl_StatusWorking.Text = "-";
																	img_BarLocation.Source = "IconHolidayOnAttendance.png";
																	img_BarLocation.HeightRequest = 100;
																	img_BarLocation.WidthRequest = 100;
																	img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
																	img_BarLocation.IsVisible = true;
																}
																else
																{
																	lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
																	img_BarLocation.IsVisible = true;
																}
															}
														}
													}
												}
												else if (cmdM2TaskActivity2.Count == 0)
												{
													// No IN-OUT row for a read-only day: a day off shows
													// the dash and holiday icon, and any other day shows
													// the absent text and image.
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ขาดงาน" : "Absence";
														img_BarLocation.Source = "ImageStatusAbsent.png";
														img_BarLocation.IsVisible = true;
													}
												}
											}
										}
									}
								}
								else if (day <= -2)
								{
									// Two or more days back in group NX is always read-only,
									// whatever ii_OverShift holds.
									sv_In1.IsVisible = true;
									sv_Out1.IsVisible = true;
									btn_RecTime.IsVisible = false;
									btn_EndDay.IsVisible = false;
									// The display date is escaped and used for both the start and
									// end date filters.
									string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
									string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

									var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity.Count > 0)
									{
										string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
										string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
										int ll_KeyWorkStampTime = 0;
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
											}
										}
										if (ll_KeyWorkStampTime > 0)
										{
											// State stamps lead to the active-row test. A match
											// calls DisplayInOutTimeDisable, and no match shows
											// Finished Work.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
											var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = "เลิกงานแล้ว";
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
												img_BarLocation.Source = "ImageStatusEndDay.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
										}
										else if (ll_KeyWorkStampTime == 0)
										{
											// With no state stamps, the IN-OUT row decides the
											// result.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
											var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity2.Count > 0)
											{
												int ll_KeyWorkStampTime1 = 0;
												for (int ll_row = 0; ll_row < 6; ll_row++)
												{
													if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
													{
														ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
													}
												}
												// IN-OUT stamps with no active Daily State row show
												// Finished Work with the end-day image.
												if (ll_KeyWorkStampTime1 > 0)
												{
													ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
													var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
													if (cmdM2TaskActivity_Holi1.Count > 0)
													{
														DisplayInOutTimeDisable();
													}
													else
													{
														lbl_StatusWorking.Text = "เลิกงานแล้ว";
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
														img_BarLocation.Source = "ImageStatusEndDay.png";
														img_BarLocation.HeightRequest = 150;
														img_BarLocation.WidthRequest = 150;
														img_BarLocation.IsVisible = true;
													}
												}
												else if (ll_KeyWorkStampTime1 == 0)
												{
													// No IN-OUT stamps: the text is set to Not yet
													// working before the day type is checked.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Not yet working.";
													img_BarLocation.IsVisible = true;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartwork = System.DateTime.Now;
													string ls_workfromshift = GetShiftTime("Workfrom");
													string ls_timenow = lbl_Time.Text;
													ls_timenow = ls_timenow.Replace(" ", "");
													try
													{
														if (ls_timenow.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshift.Length > 0)
														{
															timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timestartwork = System.DateTime.Now;
													}
													// For this older date, the status becomes Late, or
													// the dash on a day off, whatever the clock label
													// shows.
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
														img_BarLocation.IsVisible = true;
													}
												}
											}
											else if (cmdM2TaskActivity2.Count == 0)
											{
												// No IN-OUT row: the absent text and image, or the
												// dash with the holiday icon on a day off.
												if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
												{
													lbl_StatusWorking.Text = "-";
													img_BarLocation.Source = "IconHolidayOnAttendance.png";
													img_BarLocation.HeightRequest = 100;
													img_BarLocation.WidthRequest = 100;
													img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
													img_BarLocation.IsVisible = true;
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ขาดงาน" : "Absence";
													img_BarLocation.Source = "ImageStatusAbsent.png";
													img_BarLocation.IsVisible = true;
												}
											}
										}
									}
								}
								else if (day >= 1)
								{
									// Any future date in group NX goes to CheckNotTimeWorkDisable.
									CheckNotTimeWorkDisable();
								}
							}
							else if (day == 0)
							{
								// Rules for groups other than NX: day 0 is live when ii_OverShift
								// is 0 and read-only with flex otherwise. Day 1 is live when
								// ii_OverShift is 1 and runs CheckNotTimeWorkDisable otherwise.
								// Any past date is read-only. Two or more days ahead runs
								// CheckNotTimeWorkDisable.
								if (ii_OverShift == 0)
								{
									// The unfinished-day check here controls btn_RecTime, the
									// location line and CheckButtonAndDisplayButton only. The
									// records below are read in either case.
									if (lbl_StatusWorking.Text != "เลิกงานแล้ว" && lbl_StatusWorking.Text != "Finished Work")
									{
										if (lbl_HHOut3.Text == "HH")
										{
											btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
										}
										lbl_Location.IsVisible = (ls_Areaname.Length > 0) ? true : false;
										lbl_Location.Text = (Flag_language == "THA") ? "ตำแหน่งที่ทำงาน : " + ls_Areaname : "Location : " + ls_Areaname;
										CheckButtonAndDisplayButton();

									}
									img_BarLocation.IsVisible = true;
									// The live view for today in these groups uses the escaped
									// display date.
									string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
									string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

									var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity.Count > 0)
									{
										string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
										string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
										int ll_KeyWorkStampTime = 0;
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
											}
										}
										if (ll_KeyWorkStampTime > 0)
										{
											// TmpInOut2 is matched on start date alone, the same
											// as in the other live views.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
											var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
												img_BarLocation.Source = "ImageStatusWorkingType0.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
											if (ldb_Distance > int_redius)
											{
												btn_RecTime.IsEnabled = false;
												btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
											}
											else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
											{
												if (li_StatusBtnRecTime == 1)
												{
													CheckTimeIn();
												}
												else if (li_StatusBtnRecTime == 0)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
											}
										}
										else if (ll_KeyWorkStampTime == 0)
										{
											// The IN-OUT fallback when the state code has no
											// stamps.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
											var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity2.Count > 0)
											{
												int ll_KeyWorkStampTime1 = 0;
												string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
												for (int ll_row = 0; ll_row < 6; ll_row++)
												{
													if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
													{
														ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
													}
												}
												if (ll_KeyWorkStampTime1 > 0)
												{
													// With IN-OUT stamps, an active Daily State row
													// calls DisplayInOutTimeDisable. Otherwise Working
													// is shown, and the distance gate follows.
													ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
													var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
													if (cmdM2TaskActivity_Holi1.Count > 0)
													{
														DisplayInOutTimeDisable();
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
														img_BarLocation.Source = "ImageStatusWorkingType0.png";
														img_BarLocation.HeightRequest = 150;
														img_BarLocation.WidthRequest = 150;
														img_BarLocation.IsVisible = true;
													}
													if (ldb_Distance > int_redius)
													{
														btn_RecTime.IsEnabled = false;
														btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
													}
													else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
													{
														if (li_StatusBtnRecTime == 1)
														{
															CheckTimeIn();
														}
														else if (li_StatusBtnRecTime == 0)
														{
															btn_RecTime.IsEnabled = false;
															btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
														}
													}
												}
												else if (ll_KeyWorkStampTime1 == 0)
												{
													// No IN-OUT stamps: Absence first, then Late or the
													// dash once the clock passes the shift start.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
													img_BarLocation.IsVisible = true;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartwork = System.DateTime.Now;
													string ls_workfromshift = GetShiftTime("Workfrom");
													string ls_workendshift = GetShiftTime("WorkTo");
													string ls_timenow = lbl_Time.Text;
													ls_timenow = ls_timenow.Replace(" ", "");
													try
													{
														if (ls_timenow.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshift.Length > 0)
														{
															timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timestartwork = System.DateTime.Now;
													}
													// At or before the start, only conditiondistance
													// runs. After the start, the status changes and then
													// conditiondistance runs.
													if (timenow <= timestartwork)
													{
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartwork)///////ตรวจ distance
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
												}
											}
											else if (cmdM2TaskActivity2.Count == 0)
											{
												// No IN-OUT row: Absence with the BarLocation7 image
												// before the clock comparison.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
												img_BarLocation.Source = "BarLocation7.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												DateTime timenow = System.DateTime.Now;
												DateTime timestartworkonlyday = System.DateTime.Now;
												DateTime timeendworkonlyday = System.DateTime.Now;
												string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
												string ls_workendshiftonlyday = GetShiftTime("WorkTo");
												string ls_timenowonlyday = lbl_Time.Text;
												ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
												try
												{
													if (ls_timenowonlyday.Length > 0)
													{
														timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
													}
													if (ls_workfromshiftonlyday.Length > 0)
													{
														timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
													}
													if (ls_workendshiftonlyday.Length > 0)
													{
														timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
													}
												}
												catch (System.FormatException)
												{
													timeendworkonlyday = System.DateTime.Now;
												}
												// The clock against the shift start: at or before it
												// keeps Absence, after it shows Late, and a day off
												// shows the dash. conditiondistance runs on each
												// path.
												if (timenow <= timestartworkonlyday)
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else if (timenow > timestartworkonlyday)///////ตรวจ distance
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
											}
										}
									}

								}
								else
								{
									// Today is shown read-only when ii_OverShift is not 0. The
									// first in/out panels show and both action buttons are hidden.
									sv_In1.IsVisible = true;
									sv_Out1.IsVisible = true;
									btn_RecTime.IsVisible = false;
									btn_EndDay.IsVisible = false;
									// Quote-escaped display date for the read-only queries that
									// follow.
									string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
									string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

									var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity.Count > 0)
									{
										string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
										string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
										int ll_KeyWorkStampTime = 0;
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
											}
										}
										if (ll_KeyWorkStampTime > 0)
										{
											// An active Daily State row calls
											// DisplayInOutTimeDisable. Otherwise flex chooses the
											// text.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
											var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;//Daily Attn State
											if (cmdM2TaskActivity1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else if (flex == "1")
											{
												// flex equal to 1 shows Finished Work with the
												// end-day image.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
												img_BarLocation.Source = "ImageStatusEndDay.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
											else
											{
												// Any other flex value shows Working, with the
												// working image sized 150.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
												img_BarLocation.Source = "ImageStatusWorkingType0.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
											}

										}
										else if (ll_KeyWorkStampTime == 0)
										{
											// No state stamps: the IN-OUT row decides between
											// Finished Work, Not yet working or Late, and the
											// no-record marks.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
											var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity2.Count > 0)
											{
												int ll_KeyWorkStampTime1 = 0;
												for (int ll_row = 0; ll_row < 6; ll_row++)
												{
													if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
													{
														ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
													}
												}
												if (ll_KeyWorkStampTime1 > 0)
												{
													ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
													var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
													if (cmdM2TaskActivity_Holi1.Count > 0)
													{
														DisplayInOutTimeDisable();
													}
													else
													{
														// IN-OUT stamps with no active row: Finished Work
														// with the end-day image.
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
														img_BarLocation.Source = "ImageStatusEndDay.png";
														img_BarLocation.HeightRequest = 150;
														img_BarLocation.WidthRequest = 150;
														img_BarLocation.IsVisible = true;
													}
												}
												else if (ll_KeyWorkStampTime1 == 0)
												{
													// No IN-OUT stamps: Not yet working, replaced by
													// Late or the dash only when the clock is after the
													// shift start.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Not yet working.";
													img_BarLocation.IsVisible = true;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartwork = System.DateTime.Now;
													string ls_workfromshift = GetShiftTime("Workfrom");
													string ls_timenow = lbl_Time.Text;
													ls_timenow = ls_timenow.Replace(" ", "");
													try
													{
														if (ls_timenow.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshift.Length > 0)
														{
															timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timestartwork = System.DateTime.Now;
													}
													// The negated comparison lets the inner block run
													// only when the clock is after the start.
													if (!(timenow <= timestartwork))
													{
														if (timenow > timestartwork)
														{
															if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
															{
																lbl_StatusWorking.Text = "-";
																img_BarLocation.Source = "IconHolidayOnAttendance.png";
																img_BarLocation.HeightRequest = 100;
																img_BarLocation.WidthRequest = 100;
																img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
																img_BarLocation.IsVisible = true;
															}
															else
															{
																lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
																img_BarLocation.IsVisible = true;
															}
														}
													}
												}
											}
											else if (cmdM2TaskActivity2.Count == 0)
											{
												// No IN-OUT row for today in this read-only case:
												// the dash on a day off, the absent text and image
												// otherwise.
												if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
												{
													lbl_StatusWorking.Text = "-";
													img_BarLocation.Source = "IconHolidayOnAttendance.png";
													img_BarLocation.HeightRequest = 100;
													img_BarLocation.WidthRequest = 100;
													img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
													img_BarLocation.IsVisible = true;
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ขาดงาน" : "Absence";
													img_BarLocation.Source = "ImageStatusAbsent.png";
													img_BarLocation.IsVisible = true;
												}
											}
										}
									}
								}
							}
							else if (day == 1)
							{
								// The day after today is live here when ii_OverShift is 1.
								if (ii_OverShift == 1) ////ถ้ามีการทำงานล่วงหน้า 1 วัน และ เป็น1
								{
									// The same unfinished-day check as the other live views. A
									// finished day leaves the buttons and location line as they
									// were.
									if (lbl_StatusWorking.Text != "เลิกงานแล้ว" && lbl_StatusWorking.Text != "Finished Work")
									{
										if (lbl_HHOut3.Text == "HH")
										{
											btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
										}
										lbl_Location.IsVisible = (ls_Areaname.Length > 0) ? true : false;
										lbl_Location.Text = (Flag_language == "THA") ? "ตำแหน่งที่ทำงาน : " + ls_Areaname : "Location : " + ls_Areaname;
										CheckButtonAndDisplayButton();

									}
									img_BarLocation.IsVisible = true;
									// Tomorrow's escaped display date is used for every query in
									// this live view.
									string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
									string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

									var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity.Count > 0)
									{
										string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
										string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
										int ll_KeyWorkStampTime = 0;
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
											}
										}
										if (ll_KeyWorkStampTime > 0)
										{
											// TmpInOut2 for that date, matched on start date only.
											// Any row calls DisplayInOutTimeDisable.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
											var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
												img_BarLocation.Source = "ImageStatusWorkingType0.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
											if (ldb_Distance > int_redius)
											{
												btn_RecTime.IsEnabled = false;
												btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
											}
											else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
											{
												if (li_StatusBtnRecTime == 1)
												{
													CheckTimeIn();
												}
												else if (li_StatusBtnRecTime == 0)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
											}
										}
										else if (ll_KeyWorkStampTime == 0)
										{
											// The IN-OUT fallback when the state code holds no
											// stamps.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
											var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity2.Count > 0)
											{
												int ll_KeyWorkStampTime1 = 0;
												string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
												for (int ll_row = 0; ll_row < 6; ll_row++)
												{
													if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
													{
														ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
													}
												}
												if (ll_KeyWorkStampTime1 > 0)
												{
													// With IN-OUT stamps, the active Daily State row
													// decides between DisplayInOutTimeDisable and
													// Working, and the distance gate follows.
													ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
													var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
													if (cmdM2TaskActivity_Holi1.Count > 0)
													{
														DisplayInOutTimeDisable();
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
														img_BarLocation.Source = "ImageStatusWorkingType0.png";
														img_BarLocation.HeightRequest = 150;
														img_BarLocation.WidthRequest = 150;
														img_BarLocation.IsVisible = true;
													}
													if (ldb_Distance > int_redius)
													{
														btn_RecTime.IsEnabled = false;
														btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
													}
													else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
													{
														if (li_StatusBtnRecTime == 1)
														{
															CheckTimeIn();
														}
														else if (li_StatusBtnRecTime == 0)
														{
															btn_RecTime.IsEnabled = false;
															btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
														}
													}
												}
												else if (ll_KeyWorkStampTime1 == 0)
												{
													// No IN-OUT stamps: Absence, then Late or the dash
													// once the clock passes the shift start.
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
													img_BarLocation.IsVisible = true;
													DateTime timenow = System.DateTime.Now;
													DateTime timestartwork = System.DateTime.Now;
													string ls_workfromshift = GetShiftTime("Workfrom");
													string ls_workendshift = GetShiftTime("WorkTo");
													string ls_timenow = lbl_Time.Text;
													ls_timenow = ls_timenow.Replace(" ", "");
													try
													{
														if (ls_timenow.Length > 0)
														{
															timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
														}
														if (ls_workfromshift.Length > 0)
														{
															timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
														}
													}
													catch (System.FormatException)
													{
														timestartwork = System.DateTime.Now;
													}
													// Each outcome passes the current distance,
													// int_redius and the 999 value to conditiondistance.
													if (timenow <= timestartwork)
													{
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
													else if (timenow > timestartwork)///////ตรวจ distance
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
															img_BarLocation.IsVisible = true;
														}
														conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
													}
												}
											}
											else if (cmdM2TaskActivity2.Count == 0)
											{
												// No IN-OUT row: Absence with BarLocation7 before
												// the clock comparison.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
												img_BarLocation.Source = "BarLocation7.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												DateTime timenow = System.DateTime.Now;
												DateTime timestartworkonlyday = System.DateTime.Now;
												DateTime timeendworkonlyday = System.DateTime.Now;
												string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
												string ls_workendshiftonlyday = GetShiftTime("WorkTo");
												string ls_timenowonlyday = lbl_Time.Text;
												ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
												try
												{
													if (ls_timenowonlyday.Length > 0)
													{
														timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
													}
													if (ls_workfromshiftonlyday.Length > 0)
													{
														timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
													}
													if (ls_workendshiftonlyday.Length > 0)
													{
														timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
													}
												}
												catch (System.FormatException)
												{
													timeendworkonlyday = System.DateTime.Now;
												}
												// At or before the start keeps Absence, after it
												// shows Late, a day off shows the dash, and each
												// path calls conditiondistance.
												if (timenow <= timestartworkonlyday)
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else if (timenow > timestartworkonlyday)///////ตรวจ distance
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
												else
												{
													if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
													{
														lbl_StatusWorking.Text = "-";
														img_BarLocation.Source = "IconHolidayOnAttendance.png";
														img_BarLocation.HeightRequest = 100;
														img_BarLocation.WidthRequest = 100;
														img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
														img_BarLocation.IsVisible = true;
													}
													else
													{
														lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่ได้เข้าทำงาน" : "Absence";
														img_BarLocation.IsVisible = true;
													}
													conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
												}
											}
										}
									}
								}
								else //ถ้าตรวจวันนี้เป็นวันสุดท้ายของกะ จะไม่สามารถแสดงข้อมูลได้ เราจะเทียบว่าเวลาปัจจุบัน ก่อนเวลาเริ่มงาน ให้แสดง ยังไม่ถึงเวลาเริ่มงาน ถ้าหลังเวลาเริ่มงาน้ให้แสดงสถานะทำงาน หรือ สาย
								{
									CheckNotTimeWorkDisable();
								}
							}
							else if (day <= -1)
							{
								// Any past date in the other groups is shown read-only, with the
								// first panels visible and both action buttons hidden.
								sv_In1.IsVisible = true;
								sv_Out1.IsVisible = true;
								btn_RecTime.IsVisible = false;
								btn_EndDay.IsVisible = false;
								// Quote-escaped display date for this read-only block.
								string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
								string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

								var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
								if (cmdM2TaskActivity.Count > 0)
								{
									string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
									string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
									int ll_KeyWorkStampTime = 0;
									for (int ll_row = 0; ll_row < 6; ll_row++)
									{
										if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
										{
											ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
										}
									}
									if (ll_KeyWorkStampTime > 0)
									{
										// State stamps lead to the active-row test. A match calls
										// DisplayInOutTimeDisable, and no match shows Finished
										// Work.
										ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
										var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
										if (cmdM2TaskActivity1.Count > 0)
										{
											DisplayInOutTimeDisable();
										}
										else
										{
											lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
											img_BarLocation.Source = "ImageStatusEndDay.png";
											img_BarLocation.HeightRequest = 150;
											img_BarLocation.WidthRequest = 150;
											img_BarLocation.IsVisible = true;
										}
									}
									else if (ll_KeyWorkStampTime == 0)
									{
										// No state stamps: the IN-OUT row for that date decides
										// the status.
										ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
										var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
										if (cmdM2TaskActivity2.Count > 0)
										{
											int ll_KeyWorkStampTime1 = 0;
											string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
											for (int ll_row = 0; ll_row < 6; ll_row++)
											{
												if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
												{
													ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
												}
											}
											// IN-OUT stamps with no active row show Finished Work.
											if (ll_KeyWorkStampTime1 > 0)
											{
												ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
												var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
												if (cmdM2TaskActivity_Holi1.Count > 0)
												{
													DisplayInOutTimeDisable();
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "เลิกงานแล้ว" : "Finished Work";
													img_BarLocation.Source = "ImageStatusEndDay.png";
													img_BarLocation.HeightRequest = 150;
													img_BarLocation.WidthRequest = 150;
													img_BarLocation.IsVisible = true;
												}
											}
											else if (ll_KeyWorkStampTime1 == 0)
											{
												// No IN-OUT stamps: Not yet working, overwritten
												// with Late or the dash once the clock is after the
												// shift start.
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Not yet working.";
												img_BarLocation.IsVisible = true;
												DateTime timenow = System.DateTime.Now;
												DateTime timestartwork = System.DateTime.Now;
												string ls_workfromshift = GetShiftTime("Workfrom");
												string ls_workendshift = GetShiftTime("WorkTo");
												string ls_timenow = lbl_Time.Text;
												ls_timenow = ls_timenow.Replace(" ", "");
												try
												{
													if (ls_timenow.Length > 0)
													{
														timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
													}
													if (ls_workfromshift.Length > 0)
													{
														timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
													}
												}
												catch (System.FormatException)
												{
													timestartwork = System.DateTime.Now;
												}
												// Runs the inner block only when the clock is after
												// the start; at or before it the text stays.
												if (!(timenow <= timestartwork))
												{
													if (timenow > timestartwork)
													{
														if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
														{
															lbl_StatusWorking.Text = "-";
															img_BarLocation.Source = "IconHolidayOnAttendance.png";
															img_BarLocation.HeightRequest = 100;
															img_BarLocation.WidthRequest = 100;
															img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
															img_BarLocation.IsVisible = true;
														}
														else
														{
															lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
															img_BarLocation.IsVisible = true;
														}
													}
												}
											}
										}
										else if (cmdM2TaskActivity2.Count == 0)
										{
											// No IN-OUT row: the absent text and image, or the
											// holiday dash on a day off.
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ขาดงาน" : "Absence";
												img_BarLocation.Source = "ImageStatusAbsent.png";
												img_BarLocation.IsVisible = true;
											}
										}
									}
								}
							}
							else if (day >= 2)
							{
								// Two or more days ahead in these groups runs
								// CheckNotTimeWorkDisable.
								CheckNotTimeWorkDisable();
							}
						}
						else
						{
							// For any _Status other than N, every date gets this live view. Here
							// btn_RecTime visibility depends only on calendar mode and clock
							// stamping, not on lbl_HHOut3 or the finished status.
							btn_RecTime.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
							img_BarLocation.IsVisible = true;
							// Escaped display date for this live view's queries.
							string ls_todaydate = lbl_DateOfDisplay1.Text?.Replace("'", "''");
							string ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State'";

							var cmdM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
							if (cmdM2TaskActivity.Count > 0)
							{
								string ls_dailyAttnState = cmdM2TaskActivity[0].PropertyDataValue;
								string ls_WorkCode = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_dailyAttnState, 0);
								int ll_KeyWorkStampTime = 0;
								for (int ll_row = 0; ll_row < 6; ll_row++)
								{
									if (Core_Function.getVerb("WorkStampTime", ls_WorkCode, ll_row).Trim().Length > 0)
									{
										ll_KeyWorkStampTime = ll_KeyWorkStampTime + 1;
									}
								}
								if (ll_KeyWorkStampTime > 0)
								{
									// TmpInOut2 for the shown date, matched on start date only. A
									// match calls DisplayInOutTimeDisable.
									ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityTopic = 'TmpInOut2'";
									var cmdM2TaskActivity1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity1.Count > 0)
									{
										DisplayInOutTimeDisable();
									}
									else
									{
										lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
										img_BarLocation.Source = "ImageStatusWorkingType0.png";
										img_BarLocation.HeightRequest = 150;
										img_BarLocation.WidthRequest = 150;
										img_BarLocation.IsVisible = true;
									}
									// The distance gate, the same as in the other live views:
									// beyond the radius disables, inside it depends on
									// li_StatusBtnRecTime, and a negative value leaves the button
									// as it was.
									if (ldb_Distance > int_redius)
									{
										btn_RecTime.IsEnabled = false;
										btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
									}
									else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
									{
										if (li_StatusBtnRecTime == 1)
										{
											CheckTimeIn();
										}
										else if (li_StatusBtnRecTime == 0)
										{
											btn_RecTime.IsEnabled = false;
											btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
										}
									}
								}
								else if (ll_KeyWorkStampTime == 0)
								{
									// The IN-OUT fallback when the state code holds no stamps.
									ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'IN-OUT'";
									var cmdM2TaskActivity2 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
									if (cmdM2TaskActivity2.Count > 0)
									{
										int ll_KeyWorkStampTime1 = 0;
										string ls_WorkCode1 = Core_Function.getVerb("GetWorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, 0);
										for (int ll_row = 0; ll_row < 6; ll_row++)
										{
											if (Core_Function.getVerb("WorkStampTime", cmdM2TaskActivity2[0].PropertyDataValue, ll_row).Trim().Length > 0)
											{
												ll_KeyWorkStampTime1 = ll_KeyWorkStampTime1 + 1;
											}
										}
										if (ll_KeyWorkStampTime1 > 0)
										{
											// With IN-OUT stamps, an active Daily State row calls
											// DisplayInOutTimeDisable. Otherwise Working is shown,
											// followed by the distance gate.
											ls_sql = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_todaydate + "' AND ActivityDateTo = '" + ls_todaydate + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
											var cmdM2TaskActivity_Holi1 = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).Result;
											if (cmdM2TaskActivity_Holi1.Count > 0)
											{
												DisplayInOutTimeDisable();
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "มาทำงานแล้ว" : "Working";
												img_BarLocation.Source = "ImageStatusWorkingType0.png";
												img_BarLocation.HeightRequest = 150;
												img_BarLocation.WidthRequest = 150;
												img_BarLocation.IsVisible = true;
											}
											if (ldb_Distance > int_redius)
											{
												btn_RecTime.IsEnabled = false;
												btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
											}
											else if (ldb_Distance <= int_redius && ldb_Distance >= 0)
											{
												if (li_StatusBtnRecTime == 1)
												{
													CheckTimeIn();
												}
												else if (li_StatusBtnRecTime == 0)
												{
													btn_RecTime.IsEnabled = false;
													btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
												}
											}
										}
										else if (ll_KeyWorkStampTime1 == 0)
										{
											// No IN-OUT stamps: Absence first, then the clock
											// comparison.
											lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
											img_BarLocation.IsVisible = true;
											DateTime timenow = System.DateTime.Now;
											DateTime timestartwork = System.DateTime.Now;
											string ls_workfromshift = GetShiftTime("Workfrom");
											string ls_workendshift = GetShiftTime("WorkTo");
											string ls_timenow = lbl_Time.Text;
											ls_timenow = ls_timenow.Replace(" ", "");
											// This copy has no length checks. An empty clock label
											// or shift start raises FormatException, and the start
											// falls back to the current clock.
											try
											{
												timenow = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat);
												timestartwork = DateTime.Parse(ls_workfromshift, ls_Culture.DateTimeFormat);
											}
											catch (System.FormatException)
											{
												timestartwork = System.DateTime.Now;
											}
											// At or before the start keeps Absence. After it shows
											// Late, or the dash on a day off. conditiondistance
											// runs on both paths.
											if (timenow <= timestartwork)
											{
												conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
											}
											else if (timenow > timestartwork)///////ตรวจ distance
											{
												if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
												{
													lbl_StatusWorking.Text = "-";
													img_BarLocation.Source = "IconHolidayOnAttendance.png";
													img_BarLocation.HeightRequest = 100;
													img_BarLocation.WidthRequest = 100;
													img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
													img_BarLocation.IsVisible = true;
												}
												else
												{
													lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
													img_BarLocation.IsVisible = true;
												}
												conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
											}
										}
									}
									else if (cmdM2TaskActivity2.Count == 0)
									{
										// No IN-OUT row: Absence with BarLocation7 before the
										// clock tests.
										lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
										img_BarLocation.IsVisible = true;
										img_BarLocation.Source = "BarLocation7.png";
										img_BarLocation.HeightRequest = 150;
										img_BarLocation.WidthRequest = 150;
										DateTime timenow = System.DateTime.Now;
										DateTime timestartworkonlyday = System.DateTime.Now;
										DateTime timeendworkonlyday = System.DateTime.Now;
										string ls_workfromshiftonlyday = GetShiftTime("Workfrom");
										string ls_workendshiftonlyday = GetShiftTime("WorkTo");
										string ls_timenowonlyday = lbl_Time.Text;
										ls_timenowonlyday = ls_timenowonlyday.Replace(" ", "");
										// Without length checks, a failure in the clock parse
										// skips the other two, so start and end keep their Now
										// defaults. The catch then sets the end to the current
										// clock.
										try
										{
											timenow = DateTime.Parse(ls_timenowonlyday, ls_Culture.DateTimeFormat);
											timestartworkonlyday = DateTime.Parse(ls_workfromshiftonlyday, ls_Culture.DateTimeFormat);
											timeendworkonlyday = DateTime.Parse(ls_workendshiftonlyday, ls_Culture.DateTimeFormat);
										}
										catch (System.FormatException)
										{
											timeendworkonlyday = System.DateTime.Now;
										}
										// The clock against the shift start: at or before it keeps
										// Absence, after it shows Late, a day off shows the dash,
										// and each path calls conditiondistance.
										if (timenow <= timestartworkonlyday)
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else if (timenow > timestartworkonlyday )///////ตรวจ distance
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "สาย" : "Late";
												img_BarLocation.IsVisible = true;
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else if (timenow > timestartworkonlyday && timenow < timeendworkonlyday)
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
										else
										{
											if (lbl_TypeWorking.Text == "วันหยุด" || lbl_TypeWorking.Text == "DayOff")
											{
												lbl_StatusWorking.Text = "-";
												img_BarLocation.Source = "IconHolidayOnAttendance.png";
												img_BarLocation.HeightRequest = 100;
												img_BarLocation.WidthRequest = 100;
												img_BarLocation.Margin = new Thickness(0, 10, 0, 5);
												img_BarLocation.IsVisible = true;
											}
											else
											{
												lbl_StatusWorking.Text = (Flag_language == "THA") ? "ยังไม่เข้าทำงาน" : "Absence";
												img_BarLocation.IsVisible = true;
											}
											conditiondistance(ldb_Distance, int_redius, ldb_Areatrue);
										}
									}
								}
							}
						}
					}

					///Check Inoutไว้แสดงปุ่มแก้ไข
					string ls_dateChk = lbl_DateOfDisplay1.Text?.Replace("'", "''");
					// Shared tail after every branch. li_WaitingIndex stays -1 unless a W is found
					// in the IN-OUT value.
					int li_WaitingIndex = -1;
					// Stays empty when the shown date has no IN-OUT row, which sends the later
					// checks to their empty-value paths.
					string ls_InOutValue = "";
					// Selects only PropertyDataValue for the shown date's IN-OUT row. The first
					// row's value drives the edit controls below.
					string ls_sql_chkIO = "SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_dateChk + "' AND ActivityDateTo = '" + ls_dateChk + "' AND ActivityTopic = 'IN-OUT'";
					var mcd = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql_chkIO).Result;
					if (mcd.Count > 0)
					{
						ls_InOutValue = mcd[0].PropertyDataValue;
						// TmpInOut2 for the same date, matched on start date only. Any row keeps
						// the delete windows below closed.
						string ls_sql_chkTmp = "SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_dateChk + "' AND ActivityTopic = 'TmpInOut2'";
						var mcdTmp = Core_Function.Database.sqlCommandM2TaskActivity(ls_sql_chkTmp).Result;
						// Delete windows open only while btn_RecTime is visible and there is no
						// TmpInOut2 row.
						if (btn_RecTime.IsVisible == true && mcdTmp.Count == 0)
						{
							// Positions 0, 2 and 4 are read as In1 to In3, and positions 1, 3 and
							// 5 as Out1 to Out3. These are the same six positions counted in the
							// branches above.
							string ls_In1 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 0);
							string ls_In2 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 2);
							string ls_In3 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 4);
							string ls_Out1 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 1);
							string ls_Out2 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 3);
							string ls_Out3 = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 5);
							// A stamp qualifies when it is no older than two minutes. Example: at
							// 10:30:40 the limit is 10:28:40, so a stamp at 10:29 opens its slot
							// and a stamp at 10:28 does not.
							System.DateTime l_timelimit = System.DateTime.Now.AddMinutes(-2);
							// Slots are tested in the order In1, Out1, In2, Out2, In3, Out3. A
							// qualifying slot disables the panel just before it, so when several
							// consecutive stamps qualify, the last of them is the one left
							// enabled.
							try
							{
								// yyyy-MM-dd HH:mm is 16 characters: 10 for the date, one space
								// and 5 for the time. So the first 16 characters are parsed
								// exactly. A shorter or empty stamp throws
								// ArgumentOutOfRangeException, which is caught and leaves the slot
								// untouched.
								ls_In1 = ls_In1.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_In1, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									// A recent stamp gets its panel enabled, unless the calendar
									// mode is View or stamping is Manual. Its delete button shows
									// and its down, up and edit buttons are hidden.
									sv_In1.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									stv_In1.IsVisible = true;
									imbtn_DeleteIn1.IsVisible = true;
									imbtn_DownIn1.IsVisible = false;
									imbtn_UpIn1.IsVisible = false;
									imbtn_EditIn1.IsVisible = false;
								}
								else
								{
									// A stamp older than the two-minute limit gets its panel
									// disabled.
									sv_In1.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_In1 = ""; }
							try
							{
								// Out1 follows the same test. When recent, it also disables the
								// In1 panel.
								ls_Out1 = ls_Out1.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_Out1, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									sv_Out1.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									sv_In1.IsEnabled = false;
									stv_Out1.IsVisible = true;
									imbtn_DeleteOut1.IsVisible = true;
									imbtn_DownOut1.IsVisible = false;
									imbtn_UpOut1.IsVisible = false;
									imbtn_EditOut1.IsVisible = false;
								}
								else
								{
									sv_Out1.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_Out1 = ""; }
							try
							{
								// In2 follows the same test. When recent, it also disables the
								// Out1 panel.
								ls_In2 = ls_In2.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_In2, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									sv_In2.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									sv_Out1.IsEnabled = false;
									stv_In2.IsVisible = true;
									imbtn_DeleteIn2.IsVisible = true;
									imbtn_DownIn2.IsVisible = false;
									imbtn_UpIn2.IsVisible = false;
									imbtn_EditIn2.IsVisible = false;
								}
								else
								{
									sv_In2.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_In2 = ""; }
							try
							{
								// Out2 follows the same test. When recent, it also disables the
								// In2 panel.
								ls_Out2 = ls_Out2.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_Out2, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									sv_Out2.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									sv_In2.IsEnabled = false;
									stv_Out2.IsVisible = true;
									imbtn_DeleteOut2.IsVisible = true;
									imbtn_DownOut2.IsVisible = false;
									imbtn_UpOut2.IsVisible = false;
									imbtn_EditOut2.IsVisible = false;
								}
								else
								{
									sv_Out2.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_Out2 = ""; }
							try
							{
								// In3 follows the same test. When recent, it also disables the
								// Out2 panel.
								ls_In3 = ls_In3.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_In3, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									sv_In3.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									sv_Out2.IsEnabled = false;
									stv_In3.IsVisible = true;
									imbtn_DeleteIn3.IsVisible = true;
									imbtn_DownIn3.IsVisible = false;
									imbtn_UpIn3.IsVisible = false;
									imbtn_EditIn3.IsVisible = false;
								}
								else
								{
									sv_In3.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_In3 = ""; }
							try
							{
								// Out3 follows the same test. When recent, it also disables the
								// In3 panel.
								ls_Out3 = ls_Out3.Substring(0, 16);
								if (System.DateTime.ParseExact(ls_Out3, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timelimit)
								{
									sv_Out3.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									sv_In3.IsEnabled = false;
									stv_Out3.IsVisible = true;
									imbtn_DeleteOut3.IsVisible = true;
									imbtn_DownOut3.IsVisible = false;
									imbtn_UpOut3.IsVisible = false;
									imbtn_EditOut3.IsVisible = false;
								}
								else
								{
									sv_Out3.IsEnabled = false;
								}
							}
							catch (ArgumentOutOfRangeException) { ls_Out3 = ""; }
						}
						if (ls_InOutValue.Length > 0)
						{
							// The W search starts at index 13 and the result counts from there.
							// Example: a 20-character value is searched over its last 7
							// characters, and a W at position 15 gives 2. Substring needs the
							// value to hold at least 13 characters.
							li_WaitingIndex = ls_InOutValue.Substring(13, ls_InOutValue.Length - 13).IndexOf("W");
						}
					}

					// The pending lock applies only when a W was found and btn_RecTime, btn_EndDay
					// and btn_AbbRecTime are all hidden.
					if (li_WaitingIndex > -1 && btn_RecTime.IsVisible == false && btn_EndDay.IsVisible == false && btn_AbbRecTime.IsVisible == false)
					{
						// The message follows Flag_language: Thai for THA, English for any other
						// value.
						string msg = (Flag_language == "THA") ? "ไม่สามารถแก้ไขได้ระหว่างการรอการอนุมัติ" : "Cannot edit pending authorization.";

						if (ls_InOutValue.Length > 0)
						{
							try
							{
								// Only position 5, Out3, is checked. A stamp there no older than
								// two minutes keeps Out3 deletable and hides the message.
								string ls_WorkStampTimeCheck = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 5);
								System.DateTime l_timecur = System.DateTime.Now.AddMinutes(-2);
								if (System.DateTime.ParseExact(ls_WorkStampTimeCheck.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timecur)
								{
									sv_Out3.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									stv_Out3.IsVisible = true;
									imbtn_DeleteOut3.IsVisible = true;
									imbtn_DownOut3.IsVisible = false;
									imbtn_UpOut3.IsVisible = false;
									imbtn_EditOut3.IsVisible = false;
									InOutDisable.IsVisible = false;
								}
								else
								{
									// An older Out3 stamp runs DisplayInOutTimeDisable_new, hides
									// btn_AddInOut and shows the pending message. The catches
									// below do the same for a short, null or badly formatted
									// stamp.
									DisplayInOutTimeDisable_new();
									btn_AddInOut.IsVisible = false;
									InOutDisable.IsVisible = true;
									InOutDisable.Text = msg;
								}
							}
							catch (ArgumentOutOfRangeException) { DisplayInOutTimeDisable_new(); btn_AddInOut.IsVisible = false; InOutDisable.IsVisible = true; InOutDisable.Text = msg; }
							catch (ArgumentNullException) { DisplayInOutTimeDisable_new(); btn_AddInOut.IsVisible = false; InOutDisable.IsVisible = true; InOutDisable.Text = msg; }
							catch (FormatException) { DisplayInOutTimeDisable_new(); btn_AddInOut.IsVisible = false; InOutDisable.IsVisible = true; InOutDisable.Text = msg; }
						}
						else
						{
							DisplayInOutTimeDisable_new();
							btn_AddInOut.IsVisible = false;
							InOutDisable.IsVisible = true;
							InOutDisable.Text = msg;
						}
						
					}
					else
					{
						// Without a pending lock, the message is hidden on every path. An Out3
						// stamp no older than 100 minutes still gets its delete button. Example:
						// at 12:00 the limit is 10:20, so an Out3 stamp at 10:30 qualifies and one
						// at 10:10 does not.
						if (ls_InOutValue.Length > 0)
						{
							try
							{
								string ls_WorkStampTimeCheck = Core_Function.getVerb("WorkStampTime", ls_InOutValue, 5);
								// This window is 100 minutes, compared with two minutes under the
								// pending lock.
								System.DateTime l_timecur = System.DateTime.Now.AddMinutes(-100);
								if (System.DateTime.ParseExact(ls_WorkStampTimeCheck.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= l_timecur)
								{
									sv_Out3.IsEnabled = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") ? true : false;
									stv_Out3.IsVisible = true;
									imbtn_DeleteOut3.IsVisible = true;
									imbtn_DownOut3.IsVisible = false;
									imbtn_UpOut3.IsVisible = false;
									imbtn_EditOut3.IsVisible = false;
									InOutDisable.IsVisible = false;
								}
								else
								{
									InOutDisable.IsVisible = false;
								}
							}
							catch (ArgumentOutOfRangeException) { InOutDisable.IsVisible = false; }
							catch (ArgumentNullException) { InOutDisable.IsVisible = false; }
							catch (FormatException) { InOutDisable.IsVisible = false; }
						}
						else
						{
							InOutDisable.IsVisible = false;
						}
						
					}

					// Which btn_AddInOut rule applies depends on btn_RecTime being visible and the
					// pending message being hidden after the steps above.
					if (btn_RecTime.IsVisible == true && InOutDisable.IsVisible == false)
					{
						// Outside View and Manual modes, the add button shows when pair 1 has a
						// time and the In2 panel is hidden, or pair 2 has a time and the In3 panel
						// is hidden. Because && binds tighter than ||, each time test pairs with
						// its own panel test. Example: In1 no longer reads HH and In2 is hidden,
						// so the button shows.
						btn_AddInOut.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual") && ((lbl_HHIn1.Text != "HH" || lbl_HHOut1.Text != "HH") && !sv_In2.IsVisible || (lbl_HHIn2.Text != "HH" || lbl_HHOut2.Text != "HH") && !sv_In3.IsVisible) ? true : false;
					}
					else
					{
						// Otherwise the add button needs all of these: the mode is not View,
						// stamping is not Detect, gv_LinkToHRP, the pending message and
						// btn_AbbRecTime are all hidden, the status does not read Not yet time to
						// work in the current language, and In3 or Out3 is still hidden. A full
						// third pair therefore stops further adds.
						btn_AddInOut.IsVisible = (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Detect" && !gv_LinkToHRP.IsVisible && !InOutDisable.IsVisible && !btn_AbbRecTime.IsVisible && (lbl_StatusWorking.Text != ((Flag_language == "THA") ? "ยังไม่ถึงเวลาเริ่มงาน" : "Not yet time to work")) && (!sv_In3.IsVisible || !sv_Out3.IsVisible)) ? true : false;
					}
					// The location line is hidden whenever btn_RecTime is hidden at the end of the
					// pass, overriding what the branch set.
					if (btn_RecTime.IsVisible == false)
					{
						lbl_Location.IsVisible = false;
					}
					// The pass ends with a two-second pause. ConfigureAwait(true) resumes on the
					// captured context, so the next pass can write the controls again.
					await Task.Delay(2000).ConfigureAwait(true);

				}

			}
		}
	}
}
