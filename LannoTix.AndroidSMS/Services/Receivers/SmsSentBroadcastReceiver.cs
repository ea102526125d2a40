/*
 * Shows a short toast describing the result of an SMS send. The code comes from the broadcast's
 * ResultCode, which Android sets when the sent PendingIntent fires. Result.Ok means success, codes
 * 1 to 4 map to the commented send errors, and any other code shows nothing.
 */
using Android.App;
using Android.Content;
using Android.Widget;

namespace LannoTix.AndroidSMS.Services.Receivers
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    public class SmsSentBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // ResultCode is cast to int so the single switch can compare it with both Result.Ok
            // and the plain error numbers.
            switch ((int) ResultCode)
            {
                case (int) Result.Ok: 
                    Toast.MakeText(Android.App.Application.Context, "SMS sent",ToastLength.Short).Show();
                    break;
                case 1: // RESULT_ERROR_GENERIC_FAILURE
                    Toast.MakeText(Android.App.Application.Context, "Generic failure", ToastLength.Short).Show();
                    break;
                case 4: // RESULT_ERROR_NO_SERVICE
                    Toast.MakeText(Android.App.Application.Context, "No service", ToastLength.Short).Show();
                    break;
                case 3: // RESULT_ERROR_NULL_PDU
                    Toast.MakeText(Android.App.Application.Context, "Null PDU", ToastLength.Short).Show();
                    break; 
                case 2: // RESULT_ERROR_RADIO_OFF
                    Toast.MakeText(Android.App.Application.Context, "Radio off", ToastLength.Short).Show();
                    break;
            }
        }
    }
}
