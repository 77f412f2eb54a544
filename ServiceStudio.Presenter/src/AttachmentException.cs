/*
 * Builds an exception that carries at most one attachment: the supplied bytes, or the bytes read
 * from the file at the given path when none are supplied. Its message names the path, or the
 * attachment name when the path is empty.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Exception that carries a file as attachment.
/// </summary>
internal sealed class AttachmentException: ExceptionWithAttachments
{
    /// <summary>
    /// Path of the file to attach.
    /// </summary>
    public readonly string? FilePath;

    /// <summary>
    /// Name of the attachment.
    /// </summary>
    public readonly string? AttachmentName;

    private static IEnumerable<KeyValuePair<string, byte[]>> AttachmentsOutput(
        string? SourcePath,
        string? AttachmentName,
        byte[]? Content
        )
    {
        // Read failures are swallowed, so an unreadable file yields no attachment rather than
        // making the constructor throw.
        try
        {
            if (Content == null && !SourcePath.IsNullOrEmpty())
                Content = File.ReadAllBytes(SourcePath);
        }
        catch { }
        if (Content != null)
        {
            // With no source path, the attachment name plus a looked-up suffix is used; otherwise
            // the path's file name, e.g. "C:\logs\a.txt" gives "a.txt".
            string filename = SourcePath.IsNullOrEmpty() ? AttachmentName + StringResources.LookupString(24160) : Path.GetFileName(SourcePath);
            yield return new KeyValuePair<string, byte[]>(filename, Content);
        }
    }
    
    /// <summary>
    /// ToArray runs the lazy iterator immediately, so any file read happens during construction.
    /// </summary>
    public AttachmentException(
        string? FilePath,
        string? AttachmentName,
        byte[]? Content,
        Exception innerException
        )
        : base(StringUtils.IsEmpty(FilePath) ? StringResources.LookupString(24159) + AttachmentName + StringResources.LookupString(24153)
        : StringResources.LookupString(24118) + FilePath + StringResources.LookupString(24153),
        innerException, AttachmentsOutput(FilePath, AttachmentName, Content).ToArray())
    {
        this.FilePath = FilePath;
        this.AttachmentName = AttachmentName;
    }
}
