/*
 * Mutable struct describing one module version: identity, upload data, commit message, kind,
 * owning application and messages.
 */
using BridaNia.Communication;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using System;

namespace ServiceStudio.ServerCommunications.API
{
    /// <summary>
    /// As a struct, it is copied on assignment, so changing a copy taken from a list leaves the
    /// stored element unchanged; its default has Key and Messages null.
    /// </summary>
    public struct ModuleInfo
    {
        public int VersionId;
        public string Name;
        public string Description;
        public ObjectKey Key;
        public bool IsActive;
        public DateTime UploadDate;
        public string UploaderUsername;
        public string UploaderName;
        public int Version;
        public string CommitMessage;
        public bool CanDownload;
        public ModuleKind Kind;
        public bool DefaultThemeIsMobile;
        public string ApplicationName;
        public ObjectKey ApplicationKey;
        public bool ApplicationIsIsolated;
        public IMessage[] Messages;
        public SegmentationKind ESpaceKind;
    }
}
