using ServiceStudio.Common;
using System;

namespace ServiceStudio.Presenter;

/// <summary>
/// Contains the information of a downloaded module version
/// </summary>
public class DownloadInformation
{
    /// <inheritdoc cref="ModuleInformation.ModuleVersionPublished"/>
    public required bool IsPublishedVersion { get; init; }

    /// <summary>
    /// Module represented as an array of bytes
    /// </summary>
    public required byte[]? ESpaceBytes { get; init; }

    /// <inheritdoc cref="ModuleInformation.ModuleVersionUploadDate"/>
    public required DateTime UploadDate { get; init; }

    /// <inheritdoc cref="ModuleInformation.ModuleVersionOwner"/>
    public required string UploadUser { get; init; }

    /// <inheritdoc cref="BridaNia.Communication.ResponseMessage.Success"/>
    public required bool Success { get; init; }

    /// <inheritdoc cref="BridaNia.Communication.ResponseMessage"/>
    public required BridaNia.Communication.IMessage Message { get; init; }

    /// <inheritdoc cref="ModuleInformation.ModuleVersion"/>
    public required int Version { get; init; }
}
