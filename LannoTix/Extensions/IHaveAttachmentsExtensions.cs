/*
 * Lets a view model that implements IHaveAttachments pick or capture a photo through MediaPicker
 * after checking the photos permission, then passes the result to its AddAttachment method. When
 * permission is denied, an alert is shown and the app's settings page is opened so the user can
 * grant it. ToLocalFileData copies a picked FileResult into the cache directory and wraps the
 * copy's name and full path in a LocalFileData.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using Plugin.Permissions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LannoTix.Extensions
{
    public static class IHaveAttachmentsExtensions
    {
        /// <summary>
        /// Copies the photo's stream into a file of the same name under the cache directory,
        /// replacing any file already there, and returns that file's name and path.
        /// </summary>
        public static async Task<Models.Local.LocalFileData> ToLocalFileData(this FileResult photo)
        {
            var newFile =Path.Combine(FileSystem.CacheDirectory,photo.FileName);
            if (!Path.HasExtension(newFile))
                newFile += "." + Path.GetExtension(photo.FileName);
            using (var stream = await photo.OpenReadAsync())
            {
                using (var newStream = File.Create(newFile))
                {
                    await stream.CopyToAsync(newStream);
                }
            }
            return new Models.Local.LocalFileData(Path.GetFileName(newFile), newFile);
        }
        private static async Task<bool> CheckOrAskForPermission()
        {
            var photosStatus = await Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Photos>();
            var storageStatus = await Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();
            // Only the photos permission decides the result, and it is requested only when it is
            // not already granted.
            if (photosStatus != Xamarin.Essentials.PermissionStatus.Granted)
                photosStatus = await Permissions.RequestAsync<Xamarin.Essentials.Permissions.Photos>();
            return photosStatus==Xamarin.Essentials.PermissionStatus.Granted ;
        }
        public static async Task PickPhoto(this IHaveAttachments vm)
        {
            if (await CheckOrAskForPermission())
            {
                var photo = await MediaPicker.PickPhotoAsync();
                // A null result means the user cancelled, so nothing is added.
                if (photo == null)
                    return;
                await vm.AddAttachment(photo);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Permission refusé", "Impossible de sélectionner des photos.", "OK");
                CrossPermissions.Current.OpenAppSettings();
            }
            
        }
        public static async Task TakePhoto(this IHaveAttachments vm)
        {
            if (await CheckOrAskForPermission())
            {
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo == null)
                    return;
                await vm.AddAttachment(photo);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Permission refusé", "Impossible de prendre des photos.", "OK");
                CrossPermissions.Current.OpenAppSettings();
            }
        }
    }
}
