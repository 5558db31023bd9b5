/*
 * Turns bracket-tagged server replies into local state. ManageResponse branches on the shared
 * arrmode value: it stores registration rows in the M2MobileInfo table, copies reply fields into
 * static members, or hands the reply to getSaveActivity, which passes each kind of data to its
 * save helper. ManageResponse2 runs one fixed set of those save steps after it may replace the
 * stored token. GetParmConnect reads the connection, token and run-number rows (InfoTypeID 1, 2
 * and 3) back into the ls_parm statics, and saveRunno and saveRunnoNotComplete keep row 3 current.
 * getVerbLeave cuts single fields out of leave-request text by the markers around them.
 */
using Matcha.BackgroundService;
using PowerMobileLib;
using SkiaSharp;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// Returns the text of one field of a leave reply, chosen by ls_verb. Most verbs find an
        /// opening marker, then a marker that follows the field, and take the characters between
        /// them. A missing marker gives "", and so does a marker order that makes the length
        /// negative. Each branch catches ArgumentException, which also covers the
        /// ArgumentOutOfRangeException that Substring and IndexOf throw on bad ranges, so no verb
        /// lets an exception out. A null ls_str is returned as null, and an unknown verb returns
        /// the input unchanged.
        /// </summary>
        public static string getVerbLeave(string ls_str, string ls_verb)
        {
            Int32 li_start = 0;
            Int32 li_end = 0;

            if (ls_str != null)
            {
                // Verb names are compared with ==, so the match is exact and case-sensitive:
                // "leavereq" falls through every branch and returns the input as it came.
                if (ls_verb == "LeaveReqState")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        // nPos is the length of the opening marker, so li_start + nPos is the
                        // index of the first character after its '['. Each branch below uses the
                        // same sum.
                        var nPos = "LeaveReqState[".Length;

                        li_start = ls_str.IndexOf("LeaveReqState[", 0, StringComparison.Ordinal);

                        if(li_start >= 0)
                        {
                            li_end = li_end - 1;
                            // Takes a fixed four characters after the marker, with no end marker
                            // involved. For "LeaveReqState[A123]" the start is 0, nPos is 14 and
                            // the result is "A123". If fewer than four characters follow the
                            // marker, Substring throws and the catch returns "".
                            ls_str = ls_str.Substring((li_start + (nPos)), (4));
                        }
                        else
                        {
                            // With no marker the result is "", not the whole input, so callers can
                            // test for an empty field.
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "LeaveReqState2")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "LeaveReqState[".Length;

                        li_start = ls_str.IndexOf("LeaveReqState[", 0, StringComparison.Ordinal);
                        // The end marker is searched from index 0, not from the start marker. If a
                        // "LeaveReq[" came before "LeaveReqState[", the length would be negative,
                        // Substring would throw, and the catch would return "".
                        li_end = ls_str.IndexOf("LeaveReq[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // Stepping back one character drops the '[' that opens the year's
                            // group just before the end marker. For
                            // "LeaveReqState[2024[LeaveReq[" the start is 0, nPos is 14 and the end
                            // is 19-1=18, so the length is 4 and the result is "2024".
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "LeaveReq")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "LeaveReq[".Length;

                        li_start = ls_str.IndexOf("LeaveReq[", 0, StringComparison.Ordinal);
                        // Two end markers are tried in turn. The field ends before ",StatInfo["
                        // when that text exists anywhere in the reply, and otherwise before the
                        // first "CB[".
                        li_end = ls_str.IndexOf(",StatInfo[", StringComparison.Ordinal);

                        if(li_end < 0)
                        {
                            li_end = ls_str.IndexOf("CB[", StringComparison.Ordinal);
                        }

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // The step back drops the ']' that closes the field. For
                            // "LeaveReq[abc],StatInfo[" the start is 0, nPos is 9 and the end is
                            // 13-1=12, so the length is 12-9=3 and the result is "abc".
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "Info")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "Info[".Length;

                        li_start = ls_str.IndexOf("Info[", 0, StringComparison.Ordinal);
                        // The field runs up to "TH[", which is searched from the start of the
                        // whole reply, so the first "TH[" anywhere ends it.
                        li_end = ls_str.IndexOf("TH[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // Here the dropped character is the separator before "TH[". For
                            // "Info[x,TH[" the end is 7-1=6, the length is 6-5=1 and the result is
                            // "x".
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "StatInfo")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "StatInfo[".Length;

                        li_start = ls_str.IndexOf("StatInfo[", 0, StringComparison.Ordinal);
                        // The field ends one character before the first "ApprovalCond[", so the
                        // character just ahead of that marker is left out.
                        li_end = ls_str.IndexOf("ApprovalCond[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "RecRefNo")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "RecRefNo[".Length;

                        // Unlike the paired verbs, RecRefNo needs only the opening marker. No end
                        // marker is searched.
                        li_start = ls_str.IndexOf("RecRefNo[", 0, StringComparison.Ordinal);

                        if (li_start >= 0)
                        {
                            li_end = li_end - 1;
                            // Keeps everything after the marker to the end of the string, closing
                            // brackets included. "RecRefNo[R7]]" gives "R7]]".
                            ls_str = ls_str.Substring((li_start + (nPos)));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "RecRefNo2")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "]".Length;

                        // RecRefNo2 expects text that has no opening marker and cuts it at its
                        // first ']'.
                        li_start = ls_str.IndexOf("]", 0, StringComparison.Ordinal);

                        if (li_start >= 0)
                        {
                            li_end = li_end - 1;
                            // Returns the characters before the first ']'. "R7]]" gives "R7"; a
                            // leading ']' gives "", and text with no ']' at all also gives "".
                            ls_str = ls_str.Substring(0, ((li_start)));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "StatRange")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "StatRange[".Length;

                        li_start = ls_str.IndexOf("StatRange[", 0, StringComparison.Ordinal);
                        // The field ends one character before the first ",RightInfo[", which drops
                        // the closing bracket of the StatRange group.
                        li_end = ls_str.IndexOf(",RightInfo[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "LeaveCode")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;

                        // LeaveCode keeps the text before the first "[TH". "AL[TH[...]" gives
                        // "AL", since "[TH" is at index 2.
                        li_start = ls_str.IndexOf("[TH", 0, StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            // When "[TH" is the very first text, the length is 0 and the result is
                            // "".
                            ls_str = ls_str.Substring(0, ((li_start)));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "TH")
                {
                    try {

                        li_start = 0;
                        li_end = 0;
                        var nPos = "TH[".Length;

                        li_start = ls_str.IndexOf("TH[", 0, StringComparison.Ordinal);
                        // ",EN" is searched from index 0, and its first occurrence anywhere ends
                        // the field, even inside a later value.
                        li_end = ls_str.IndexOf(",EN", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // For "TH[x],EN[" the ",EN" is at 5, so the end is 4, the length is
                            // 4-3=1 and the result is "x".
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "EN")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "EN[".Length;

                        li_start = ls_str.IndexOf("EN[", 0, StringComparison.Ordinal);
                        // The field ends one character before the first ",StatRange", so the
                        // bracket closing the EN group is dropped.
                        li_end = ls_str.IndexOf(",StatRange", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "EN2")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "EN[".Length;

                        li_start = ls_str.IndexOf("EN[", 0, StringComparison.Ordinal);
                        // This search starts at the start marker, so a "]," earlier in the text is
                        // ignored. The marker begins with ']', so no step back is needed. If "EN["
                        // is missing, li_start is -1 and IndexOf throws, so the catch returns "".
                        li_end = ls_str.IndexOf("],", li_start, StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // For "EN[ab]," the "]," is at 5 and the length is 5-3=2, giving "ab".
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "EN4")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "EN[".Length;

                        li_start = ls_str.IndexOf("EN[", 0, StringComparison.Ordinal);
                        // The end is the first ']' at or after the start marker. "EN[ab]" gives
                        // "ab". A missing "EN[" makes IndexOf throw from index -1, and the catch
                        // returns "".
                        li_end = ls_str.IndexOf("]", li_start, StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {                           
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "EN3")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "EN[".Length;

                        li_start = ls_str.IndexOf("EN[", 0, StringComparison.Ordinal);
                        // "]]" is searched from the start of the whole reply, not from "EN[", so a
                        // "]]" that comes before the marker gives a negative length and "".
                        li_end = ls_str.IndexOf("]]", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // The step back also drops the character just before "]]". For
                            // "EN[ab,]]" the "]]" is at 6, the end is 5, the length is 5-3=2 and
                            // the result is "ab".
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "RightInfo")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "RightInfo[".Length;

                        li_start = ls_str.IndexOf("RightInfo[", 0, StringComparison.Ordinal);
                        // The field ends one character before the first ",RequestCond", which
                        // drops the bracket that closes RightInfo.
                        li_end = ls_str.IndexOf(",RequestCond", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "RequestCond")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "RequestCond[".Length;

                        // RequestCond takes the rest of the reply after its marker, so any later
                        // groups and closing brackets stay in the result.
                        li_start = ls_str.IndexOf("RequestCond[", 0, StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "Reason")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "Reason[".Length;

                        li_start = ls_str.IndexOf("Reason[", 0, StringComparison.Ordinal);
                        // Reason, AttachFile and Approver each end just before the marker of the
                        // field that follows them, so they rely on that field order in the reply.
                        li_end = ls_str.IndexOf(",AttachFile", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "AttachFile")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "AttachFile[".Length;

                        li_start = ls_str.IndexOf("AttachFile[", 0, StringComparison.Ordinal);
                        // The field ends one character before the first ",Approver", so the
                        // bracket closing AttachFile is dropped.
                        li_end = ls_str.IndexOf(",Approver", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "Approver")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "Approver[".Length;

                        li_start = ls_str.IndexOf("Approver[", 0, StringComparison.Ordinal);
                        // The end marker includes "RecRefNo", so this verb gives "" unless a
                        // RecRefNo group follows the approvers directly.
                        li_end = ls_str.IndexOf("]],RecRefNo", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // Stepping back from "]],RecRefNo" also drops the one character just
                            // before the two closing brackets.
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "ApprovalCond")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "ApprovalCond[".Length;

                        // This IndexOf has no start index and searches the whole string, as the
                        // other start searches do.
                        li_start = ls_str.IndexOf("ApprovalCond[", StringComparison.Ordinal);
                        li_end = ls_str.IndexOf("CB[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            // The field ends one character before the first "CB[", which drops the
                            // separator or bracket just ahead of it.
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "ENAppr")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "EN[".Length;

                        li_start = ls_str.IndexOf("EN[", 0, StringComparison.Ordinal);
                        // The end is the first "],Dept[", and the step back drops the one
                        // character in front of that ']'.
                        li_end = ls_str.IndexOf("],Dept[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "ApproverStat")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "Name[".Length;

                        // The field runs from the first "Name[" to the character before the first
                        // "Dept[". The first "Name[" may sit inside a longer tag, and that match
                        // counts too.
                        li_start = ls_str.IndexOf("Name[", 0, StringComparison.Ordinal);
                        li_end = ls_str.IndexOf("Dept[", StringComparison.Ordinal);

                        if (li_start >= 0 && li_end >= 0)
                        {
                            li_end = li_end - 1;
                            ls_str = ls_str.Substring((li_start + (nPos)), ((li_end) - (li_start + (nPos))));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
                else if (ls_verb == "LeaveReqState3")
                {
                    try
                    {
                        li_start = 0;
                        li_end = 0;
                        var nPos = "LeaveReq[".Length;

                        // "LeaveReqState[" does not contain "LeaveReq[", because 'S' follows
                        // "LeaveReq" there, so this finds the LeaveReq group itself.
                        li_start = ls_str.IndexOf("LeaveReq[", 0, StringComparison.Ordinal);

                        if (li_start >= 0)
                        {
                            // Returns everything after the first "LeaveReq[", with all later
                            // groups and brackets kept.
                            ls_str = ls_str.Substring((li_start + (nPos)));
                        }
                        else
                        {
                            ls_str = "";
                        }
                    }
                    catch (ArgumentException)
                    {
                        ls_str = "";
                    }
                }
            }
            // ls_str is reused as the result, so a branch that found nothing has already set it to
            // "".
            return ls_str;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside the '...' literal of the SQL text
        /// built here: "it's" becomes "it''s". A null stays null, and string + turns null into no
        /// text at all.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Handles a reply that may carry a fresh token. A null or empty str skips the token step,
        /// but the save steps below still run for every input, and the method returns "".
        /// Task.Delay(0) is already complete, so the await does not suspend.
        /// </summary>
        public async static Task<string> ManageResponse2(string str)
        {
            
            if (str != null && str.Length > 0)
            {
                string ls_token;

                ls_token = "";

                string[] a_value = {"",""};

                // The TK value comes from PowerMobileLib. A null or empty result leaves the stored
                // token row as it is.
                ls_token = CallMobileLib.FuncGetVerbArgStr(str, "TK", "[", "]", 1);

                if(ls_token != null && ls_token.Length > 0)
                {
                    // reads.Result blocks until the query has finished. Only the first row's
                    // InfoDetails is used.
                    var reads = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '2'");
                    if (reads.Result.Count > 0)
                    {
                        a_value = GetVerb4("Token", reads.Result[0].InfoDetails.ToString());
                        if (a_value != null)
                        {
                            // The row is rewritten only when the stored token record splits into
                            // at least 2 parts. It is then rebuilt as Token[part1,newToken],
                            // dropping any parts beyond the second.
                            if (a_value.Length >= 2)
                            {
                                // The time uses the "yyyy-MM-dd HH:mm:ss" pattern with ls_Culture,
                                // the same pattern GetParmConnect parses from token records.
                                Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + "Token[" + EscapeSqlLiteral(a_value[1]) + "," + EscapeSqlLiteral(ls_token) + "]" + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '2';");
                            }
                        }
                    }
                }
            }

            // Each save step gets the whole reply text, not arrmode. str_result is never assigned
            // again, so the method returns "".
            string mode = str;
            String str_result = "";
            // The save steps run in a fixed order: DailyAttnState first, then the three leave
            // kinds in the same order ADSLev uses.
            getSaveActivity(mode, "DailyAttnState");
            getSaveActivity(mode, "StatInfo");
            getSaveActivity(mode, "LeaveReq");
            getSaveActivity(mode, "ApprovalCond");
            await Task.Delay(0).ConfigureAwait(true);
            return str_result;
        }

        /// <summary>
        /// Handles a server reply according to the current arrmode. It returns an error text when
        /// the reply is empty or flagged as an error, the reply itself for UADS, and "" otherwise.
        /// </summary>
        public static string ManageResponse(string str)
        {
            bool lb_wsErr;
            // CheckErrorE decides whether the reply is an error. An error reply is returned
            // unchanged, so the caller sees the server's own text.
            lb_wsErr = CheckErrorE(str, false);

            if (lb_wsErr == true || str.Length == 0)
            {
                // Only an empty reply in the three registration modes gets a local message.
                // EM009-1, -2 and -3 tell RGD1, RGU1 and RGU2 apart, and Welcome.Ls_language "THA"
                // picks the Thai text. In any other mode the empty reply comes back as "", the
                // same value a handled reply returns.
                if (str.Length == 0)
                {
                    if (arrmode == "RGD1")
                    {
                        if(Welcome.Ls_language == "THA")
                            return "E[การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM009 - 1)]";
                        else
                            return "E[Mobile Invalid Connection Please try again(EM009 - 1)]";
                    }
                        
                    else if (arrmode == "RGU1")
                    {
                        if (Welcome.Ls_language == "THA")
                            return "E[การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM009 - 2)]";
                        else
                            return "E[Mobile Invalid Connection Please try again(EM009 - 2)]";
                    }
                        
                    else if (arrmode == "RGU2")
                    {
                        if (Welcome.Ls_language == "THA")
                            return "E[การเชื่อมต่อไม่สำเร็จ กรุณาลองใหม่อีกครั้ง(EM009 - 3)]";
                        else
                            return "E[Mobile Invalid Connection Please try again(EM009 - 3)]";
                    }
                }

                return str;
            }

            // One timestamp is taken for the whole reply, so rows 1, 2 and 20 share it. The
            // EmailAdmin row reads the clock again.
            string startDT = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);

            if (arrmode == "RGD1")
            {
                string ls_randomString;
                string ls_token = "";
                string ls_sender_ID = "";
                string ls_projectID = "";
                string ls_app_id = "";
        
                // Six values come from the ConnectID entry by index. Index 0 also goes into
                // st_connectID, which every insert below and later ones use. Indexes 1 and 2 go
                // into EmailAdmin[...], and indexes 3, 4 and 5 go into Token[...].
                st_connectID = getVerb("ConnectID", str, 0);
                ls_sender_ID = getVerb("ConnectID", str, 1);
                ls_projectID = getVerb("ConnectID", str, 2);

                ls_randomString = getVerb("ConnectID", str, 3);
                ls_token = getVerb("ConnectID", str, 4);
                ls_app_id = getVerb("ConnectID", str, 5);

                // The InfoTypeID values are the keys later lookups use: 1 holds Connect[...], 2
                // holds Token[...], 20 holds the registration time and 205 holds EmailAdmin[...].
                // The ItmNo values differ per row.
                // The next request reads rows 1 and 2: they are written before the reply is done.
                Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('1', '"
                                                + EscapeSqlLiteral(st_connectID) + "', '1', '', 'Connect[" + EscapeSqlLiteral(st_connectID) + "," + EscapeSqlLiteral(strDeviceName) + ",REG]', '" + startDT + "');").Wait();
                Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('2', '"
                                                + EscapeSqlLiteral(st_connectID) + "', '2', '', 'Token[" + EscapeSqlLiteral(ls_randomString) + "," + EscapeSqlLiteral(ls_token) + "," + EscapeSqlLiteral(ls_app_id) + "]', '" + startDT + "');").Wait();
                // Unlike the two inserts above, these two are not waited on before the method
                // returns. Row 20 stores startDT both as its details and as its time.
                Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('4', '"
                                                + EscapeSqlLiteral(st_connectID) + "', '20', '', '" + startDT + "', '" + startDT + "');");
                Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('15', '"
                                                + EscapeSqlLiteral(st_connectID) + "', '205', '', 'EmailAdmin[" + EscapeSqlLiteral(ls_sender_ID) + "," + EscapeSqlLiteral(ls_projectID) + "]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
            }
            else if (arrmode == "RGU1")
            {
                string ls_refcode;
                string ls_UserAlert;

                // RefCode is read at index 0 and UserAlert at index 1. Both are kept in statics
                // and nothing is written to the table.
                ls_refcode = getVerb("RefCode", str, 0);
                ls_UserAlert = getVerb("UserAlert", str, 1);

                st_otp_code = ls_refcode;
                ps_UserAlert = ls_UserAlert;
            }
            else if (arrmode == "RGU2")
            {
                string ls_Uname;
                
                // The user name goes into str_Uname and also into st_otp_code, which replaces any
                // reference code RGU1 stored there.
                ls_Uname = getVerb("UName", str, 0);
                

                str_Uname = ls_Uname;
                st_otp_code = str_Uname;
                // Row 1001 is inserted with no check for an existing row, unlike the 1507 row
                // below, which is updated when it already exists.
                Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('5', '" + EscapeSqlLiteral(st_connectID) + "', '" + "1001" + "', '', '" + EscapeSqlLiteral(ls_Uname) + "', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");

                string ls_MenuMobileAppFunc;
                // The menu setting is updated in place when a 1507 row exists and inserted
                // otherwise. A null or empty value leaves the stored setting alone. These are the
                // same steps as the SetMenu case in getSaveActivity.
                ls_MenuMobileAppFunc = getVerb("MenuMobileAppFunc", str, 0);
                if (ls_MenuMobileAppFunc != null)
                {
                    if (ls_MenuMobileAppFunc != "")
                    {
                        var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1507')");
                        if (reads.Result.Count > 0)
                        {
                            Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + EscapeSqlLiteral(ls_MenuMobileAppFunc) + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1507';");
                        }
                        else
                        {
                            Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('99992 ', '" + EscapeSqlLiteral(st_connectID) + "', '" + "1507" + "', '', '" + EscapeSqlLiteral(ls_MenuMobileAppFunc) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                        }
                    }
                }
            }
            else if (arrmode == "RGU3")
            {
                string ls_refcode;
                // RGU3 only refreshes st_otp_code with a new reference code.
                ls_refcode = getVerb("RefCode", str, 0);
                st_otp_code = ls_refcode;
            }
            else if (arrmode == "RGU4")
            {
                // do nothing
            }
            else if (arrmode == "X2N")
            {
            }
            else if (arrmode == "RFH")
            {
                // RFH and DAT run the same two steps on the same reply, Activity before Member.
                getSaveActivity(str, "Activity");
                getSaveActivity(str, "Member");
            }
            else if (arrmode == "DAT")
            {
                getSaveActivity(str, "Activity");
                getSaveActivity(str, "Member");

            }
            else if (arrmode == "GPT")
            {
                string ls_port;
                // The whole reply is kept in ps_ReturnPort before any parsing, so it survives even
                // when the port cannot be read.
                ps_ReturnPort = str;
                ls_port = getVerb("Port", str, 0);
                try
                {
                    // The port is parsed with ls_Culture. A non-number, a missing value or a value
                    // beyond Int32 sets st_port to 0: "8080" gives 8080 and "80a" gives 0.
                    st_port = int.Parse(ls_port, ls_Culture);
                }
                catch (FormatException)
                {
                    st_port = 0;
                }
                catch (ArgumentNullException)
                {
                    st_port = 0;
                }
                catch (OverflowException)
                {
                    st_port = 0;
                }

                string ls_serviceNode;
                ls_serviceNode = "";
                ls_serviceNode = getVerb("ServiceNode", str, 0);


                // server becomes the node, a dot and ls_serverDefault: ServiceNode "n2" gives
                // "n2." followed by the default. A null or empty node leaves the default alone.
                if (ls_serviceNode != null && ls_serviceNode.Length > 0)
                {
                    server = ls_serviceNode + "." + ls_serverDefault;
                }
                else
                {
                    server = ls_serverDefault;
                }
            }
            else if (arrmode == "MAIL")
            {
               
            }
            else if(arrmode == "ADS")
            {
                // ADS saves only the daily attendance part of the reply.
                getSaveActivity(str, "DailyAttnState");
            }
            else if (arrmode == "UADS")
            {
                // The caller reads what the host kept (a leave request with its number).
                return str;
            }
            else if (arrmode == "MNTF")
            {

            }
            else if (arrmode == "ADSLev")
            {
                // The three leave kinds are saved in a fixed order: StatInfo, then LeaveReq, then
                // ApprovalCond.
                getSaveActivity(str, "StatInfo");
                getSaveActivity(str, "LeaveReq");
                getSaveActivity(str, "ApprovalCond");

            }
            else if (arrmode == "UInfo")
            {
                // UInfo only refreshes the stored menu setting, with the same steps as RGU2's menu
                // update.
                getSaveActivity(str, "SetMenu");
            }
            else 
            {
                // Any mode not listed above, including a null arrmode, is treated like ADS.
                getSaveActivity(str, "DailyAttnState");
            }
            // Every handled mode except UADS returns "". The empty branches above keep RGU4, X2N,
            // MAIL and MNTF replies out of the final else, which would otherwise save them as
            // DailyAttnState.
            return "";
        }

        /// <summary>
        /// Keeps the run-number row (InfoTypeID 3) in step with a reply. In RGD1 mode it creates
        /// the row; in other modes it overwrites the row's details with the second field of the
        /// reply's CV entry.
        /// </summary>
        static void saveRunno(string str)
        {
            string ls_runno = "";
            // Any exception ends the method silently. A reply without "CV[" makes IndexOf start
            // its search at -1 and throw, and a CV entry with one field throws on [1]; either way
            // row 3 keeps its old value.
            try
            {
                if (arrmode == "RGD1")
                {
                    // Registration creates row 3 with ItmNo 3 and InfoDetails '2'.
                    Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('3', '" 
                                                    + EscapeSqlLiteral(st_connectID) + "', '3', '', '2', '" 
                                                    + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                }
                else
                {
                    int li_start = 0;
                    int li_end = 0;

                    const string v = "CV[";
                    li_start = str.IndexOf(v, 0, StringComparison.Ordinal);
                    li_end = str.IndexOf("]", li_start, StringComparison.Ordinal);

                    if ((li_end >= 0 && li_end >= 0))
                    {
                        // For "CV[a,17]" the start is 0, the ']' is at 7 and Substring(3, 4) is
                        // "a,17", so field 1 is "17".
                        ls_runno = str.Substring((li_start + (v.Length)), ((li_end) - (li_start + (v.Length)))).Split(',')[1].ToString();
                        if (ls_runno.Length > 0)
                        {
                            // The WHERE clause finds the row by the run number held in
                            // ls_parmRunno, which GetParmConnect sets in this code. If
                            // ls_parmRunno is null, the test becomes InfoDetails = '' or
                            // InfoDetails like '%%', and '%%' matches every non-null value.
                            Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + EscapeSqlLiteral(ls_runno) + "',InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '3' and (InfoDetails ='" + EscapeSqlLiteral(ls_parmRunno) + "' or InfoDetails like '%" + EscapeSqlLiteral(ls_parmRunno) + "%');");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rewrites row 3 with the larger of two numbers: the stored counter minus one, and
        /// ls_runnoCC. Stored 10 with CC 7 writes 9; stored 10 with CC 12 writes 12. Nothing is
        /// written in RGD1 mode or when either number is 0, for example a stored 1 or a CC of 0.
        /// </summary>
        static void saveRunnoNotComplete()
        {
            Int32 byt_runno = 0;
            Int32 byt_ccrunno = 0;
            string ls_runno = "";
            string ls_value = "";

            var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('3')");
            if (reads.Result.Count > 0)
            {
                // Row 3 holds either a plain number or text that is read with getVerb("RunNo",
                // value, 1). GetParmConnect uses the same rule.
                ls_value = reads.Result[0].InfoDetails;
                int runnoCounter;
                if (int.TryParse(ls_value, out runnoCounter))
                {
                    ls_runno = runnoCounter.ToString();
                }
                else
                {
                    ls_value = getVerb("RunNo", ls_value, 1);
                    ls_runno = ls_value;
                }
            }

            if (arrmode != "RGD1")
            {
                // Both values must be numeric text. Convert.ToInt32 throws on anything else, and
                // this method does not catch the exception.
                byt_runno = Convert.ToInt32(ls_runno) - 1;
                byt_ccrunno = Convert.ToInt32(ls_runnoCC);

                if (byt_runno != 0 && byt_ccrunno != 0)
                {
                    if (byt_ccrunno <= byt_runno)
                    {
                        Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + byt_runno.ToString() + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '3';");
                    }
                    else
                    {
                        Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + byt_ccrunno.ToString() + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '3';");
                    }
                }

            }
        }

        static string getEncryptString(string key, string original)
        {
            // Encrypts with PowerMobile.MBFuncMWCrypto, using the encrypt action and the fixed
            // arguments written here on every call.
            return PowerMobile.MBFuncMWCrypto(original, PowerMobile.cryptoAction.actionEncrypt, "", 2, "YOUR_CRYPTO_KEY");
        }
        public static string getCypherText(string paintext)
        {
            // Uses the same action and fixed arguments as getEncryptString, but goes through
            // MBFuncDirectCrypto, which takes one more empty argument.
            return PowerMobile.MBFuncDirectCrypto(paintext, PowerMobile.cryptoAction.actionEncrypt, "", 2, "", "YOUR_CRYPTO_KEY");
        }

        /// <summary>
        /// Fills ls_parmConnectID, ls_parmToken and ls_parmRunno from rows 1, 2 and 3 of
        /// M2MobileInfo. parm selects one of them or "All". A null, empty or unknown parm, or a
        /// missing row, leaves the statics as they were.
        /// </summary>
        public static void GetParmConnect(String parm)
        {
            String ls_value;

            if (parm != null && parm.Length > 0)
            {
                if (parm.Equals("ConnectID"))
                {
                    var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1')");
                    if (reads.Result.Count > 0)
                    {
                        ls_value = reads.Result[0].InfoDetails;
                        // Index 0 of the Connect[...] record is the connect ID that RGD1 stored.
                        ls_value = getVerb("Connect", ls_value, 0);
                        ls_parmConnectID = ls_value;
                    }
                }
                else if (parm.Equals("Token"))
                {
                    var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('2')");
                    if (reads.Result.Count > 0)
                    {
                        string lstr_timezone;
                        DateTime ldtto_timezone;

                        lstr_timezone = "";
                        ldtto_timezone = DateTime.Now;

                        ls_value = reads.Result[0].InfoDetails;

                        // Index 2 of the token record is read as a "yyyy-MM-dd HH:mm:ss" time, in
                        // the same format the writers use.
                        lstr_timezone = getVerb("Token", ls_value, 2);

                        try
                        {
                            ldtto_timezone = DateTime.ParseExact(lstr_timezone, "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                        }
                        catch (ArgumentNullException)
                        {
                            ldtto_timezone = DateTime.Now;
                        }
                        catch (FormatException)
                        {
                            ldtto_timezone = DateTime.Now;
                        }


                        // Once that time has passed, the value at index 1 is used; until then,
                        // index 0. A missing or unparsable time falls back to DateTime.Now read a
                        // moment before this comparison, so the choice then rests on the clock
                        // moving between the two reads.
                        if (System.DateTime.Now > ldtto_timezone)
                        {
                            ls_parmToken = getVerb("Token", ls_value, 1);
                        }
                        else
                        {
                            ls_parmToken = getVerb("Token", ls_value, 0);
                        }
                    }
                }
                else if (parm.Equals("Runno"))
                {
                    var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('3')");
                    if (reads.Result.Count > 0)
                    {
                        ls_value = reads.Result[0].InfoDetails;
                        int runnoCounter;
                        // A plain number is used as it is, as saveRunnoNotComplete writes it;
                        // other text goes through getVerb("RunNo", ..., 1).
                        if (int.TryParse(ls_value, out runnoCounter))
                        {
                            ls_parmRunno = runnoCounter.ToString();
                        }
                        else
                        {
                            ls_value = getVerb("RunNo", ls_value, 1);
                            ls_parmRunno = ls_value;
                            return;
                        }
                        
                    }
                }
                else if (parm.Equals("All"))
                {
                    // One query loads all three rows. The loop sorts them by InfoTypeID, formatted
                    // as text with ls_Culture, and when a type has several rows the last one read
                    // wins.
                    var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1','2','3')");
                    if (reads.Result.Count > 0)
                    {
                        for (int xxx = 0; xxx < (reads.Result.Count); xxx++)
                        {
                            if (reads.Result[xxx].InfoTypeID.ToString(ls_Culture) == "3")
                            {
                                ls_value = reads.Result[xxx].InfoDetails;
                                int runnoCounter;
                                if (int.TryParse(ls_value, out runnoCounter))
                                {
                                    ls_parmRunno = runnoCounter.ToString();
                                }
                                else
                                {
                                    ls_value = getVerb("RunNo", ls_value, 1);
                                    ls_parmRunno = ls_value;
                                }
                            }
                            else if (reads.Result[xxx].InfoTypeID.ToString(ls_Culture) == "2")
                            {
                                // The Token branch repeats the single-parm logic on the current
                                // row: a time that has passed selects index 1, otherwise index 0.
                                if (reads.Result.Count > 0)
                                {
                                    string lstr_timezone;
                                    DateTime ldtto_timezone;

                                    lstr_timezone = "";
                                    ldtto_timezone = DateTime.Now;

                                    ls_value = reads.Result[xxx].InfoDetails;

                                    lstr_timezone = getVerb("Token", ls_value, 2);

                                    try
                                    {
                                        ldtto_timezone = DateTime.ParseExact(lstr_timezone, "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                                    }
                                    catch (ArgumentNullException)
                                    {
                                        ldtto_timezone = DateTime.Now;
                                    }
                                    catch (FormatException)
                                    {
                                        ldtto_timezone = DateTime.Now;
                                    }

                                    if (System.DateTime.Now > ldtto_timezone)
                                    {
                                        ls_parmToken = getVerb("Token", ls_value, 1);
                                    }
                                    else
                                    {
                                        ls_parmToken = getVerb("Token", ls_value, 0);
                                    }
                                }
                            }
                            else if (reads.Result[xxx].InfoTypeID.ToString(ls_Culture) == "1")
                            {
                                ls_value = reads.Result[xxx].InfoDetails;
                                ls_value = getVerb("Connect", ls_value, 0);
                                ls_parmConnectID = ls_value;
                            }
                        }
                    }
                }
            }
        }

        public static void viewData()
        {
            // The three ls_parm values are refreshed from storage first, so st_connectID below
            // takes the stored connect ID. When row 1 is missing, it takes the previous value
            // instead.
            GetParmConnect("All");

            Hexsha256(AndroidID);


            string ls_connectID = ls_parmConnectID;
            string ls_token = Hexsha256(ls_parmToken);
            string ls_runno = ls_parmRunno;

            // st_connectID is the value that the M2MobileInfo inserts in ManageResponse and
            // getSaveActivity write as ConnectID.
            st_connectID = ls_connectID;
        }

        /// <summary>
        /// Passes one reply to a save step chosen by ls_cond. Activity and Member pull DT entries
        /// apart here; the other kinds go whole to their helper. An unknown ls_cond does nothing.
        /// </summary>
        static void getSaveActivity(string as_str, string ls_cond)
        {
            string ls_str;
            ls_str = as_str;

            string ls_data = "";
            int li_count;
            int li_counter;

            if (ls_cond == "Activity")
            {
                // Each DT entry is split again, and only its first piece is saved, and only when
                // it is not blank. The inner loop exists just to reach index 0 and breaks there.
                string[] astr_data = getVerbArr("DT", "]]", ls_str, -1, ", Activity");
                li_count = astr_data.Length;
                for (li_counter = 0; li_counter < li_count; li_counter++)
                {
                    ls_data = "";
                    string[] astr_data2 = getVerbArr("", "", astr_data[li_counter].ToString(ls_Culture), 0, ", Member");
                    Int32 li_count2;
                    Int32 li_counter2;

                    li_count2 = astr_data2.Length;
                    for (li_counter2 = 0; li_counter2 < li_count2; li_counter2++)
                    {
                        if (li_counter2 == 0)
                        {
                            ls_data = astr_data2[li_counter2];
                            if (ls_data.Trim().Length > 0)
                            {
                                saveValue(ls_data);
                            }
                            break;
                        }
                    }

                };
            }
            else if (ls_cond == "Member")
            {
                string[] astr_data = getVerbArr("DT", "]]", ls_str, -1, ", Member");
                li_count = astr_data.Length;
                for (li_counter = 0; li_counter < li_count; li_counter++)
                {
                    // Index 0 of the Member split is skipped, and only later entries are saved.
                    if (li_counter > 0)
                    {
                        ls_data = "";
                        if (li_counter == li_count - 1)
                        {
                            // The final entry loses only its first character, and every earlier
                            // one also loses its last two. A 10-character middle entry keeps
                            // characters 1 to 7, and a 10-character final entry keeps characters 1
                            // to 9.
                            ls_data = astr_data[li_counter].Substring(1, astr_data[li_counter].Length - 1);
                        }
                        else
                        {
                            ls_data = astr_data[li_counter].Substring(1, astr_data[li_counter].Length - 3);
                        }
                        if (ls_data.Trim().Length > 0)
                        {
                            // Entries that contain "MemberName[" go to the two-argument saveValue
                            // with 18, and all others use the one-argument form.
                            if (ls_data.Contains("MemberName["))
                            {
                                saveValue(ls_data, 18);
                            }
                            else
                            {
                                saveValue(ls_data);
                            }
                        }
                    }
                }
            }
            else if (ls_cond == "DailyAttnState")
            {
                // The remaining kinds pass the whole reply on unchanged. Each helper finds its own
                // part of it.
                saveADSValue(ls_str);
            }
            else if (ls_cond == "LeaveReq")
            {
                saveLeveValue(ls_str);
            }
            else if (ls_cond == "StatInfo")
            {
                saveLeveValue2(ls_str);
            }
            else if (ls_cond == "ApprovalCond")
            {
                saveLeveValue3(ls_str);
            }
            else if (ls_cond == "SetMenu")
            {
                string ls_MenuMobileAppFunc;
                // A null or empty menu value leaves the 1507 row untouched. When a value is
                // present, the row is updated if it exists and inserted with ItmNo '99992 ' if it
                // does not.
                ls_MenuMobileAppFunc = getVerb("MenuMobileAppFunc", ls_str, 0);
                if (ls_MenuMobileAppFunc != null)
                {
                    if (ls_MenuMobileAppFunc != "")
                    {
                        var reads = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1507')");
                        if (reads.Result.Count > 0)
                        {
                            Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + EscapeSqlLiteral(ls_MenuMobileAppFunc) + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1507';");
                        }
                        else
                        {
                            Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('99992 ', '" + EscapeSqlLiteral(st_connectID) + "', '" + "1507" + "', '', '" + EscapeSqlLiteral(ls_MenuMobileAppFunc) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                        }
                    }
                }
            }
        }
    }
}
