/*
 * Pulls single fields out of message strings built from Name[value] segments joined by commas.
 * getVerb picks a start and end marker by the verb name, finds both with ordinal IndexOf and cuts
 * the text between them. Verbs it does not list fall through to a generic lookup: it reads verb +
 * '[' up to the next ']', splits that text on commas and returns the element at index. getVerb2
 * and getVerb3 offer the same kind of lookup with other end rules. All three methods share no
 * state, return an empty string for null or blank input, and turn any ArgumentException into an
 * empty string, including the out-of-range errors that Substring and IndexOf raise.
 */
using System;
namespace MyPower
{
    public static partial class Core_Function
    {
        //取得電文資訊()
        public static string getVerb(string verb, string ls_str1, int index)
        {
            // Starts empty and is only replaced on a successful cut, so callers get an empty
            // string, not null, when a branch finds nothing.
            string new_verb = "";
            if (ls_str1 != null && ls_str1.Trim().Length > 0)
            {
                // This outer catch also covers WorkTimeOnly, MenuCalendarLeave and
                // MenuCalendarMode, which have no try of their own; their range errors are
                // ArgumentOutOfRangeException, a subclass of ArgumentException.
                try
                {
					// Verb comparisons are exact and case-sensitive; a verb not listed here
					// reaches the generic branch at the end.
					if (verb == "DailyAttnState") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								lt_idx1 = ls_str1.IndexOf ("DT[", 0, StringComparison.Ordinal);
								// +3 skips past "DT[" itself; a missing marker gives -1 + 3 = 2,
								// which the check below rejects, leaving the result empty.
								lt_idx1 = lt_idx1 + 3;
								lt_idx2 = ls_str1.Length;
								if (lt_idx1 >= 3 & lt_idx2 >= 0) {
									lt_idx2 = lt_idx2 - 1;
									// The length stops one character short of the end and drops
									// the final character: for "XDT[abc]" the start is 4, the end
									// 7 and the result "abc".
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateDate") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								int verb_len = "DailyAttnState[".Length;
								lt_idx1 = ls_str1.IndexOf ("DailyAttnState[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("[Info[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Takes everything between "DailyAttnState[" and "[Info[",
									// then strips any remaining '[' so the date digits sit at the
									// front.
									new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
									new_verb = new_verb.Replace ("[", "");
									// 轉換日期格式
									string l_year = "";
									string l_month = "";
									string l_day = "";
									// Reads the first eight characters as four year, two month and
									// two day digits, so "12345678" becomes "1234-56-78"; fewer
									// than eight characters make Substring throw, and the catch
									// returns an empty string.
									l_year = new_verb.Substring (0, 4);
									l_month = new_verb.Substring (4, 2);
									l_day = new_verb.Substring (6, 2);
									new_verb = l_year + "-" + l_month + "-" + l_day;    
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf ("[Info[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],WorkStampTime[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Starting at lt_idx1 + 1 skips the marker's first character,
									// and a length of lt_idx2 - lt_idx1 ends on the ']' that opens
									// the end marker. The result therefore keeps the field name
									// and its closing bracket: "[Info[x],WorkStampTime[" gives
									// "Info[x]". The sibling branches below cut the same way.
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateWorkStampTime") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",WorkStampTime[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],Task", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// A start marker that lies after the end marker gives a
									// negative length, which Substring rejects, so the result is
									// empty.
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if(verb=="DailyAttnStateWorkStampTimeInfo"){
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
									int lt_idx2 = 0;

									// Both markers are searched from the start of the message, so
									// only their first occurrences count.
									lt_idx1 = ls_str1.IndexOf (",WorkTimeInfo[", 0, StringComparison.Ordinal);
									lt_idx2 = ls_str1.IndexOf ("],CheckInToken[", StringComparison.Ordinal);
									if (lt_idx1 >= 0 & lt_idx2 >= 0) {
										new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
									}
								} catch (ArgumentException) {
									new_verb = "";
								}
							}
					} else if(verb=="DailyAttnStateCheckInToken"){
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",CheckInToken[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],ChkAreaInfo[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateChkAreaInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",ChkAreaInfo[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],Shift[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateTaskStampTime") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",TaskStampTime[", 0, StringComparison.Ordinal);
								// The end marker needs '[' right after Task, so it does not match
								// "],TaskStampTime[" or "],TaskInfo[".
								lt_idx2 = ls_str1.IndexOf ("],Task[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateTask") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								// Likewise ",Task[" cannot match ",TaskInfo[" or
								// ",TaskStampTime[", because the '[' must follow Task directly.
								lt_idx1 = ls_str1.IndexOf (",Task[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],TaskInfo[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateTaskInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",TaskInfo[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],CheckInToken[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if(verb=="DailyState"){
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								lt_idx1 = ls_str1.IndexOf ("DailyAttnState[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("]]]]", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// A length of lt_idx2 - lt_idx1 + 3 keeps the segment through
									// three of the four closing brackets: "DailyAttnState[a]]]]"
									// has its start at 0 and its end at 16, giving
									// "DailyAttnState[a]]]".
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2 - lt_idx1 + 3);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateShift") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",Shift[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],ShiftInfo[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateShiftInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",ShiftInfo[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],WorkAssign[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateWorkTime") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								// Uses the same markers as DailyAttnStateShiftInfo, so both verbs
								// return the same text.
								lt_idx1 = ls_str1.IndexOf (",ShiftInfo[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],WorkAssign[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateLeaveInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf ("],LeaveInfo[", 0, StringComparison.Ordinal);
								// +2 moves past "]," to the start of "LeaveInfo["; a missing
								// marker yields 1, which the check below rejects.
								lt_idx1 = lt_idx1 + 2;
								lt_idx2 = ls_str1.Length;
								if (lt_idx1 >= 2 & lt_idx2 >= 0) {
									lt_idx2 = lt_idx2 - 4;
									// The cut ends at index Length - 3 and drops the last two
									// characters: "],LeaveInfo[x]]]" (length 16) gives start 2,
									// length 12 and "LeaveInfo[x]".
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2 - lt_idx1 + 2);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "DailyAttnStateWorkAssign") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf (",WorkAssign[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],WorkTimeInfo[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1);
								} else {
									// Without "],WorkTimeInfo[" the field runs to index Length -
									// 3, dropping the last two characters; if ",WorkAssign[" is
									// also absent, lt_idx1 is -1 and the cut starts at index 0.
									lt_idx2 = ls_str1.Length;
									lt_idx2 = lt_idx2 - 4;
									new_verb = ls_str1.Substring (lt_idx1 + 1, lt_idx2 - lt_idx1 + 1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "WorkTimeOnly") {
						int lt_idx1 = 0;
						int lt_idx2 = 0;
						int verb_len = ",WorkTime[".Length;
						lt_idx1=ls_str1.IndexOf(",WorkTime[", 0, StringComparison.Ordinal);
						// The end is the first ']' after ",WorkTime[", so a ']' in an earlier
						// field does not cut the field short. Without the marker the start is -1,
						// IndexOf throws and the outer catch returns an empty string.
						lt_idx2 = ls_str1.IndexOf("]", lt_idx1, StringComparison.Ordinal);
						if (lt_idx1 >= 0 &lt_idx2 >= 0){
							// Returns only the value inside the brackets: ",WorkTime[a,b]" gives
							// "a,b".
							new_verb=ls_str1.Substring(lt_idx1 + verb_len,lt_idx2 - (lt_idx1 + verb_len));
						}
					} else if (verb == "GetWorkStampTime") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								// This marker has no leading comma, so it also matches inside
								// ",WorkStampTime["; only the first occurrence counts.
								lt_idx1 = ls_str1.IndexOf ("WorkStampTime[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],Task[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// The +1 takes in the ']' of the end marker:
									// "WorkStampTime[t],Task[" gives "WorkStampTime[t]".
									new_verb = ls_str1.Substring (lt_idx1, (lt_idx2-lt_idx1+1) );
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "GetWorkTimeInfo") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf ("WorkTimeInfo[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.Length;
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Takes everything from "WorkTimeInfo[" to the end of the
									// message, field name and trailing brackets included.
									new_verb = ls_str1.Substring (lt_idx1, (lt_idx2-lt_idx1));
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuDocument") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf ("Document[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("]] ", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// The end marker includes a trailing space and is excluded
									// from the cut, so the result starts with "Document[" and
									// stops before "]] ".
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1);
								} else {
									lt_idx2 = ls_str1.Length;
									lt_idx2 = lt_idx2 - 4;
									// This cut ends at index Length - 4 and drops the last three
									// characters; a missing "Document[" makes the start -1,
									// Substring throws, and the result is empty.
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuDocumentShare") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								int verb_len = ",Share[".Length;

								lt_idx1 = ls_str1.IndexOf (",Share[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("]]", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Value only: ",Share[s]]" gives "s". The end is the first
									// "]]" anywhere in the message, so one that comes before
									// ",Share[" gives a negative length and an empty result.
									new_verb = ls_str1.Substring (lt_idx1+verb_len, lt_idx2-(lt_idx1+verb_len));
								} else {
									lt_idx2 = ls_str1.Length;
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
                    }
                    else if (verb == "MenuDocumentMode")
                    {
                        if (ls_str1.Trim().Length > 0)
                        {
                            try
                            {
                                int lt_idx1 = 0;
                                int lt_idx2 = 0;
                                int verb_len = "Mode[".Length;

                                // The first "Mode[" in the message is used, whichever field it
                                // belongs to.
                                lt_idx1 = ls_str1.IndexOf("Mode[", 0, StringComparison.Ordinal);
                                lt_idx2 = ls_str1.IndexOf("],Share[", StringComparison.Ordinal);
                                if (lt_idx1 >= 0 & lt_idx2 >= 0)
                                {
                                    // Value only: "Mode[m],Share[" gives "m".
                                    new_verb = ls_str1.Substring(lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
                                }
                                else
                                {
                                    lt_idx2 = ls_str1.Length;
                                    new_verb = ls_str1.Substring(lt_idx1, lt_idx2 - lt_idx1 + 1);
                                }
                            }
                            catch (ArgumentException)
                            {
                                new_verb = "";
                            }
                        }
                    }
                
					else if (verb == "MenuCalendar") {
						// There is no blank check here, because the outer check already rules out
						// blank input.
						try {
							int lt_idx1 = 0;
							int lt_idx2 = 0;
							int verb_len = "Calendar[".Length;

							lt_idx1 = ls_str1.IndexOf ("Calendar[", 0, StringComparison.Ordinal);
							lt_idx2 = ls_str1.IndexOf(",Document[", StringComparison.Ordinal);
							if (lt_idx1 >= 0 & lt_idx2 >= 0){
								// Value only, between "Calendar[" and ",Document["; the end marker
								// starts with the comma, so the comma is left out.
								new_verb=ls_str1.Substring(lt_idx1 + verb_len,lt_idx2 - (lt_idx1 + verb_len));
							} else {
								lt_idx2 = ls_str1.Length;
								new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
							}
						} catch (ArgumentException) {
							new_verb = "";
						} 
					} else if (verb == "MenuCalendarOTPlan") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								int verb_len = ",OTPlan[Mode[".Length;

								lt_idx1 = ls_str1.IndexOf (",OTPlan[Mode[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("]]]", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Skips both ",OTPlan[" and the nested "Mode[" and stops at
									// the first "]]]", so ",OTPlan[Mode[o]]]" gives "o".
									new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
								} else {
									lt_idx2 = ls_str1.Length;
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuCalendarInOut") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;

								lt_idx1 = ls_str1.IndexOf ("InOut[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf (",Leave[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Keeps the "InOut[" name and everything up to, but not
									// including, the comma of ",Leave[".
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2 - lt_idx1);
								} else {
									lt_idx2 = ls_str1.Length;
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuCalendarInOutMode") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								int verb_len = "Mode[".Length;

								lt_idx1 = ls_str1.IndexOf ("Mode[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("]]", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Uses the first "Mode[" and the first "]]" in the whole
									// string, so an earlier Mode field is the one read;
									// "InOut[Mode[i]]" gives "i".
									new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
								} else {
									lt_idx2 = ls_str1.Length;
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuCalendarClockStamp") {
						if (ls_str1.Trim ().Length > 0) {
							try {
								int lt_idx1 = 0;
								int lt_idx2 = 0;
								int verb_len = "ClockStamp[".Length;

								lt_idx1 = ls_str1.IndexOf ("ClockStamp[", 0, StringComparison.Ordinal);
								lt_idx2 = ls_str1.IndexOf ("],Mode[", StringComparison.Ordinal);
								if (lt_idx1 >= 0 & lt_idx2 >= 0) {
									// Value only, between "ClockStamp[" and "],Mode[".
									new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
								} else {
									lt_idx2 = ls_str1.Length;
									new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
								}
							} catch (ArgumentException) {
								new_verb = "";
							}
						}
					} else if (verb == "MenuCalendarLeave") {
						if (ls_str1.Trim ().Length > 0) {
							// With no try here, range errors pass to the outer catch, which also
							// returns an empty string.
							int lt_idx1 = 0;
							int lt_idx2 = 0;
							int verb_len = ",Leave[Mode[".Length;

							lt_idx1 = ls_str1.IndexOf (",Leave[Mode[", 0, StringComparison.Ordinal);
							lt_idx2 = ls_str1.IndexOf ("]],OTPlan[", StringComparison.Ordinal);
							if (lt_idx1 >= 0 & lt_idx2 >= 0) {
								// Skips ",Leave[Mode[" and stops before "]],OTPlan[", returning
								// only the nested Mode value.
								new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
							} else {
								lt_idx2 = ls_str1.Length;
								new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
							}
						}
					} else if (verb == "MenuCalendarMode") {
						if (ls_str1.Trim ().Length > 0) {
							int lt_idx1 = 0;
							int lt_idx2 = 0;
							int verb_len = "Mode[".Length;

							lt_idx1 = ls_str1.IndexOf ("Mode[", 0, StringComparison.Ordinal);
							lt_idx2 = ls_str1.IndexOf ("],InOut[", StringComparison.Ordinal);
							if (lt_idx1 >= 0 & lt_idx2 >= 0) {
								// Value only, between the first "Mode[" and "],InOut[".
								new_verb = ls_str1.Substring (lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len));
							} else {
								lt_idx2 = ls_str1.Length;
								new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
							}
						}
					} else if (verb == "MenuMobileAppFunc") {
						try {
							int lt_idx1 = 0;
							int lt_idx2 = 0;

							lt_idx1 = ls_str1.IndexOf ("MobileAppFunc[", 0, StringComparison.Ordinal);
							lt_idx2 = ls_str1.IndexOf("CB[", StringComparison.Ordinal);
							if (lt_idx1 >= 0 & lt_idx2 >= 0){
								// Keeps "MobileAppFunc[" and everything before "CB[", including
								// whatever separator comes just before "CB[".
								new_verb=ls_str1.Substring(lt_idx1 ,lt_idx2 - lt_idx1);
							} else {
								lt_idx2 = ls_str1.Length;
								new_verb = ls_str1.Substring (lt_idx1, lt_idx2-lt_idx1+1);
							}
						} catch (ArgumentException) {
							new_verb = "";
						}

                    }
                    else
                    {
                        // Generic lookup for any other verb: the field runs from verb + '[' to the
                        // next ']', is split on commas, and index picks one element.
                        try
                        {
                            int lt_idx1 = 0;
                            int lt_idx2 = 0;
                            int verb_len = (verb + "[").Length;
                            // This is an ordinal substring match, so a verb also matches the end
                            // of a longer name: "Info[" is found inside "TaskInfo[".
                            lt_idx1 = ls_str1.IndexOf(verb + "[", 0, StringComparison.Ordinal);
                            // Searching from lt_idx1 keeps a ']' in an earlier field from ending
                            // the cut; a missing verb leaves lt_idx1 at -1, IndexOf then throws,
                            // and the catch returns an empty string.
                            lt_idx2 = ls_str1.IndexOf("]", lt_idx1, StringComparison.Ordinal);
                            if (lt_idx2 < 0)
                            {
                                lt_idx2 = ls_str1.Length;
                            }
                            // For "X[1],A[p,q,r]" with verb "A" the cut is "p,q,r".
                            // StringSplitOptions.None keeps empty elements so positions stay
                            // aligned, and "A[]" yields one empty element.
                            string[] this_verb = ls_str1.Substring(lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len)).Split(new string[] { "," }, System.StringSplitOptions.None);
                            // An index at or past the element count leaves the result empty; index
                            // 1 on the example above gives "q".
                            if (this_verb.Length > index)
                            {
                                new_verb = this_verb[index];
                            }
                        }
                        catch (ArgumentException)
                        {
                            new_verb = "";
                        }
                    }
                }
                catch (ArgumentException)
                {
                    new_verb = "";
                }

            }
            return new_verb;
        }

        //取得電文資訊() -- 用 "[" , "]" 作分割
        public static string getVerb2(string verb, string ls_str1, int index)
        {
            string new_verb = "";

            if (ls_str1 != null && ls_str1.Trim().Length > 0)
            {
                try
                {
					int lt_idx1 = 0;
					int lt_idx2 = 0;
					string verb2 = verb + "[";
					int verb_len = verb2.Length;
					lt_idx1 = ls_str1.IndexOf(verb2, 0, StringComparison.Ordinal);
					lt_idx2 = ls_str1.LastIndexOf (verb2, StringComparison.Ordinal);
					// Only a single occurrence at position 0 makes the last index 0, and the field
					// then runs to the end minus its final character, so "N[a]" gives "a". A
					// single occurrence anywhere else gives a negative length and an empty result.
					if (lt_idx2 == 0)
					{
						lt_idx2 = ls_str1.Length;
					}
					// Returns the text between the first verb + '[' and the last one, less the
					// character just before the last: for "N[a],N[b]" that is "a]".
					new_verb = ls_str1.Substring(lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len) - 1);
                }
                catch (ArgumentException)
                {
                    new_verb = "";
                }
            }
            return new_verb;
        }

		//取得電文資訊() -- 用 "]" , "," 作分割
		public static string getVerb3(string verb, string ls_str1, int index)
		{
			string new_verb = "";

			if (ls_str1 != null && ls_str1.Trim().Length > 0)
			{
				try
				{
					int lt_idx1 = 0;
					int lt_idx2 = 0;
					int verb_len = (verb + "[").Length;
					lt_idx1 = ls_str1.IndexOf(verb + "[", 0, StringComparison.Ordinal);
					// This works like getVerb's generic lookup, except that the field ends at the
					// first "]," after the verb, so inner brackets survive: "A[x[1]],B[" with
					// index 0 gives "x[1]".
					lt_idx2 = ls_str1.IndexOf("],", lt_idx1, StringComparison.Ordinal);
					// IndexOf returns -1 when "]," is missing, and the field then runs to the
					// end of the message.
					if (lt_idx2 < 0)
					{
						lt_idx2 = ls_str1.Length;
					}
					string[] this_verb = ls_str1.Substring(lt_idx1 + verb_len, lt_idx2 - (lt_idx1 + verb_len)).Split(new string[] { "," }, System.StringSplitOptions.None);
					// As in getVerb, an index at or past the number of comma-separated elements
					// leaves the result empty.
					if (this_verb.Length > index)
					{
						new_verb = this_verb[index];
					}


				}
				catch (ArgumentException)
				{
					new_verb = "";
				}
			}
			return new_verb;
		}


    }
}
