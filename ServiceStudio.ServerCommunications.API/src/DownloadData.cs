/*
 * Result of the download calls: upload metadata, a message, a success flag, payload bytes and a
 * version; the default has Success false and Data null.
 */
using BridaNia.Communication;
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public struct DownloadData
    {
        public DateTime UploadDate;
        public string UploadUser;
        public bool IsPublishedVersion;
        public IMessage Message;
        public bool Success;
        public byte[] Data;
        public int Version;
    }
}
