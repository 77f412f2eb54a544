/*
 * Ties the traditional If widget kind to the reactive If widget kind. Convert adds nothing to the
 * base auto-registry conversion, so all mapping of the If's properties and branches comes from
 * that base.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.RuntimeCommon;

internal sealed class ConvertIf : CustomAutoRegistryKindConversion<ConvertIf>
{
    public override AbstractObjectKind SourceKind => Model.WebWidgets.AbstractTopLevelWidgetKind<Model.WebWidgets.If.Kind>.Instance;
    public override AbstractObjectKind TargetKind => Model.NRWebWidgets.AbstractTopLevelWidgetKind<Model.NRWebWidgets.If.Kind>.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        // Only the base conversion runs, so any extra If handling belongs here.
        base.Convert(obj, converter, sourceAdditionalData, warnings);        
    }
}
