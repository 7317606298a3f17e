// Stand-in for Plugin.Media: the camera and gallery hand back the photo file the host fed; none fed is a cancelled camera.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();

        // Path of the picture the next TakePhotoAsync or PickPhotoAsync returns; used once.
        public static string NextPhoto;
    }

    public class MediaImplementation
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(NextFile());
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Task.FromResult(NextFile());
        }

        static MediaFile NextFile()
        {
            var path = Interlocked.Exchange(ref CrossMedia.NextPhoto, null);
            return path == null ? null : new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}
