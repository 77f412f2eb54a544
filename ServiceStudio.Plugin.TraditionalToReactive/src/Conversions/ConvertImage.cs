/*
 * Converts a traditional Image widget to the reactive Image widget. It sets the width rule on the
 * converter, lets the base conversion build the target, records the source key's database value as
 * metadata and makes the image visible.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Plugin.NRWidgets;

internal sealed class ConvertImage : CustomWidgetAbstractConverter<ConvertImage, ServiceStudio.Model.WebWidgets.Image>
{
    public override AbstractObjectKind SourceKind => Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.Image.Kind>.Instance;
    public override AbstractObjectKind TargetKind => ServiceStudio.Plugin.NRWidgets.Image.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        // This call comes before base.Convert, so the width setting is already on the converter
        // when the base conversion maps properties.
        converter.ForceDefaultFor(Model.NRWebWidgets.CustomWidget.WidthPropertyMetadata);
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        var imageWidget = widget as ServiceStudio.Plugin.NRWidgets.Image;
        // The source image's key is stored in its database form as original-key metadata on the
        // converted widget.
        AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());
        imageWidget!.SetVisible("True");
    }

}
