/*
 * Builds comma-separated request lines for a mobile backend, wraps each one with a connection
 * header, encrypts it, posts it as a SOAP call and hands back the decrypted reply or a bracketed
 * "E[...]" error text. SetupRequest and SetupRequest2 pick the request text by mode and pass it
 * through CommGateway and then ManageResponse. CommGateway first resends any request queued in
 * M2MobileInfo under ItmNo 10000, then sends the current one, and queues a failed send for later.
 * All steps share static fields such as arrmode, ls_RQEncrypt, ls_keyTxt, the connection
 * parameters and the location strings, so concurrent calls would read and overwrite the same
 * values. Get_Location fills the location strings that most requests embed in their Location[...]
 * part.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Xml;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.IO.Compression;
using Matcha.BackgroundService;
using MyPower.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// Backing field for Database; stays null until the property is first read.
        /// </summary>
        private static TodoItemDatabase database;

        private static string ps_RequestPort;
        private static string ps_ReturnPort;
        private static string strCC;
        private static string strRQ;
        /// <summary>
        /// Raw reply of the last SOAP call made by CommGateway, kept between its resend and main
        /// send steps.
        /// </summary>
        private static string result1;
        private static string result;
        /// <summary>
        /// Mode of the request being built; SetupRequest rewrites the OTP and Lev variants to their
        /// base mode here, and CheckWebServiceResonse reads it afterwards.
        /// </summary>
        private static string arrmode;
        private static string str_Uname;
        private static string st_connectID;
        private static string st_otp_code;
        private static string ps_UserAlert;
        private static int st_port;
        private static int st_PermsFinger;
        /// <summary>
        /// ls_code, ls_user and ls_pass keep the RGU1 credentials so that a later RGU2 call can
        /// resend them; the three ls_parm fields are read right after GetParmConnect calls in this
        /// file.
        /// </summary>
        private static string ls_code, ls_user, ls_pass, ls_parmConnectID, ls_parmToken, ls_parmRunno;

        /// <summary>
        /// Creates the database wrapper on first access and returns the same instance on every
        /// later access.
        /// </summary>
        public static TodoItemDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new TodoItemDatabase();
                }

                return database;
            }

        }

        /// <summary>
        /// The ls_ properties below only expose the private fields to other code, with no checks on
        /// get or set.
        /// </summary>
        public static string ls_st_connectID
        {
            get { return st_connectID; }
            set { st_connectID = value; }
        }
        public static string ls_st_otp_code
        {
            get { return st_otp_code; }
            set { st_otp_code = value; }
        }
        public static string ls_ps_UserAlert
        {
            get { return ps_UserAlert; }
            set { ps_UserAlert = value; }
        }

        public static int ls_st_port
        {
            get { return st_port; }
            set { st_port = value; }
        }

        public static int ls_st_PermsFinger
        {
            get { return st_PermsFinger; }
            set { st_PermsFinger = value; }
        }

        /// <summary>
        /// Builds ls_RQEncrypt as "connectID,module,verb,Parm[...]", usually followed by
        /// Location[lat,long,alt,Place[...]], picked by mode. verb carries mode-specific
        /// comma-separated arguments. RGD1 and RGD1_OTP send straight away with the fixed prefix
        /// 9999999. Every other mode first loads the connect ID and then sends once at the end,
        /// except EndPort, which can return early. The value returned is whatever ManageResponse
        /// makes of the CommGateway reply.
        /// </summary>
        public static async Task<string> SetupRequest(string mode, string verb, string ls_itmNo = "")
        {
            Language();
            string strResult = ""; //return of CommGateway
            // Escapes HTML-special characters such as <, & and quotes in the device name before it
            // is embedded in the request text.
            strDeviceName = HttpUtility.HtmlEncode(strDeviceName);
            AndroidID = GetDevicesID();
            // The stored device ID is used with dashes turned into colons, so "ab-cd" becomes
            // "ab:cd".
            AndroidID = AndroidID.Replace("-", ":");
            arrmode = mode;



            if (arrmode == "RGD1") //mode = REG
            {
                // Clears the connect ID; the registration line carries the literal 9999999 in its
                // place.
                ls_parmConnectID = "";
                // Parm holds device name, verb and OTP method in that order.
                ls_RQEncrypt = "9999999,M01,REG,Parm[" + strDeviceName + "," + verb + "," + ls_OTPMethod + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                strResult = CommGateway(ls_RQEncrypt, "");
                strResult = ManageResponse(strResult);
            }
            else if (arrmode == "RGD1_OTP") //mode = REG,nextStep = OTP
            {
                // Switches back to the plain registration mode so that later checks of arrmode
                // treat the OTP step as RGD1.
                arrmode = "RGD1";
                ls_parmConnectID = string.Empty;
                if (verb.Length > 0)
                {
                    // The OTP value goes in the third Parm slot and the second slot is left empty,
                    // unlike the first step, which puts verb in the second slot.
                    ls_RQEncrypt = "9999999,M01,REG,Parm[" + strDeviceName + ",," + verb + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                    strResult = CommGateway(ls_RQEncrypt, "");
                    strResult = ManageResponse(strResult);
                }
                else
                {
                    // With no OTP, CommGateway is called with an empty request and empty data,
                    // which still lets it resend a queued request or reach the service.
                    strResult = CommGateway("", ""); //call CommGateway to check connect
                    strResult = ManageResponse(strResult);
                }
            }
            else 
            {
                // Extra DT[...] block that CommGateway appends after the encrypted RQ part; only
                // UADS fills it.
                string ls_parm = "";
                // Loads the connect ID into ls_parmConnectID, which every request below uses as
                // its prefix.
                GetParmConnect("ConnectID");
                if (arrmode == "RGD2") //mode = UNR
                {
                    ls_RQEncrypt = ls_parmConnectID + ",M02,UNR,Parm[],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                }
                else if (arrmode == "RGU1") //distinct mode last 2 alphabet
                {
                    //RGU1(regis mode = 1), RGU2(regis mode = 2)
                    string[] arrStr = new string[1];
                    string st_CmpCode = "";
                    string st_Username = "";
                    string st_Password = "";
                    string st_Code = "";
                    if(verb!= null)
                    {
                        arrStr = verb.Split(',');
                    }

                    // verb must be "company,user,password" with an optional fourth code, so none
                    // of these values may contain a comma. For example, "C01,u1,pw" gives three
                    // parts and an empty code, while five or more parts drop the code.
                    if(arrStr.Length >= 3)
                    {
                        st_CmpCode = arrStr[0];
                        // Credentials are kept in the shared fields even when blank; RGU2 checks
                        // them again before using them.
                        ls_code = st_CmpCode;
                        st_Username = arrStr[1];
                        ls_user = st_Username;
                        st_Password = arrStr[2];
                        ls_pass = st_Password;
                        if (arrStr.Length == 4)
                        {
                            st_Code = arrStr[3];
                        }
                    }
                    
                    // User name and password are sent as SHA-256 hex, and company and code as
                    // plain text. A blank field sends an empty request instead.
                    if(st_CmpCode.Trim().Length > 0 && st_Username.Trim().Length > 0 && st_Password.Trim().Length > 0)
                    {
                        ls_RQEncrypt = ls_parmConnectID + ",M10,REGS1,Parm[" + st_CmpCode + "," + Core_Function.Hexsha256(st_Username) + "," + Core_Function.Hexsha256(st_Password) + "," + st_Code + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                    }
                    else
                    {
                        // Clearing the cached header and request leaves nothing behind from an
                        // earlier call.
                        strCC = "";
                        strRQ = "";
                        ls_RQEncrypt = "";
                    }
                }
                else if (arrmode == "RGU1_OTP") //mode = REGS1(nextStep = OTP)
                {
                    arrmode = "RGU1";
                    if (verb.Length > 0)
                    {
                        // The OTP fills the fourth Parm slot, the same position RGU1 uses for its
                        // code, and the first three slots stay empty.
                        ls_RQEncrypt = ls_parmConnectID + ",M10,REGS1,Parm[,,,"+ verb + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                    }
                    else
                    {
                        ls_RQEncrypt = "";
                    } 
                }
                else if (arrmode == "RGU2") //mode = REGS2
                {
                    if (verb != null && verb.Length > 0)
                    {
                        string[] arrStr = new string[1];
                        string st_pin = "";
                        string next_step = "";
                        arrStr = verb.Split(',');
                        // verb must split into exactly two parts, "pin,nextStep"; any other count
                        // leaves both empty, which leads to an empty request.
                        if (arrStr.Length == 2)
                        {
                            st_pin = arrStr[0];
                            next_step = arrStr[1];
                        }
                        
                        // Full REGS2 form: needs the credentials saved by an earlier RGU1 call
                        // plus a PIN. For example, verb "1234,X" after RGU1 sends the hashed
                        // credentials, an empty fourth slot and 1234 fifth.
                        if (!string.IsNullOrEmpty(ls_code) && !string.IsNullOrEmpty(ls_user) && !string.IsNullOrEmpty(ls_pass) &&  !string.IsNullOrEmpty(st_pin))
                        {
                            ls_RQEncrypt = ls_parmConnectID + ",M10,REGS2,Parm[" + ls_code + "," + Core_Function.Hexsha256(ls_user) + "," + Core_Function.Hexsha256(ls_pass) + ",," + st_pin + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                        }
                        else if (next_step.Trim().Length > 0)
                        {
                            // Without saved credentials or a PIN, only the next step (fourth slot)
                            // and the possibly empty PIN (fifth slot) are sent.
                            ls_RQEncrypt = ls_parmConnectID + ",M10,REGS2,Parm[,,,"+ next_step +"," + st_pin + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                        }
                        else
                        {
                            strCC = "";
                            strRQ = "";
                            ls_RQEncrypt = "";
                        }
                    }
                    else
                    {
                        ls_RQEncrypt = "";
                    }
                }
                else if (arrmode == "RGU3") //mode = UNRS1
                {
                    ls_RQEncrypt = ls_parmConnectID + ",M11,UNRS1,Parm[],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                }
                else if (arrmode == "RGU4") //mode = UNRS2
                {
                    // verb is embedded unchanged as the whole Parm content.
                    ls_RQEncrypt = ls_parmConnectID + ",M11,UNRS2,Parm[" + verb + "],Location[" + ls_Latitude + "," + ls_Longitude + "," + ls_Altitude + ",Place[" + ls_PlacemarkAll + "]]";
                }
                else if (arrmode == "X2N") //New Data Request
                {
                    // X2N and DAT send the same line; only the arrmode value that stays behind
                    // differs.
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,DAT,Parm[]";
                }
                else if (arrmode == "RFH") //reload Menu Config
                {
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,RFH,Parm[0,0]";
                }
                else if (arrmode == "DAT")
                {
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,DAT,Parm[]";
                }
                else if (arrmode == "GPT") //Mode Get Paramiter for backgroud service
                {
                    ls_RQEncrypt = ls_parmConnectID + ",MX1,GET,Parm[]";
                }
                else if (arrmode == "GPTLev") //port for the leave documents, answered as GPT
                {
                    // Sent exactly like GPT, and arrmode is set to GPT so the reply is handled the
                    // same way.
                    arrmode = "GPT";
                    ls_RQEncrypt = ls_parmConnectID + ",MX1,GET,Parm[]";
                }
                else if (arrmode == "EndPort") //mode EndPort
                {
                    string InfoDetails = "";
                    // The end port comes from the Port verb of the InfoTypeID 201 row. Without that
                    // row, or when it has no port, the call returns empty and sends nothing.
                    List<M2MobileInfo> mobileInfo = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('201')").Result;
                    if (mobileInfo.Count > 0)
                    {
                        InfoDetails = mobileInfo[0].InfoDetails.ToString();
                        InfoDetails = getVerb("Port", InfoDetails, 0);
                        if (InfoDetails != null && InfoDetails.Length > 0)
                        {
                            ls_RQEncrypt = ls_parmConnectID + ",MX1,END,Parm[" + InfoDetails + "]";
                        }
                        else
                        {
                            // Returning here skips CommGateway and ManageResponse, so no request
                            // goes out.
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }else if(arrmode == "MNTF") //Mobile Notify
                {
                    // The date is formatted with ls_Culture's date format, so that culture's
                    // calendar decides the written year.
                    string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    ls_RQEncrypt = ls_parmConnectID + ",M12,MNTF,Parm[FCM,YOUR_FCM_SERVER_KEY,"+ verb +"," + currentDate + "]";
                }else if(arrmode == "MAIL") //Mail
                {
                    string[] arrStr = new string[1];
                    string toEmail = "";
                    string Subject = "";
                    string Content = "";
                    if(verb != null)
                    {
                        arrStr = verb.Split(',');
                        // verb is "to,subject,content", split on every comma, so "a@b,Hi,x,y"
                        // sends content "x" and drops "y". Fewer than three parts sends all three
                        // empty.
                        if (arrStr.Length >= 3)
                        {
                            toEmail = arrStr[0];
                            Subject = arrStr[1];
                            Content = arrStr[2];
                        }
                    }
                    ls_RQEncrypt = ls_parmConnectID + ",MX3,MAIL,Parm[" + toEmail + ",Subject[" + Subject + "],Content["+ Content +"]]";
                }else if(arrmode == "ADS") //PMS+ADS
                {
                    string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,ADS,Parm[" + currentDate + "]";
                }else if(arrmode == "UADS") //แจ้งลบข้อมูล ADS
                {
                    string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    // Same ADS line as the ADS mode; in addition verb is sent as a DT block
                    // through ls_parm.
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,ADS,Parm[" + currentDate + "]";
                    ls_parm = "DT[" + verb + "]";
                }else if (arrmode == "ADSLev") //PMS+ADS
                {
                    string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    ls_RQEncrypt = ls_parmConnectID + ",MX2,ADS,Parm[" + currentDate + "]";
                }else if(arrmode == "UInfo"){ //Update Device Info Data
                    // Any mode not matched above sends whatever ls_RQEncrypt already holds from an
                    // earlier call.
                    ls_RQEncrypt = ls_parmConnectID + ",M12,UInfo,Parm[MFunc]";
                }
                strResult = CommGateway(ls_RQEncrypt, ls_parm);
                strResult = ManageResponse(strResult);
            }

            return strResult;
        }

        /// <summary>
        /// Variant that sends an ADS request for a caller-supplied date. ADSLev still uses today's
        /// date, and ls_parm stays empty, so no DT block is sent. The connect ID is cleared before
        /// GetParmConnect reloads it. For any other mode ls_RQEncrypt keeps its previous value and
        /// is sent as is.
        /// </summary>
        public static async Task<string> SetupRequest2(string mode, string verb, string date, string ls_itmNo = "")
        {
            Language();
            string strResult = ""; //return of CommGateway
            AndroidID = GetDevicesID();
            AndroidID = AndroidID.Replace("-", ":");
            arrmode = mode;
            string ls_parm = "";
            ls_parmConnectID = "";
            GetParmConnect("ConnectID");
            if (arrmode == "ADS") //PMS+ADS
            {
                String currentDate = date;
                ls_RQEncrypt = ls_parmConnectID + ",MX2,ADS,Parm[" + currentDate + "]";
            }else if (arrmode == "ADSLev") //PMS+ADS
            {
                String currentDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                ls_RQEncrypt = ls_parmConnectID + ",MX2,ADS,Parm[" + currentDate + "]";
            }
            
            strResult = CommGateway(ls_RQEncrypt, ls_parm);
            strResult = ManageResponse(strResult);
            return strResult;
        }

        #region *** Location
        /// <summary>
        /// Fills the shared latitude, longitude, altitude and placemark strings that SetupRequest
        /// embeds. Any failure only calls Exception_ex, and the strings keep their previous values.
        /// </summary>
        public static async Task Get_Location()
        {
            try
            {
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Default)).ConfigureAwait(true);

                if (location != null)
                {
                    // string.Format turns a null altitude into an empty string, so the Location
                    // part then has an empty slot.
                    ls_Latitude = string.Format("{0}", location.Latitude); //ละติจูด
                    ls_Longitude = string.Format("{0}", location.Longitude); //ลองติจูด
                    ls_Altitude = string.Format("{0}", location.Altitude); //ความสูง

                    try
                    {
                        // Called before reverse geocoding; its return value is not used here.
                        NtpClient.GetNetworkTime();
                        var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude).ConfigureAwait(true);
                        // Only the first placemark is used; with none, ls_PlacemarkAll keeps its
                        // old value.
                        var placemark = placemarks?.FirstOrDefault();
                        if (placemark != null)
                        {
                            ls_AdminArea = placemark.AdminArea;
                            ls_CountryCode = placemark.CountryCode;
                            ls_CountryName = placemark.CountryName;
                            ls_FeatureName = placemark.FeatureName;
                            ls_Locality = placemark.Locality;
                            ls_PostalCode = placemark.PostalCode;
                            ls_SubAdminArea = placemark.SubAdminArea;
                            ls_SubLocality = placemark.SubLocality;
                            ls_SubThoroughfare = placemark.SubThoroughfare;
                            ls_Thoroughfare = placemark.Thoroughfare;
                            // Ten fields joined by commas, with null fields becoming empty, so the
                            // Place[...] part always has ten slots.
                            ls_PlacemarkAll = ls_AdminArea + "," + ls_CountryCode + "," + ls_CountryName + "," + ls_FeatureName + "," + ls_Locality + "," + ls_PostalCode + "," + ls_SubAdminArea + "," + ls_SubLocality + "," + ls_SubThoroughfare + "," + ls_Thoroughfare;
                        }
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Handle not supported on device exception
                        Exception_ex();
                    }
                    catch (PermissionException)
                    {
                        // Handle not supported on permission exception
                        Exception_ex();

                    }
                }
            }
            catch (FeatureNotSupportedException)
            {
                // Handle not supported on device exception
                Exception_ex();
            }
            catch (PermissionException)
            {
                // Handle not supported on permission exception
                Exception_ex();

            }
            catch (Exception)
            {
                // Errors of other types thrown inside the inner try, such as from geocoding, end
                // up here as well.
                Exception_ex();
            }
        }
        #endregion
        #region *** CommGateway ***
        /// <summary>
        /// Sends one request and returns the service reply, an "E[...]" error, or "" when the
        /// failure was queued. Without internet it returns the localized EM008 - 1 text. With
        /// internet it first resends a queued request stored as "NoEncrypt[CCR[...] RQ[...]
        /// DT[...]] Encrypt[...]" in ItmNo 10000. It then builds the CC header and encrypted RQ for
        /// ls_RQ, posts them and queues most failures. ls_DT is passed on unencrypted inside the
        /// outer encryption.
        /// </summary>
        public static string CommGateway(string ls_RQ, string ls_DT)
        {
            switch (Connectivity.NetworkAccess)
            {
                case NetworkAccess.Internet:
                    {
                        string strEncrypt = "";
                        string NoEncrypt = "";
                        string verb1 = "";
                        // Only the first queued row is resent, and the delete after a successful
                        // resend removes every ItmNo 10000 row.
                        List<M2MobileInfo> MInfo = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE ItmNo = 10000").Result;
                        if (MInfo.Count > 0)
                        {
                            string InfoDetails = MInfo[0].InfoDetails;
                            NoEncrypt = CallMobileLib.FuncGetVerbArgStr(InfoDetails, "NoEncrypt", "[", "]", 1);
                            // The stored CCR content is rebuilt as "CCR[...]" so it can be split
                            // into its five header values.
                            string verb = "CCR[" + CallMobileLib.FuncGetVerbArgStr(NoEncrypt, "CCR", "[", "]", 1) + "]";
                            string[] CCR = CallMobileLib.FuncGetVerbArg(verb, "CCR", "[", "]", 1);
                            GetParmConnect("All");
                            if (CCR.Length == 5)
                            {
                                // The queued request is resent only if its run number (fifth CCR
                                // value) matches the current one or none is loaded. Otherwise
                                // EM008 - 2 is returned and the row stays queued.
                                if (CCR[4] == ls_parmRunno || ls_parmRunno == null)
                                {
                                    verb1 = CallMobileLib.FuncGetVerbArgStr(NoEncrypt, "RQ", "[", "]", 1);
                                    string verb2 = CallMobileLib.FuncGetVerbArgStr(NoEncrypt, "DT", "[", "]", 1);
                                    string ls_DTR = "DT[" + verb2 + "]";

                                    if (ls_parmConnectID.Length > 0)
                                    {
                                        // Key for the RQ part is the connect ID left-padded with
                                        // zeros to five characters, so "42" becomes "00042"; with
                                        // no connect ID, "99999" is used.
                                        ls_keyTxt = ls_parmConnectID.PadLeft(5, '0');
                                    }
                                    else
                                    {
                                        ls_keyTxt = "99999";
                                    }

                                    // The queued RQ is stored in plain text, so it is encrypted
                                    // again here with the current key.
                                    verb1 = getEncryptStringRQ(verb1, ls_keyTxt);
                                    verb1 = "RQ[" + verb1 + "]";

                                    if (verb2.Length > 0)
                                    {
                                        // The queued CCR header is sent as it was stored, not
                                        // rebuilt from current values.
                                        strEncrypt = getEncryptString(verb + " " + verb1 + " " + ls_DTR);
                                    }
                                    else
                                    {
                                        strEncrypt = getEncryptString(verb + " " + verb1);
                                    }

                                    parms.Clear();
                                    parms.Add("RQStr", strEncrypt);
                                    result1 = SendSOAPRequest(url, action, parms, soapAction, true);
                                    if (CheckErrorE(result1, false))
                                    {
                                        // A failed resend is returned at once and the current
                                        // request is not sent; the queued row stays.
                                        return result1;
                                    }
                                    else
                                    {
                                        result1 = SaveTKandCV(result1);
                                        Database.sqlCommandM2MobileInfo("delete from M2MobileInfo WHERE ItmNo = '10000'");
                                        // After a successful resend, an empty current request
                                        // returns the resend reply. Otherwise control falls
                                        // through to the main send below.
                                        if (ls_RQ.Length > 0 || ls_DT.Length > 0)
                                        {
                                            // verb GET needs the end port sent with the CC request
                                            if (NoEncrypt.Contains("MX1,GET,Parm[]"))
                                            {
                                                GetParmConnect("All");
                                                AndroidID = GetDevicesID().Replace("-", ":");
                                                // All three connection values must be non-empty
                                                // before the extra END request is built.
                                                if (ls_parmConnectID.Length > 0 && ls_parmToken.Length > 0 && ls_parmRunno.Length > 0)
                                                {
                                                    strCC = "CC[Mobile," + Hexsha256(AndroidID) + "," + ls_parmConnectID + "," + Hexsha256(ls_parmToken) + "," + ls_parmRunno + "]";
                                                    string ls_endPort = "";
                                                    string vlEndPort = "";
                                                    List<M2MobileInfo> mInfo = Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')").Result;
                                                    // The END request is sent only when the InfoTypeID
                                                    // 201 row exists and holds a Port value.
                                                    if (mInfo.Count > 0)
                                                    {
                                                        ls_endPort = mInfo[0].InfoDetails.ToString();
                                                        ls_endPort = getVerb("Port", ls_endPort, 0);
                                                    }

                                                    if (!string.IsNullOrEmpty(ls_endPort))
                                                    {
                                                        vlEndPort = ls_parmConnectID + ",MX1,END,Parm[" + ls_endPort + "]";
                                                        ls_keyTxt = ls_parmConnectID.PadLeft(5, '0');
                                                        vlEndPort = getEncryptStringRQ(vlEndPort, ls_keyTxt);
                                                        strRQ = "RQ[" + vlEndPort + "]";
                                                        strEncrypt = getEncryptString(strCC + " " + strRQ);
                                                        parms.Clear();
                                                        parms.Add("RQStr", strEncrypt);
                                                        result1 = SendSOAPRequest(url, action, parms, soapAction, true);
                                                        // A failed END send stops here, before the current
                                                        // request is sent.
                                                        if (CheckErrorE(result1, false))
                                                        {
                                                            return result1;
                                                        }
                                                        else
                                                        {
                                                            result1 = SaveTKandCV(result1);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            return result1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ls_language == "THA" || Welcome.Ls_language == "THA")
                                    {
                                        return "E[การเชื่อมต่อไม่สำเร็จ(EM008 - 2)]";
                                    }
                                    else
                                    {
                                        return "E[Mobile Invalid Connection(EM008 - 2)]";
                                    }
                                }
                            }
                            else
                            {
                                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                                {
                                    return "E[การเชื่อมต่อไม่สำเร็จ(EM008 - 2)]";
                                }
                                else
                                {
                                    return "E[Mobile Invalid Connection(EM008 - 2)]";
                                }
                            }
                        }
                        // Connection values are reloaded, since the resend step or an earlier
                        // caller may have changed them.
                        GetParmConnect("All");
                        AndroidID = GetDevicesID().Replace("-", ":");
                        if (ls_parmConnectID.Length > 0 && ls_parmToken.Length > 0 && ls_parmRunno.Length > 0)
                        {
                            // Header order is "Mobile, SHA-256 of device ID, connect ID, SHA-256
                            // of token, run number".
                            strCC = "CC[Mobile," + Hexsha256(AndroidID) + "," + ls_parmConnectID + "," + Hexsha256(ls_parmToken) + "," + ls_parmRunno + "]";
                            ls_keyTxt = ls_parmConnectID.PadLeft(5, '0');
                            if (ls_DT != null && ls_DT.Length > 0)
                            {
                                // The DT block follows the encrypted RQ unencrypted at this level
                                // and is covered only by the outer encryption below.
                                strRQ = "RQ[" + getEncryptStringRQ(ls_RQ, ls_keyTxt) + "] "+ ls_DT;
                            }
                            else
                            {
                                strRQ = "RQ[" + getEncryptStringRQ(ls_RQ, ls_keyTxt) + "]";
                            }
                        }
                        else
                        {
                            // Without stored connection values a default header is used: raw
                            // device ID, connect ID 9999999, hashed default token and run number
                            // 1. ls_DT is not appended in this branch.
                            strCC = "CC[Mobile," + AndroidID + ",9999999," + Hexsha256("YOUR_DEFAULT_TOKEN") + ",1]";
                            ls_keyTxt = "99999";
                            strRQ = getEncryptStringRQ(ls_RQ, ls_keyTxt);
                            strRQ = "RQ[" + strRQ + "]";
                        }

                        // The whole "CC[...] RQ[...]" line is encrypted once more and sent as the
                        // RQStr SOAP parameter.
                        strEncrypt = getEncryptString(strCC + " " + strRQ);
                        parms.Clear();
                        parms.Add("RQStr", strEncrypt);

                        result1 = SendSOAPRequest(url, action, parms, soapAction, true);
                        if (CheckErrorE(result1, true))
                        {

                            // EM001 errors go back to the caller without queuing, except "(EM001 -
                            // 5)". For example, HTTP 404 gives "EM001 -404" and is not queued,
                            // while a receive failure is queued.
                            if (result1.Contains("EM001") && !result1.Contains("(EM001 - 5)"))
                            {
                                // not saved, the user sends the request again
                                return result1;
                            }
                            else
                            {
                                // keep the request in M2MobileInfo so it can be sent again later
                                string ls_RQUserObserv = "";
                                if (ls_DT != null && ls_DT.Length > 0)
                                {
                                    // The queued copy keeps the plain request and swaps the CC
                                    // header for a CCR one, so the resend step can check its run
                                    // number and re-encrypt it.
                                    ls_RQUserObserv = "CCR[" + GetVerb4("CC", strCC, -1) + "] RQ[" + ls_RQ + "] " + ls_DT;
                                }
                                else
                                {
                                    ls_RQUserObserv = "CCR[" + GetVerb4("CC", strCC, -1) + "] RQ[" + ls_RQ + "]";

                                }
                                
                                string InfoDetails = "NoEncrypt[" + ls_RQUserObserv + "] Encrypt[" + strEncrypt + "]";                                
                                // Single quotes are doubled so the text stays inside its SQL
                                // literal; the time is stored as DateTime ticks.
                                Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo ( ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('10000', '', '', '', '" + InfoDetails.Replace("'", "''") + "', '" + System.DateTime.Now.Ticks.ToString() + "');");                               
                            }
                            // An empty string tells the caller the request failed and was queued.
                            return "";
                        }
                        else
                        {
                            result1 = SaveTKandCV(result1);
                            return result1;
                        }
                    }

                default:
                    {
                        if (ls_language == "THA" || Welcome.Ls_language == "THA")
                        {
                            return "E[การเชื่อมต่อไม่สำเร็จกรุณาตรวจสอบการเชื่อมต่ออินเทอร์เน็ต(EM008 - 1)]";
                        }
                        else
                        {
                            return "E[Connection not Completed please check internet(EM008 - 1)]";
                        }
                    }
            }
        }

        #endregion

        #region *** Public & Private Functions
        /// <summary>
        /// Returns a stable device ID. A value already stored under InfoTypeID 1503 wins. Otherwise
        /// the platform helper is asked, a new GUID is used when it returns an empty string, and
        /// the result is stored as ItmNo 99998 so later calls read it back. Callers turn dashes
        /// into colons themselves.
        /// </summary>
        public static string GetDevicesID()
        {
            List<M2MobileInfo> mInfo = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1503')").Result;
            if (mInfo.Count > 0)
            {
                return mInfo[0].InfoDetails;
            }
            else
            {
                string deviceId = ""; // ไอดีที่จะนำไปใช้

                INativeHelper _powerMobileLibIos = DependencyService.Get<INativeHelper>();
                deviceId = _powerMobileLibIos.GetDevicesID();
                if (deviceId.Length == 0)
                {
                    deviceId = Guid.NewGuid().ToString();
                }
                
                Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo ( ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('99998', '', '1503', '', '" + deviceId.Replace("'", "''") + "', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                // save device ID in sqlite
                return deviceId;
            }     
        }
        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters; "x2" pads each
        /// byte, so 0x0A becomes "0a".
        /// </summary>
        public static string Hexsha256(string input)
        {
            using (var sha256 = SHA256.Create())
            {
                byte[] inputHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder inputHashString = new StringBuilder();

                for (int i = 0; i < inputHash.Length; i++)
                {
                    inputHashString.Append(inputHash[i].ToString("x2"));
                }

                input = inputHashString.ToString();
            }
            return input;
        }        
        /// <summary>
        /// Wraps each parameter as &lt;key&gt;value&lt;/key&gt; inside ReqMobileService, posts it
        /// to url and returns the decrypted text of the reply. Every failure becomes a localized
        /// "E[...]" code instead of an exception. The E106 bookkeeping at the end runs only on
        /// those error paths, because a non-empty reply returns early.
        /// </summary>
        public static string SendSOAPRequest(string url, string action, Dictionary<string, string> parameters, string soapAction, bool useSOAP11 = true)
        {
            string str_result = "";
            try
            {
                XmlDocument soapEnvelopeXml = new XmlDocument();
                // Values are inserted as they are, so they must already be valid XML text.
                string requestUnformattedStringObj = string.Join(string.Empty, parameters.Select(kv => string.Format("<{0}>{1}</{0}>", kv.Key, kv.Value)).ToArray());
                // The template already contains the parameters, and string.Format receives
                // arguments it has no placeholders for. A brace in a value makes Format throw,
                // which is reported as EM003.
                string soapRequestString = string.Format(useSOAP11 ?
                    @"<?xml version=""1.0"" encoding=""utf-8""?>
                        <soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" 
                            xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
                            xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                            <soap:Body>
                                <ReqMobileService xmlns=""http://tempuri.org/"">
                                  " + requestUnformattedStringObj + @"
                                </ReqMobileService>
                            </soap:Body>
                        </soap:Envelope>" :
                    @"<?xml version=""1.0"" encoding=""utf-8""?>
                        <soap12:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
                          xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
                          xmlns:soap12=""http://www.w3.org/2003/05/soap-envelope"">
                          <soap12:Body>
                                <ReqMobileService xmlns=""http://tempuri.org/"">
                                  " + requestUnformattedStringObj + @"
                                </ReqMobileService>
                          </soap12:Body>
                        </soap12:Envelope>",
                    action, new Uri(url).GetLeftPart(UriPartial.Authority) + "/", requestUnformattedStringObj);
                soapEnvelopeXml.LoadXml(soapRequestString);

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // 10 seconds; running out of time ends in the Timeout catch, EM001 - 1.
                webRequest.Timeout = 10000;
                webRequest.Headers.Add("SOAPAction", soapAction);
                webRequest.ContentType = "text/xml;charset=\"utf-8\"";
                webRequest.Accept = "text/xml";
                webRequest.Method = "POST";
                using (Stream stream = webRequest.GetRequestStream())
                {
                    soapEnvelopeXml.Save(stream);
                }
                using (WebResponse response = webRequest.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    str_result = reader.ReadToEnd();
                }
                XmlDocument doc = new XmlDocument();
                // No resolver is set, so external entities in the reply are not fetched while it
                // is parsed.
                doc.XmlResolver = null;
                doc.LoadXml(str_result);
                // InnerText joins all text nodes of the reply, which here is the encrypted result
                // string.
                str_result = doc.InnerText;
                // Decrypts with ls_keyTxt, so CommGateway must set the key before calling this
                // method.
                str_result = getDecryptString(str_result);

                // An empty decrypted reply becomes EM005 and then goes through the E106
                // bookkeeping below.
                if ((str_result.Length == 0) || (str_result == null))
                {
                    if (ls_language == "THA" || Welcome.Ls_language == "THA")
                    {
                        str_result = "E[การเชื่อมข้อมูลไม่สำเร็จ(EM005)]";
                    }
                    else
                    {
                        str_result = "E[Mobile Invalid Data Connection(EM005)]";
                    }
                }
                else
                {
                    return str_result;
                }
            }
            catch(WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError)
            {
                int ls_dival = 0;
                HttpWebResponse webresponse;
                
                webresponse = ex.Response as HttpWebResponse;
                if (webresponse != null)
                {
                    // Stays 0 when no HTTP response came back, giving "EM001 -0"; otherwise the
                    // status code is used, for example "EM001 -500".
                    ls_dival = (int)webresponse.StatusCode;
                }
               
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จ(EM001 -" + ls_dival + ")]";
                }
                else
                {
                    str_result = "E[Mobile Invalid Connection(EM001 -" + ls_dival + ")]";
                }
            }
            catch(WebException ex) when (ex.Status == WebExceptionStatus.Timeout)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อเกินเวลาที่กำหนด(EM001 - 1)]";
                }
                else
                {
                    str_result = "E[Connection Time Out(EM001 - 1)]";
                }
            }
            catch(WebException ex) when(ex.Status ==  WebExceptionStatus.ConnectFailure)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จกรุณาตรวจสอบการเชื่อมต่ออินเทอร์เน็ต(EM001 - 2)]";
                }
                else
                {
                    str_result = "E[Connection not Completed please check internet(EM001 - 2)]";
                }
            }
            catch(WebException ex) when(ex.Status == WebExceptionStatus.NameResolutionFailure)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จ(EM001 - 3)]";
                }
                else
                {
                    str_result = "E[ Connection not Completed(EM001 - 3)]";
                }

            }catch(WebException ex) when (ex.Status == WebExceptionStatus.TrustFailure)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จ(EM001 - 4)]";
                }
                else
                {
                    str_result = "E[Connection not Completed(EM001 - 4)]";
                }
            }catch(WebException ex) when(ex.Status == WebExceptionStatus.ReceiveFailure)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จ(EM001 - 5)]";
                }
                else
                {
                    str_result = "E[Connection not Completed(EM001 - 5)]";
                }
            }
            catch(WebException)
            {
                // Any other WebException status, such as a send failure, becomes EM001 - 6.
                if(ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่พร้อมใช้งาน(EM001 - 6)]";
                }
                else
                {
                    str_result = "E[Mobile Invalid Connection(EM001 - 6)]";
                }
                
            }
            catch (XmlException)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[ข้อมูลไม่ถูกต้อง(EM002)]";
                }
                else
                {
                    str_result = "E[Mobile Invalid Information(EM002X)]";
                }
            }
            catch (FormatException)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[ข้อมูลไม่ถูกต้อง(EM003)]";
                }
                else
                {
                    str_result = "E[Mobile Invalid Information(EM003)]";
                }
            }
            catch (Exception)
            {
                if (ls_language == "THA" || Welcome.Ls_language == "THA")
                {
                    str_result = "E[การเชื่อมต่อไม่สำเร็จ(EM004)]";
                }
                else
                {
                    str_result = "E[Mobile Invalid Connection Request(EM004)]";
                }
            }

            // ls_ErrCodeCV, set elsewhere, E106 is kept in the InfoTypeID 1505 row (ItmNo 99994),
            // which is inserted the first time and updated later.
            if (ls_ErrCodeCV == "E106")
            {
                if (Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1505')").Result.Count == 0)
                {
                    Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99994','', '1505', '', 'E106', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                }
                else
                {
                    Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = 'E106', InfoDateTime = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1505';");
                }
            }
            else
            {
                // Any other error code clears a stored E106 mark but keeps the row.
                if (Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1505') AND InfoDetails = 'E106'").Result.Count > 0)
                {
                    Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '', InfoDateTime = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1505';");
                }
            }
            return str_result;
        }
        public static string getEncryptString(string original)
        {
            // Outer encryption uses an empty key, unlike decryption, which uses ls_keyTxt.
            string result = PowerMobileLib.PowerMobile.MBFuncMWCrypto(original, PowerMobileLib.PowerMobile.cryptoAction.A_Encrypt, "", 2, "YOUR_CRYPTO_SERIAL");
            return result;
        }
        static string getDecryptString(string original)
        {
            string result = PowerMobileLib.PowerMobile.MBFuncMWCrypto(original, PowerMobileLib.PowerMobile.cryptoAction.A_Decrypt, ls_keyTxt, 2, "YOUR_CRYPTO_SERIAL");
            return result;
        }
        /// <summary>
        /// Checks a raw service reply. Empty input gives "E[Service not response.]". In RGD1 mode,
        /// or when the reply contains "CV[", the run number is saved, ManageResponse runs and "" is
        /// returned. A reply with "RC[E" returns its RC content as "E[...]". Anything else gives
        /// "E[Service not response..]".
        /// </summary>
        static string CheckWebServiceResonse(string ls_str1)
        {
            //Return code 
            string ls_str2 = "";
            if (ls_str1.Length == 0)
            {
                ls_str2 = "E[Service not response.]";
            }
            else
            {
                if (arrmode == "RGD1") //Runno maybe back
                {
                    saveRunno(ls_str1);
                    // The value ManageResponse returns is not used here; the method still returns
                    // "" in this branch.
                    ManageResponse(ls_str1);
                }

                else if (ls_str1.IndexOf("CV[", 0, System.StringComparison.Ordinal) > -1)
                {
                    saveRunno(ls_str1);
                    ManageResponse(ls_str1);
                }
                else if (ls_str1.IndexOf("RC[E", 0, System.StringComparison.Ordinal) > -1)          //Return Code from Server
                {
                    // Only the content of the RC verb becomes the error text.
                    ls_str2 = getVerb("RC", ls_str1, 2);
                    ls_str2 = "E[" + ls_str2 + "]";
                }
                else
                {
                    ls_str2 = "E[Service not response..]";
                }
            }
            return ls_str2;
        }
        #endregion
    }
}
