// Stands in for the device part of Xamarin.Essentials the app calls; the device's answers are the static settings the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static string _cacheDirectory = Path.Combine(Path.GetTempPath(), "LannoTix", "cache");

        /// <summary>
        /// Created on use, as the device's cache folder always exists.
        /// </summary>
        public static string CacheDirectory
        {
            get
            {
                Directory.CreateDirectory(_cacheDirectory);
                return _cacheDirectory;
            }
            set => _cacheDirectory = value;
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class MediaPicker
    {
        /// <summary>
        /// The photo file the user picks or shoots next; null means the user cancels.
        /// </summary>
        public static string PhotoPath { get; set; }

        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(PhotoPath == null ? null : new FileResult(PhotoPath));

        public static Task<FileResult> CapturePhotoAsync() => PickPhotoAsync();
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public static class Permissions
    {
        /// <summary>
        /// The permission types the user has granted this app.
        /// </summary>
        public static ISet<Type> Granted { get; } = new HashSet<Type>();

        /// <summary>
        /// The device's permission dialog, ending with the user's answer; with none the request is refused at once.
        /// </summary>
        public static Func<Type, Task<bool>> Dialog { get; set; }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission
        {
            return Task.FromResult(Granted.Contains(typeof(T)) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public static async Task<PermissionStatus> RequestAsync<T>() where T : BasePermission
        {
            if (!Granted.Contains(typeof(T)) && Dialog != null && await Dialog(typeof(T)))
            {
                Granted.Add(typeof(T));
            }
            return await CheckStatusAsync<T>();
        }

        public abstract class BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>
        /// The links the app asked the device to open, in order.
        /// </summary>
        public static IList<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Opened.Add(uri);
            return Task.CompletedTask;
        }
    }

    public static class DeviceInfo
    {
        public static string Manufacturer { get; set; } = string.Empty;
    }
}
