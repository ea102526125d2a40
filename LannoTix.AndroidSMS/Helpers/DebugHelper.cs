/*
 * Provides a debug-message entry point taking a title, description and expire flag, plus a fixed
 * cutoff DateTime field; DebugMessage performs no action.
 */
using System;
using Android.OS;
using Android.Util;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace LannoTix.AndroidSMS.Helpers
{
    public static class DebugHelper
    {
        private static readonly DateTime LimiteDebugMessage = new DateTime(2019, 04, 15);
        
        public static void DebugMessage(string title, string description, bool expire = false)
        {
         
        }
    }
}
