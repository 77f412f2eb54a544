/*
 * Builds a manifest from an XML document and a Guid set supplied by the caller. The root's
 * GitBaseRev attribute decides whether anything is loaded. Each child of the root's Definition
 * elements becomes an ObjectEntry keyed by its MergeId, and the last ObjectDefinition seen becomes
 * Space. ParseStatus separately maps status text onto StatusCode.
 */
using System;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Oml;

internal class PackageManifest {
    internal enum StatusCode {
        Unknown,
        Ok,
        Skip,
        PermissionDenied,
        DevelopmentOnly,
        OneCPRequired,
    }

    /// <summary>
    /// Returned by FormatVersion; set to -1 when the root has no GitBaseRev attribute.
    /// </summary>
    private int baseGitRev;
    private HashSet<Guid> dependencies;
    /// <summary>
    /// Keyed by MergeId, so a later element with an equal MergeId replaces the earlier entry.
    /// </summary>
    private Dictionary<MergeId, ObjectEntry> from = new
    Dictionary<MergeId, ObjectEntry>();
    private ObjectDefinition espace;
    public int FormatVersion {
        get {
            return baseGitRev;
        }
    }

    public HashSet<Guid> ModuleGuids {
        get {
            return dependencies;
        }

        private set {
            dependencies = value;
        }
    }

    public Dictionary<MergeId, ObjectEntry>
    Objects {
        get { return from; }
    }

    public ObjectDefinition Space {
        get {
            return espace;
        }
    }

    public
    PackageManifest(XDocument request,
        HashSet<Guid> dependencies) {
        String mergeRev = request.Root.GetAttribute(
        "GitBaseRev");

        // Without GitBaseRev the constructor stops early: ModuleGuids stays null, Objects stays
        // empty and FormatVersion is -1.
        if (mergeRev != null) {
            // Int32.Parse throws on text such as "abc", so a non-numeric GitBaseRev makes
            // construction fail.
            this.baseGitRev = Int32.Parse(mergeRev,
            Constants.IntegerFormatProvider);
            this.ModuleGuids = dependencies;
            foreach (XElement child in
                     request.Root.Elements(
                         "Definition").Elements()) {
                ObjectEntry def = ObjectEntry.Create(child);
                // Entries with no merge id are skipped, and so can never become Space.
                if (def.MergeId != null) {
                    from[def.MergeId] = def;
                    if (def is ObjectDefinition) {
                        espace = (ObjectDefinition)def;
                    }
                }
            }
        } else {
            this.baseGitRev = -1;
            return;
        }
    }

    /// <summary>
    /// Matching is exact and case-sensitive: "ok", null or any unlisted text gives Unknown.
    /// </summary>
    public static StatusCode ParseStatus(String status) {
        if (status == "Ok") {
            return
                PackageManifest.StatusCode.Ok;
        }

        if (status == "Skip") {
            return PackageManifest.StatusCode.Skip;
        }

        if (status == "PermissionDenied") {
            return PackageManifest.StatusCode.PermissionDenied;
        }

        if (status == "DevelopmentOnly") {
            return PackageManifest.StatusCode.DevelopmentOnly;
        }

        if (status == "OneCPRequired") {
            return
                PackageManifest.StatusCode.OneCPRequired;
        }

        return PackageManifest.StatusCode.Unknown;
    }
}
