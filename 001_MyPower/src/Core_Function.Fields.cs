/*
 * Keeps the static state shared by the mobile-service calls, plus the helpers that read and react
 * to service responses. Responses use a bracketed Verb[arg,arg] text form: GetVerb4 splits out a
 * group's top-level arguments, while saveToken and CheckErrorE pull single arguments through the
 * shared PowerMobile instance. SaveTKandCV first stores any token and run number a response
 * carries, then swaps an RC[E error for a localized E[...] message. Logdatabase, getRunno and
 * saveToken read or write the local M2TaskActivity and M2MobileInfo tables. Every field is static,
 * so all callers share and see one another's values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MyPower;
using Plugin.Media;
using PowerMobileLib;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// One PowerMobile instance serves every helper here; saveToken and CheckErrorE call its
        /// FuncGetVerbArgStr to pull a single bracketed argument out of a response.
        /// </summary>
        public static PowerMobile CallMobileLib = new PowerMobile();

        private static string ls_runnoCC = "";
        private static string ls_ErrCodeCV = "";
        public static string ls_keyTxt = "";
        private static string ls_RQEncrypt = "";
        private static string[] ls_CCR = new string[2] { "", "" };
        private static string ls_CC = "";
        private static string ls_RQ = "";
        private static string ls_ProCCOrCCR = "CC";
        /// <summary>
        /// SaveTKandCV compares this with "THA" alongside Welcome.Ls_language; a match in either
        /// one selects the Thai messages.
        /// </summary>
        private static string ls_language = "";
        private static string Date2 = "";
        private static string ls_RecordType3 = "3";
        private static string AndroidID = "";
        private static string strDeviceName = Xamarin.Essentials.DeviceInfo.Name;
        private static int port = 0;
        private static string ls_OTPMethod = "";
        private static string ls_Value = "";
        private static string ls_CCRQ = "";

        private static string ls_Latitude = "";
        private static string ls_Longitude = "";
        private static string ls_Altitude = "";
        private static string ls_AdminArea = "";
        private static string ls_CountryCode = "";
        private static string ls_CountryName = "";
        private static string ls_FeatureName = "";
        private static string ls_Locality = "";
        private static string ls_PostalCode = "";
        private static string ls_SubAdminArea = "";
        private static string ls_SubLocality = "";
        private static string ls_SubThoroughfare = "";
        private static string ls_Thoroughfare = "";
        private static string ls_PlacemarkAll = "";
        public static string server = "";
        public static int ls_TokenFlag = 0;
        // The setting MYPOWER_SERVER=host:port, read once at start, points the SOAP URL (plain http)
        // and the document socket's host at that server; without it the code's own addresses stay.
        private static string ls_serverSetting = Environment.GetEnvironmentVariable("MYPOWER_SERVER");
        /// <summary>
        /// Static initialisers run in textual order, so ls_serverSetting has to stay declared above
        /// this field and url, or both would read null and take their fixed defaults. Only the part
        /// before the first colon is kept: MYPOWER_SERVER=myhost:8080 gives "myhost".
        /// </summary>
        public static string ls_serverDefault = string.IsNullOrEmpty(ls_serverSetting) ? "MobileChnl.app-host.example" : ls_serverSetting.Split(':')[0];

        /// <summary>
        /// The whole setting text, port included, sits between the scheme and
        /// /SaSWebService/SaSHostService; a value without a colon falls back to http's default
        /// port.
        /// </summary>
        private static string url = string.IsNullOrEmpty(ls_serverSetting) ? "https://app-host.example/SaSWebService/SaSHostService" : "http://" + ls_serverSetting + "/SaSWebService/SaSHostService";
        private static string action = "ReqMobileService";
        private static string soapAction = "http://tempuri.org/ISaSHostServiceC/ReqMobileService";
        private static Dictionary<string, string> parms = new Dictionary<string, string>();
        /// <summary>
        /// saveToken formats InfoDateTime with this fixed en-US culture, so the stamp uses the
        /// Gregorian calendar whatever culture the device runs.
        /// </summary>
        private static CultureInfo ls_Culture = new CultureInfo("en-US");

        /// <summary>
        /// Returns one top-level argument of the first Verb[...] group, or the group's whole inner
        /// text for index -1. Example: Verb "Token" with str1 "A[1]Token[x,[y,z],w]B" has inner
        /// text "x,[y,z],w"; index 0 gives "x", index 1 gives "[y,z]". An empty Verb or str1, or no
        /// "Verb[" in str1, gives an empty string.
        /// </summary>
        public static string GetVerb4(string Verb, string str1, int index)
        {
            string ls_result;
            if (!string.IsNullOrEmpty(Verb) && !string.IsNullOrEmpty(str1))
            {
                ls_result = "";
                try
                {
                    // This is a plain substring search, so a longer name ending in Verb matches
                    // too: "Token[" is found inside "XToken[", and only the first occurrence
                    // counts.
                    int li_start = str1.IndexOf(Verb + "[");

                    if (li_start >= 0)
                    {
                        string as_temp2 = "";
                        str1 = str1.Substring(li_start + Verb.Length + 1, str1.Length - li_start - (Verb.Length + 1));
                        // The level starts at 1 for the bracket just skipped. Each '[' adds one
                        // and each ']' subtracts one, and the loop stops at the ']' that brings
                        // the level back to 0, leaving ls_i at that bracket's index; in
                        // "x,[y,z],w]B" that is 9.
                        int li_level = 1;
                        int ls_i = -1;
                        foreach (var item in str1)
                        {
                            ls_i = ls_i + 1;
                            if (item == '[')
                            {
                                li_level = li_level + 1;
                            }
                            if (item == ']')
                            {
                                li_level = li_level - 1;
                                if (li_level == 0)
                                {
                                    break;
                                }
                            }
                        }


                        // When nothing follows "Verb[", the loop never runs and ls_i stays -1.
                        // Substring then throws ArgumentOutOfRangeException, which the catch turns
                        // into an empty string.
                        str1 = str1.Substring(0, ls_i);
                        if (index == -1)
                        {
                            ls_result = str1;
                            return ls_result;
                        }

                        // The level now starts at 0, so only commas outside every nested bracket
                        // become the "|,|" marker: "x,[y,z],w" turns into "x|,|[y,z]|,|w", which
                        // splits into three arguments.
                        li_level = 0;
                        ls_i = -1;
                        foreach (var s in str1)
                        {
                            ls_i = ls_i + 1;
                            if (s == '[')
                            {
                                li_level = li_level + 1;
                            }
                            if (s == ']')
                            {
                                li_level = li_level - 1;
                            }
                            if (li_level == 0 && s == ',')
                            {
                                as_temp2 = as_temp2 + "|,|";
                            }
                            else
                            {
                                as_temp2 = as_temp2 + s;
                            }
                        }
                        as_temp2 = as_temp2.Split(new string[] { "|,|" }, StringSplitOptions.None)[index];
                        ls_result = as_temp2;
                        return ls_result;

                    }
                    ls_result = string.Empty;
                    return ls_result;
                }
                catch (ArgumentOutOfRangeException)
                {
                    ls_result = string.Empty;
                    return ls_result;
                }
                catch (ArgumentNullException)
                {
                    ls_result = string.Empty;
                    return ls_result;
                }
                catch (ArgumentException)
                {
                    ls_result = string.Empty;
                    return ls_result;
                }

            }
            return string.Empty;
        }
        
        /// <summary>
        /// Runs the same two-pass parse as the overload above but returns every top-level argument.
        /// "Token[a,b]" gives ["a","b"] and "Token[]" gives one empty element, [""]. A missing
        /// verb, empty input or an argument exception during parsing gives an empty array;
        /// saveToken checks the length of this result.
        /// </summary>
        public static string[] GetVerb4(string Verb, string str1)
        {
            if (!string.IsNullOrEmpty(Verb) && !string.IsNullOrEmpty(str1))
            {
                string as_temp2 = "";

                try
                {
                    int li_start = str1.IndexOf(Verb + "[");

                    if (li_start >= 0)
                    {
                        str1 = str1.Substring(li_start + Verb.Length + 1, str1.Length - li_start - (Verb.Length + 1));
                        int li_level = 1;
                        int ls_i = -1;
                        foreach (var item in str1)
                        {
                            ls_i = ls_i + 1;
                            if (item == '[')
                            {
                                li_level = li_level + 1;
                            }
                            if (item == ']')
                            {
                                li_level = li_level - 1;
                                if (li_level == 0)
                                {
                                    break;
                                }
                            }
                        }


                        str1 = str1.Substring(0, ls_i);

                        li_level = 0;
                        ls_i = -1;
                        foreach (var s in str1)
                        {
                            ls_i = ls_i + 1;
                            if (s == '[')
                            {
                                li_level = li_level + 1;
                            }
                            if (s == ']')
                            {
                                li_level = li_level - 1;
                            }
                            if (li_level == 0 && s == ',')
                            {
                                as_temp2 = as_temp2 + "|,|";
                            }
                            else
                            {
                                as_temp2 = as_temp2 + s;
                            }
                        }
                        return as_temp2.Split(new string[] { "|,|" }, StringSplitOptions.None);
                    }
                    return Array.Empty<string>();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return Array.Empty<string>();
                }
                catch (ArgumentNullException)
                {
                    return Array.Empty<string>();
                }
                catch (ArgumentException)
                {
                    return Array.Empty<string>();
                }

            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// Inserts one M2TaskActivity row in which only ActivityTopic and ActivityDetail come from
        /// the caller. Every other column gets the fixed value set above, and all values go in as
        /// quoted text.
        /// </summary>
        public static void Logdatabase(string ActivityTopic, string ActivityDetail)
        {
            string ls_RecordGrp = "";
            string ls_TaskScheduleID = "0";
            string ls_RecordType = "1";
            string ls_ParentItmNo = "0";
            string ls_TaskDataTypeID = "";
            string ls_RecordDataType = "";
            string ls_RefTaskFlowCtrlID = "0";
            string ls_DispOrder = "1";
            string ls_ActivityDateFrom = "";
            string ls_ActivityDateTo = "";
            string ls_TimeFrom = "";
            string ls_TimeTo = "";
            string ls_PriorityLevel = "1";
            string ls_PropertyDataValue = "";
            string ls_ActivityNote = "";
            string ls_ActiveFlag = "0";
            string ls_ApprStatus = "";
            string ls_ProcStatus = "";
            string ls_MobileEditFlag = "";
            // Stores local time in ticks, written as text. The two reads are separate, so
            // CreateDatetime and UpdateDatetime can differ by a few ticks.
            string ls_CreateDatetime = DateTime.Now.Ticks.ToString();
            string ls_UpdateDatetime = DateTime.Now.Ticks.ToString();
            string ls_UpdateConnectID = "";

            // A null topic or detail becomes an empty string, and each single quote is doubled so
            // it stays inside the SQL literal: "it's" is written as 'it''s'.
            string sql = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic" +
                ",ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus" +
                ",CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                "VALUES ('" + ls_RecordGrp + "' , '" + ls_TaskScheduleID + "' , '" + ls_RecordType + "' , '" + ls_ParentItmNo + "' , '" +
                        ls_TaskDataTypeID + "' , '" + ls_RecordDataType + "' , '" + ls_RefTaskFlowCtrlID + "' , '" + ls_DispOrder + "' , '" +
                        (ActivityTopic ?? "").Replace("'", "''") + "' , '" + (ActivityDetail ?? "").Replace("'", "''") + "', '" + ls_ActivityDateFrom + "', '" + ls_ActivityDateTo + "', '" + ls_TimeFrom + "', '" +
                        ls_TimeTo + "', '" + ls_PriorityLevel + "', '" + ls_PropertyDataValue + "', '" + ls_ActivityNote + "', '" + ls_ActiveFlag + "', '" +
                        ls_ApprStatus + "', '" + ls_ProcStatus + "', '" + ls_CreateDatetime + "', '" + ls_MobileEditFlag + "', '" + ls_UpdateDatetime + "', '" +
                        ls_UpdateConnectID + "');";

            Database.sqlCommandM2TaskActivity(sql);
        }

        /// <summary>
        /// Reads the first M2MobileInfo row with InfoTypeID '3'. If its InfoDetails is a plain
        /// integer, the number is returned reformatted ("007" gives "7"); otherwise the text goes
        /// to getVerb with "RunNo" and 1. With no row the result is an empty string, and .Result
        /// blocks the calling thread until the query finishes.
        /// </summary>
        public static string getRunno()
        {
            string ls_runno = "";
            string ls_Details = "";
            var lr_Result = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('3')").Result;
            if (lr_Result.Count > 0)
            {
                ls_Details = lr_Result[0].InfoDetails;
                int ls_result;
                if (int.TryParse(ls_Details, out ls_result))
                {
                    ls_runno = ls_result.ToString();
                }
                else
                {
                    ls_Details = getVerb("RunNo", ls_Details, 1);
                    ls_runno = ls_Details;
                }
            }
            return ls_runno;
        }

        /// <summary>
        /// Rotates the stored token pair: the second argument of the stored Token[...] record moves
        /// to first place and the response's TK argument becomes the second. For example, stored
        /// "Token[a,b]" and a response with TK[c] leave "Token[b,c]". Null or empty input, an empty
        /// TK value or no row with InfoTypeID '2' change nothing.
        /// </summary>
        private static void saveToken(string str)
        {
            if (str != null && str.Length > 0)
            {

                string ls_token = "";
                string[] ls_PreToken = new string[2] { "", "" };
                //Get token from str
                ls_token = CallMobileLib.FuncGetVerbArgStr(str, "TK", "[", "]", 1);
                //If not blank or null then update the stored token
                if (ls_token != null && ls_token.Length > 0)
                {
                    var lr_Result = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '2'").Result;
                    if (lr_Result.Count > 0)
                    {
                        ls_PreToken = GetVerb4("Token", lr_Result[0].InfoDetails.ToString());
                        // The update only happens when the stored record parses to at least two
                        // arguments; with fewer, the new token is dropped and the stored one
                        // stays.
                        if (ls_PreToken != null && ls_PreToken.Length >= 2)
                        {
                            // Both values have their single quotes doubled for the SQL literal,
                            // and InfoDateTime is written as yyyy-MM-dd HH:mm:ss under ls_Culture.
                            Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = 'Token[" + ls_PreToken[1].Replace("'", "''") + "," + ls_token.Replace("'", "''") + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '2';");
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Stores the token and run number a response carries. It then returns the response
        /// unchanged, or, when the response holds an RC[E error, a replacement E[message(code)]
        /// string. The code and display message come from getErrorCode at positions 0 and 1.
        /// </summary>
        private static string SaveTKandCV(string ls_str)
        {
            string ls_errcode = "";
            string ls_DisplayMsg = "";

            ls_errcode = getErrorCode(ls_str, 0);
            ls_DisplayMsg = getErrorCode(ls_str, 1);

            // Saving happens before any rewriting, so an error response still updates the stored
            // token and run number when it carries them.
            saveToken(ls_str);

            saveRunno(ls_str);
            // The search for "RC[E" is ordinal; a response without it is returned exactly as
            // passed in.
            if (ls_str.IndexOf("RC[E", StringComparison.Ordinal) > -1)
            {
                // E303 and E124 give the same invalid-license message, with the trimmed code
                // appended in parentheses: "E[Invalid app license no. specified(E303)]".
                if (ls_errcode.Trim() == "E303")
                {
                    if (ls_language == "THA" || Welcome.Ls_language == "THA")
                    {
                        ls_str = "E[รหัสใช้งานไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                    }
                    else
                    {
                        ls_str = "E[Invalid app license no. specified(" + ls_errcode.Trim() + ")]";
                    }

                }
                else if (ls_errcode.Trim() == "E124")
                {
                    if (ls_language == "THA" || Welcome.Ls_language == "THA")
                    {
                        ls_str = "E[รหัสใช้งานไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                    }
                    else
                    {
                        ls_str = "E[Invalid app license no. specified(" + ls_errcode.Trim() + ")]";
                    }
                }
                else if (ls_errcode.Trim() == "E305")
                {
                    // E305 is split by the display message: "0006" gives the user-reference
                    // message, "0005" the OTP message, and anything else the generic invalid-code
                    // message.
                    if (ls_DisplayMsg == "0006")
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            ls_str = "E[รหัสใช้งาน user ไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                        }
                        else
                        {
                            ls_str = "E[Invalid user reference info. for request(" + ls_errcode.Trim() + ")]";
                        }
                    }
                    else if (ls_DisplayMsg == "0005")
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            ls_str = "E[OTP. ไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                        }
                        else
                        {
                            ls_str = "E[Invalid OTP.(" + ls_errcode.Trim() + ")]";
                        }

                    }
                    else
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            ls_str = "E[รหัสไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                        }
                        else
                        {
                            ls_str = "E[Invalid Code(" + ls_errcode.Trim() + ")]";
                        }
                    }
                }
                else if (ls_errcode.Trim() == "E306")
                {
                    // E306 gives the OTP message only for display message "0002"; every other
                    // value gets the generic invalid-code message.
                    if (ls_DisplayMsg == "0002")
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            ls_str = "E[OTP. ไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                        }
                        else
                        {
                            ls_str = "E[Invalid OTP.(" + ls_errcode.Trim() + ")]";
                        }
                    }
                    else
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            ls_str = "E[รหัสไม่ถูกต้อง(" + ls_errcode.Trim() + ")]";
                        }
                        else
                        {
                            ls_str = "E[Invalid Code(" + ls_errcode.Trim() + ")]";
                        }
                    }
                }
                else
                {
                    if (ls_language == "THA" || Welcome.Ls_language == "THA")
                    {
                        ls_str = "E[การเชื่อมข้อมูลไม่สำเร็จ(" + ls_errcode.Trim() + ")]";
                    }
                    else
                    {
                        ls_str = "E[Mobile Invalid Connection(" + ls_errcode.Trim() + ")]";
                    }

                }
            }

            return ls_str;
        }

        /// <summary>
        /// Decides whether a response counts as failed. In run-number mode (lb_CheckRunNo true and
        /// arrmode not "RGD1"), failure means the CV argument is empty; otherwise failure means the
        /// E argument is non-empty. ls_str is reused to hold the extracted argument.
        /// </summary>
        public static bool CheckErrorE(string ls_str, bool lb_CheckRunNo = false)
        {
            // This is a substring test anywhere in the response, so a longer code such as "E1060"
            // also matches. The insert sets only ActivityTopic, to 'Delete', and it runs before
            // the failure test, whatever that test returns.
            if (ls_str.Contains("E106") || ls_str.Contains("E108") || ls_str.Contains("E110"))
            {
                string sql = "INSERT INTO M2TaskActivity (ActivityTopic) VALUES ('Delete');";
                Database.sqlCommandM2TaskActivity(sql);
            }

            // With arrmode "RGD1" the CV test is skipped even when lb_CheckRunNo is true, and the
            // E test below applies instead.
            if (lb_CheckRunNo && arrmode != "RGD1")
            {
                ls_str = CallMobileLib.FuncGetVerbArgStr(ls_str, "CV", "[", "]", 1);
                if (ls_str.Length == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                ls_str = CallMobileLib.FuncGetVerbArgStr(ls_str, "E", "[", "]", 1);
                if (ls_str.Length > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
