/*
 * Adds a normalized phone number to a contact's list, skipping blank, overlong or duplicate
 * entries, and classes it as mobile, main or other. A separate helper returns one of three strings
 * based on the runtime platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Extensions;
using LannoTix.Models.Db;
using Xamarin.Forms;

namespace LannoTix.Extensions
{
    public static class PhoneExtensions
    {
        public static void AddPhoneNumberWithType(this IList<PhoneNumber> phoneNumbers, string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
                return;
            if (phone.Length >= 21)
                return;

            string phoneToString = phone.ToPhone();

            // Duplicates are found by comparing normalized forms, so two differently formatted
            // copies of one number count as the same.
            if (phoneNumbers.Any(x => x.Phone.ToPhone() == phoneToString))
                return;

            phone = phone.ToPhone();

            PhoneNumberType type;

            // French mobile prefixes in national, 33, +33 and 0033 forms mark a mobile. Any other
            // number becomes main if the list is empty and other if it is not, so 0612345678 is
            // mobile and 0145000000 added to an empty list is main.
            if (phone.StartsWith("06") || phone.StartsWith("07") || phone.StartsWith("336") ||
                phone.StartsWith("337") || phone.StartsWith("+336") || phone.StartsWith("+337") ||
                phone.StartsWith("00336") || phone.StartsWith("00337"))
                type = PhoneNumberType.Mobile;
            else if (!phoneNumbers.Any())
                type = PhoneNumberType.Main;
            else
                type = PhoneNumberType.Other;

            // Length is checked after normalization, so a number that shrinks to two characters or
            // fewer is dropped.
            if (phone.Length <= 2) return;
            phoneNumbers.Add(new PhoneNumber()
            {
                Phone = phone,
                PhoneNumberType = type
            });
        }
    }

    public class PlatformExtensions
    {
        /// <summary>
        /// Throws for any platform other than iOS, Android or UWP.
        /// </summary>
        public static string OnPlatform(string ios, string android, string uwp)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return ios;
                case Device.Android:
                    return android;
                case Device.UWP:
                    return uwp;
                default:
                    throw new ArgumentOutOfRangeException("Platform not supported");
            }
        }
    }
}
