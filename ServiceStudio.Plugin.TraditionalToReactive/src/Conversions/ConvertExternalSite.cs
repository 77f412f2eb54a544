/*
 * Maps a traditional web external-site node to the reactive external-site node kind. The base
 * conversion does the mapping, and the override then looks up the object's origin data and source
 * object through the import data lookup.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;

internal sealed class ConvertExternalSite : CustomAutoRegistryKindConversion<ConvertExternalSite>
{
    public override AbstractObjectKind SourceKind => AbstractNodeKind<Model.Nodes.WebExternalSite.Kind>.Instance;
    public override AbstractObjectKind TargetKind => AbstractNodeKind<Model.NRNodes.WebExternalSite.Kind>.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        // The origin record is read through the same lookup passed to base.Convert.
        var originObject = ObjectOriginAdditionalData.Get(sourceAdditionalData);
        var sourceObject = originObject.GetSourceObject();
    }    
}
