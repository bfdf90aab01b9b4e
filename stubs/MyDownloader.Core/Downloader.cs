// Stand-in for the MyDownloader.Core download library, which is not on these machines: only the
// members the apps list uses. A download copies its URL (http, https or file) to its local file
// on a worker thread, keeps Progress (0 to 100) and raises StateChanged when it has ended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace MyDownloader.Core
{
    public enum DownloaderState { Working, Ended, EndedWithError }

    public class ResourceLocation
    {
        public string URL;

        public static ResourceLocation FromURL(string url)
        {
            return new ResourceLocation { URL = url };
        }
    }

    public class Downloader
    {
        readonly ResourceLocation location;

        public string LocalFile { get; private set; }
        public string AppID { get; private set; }
        public string CloudPkgId { get; private set; }
        public DownloaderState State { get; private set; }
        public double Progress { get; private set; }
        public object callerData;

        public event EventHandler StateChanged;

        internal Downloader(ResourceLocation location, string localFile, string appId, string cloudPkgId)
        {
            this.location = location;
            LocalFile = localFile;
            AppID = appId;
            CloudPkgId = cloudPkgId;
        }

        public void Start()
        {
            State = DownloaderState.Working;
            new Thread(Download) { IsBackground = true }.Start();
        }

        void Download()
        {
            try
            {
                using (WebResponse response = WebRequest.Create(location.URL).GetResponse())
                using (Stream from = response.GetResponseStream())
                using (Stream to = File.Create(LocalFile))
                {
                    long length = response.ContentLength, done = 0;
                    byte[] buffer = new byte[64 * 1024];
                    int n;
                    while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        to.Write(buffer, 0, n);
                        done += n;
                        if (length > 0)
                            Progress = 100.0 * done / length;
                    }
                }
                Progress = 100;
                State = DownloaderState.Ended;
            }
            catch
            {
                State = DownloaderState.EndedWithError;
            }
            EventHandler changed = StateChanged;
            if (changed != null)
                changed(this, EventArgs.Empty);
        }
    }

    public class DownloadManager
    {
        public static readonly DownloadManager Instance = new DownloadManager();

        readonly ReaderWriterLockSlim listLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        public List<Downloader> Downloads { get; private set; }

        DownloadManager()
        {
            Downloads = new List<Downloader>();
        }

        class ListLock : IDisposable
        {
            readonly ReaderWriterLockSlim rw;
            readonly bool write;
            public ListLock(ReaderWriterLockSlim rw, bool write)
            {
                this.rw = rw;
                this.write = write;
                if (write) rw.EnterWriteLock(); else rw.EnterReadLock();
            }
            public void Dispose()
            {
                if (write) rw.ExitWriteLock(); else rw.ExitReadLock();
            }
        }

        /// <summary>Holds the download list, for reading or for writing, until disposed.</summary>
        public IDisposable LockDownloadList(bool lockForWrite)
        {
            return new ListLock(listLock, lockForWrite);
        }

        /// <summary>
        /// Adds a download, not yet started. Mirrors, referrer, segment count and resume are
        /// accepted and not used: the file comes whole from the first location.
        /// </summary>
        public Downloader Add(ResourceLocation location, ResourceLocation[] mirrors, string localFile, string appId, string cloudPkgId, string referrer, int segments, bool resume)
        {
            Downloader d = new Downloader(location, localFile, appId, cloudPkgId);
            using (LockDownloadList(true))
                Downloads.Add(d);
            return d;
        }

        public void RemoveDownload(Downloader downloader)
        {
            using (LockDownloadList(true))
                Downloads.Remove(downloader);
        }
    }
}
