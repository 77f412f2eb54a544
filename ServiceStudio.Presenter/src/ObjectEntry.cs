/*
 * Holds one manifest element's hash, kind, path, updatePublished flag and merge id, all read once
 * when it is built and exposed read-only. Create chooses ObjectDefinition for elements tagged with
 * the ESpace kind's tag name and a plain ObjectEntry otherwise; the protected constructor means
 * instances come from Create or a subclass.
 */
using System;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Oml;
using System.Xml.Linq;

internal class ObjectEntry {
    private Hash hash;
    private AbstractObjectKind type;
    private String path;
    private Boolean updatePublished;
    private MergeId mergeID;

    public Hash Hash {
        get { return hash; }
    }

    public AbstractObjectKind Kind {
        get { return type; }
    }

    public String Name {
        get { return path; }
    }

    public Boolean IsEnabled {
        get {
            return updatePublished;
        }
    }

    public MergeId MergeId {
        get { return mergeID; }
    }

    public static ObjectEntry Create(XElement e) {
        // Only LocalName is compared, so a namespace on the tag does not change which type is
        // built.
        if (e.Name.LocalName == AbstractObjectKind<ESpace.Kind>.Instance.TagName) {
            return new ObjectDefinition(e);
        } else {
            return new ObjectEntry(e);
        }
    }

    protected ObjectEntry(XElement e) {
        this.hash = OmlAttrParser.GetHash(e.GetAttribute("hash"));
        this.type = AbstractObjectKind.WithTagName(e.Name.LocalName);
        this.path = e.GetAttribute("path");
        this.updatePublished = OmlAttrParser.GetBoolean(e.GetAttribute("updatePublished"));
        // PackageManifest drops any entry whose MergeId here turns out null.
        this.mergeID = MergeId.Parse(e.GetAttribute("mergeId"));
    }

    public override String ToString() {
        // For a path "Home" whose kind has display name "Screen", this gives "Home (Screen)".
        return this.path + " (" + this.type.DisplayName + ")";
    }
}
