/*
 * Runs as a sticky Android foreground service that repeats three jobs on the main looper: an ADS
 * request whose interval is recomputed from today's shift, a delete-file request every 24 hours,
 * and a document request every 4 hours. OnCreate only builds a Handler and an Action for each job.
 * OnStartCommand, on its first call, shows the foreground notification and schedules the first run
 * of each job. Each Action reposts itself only while IsStarted is true, so OnDestroy stops all
 * three chains by clearing that flag and removing pending callbacks.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Android.Graphics;
using System.Globalization;
using System.Linq;
using Matcha.BackgroundService.Droid;
using System.Collections.Generic;
using MyPower.Tasks;
using MyPower.TaskDeleteFile;

namespace MyPower.Droid
{
    [Service(Enabled = true, Exported = true)]
    public class BackgroundService : Service
    {
        /// <summary>
        /// Interval in milliseconds for the ADS job; 900000 is 15 minutes. Each run can rewrite it
        /// to 900000 or to 14400000 (4 hours), and the next post uses the new value.
        /// </summary>
        int UADSandADS_DELAY = 900000;
        /// <summary>
        /// 86400000 ms is 24 hours between delete-file requests.
        /// </summary>
        readonly int RequestDeleteFile_DELAY = 86400000;
        /// <summary>
        /// 14400000 ms is 4 hours between document requests.
        /// </summary>
        int RequesFile_DELAY = 14400000;
        /// <summary>
        /// Fixed en-US culture, so the yyyy-MM-dd strings built and parsed below do not follow the
        /// device culture's calendar or digits.
        /// </summary>
        CultureInfo EngCulture = new CultureInfo("en-US");

        /// <summary>
        /// The same id is passed to StartForeground and to Cancel in OnDestroy, so the notification
        /// that is shown is the one that gets removed.
        /// </summary>
        readonly int NOTIFICATION_SERVICE_ID = 1001;
        /// <summary>
        /// Shared by CreateNotificationChannel and DispatchNotification_RegisterService, so the
        /// foreground notification posts to the channel created here.
        /// </summary>
        readonly string NOTIFICATION_CHANNEL_ID = "1003";
        readonly string NOTIFICATION_CHANNEL_NAME = "MyChannel";

        /// <summary>
        /// Each job pairs a Handler bound to the main looper with an Action that re-posts itself
        /// through that same Handler.
        /// </summary>
        Handler UADSandADS_handler;
        Action UADSandADS_runnable;

        Handler RequestDeleteFile_handler;
        Action RequestDeleteFile_runnable;

        Handler RequestFile_handler;
        Action RequestFile_runnable;

        /// <summary>
        /// Set only after the first scheduling in OnStartCommand and cleared in OnDestroy; every
        /// Action checks it before doing work or re-posting.
        /// </summary>
        bool IsStarted;
        public override void OnCreate()
        {
            base.OnCreate();
            // Because the Handler uses the main looper, every Action below runs on the UI thread.
            UADSandADS_handler = new Handler(Application.MainLooper);

            UADSandADS_runnable = () =>
            {
                if (IsStarted)
                {
                    // Today's date as yyyy-MM-dd, for example "2024-03-05". It is used both in the
                    // query and as the date part when building shift times.
                    string NowDate = DateTime.Now.ToString("yyyy-MM-dd", EngCulture.DateTimeFormat);

                    // Selects today's 'Daily State' activity whose from and to dates both equal
                    // today, and waits synchronously for the result with .Result.
                    List<M2TaskActivity> State = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + NowDate + "' AND ActivityDateTo = '" + NowDate + "' AND ActivityTopic = 'Daily State'").Result;


                    // If no such record exists, the delay keeps whatever value the previous run
                    // left, and only the ADS request below runs.
                    if (State.Count > 0)
                    {
                        // WorkTime, ShiftInfo and Shift come from Core_Function.getVerb with the
                        // keys and indexes passed here. Shift is the name searched for below.
                        string PropertyDataValue = State[0].PropertyDataValue;
                        string WorkTime = Core_Function.getVerb("DailyAttnStateShiftInfo", PropertyDataValue, 0); // เวลาการทำงาน
                        string ShiftInfo = Core_Function.getVerb("DailyAttnStateInfo", PropertyDataValue, 0); // กะทำงาน
                        string Shift = Core_Function.getVerb("Info", ShiftInfo, 3); // กะทำงาน
                        string cutData1 = "ShiftInfo";
                        // Splitting on "]," cuts WorkTime into per-shift segments. Every segment
                        // except the last loses its closing bracket here.
                        string[] cutData2 = WorkTime.Split(new string[] { "]," }, StringSplitOptions.None);

                        try
                        {
                            // Puts back the "]" that the split removed from the first segment.
                            cutData2[0] = cutData2[0] + "]";
                        }
                        catch (IndexOutOfRangeException)
                        {
                            cutData2[0] = "";
                        }

                        try
                        {
                            // Drops "ShiftInfo" and the one character after it (10 characters)
                            // from the front of the first segment. A shorter segment becomes
                            // empty.
                            cutData2[0] = cutData2[0].Substring(cutData1.Length + 1);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            cutData2[0] = "";
                        }
                        catch (IndexOutOfRangeException)
                        {
                            cutData2[0] = "";
                        }

                        string DailyAttnStateShiftInfo = "";
                        string WorkTimeOnly = "";
                        string StartTime = "";
                        string EndTime = "";

                        int VolCountWhileWhile1 = 0;
                        // Scans the segments for the first one containing Shift followed by "[".
                        // Only that segment is used, and the loop exits after it.
                        while (VolCountWhileWhile1 < cutData2.Length)
                        {
                            int Lent1 = cutData2[VolCountWhileWhile1].IndexOf(Shift + "[");
                            if (Lent1 > -1) // เช็คว่าตรงกะ work time
                            {
                                DailyAttnStateShiftInfo = cutData2[VolCountWhileWhile1]; // ตรง Shift และ has data  
                                WorkTimeOnly = Core_Function.getVerb("WorkTimeOnly", DailyAttnStateShiftInfo, 0);

                                // WorkTimeOnly is split on commas into time ranges.
                                string[] cutData3 = WorkTimeOnly.Split(new string[] { "," }, StringSplitOptions.None);
                                try
                                {
                                    // Takes the first 5 characters of the first range as the start
                                    // and characters 6 to 10 of the last range as the end. For
                                    // "08:00-12:00,13:00-17:00" this gives 08:00 and 17:00.
                                    StartTime = cutData3[0].Substring(0, 5);
                                    EndTime = cutData3.Last().Substring(6, 5);

                                    StartTime = NowDate + " " + StartTime; // date now
                                    EndTime = NowDate + " " + EndTime;  // date now

                                    // Widens the shift window to 2 hours before the start and 4
                                    // hours after the end. Shift 08:00-17:00 becomes 06:00 to
                                    // 21:00 today.
                                    DateTime StartTimeFinal = DateTime.ParseExact(StartTime, "yyyy-MM-dd HH:mm", EngCulture.DateTimeFormat).AddHours(-2);
                                    DateTime EndTimeFinal = DateTime.ParseExact(EndTime, "yyyy-MM-dd HH:mm", EngCulture.DateTimeFormat).AddHours(4);
                                    DateTime Now1 = DateTime.Now;

                                    // This branch is taken when the widened start lies after the
                                    // widened end. For example, a 22:00-06:00 shift gives 20:00
                                    // and 10:00 on the same date.
                                    if (StartTimeFinal > EndTimeFinal)
                                    {
                                        if (Now1 > StartTimeFinal && Now1 < EndTimeFinal) { UADSandADS_DELAY = 14400000; } else { UADSandADS_DELAY = 900000; }
                                    }
                                    else
                                    {
                                        // In the normal case, inside the widened window (06:00 to
                                        // 21:00 in the example) polls every 15 minutes; outside it
                                        // polls every 4 hours.
                                        if (Now1 >= StartTimeFinal && Now1 <= EndTimeFinal) { UADSandADS_DELAY = 900000; } else { UADSandADS_DELAY = 14400000; }
                                    }
                                }
                                catch (IndexOutOfRangeException)
                                {
                                    EndTime = "";
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    EndTime = "";
                                }
                                catch (FormatException)
                                {
                                    EndTime = "";
                                }

                                // Stops at the first matching shift, even if its times failed to
                                // parse.
                                break;
                            }
                            VolCountWhileWhile1++;
                        }
                    }

                    // The ADS request runs on every tick whether or not a Daily State record was
                    // found. The job then re-posts itself with the possibly updated delay.
                    PeriodicWebCall.RequestADS();
                    UADSandADS_handler.PostDelayed(UADSandADS_runnable, UADSandADS_DELAY);
                }
            };
            RequestDeleteFile_handler = new Handler(Application.MainLooper);
            // Every 24 hours, calls RequestDeleteFile and re-posts itself while the service is
            // started.
            RequestDeleteFile_runnable = () =>
            {
                if (IsStarted)
                {
                    PeriodicWebCallDeleteFile.RequestDeleteFile();
                    RequestDeleteFile_handler.PostDelayed(RequestDeleteFile_runnable, RequestDeleteFile_DELAY);
                }
            };


            RequestFile_handler = new Handler(Application.MainLooper);
            // Every 4 hours, calls App.RequestDocumnet and re-posts itself while the service is
            // started.
            RequestFile_runnable = () =>
            {
                if (IsStarted)
                {
                    App.RequestDocumnet();

                    RequestFile_handler.PostDelayed(RequestFile_runnable, RequesFile_DELAY);
                }
            };
        }
        /// <summary>
        /// The IsStarted guard means later StartService calls (MainActivity calls it on each
        /// OnCreate) add no duplicate timer chains. Sticky asks Android to recreate the service
        /// after it is killed, which runs OnCreate again with IsStarted false.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (!IsStarted)
            {
                // The channel is created before the foreground notification is built, so on API 26
                // the notification has a channel to post to.
                CreateNotificationChannel();
                DispatchNotification_RegisterService();

                // First runs happen only after one full delay, not at once: 15 minutes, 24 hours
                // and 4 hours.
                UADSandADS_handler.PostDelayed(UADSandADS_runnable, UADSandADS_DELAY);
                RequestDeleteFile_handler.PostDelayed(RequestDeleteFile_runnable, RequestDeleteFile_DELAY);
                RequestFile_handler.PostDelayed(RequestFile_runnable, RequesFile_DELAY);
                IsStarted = true;
            }
            return StartCommandResult.Sticky;
        }
        public override void OnDestroy()
        {
            // Cleared first, so an Action that is already running neither works nor re-posts after
            // removal.
            IsStarted = false;
            try
            {
                UADSandADS_handler.RemoveCallbacks(UADSandADS_runnable);
                RequestDeleteFile_handler.RemoveCallbacks(RequestDeleteFile_runnable);
                RequestFile_handler.RemoveCallbacks(RequestFile_runnable);
            }
            catch (Exception e) { IsStarted = false; }

            var NotificationMang = (NotificationManager)GetSystemService(Context.NotificationService);
            NotificationMang.Cancel(NOTIFICATION_SERVICE_ID);
            base.OnDestroy();
        }

        /// <summary>
        /// Returning null means the service can only be started, not bound.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// Promotes the service to foreground with an ongoing notification whose text says the
        /// application is running in the background. Above API 26, it registers the channel id
        /// again with a resource-string name and default importance. On API 26 and below, it takes
        /// the builder path with defaults, vibration and priority, which older versions use in
        /// place of channels.
        /// </summary>
        private void DispatchNotification_RegisterService()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            if (Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                NotificationChannel chan = new NotificationChannel(NOTIFICATION_CHANNEL_ID, GetString(Resource.String.notification_setting), NotificationImportance.Default);
                chan.LightColor = (int)Color.Green;
                chan.LockscreenVisibility = NotificationVisibility.Private;
                notificationManager.CreateNotificationChannel(chan);
                var notificationBuilder = new NotificationCompat.Builder(this, NOTIFICATION_CHANNEL_ID)
                                                    .SetAutoCancel(false)
                                                    .SetSmallIcon(Resource.Drawable.iconV2)
                                                    .SetContentTitle("MyPower")
                                                    .SetContentText("แอปพลิเคชันกำลังทำงานเบื้องหลัง");
                StartForeground(NOTIFICATION_SERVICE_ID, notificationBuilder.Build());
            }
            else
            {
                var notificationBuilder = new NotificationCompat.Builder(this, NOTIFICATION_CHANNEL_ID)
                                                   .SetDefaults((int)NotificationDefaults.All)
                                                   .SetSmallIcon(Resource.Drawable.iconV2)
                                                   .SetVibrate(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 })
                                                   .SetSound(null)
                                                   .SetPriority((int)NotificationPriority.Default)
                                                   .SetAutoCancel(false)
                                                   .SetContentTitle("MyPower")
                                                   .SetContentText("แอปพลิเคชันกำลังทำงานเบื้องหลัง")
                                                   .SetOngoing(true);
                StartForeground(NOTIFICATION_SERVICE_ID, notificationBuilder.Build());
            }
        }


        private void CreateNotificationChannel()
        {
            // Builds a channel only from API 26 on, where channels exist.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }
            // Max importance with lights and vibration. The pattern array alternates wait and
            // vibrate durations in milliseconds, starting with a wait.
            NotificationChannel notificationChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, NOTIFICATION_CHANNEL_NAME, NotificationImportance.Max);
            notificationChannel.EnableLights(true);
            notificationChannel.EnableVibration(true);
            notificationChannel.SetVibrationPattern(new long[]{ 100, 200, 300, 400, 500, 400, 300, 200, 400 });

            NotificationManager manager = (NotificationManager)GetSystemService(NotificationService);
            manager.CreateNotificationChannel(notificationChannel);
        }
    }
}
