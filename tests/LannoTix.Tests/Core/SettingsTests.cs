/*
 * Checks that settings saved by a signed-in user come back after the app reloads them from
 * storage. Also checks how AddPhoneNumberWithType normalizes, types and filters phone numbers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Extensions;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.Services;
using Xunit;

namespace LannoTix.Tests.Core
{
    public class SettingsTests
    {
        [Fact]
        public async Task SettingsSurviveARestartAndRepoServiceReopensTheRememberedUser()
        {
            await using CoreRun run = await CoreRun.Start();
            var lastSms = new DateTime(2030, 1, 8, 16, 30, 0);
            GlobalSettings.Current.LastSmsBackground = lastSms;
            GlobalSettings.Save();
            UserSettings.Current.DelayBetweenSms = 7;
            UserSettings.Current.OfficePhysicians = new OfficePhysicians { Current = new OfficePhysician { Id = "p1" } };
            UserSettings.Current.Save();

            // Another user's database stands in for the restart: nothing of the first stays loaded.
            UserSettings.Initialize("other" + run.Username);
            GlobalSettings.Initialize(true);
            Assert.Equal(lastSms, GlobalSettings.Current.LastSmsBackground);
            // RepoService.Initialize must reopen the remembered user's database, which brings back
            // that user's delay and current physician.
            Assert.True(await RepoService.Initialize());
            Assert.Equal((run.Username, 7, "p1"), (DbAccessor.Current.Username, UserSettings.Current.DelayBetweenSms, UserSettings.Current.OfficePhysicians.Current.Id));
        }

        [Fact]
        public void AddPhoneNumberWithTypeTypesByPrefixAndSkipsDuplicatesShortAndLongInput()
        {
            var phones = new List<PhoneNumber>();
            // Separators are stripped; 01 is typed Main, 06, +337 and 00336 Mobile, and 04 Other.
            // Four entries are skipped: 0612345678 repeats the second entry, 12 is too short, the
            // 20-digit entry is too long and the blank one is empty.
            foreach (string phone in new[] { "01 23 45 67 89", "06.12.34.56.78", "+33 7 11 22 33 44", "0033 6 12 34 56 79", "0612345678", "04 11 22 33 44", "12", "0123456789 0123456789", " " })
            {
                phones.AddPhoneNumberWithType(phone);
            }

            Assert.Equal(new[] { ("0123456789", PhoneNumberType.Main), ("0612345678", PhoneNumberType.Mobile), ("+33711223344", PhoneNumberType.Mobile), ("0033612345679", PhoneNumberType.Mobile), ("0411223344", PhoneNumberType.Other) },
                         phones.ConvertAll(x => (x.Phone, x.PhoneNumberType)));
        }
    }
}
