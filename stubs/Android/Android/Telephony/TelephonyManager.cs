// Stand-in of android.telephony.TelephonyManager: the phone's radio identities, from the settings
// `meid` (a CDMA phone) and `imei` (a GSM phone); none when the phone has no such radio.
namespace Android.Telephony
{
    public partial class TelephonyManager : Java.Lang.Object
    {
        public string GetMeid(int slotIndex) => StandIn.Settings.Get("meid");

        public string DeviceId => StandIn.Settings.Get("imei");
    }
}
