/*
 * Describes the vendor settings screens that let the app keep running in the background, grouped
 * by phone maker. Each entry names a package, an activity class inside it and, for one Asus
 * screen, a URI. A maker lists one or two screens. Lookups need the maker's name in lower case,
 * because the dictionary uses the default case-sensitive string comparer, so "Samsung" finds
 * nothing while "samsung" finds two entries.
 */
using System.Collections.Generic;

namespace LannoTix.AndroidSMS.Dependencies
{
    /// <summary>
    /// A vendor screen that lets the app run in the background (autostart, protected apps, battery).
    /// </summary>
    public class AndroidPowerManager
    {
        /// <summary>
        /// The uri is optional and stays null unless given. Only the first Asus entry passes one.
        /// </summary>
        public AndroidPowerManager(string componentName, string cls, string uri = null)
        {
            ComponentName = componentName;
            Cls = cls;
            Uri = uri;
        }

        /// <summary>
        /// Holds a package name such as "com.miui.securitycenter", not a full component name.
        /// </summary>
        public string ComponentName { get; }

        /// <summary>
        /// The fully qualified activity class inside the ComponentName package.
        /// </summary>
        public string Cls { get; }

        public string Uri { get; }

        /// <summary>
        /// Keyed by the lower-case manufacturer name.
        /// </summary>
        public static IDictionary<string, IEnumerable<AndroidPowerManager>> PowerManagerIntents { get; } = new Dictionary<string, IEnumerable<AndroidPowerManager>>
        {
            ["samsung"] = new[] { new AndroidPowerManager("com.samsung.android.lool", "com.samsung.android.sm.ui.battery.BatteryActivity"), new AndroidPowerManager("com.samsung.android.sm", "com.samsung.android.sm.ui.battery.BatteryActivity") },
            ["xiaomi"] = new[] { new AndroidPowerManager("com.miui.securitycenter", "com.miui.permcenter.autostart.AutoStartManagementActivity"), new AndroidPowerManager("com.miui.powerkeeper", "com.miui.powerkeeper.ui.HiddenAppsConfigActivity") },
            ["huawei"] = new[] { new AndroidPowerManager("com.huawei.systemmanager", "com.huawei.systemmanager.startupmgr.ui.StartupNormalAppListActivity"), new AndroidPowerManager("com.huawei.systemmanager", "com.huawei.systemmanager.optimize.process.ProtectActivity") },
            ["asus"] = new[] { new AndroidPowerManager("com.asus.mobilemanager", "com.asus.mobilemanager.entry.FunctionActivity", "mobilemanager://function/entry/AutoStart"), new AndroidPowerManager("com.asus.mobilemanager", "com.asus.mobilemanager.autostart.AutoStartActivity") },
            ["oppo"] = new[] { new AndroidPowerManager("com.coloros.safecenter", "com.coloros.safecenter.permission.startup.StartupAppListActivity"), new AndroidPowerManager("com.oppo.safe", "com.oppo.safe.permission.startup.StartupAppListActivity") },
            ["oneplus"] = new[] { new AndroidPowerManager("com.oneplus.security", "com.oneplus.security.chainlaunch.view.ChainLaunchAppListActivity") },
        };
    }
}
