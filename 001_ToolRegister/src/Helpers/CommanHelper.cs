using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace ToolRegister.Helpers
{
    /// <summary>
    /// Camera, GPS, permission and temporary-file helpers. A null result means the user cancelled
    /// or the device gave nothing.
    /// </summary>
    public static class CommanHelper
    {
        /// <summary>
        /// Takes a picture and returns its bytes.
        /// </summary>
        public static async Task<byte[]> GetPicturefromCameraService()
        {
            var picture = await CameraService(false);
            return picture?.Item1;
        }

        /// <summary>
        /// Takes a picture and returns its bytes and the path of the picture file.
        /// </summary>
        public static Task<Tuple<byte[], string>> GetPicturefromCameraServicewithImage()
        {
            return CameraService(false);
        }

        /// <summary>
        /// Takes a picture, or with pickExisting picks one already on the phone; returns its bytes
        /// and file path.
        /// </summary>
        public static async Task<Tuple<byte[], string>> CameraService(bool pickExisting)
        {
            await CrossMedia.Current.Initialize();

            MediaFile file;
            if (pickExisting)
                file = await CrossMedia.Current.PickPhotoAsync();
            else
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());

            if (file == null)
                return null;

            using (var stream = file.GetStream())
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                return Tuple.Create(memoryStream.ToArray(), file.Path);
            }
        }

        /// <summary>
        /// The phone's position as latitude and longitude, or null when there is no fix.
        /// </summary>
        public static async Task<Tuple<decimal, decimal>> GetLocationService()
        {
            try
            {
                var location = await Geolocation.GetLocationAsync();
                if (location == null)
                    return null;

                return Tuple.Create((decimal)location.Latitude, (decimal)location.Longitude);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Asks for the permission when it is not granted yet and returns the outcome.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
            where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }
            return status;
        }

        /// <summary>
        /// Writes a picture to a temporary file named after its id and returns the file's path.
        /// </summary>
        public static string SaveTempPicture(string imageUniqueId, byte[] picture)
        {
            var path = Path.Combine(Path.GetTempPath(), imageUniqueId + ".jpg");
            File.WriteAllBytes(path, picture);
            return path;
        }

        public static void DeleteTempPicture(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
