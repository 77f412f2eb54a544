/*
 * Ties the traditional IfBranch widget kind to the reactive IfBranch kind. The override only calls
 * the base auto-registry conversion, so the branch's properties and content are mapped entirely
 * there.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.RuntimeCommon;

internal sealed class ConvertIfBranch : CustomAutoRegistryKindConversion<ConvertIfBranch>
{
    public override AbstractObjectKind SourceKind => AbstractServerWebWidgetKind<Model.WebWidgets.IfBranch.Kind>.Instance;
    public override AbstractObjectKind TargetKind => AbstractNRWebWidgetKind<Model.NRWebWidgets.IfBranch.Kind>.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        // No branch-specific adjustments follow the base conversion.
        base.Convert(obj, converter, sourceAdditionalData, warnings);        
    }
}
