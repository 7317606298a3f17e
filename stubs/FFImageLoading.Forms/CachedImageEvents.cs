// Stand-in for FFImageLoading.Forms' CachedImageEvents: the event argument types the pages name.
using System;

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class DownloadStartedEventArgs : EventArgs
        {
        }

        public class DownloadProgressEventArgs : EventArgs
        {
        }
    }
}
