namespace LannoTix.AndroidSMS
{
    public partial class Resource
    {
        public class Drawable
        {
            // aapt resource value: 0x7f070000
            public const int ic_notification = 2131165184;
        }

        public class Raw
        {
            // aapt resource value: 0x7f0e0000
            public const int high_priority_ringtone_01 = 2131623936;

            // aapt resource value: 0x7f0e0001
            public const int normal_priority_ringtone_01 = 2131623937;
        }
    }
}
