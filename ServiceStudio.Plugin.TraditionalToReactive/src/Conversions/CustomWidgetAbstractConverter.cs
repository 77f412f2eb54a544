/*
 * Base for conversions whose target is a reactive custom widget. Convert runs the inherited
 * conversion and stores the source object, cast to TWebWidgets, and the target, cast to
 * CustomWidget, in public fields. It then stamps the widget with an implementation key chosen by
 * its concrete type and synchronizes its custom properties. Derived converters call base.Convert
 * first and then read originalObject and widget, and AddOriginalKeyMetadata also depends on widget
 * being set.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using Image = ServiceStudio.Plugin.NRWidgets.Image;

namespace ServiceStudio.Conversions;

internal abstract class CustomWidgetAbstractConverter<TServiceStudioConversions, TWebWidgets> : CustomAutoRegistryKindConversion<TServiceStudioConversions> where TServiceStudioConversions : AutoRegistryKindConversion<TServiceStudioConversions>, new()
    where TWebWidgets : class
{
    /// <summary>
    /// Both fields hold state from the latest Convert call on this instance. originalObject stays
    /// null until then, or when the source is not a TWebWidgets.
    /// </summary>
    public TWebWidgets originalObject = null;
    public CustomWidget widget = null;

    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        var sourceObject = ObjectOriginAdditionalData.Get(sourceAdditionalData);
        originalObject = sourceObject.GetSourceObject() as TWebWidgets;
        widget = obj as CustomWidget;
        widget.SetCustomObjectImplKeyMigration(GetCustomObjectImplKey(obj));
        widget.SynchronizeCustomProperties(false);
    }

    /// <summary>
    /// Adds a hidden text metadata entry named "OriginalObjectKey" holding the given value. It must
    /// be called after Convert has set widget.
    /// </summary>
    public void AddOriginalKeyMetadata(string databaseValue)
    {
        TextMetadata textMetadata = new TextMetadata(widget, "OriginalObjectKey", "Service Studio")
        {
            Hidden = true,
            MetadataValue = databaseValue
        };

        widget.Metadata.Add(textMetadata);
    }

    /// <summary>
    /// Maps the target's type to a fixed implementation key by testing the types in order. The
    /// first matching test wins, so a type that satisfies several tests gets the earliest key.
    /// </summary>
    private Guid GetCustomObjectImplKey(AbstractObject obj)
    {
        if (obj is Input) return new Guid("46d88716-84de-bda2-d464-d0a979548640");
        if (obj is Container) return new Guid("86c6c8e9-006e-f523-6d5a-c1e803877203");
        if (obj is Image) return new Guid("f93583aa-0e18-3373-37f4-eb687afe5cba");
        if (obj is Label) return new Guid("6e90ab02-1263-6cea-8788-f1cbc10e99a8");
        if (obj is Link) return new Guid("0b093255-4707-2f71-1c13-4a585d188eb1");
        if (obj is AdvancedHtml) return new Guid("5b273d7c-c13c-6a0d-ee0c-5fba8b1dd79f");
        if (obj is RadioGroup) return new Guid("9acb37c4-8734-f846-4d3f-cc13ca6e3104");
        if (obj is RadioButton) return new Guid("874b4dd3-0e62-63b2-9a25-a9b5067532cb");
        if (obj is Expression) return new Guid("1d5edc0a-ee7b-31cc-6845-364937d7ffff");
        if (obj is Checkbox) return new Guid("e54265f0-f84c-92ff-aa14-02b72a65a98e");
        if (obj is Button) return new Guid("3e17f07a-88a1-03e8-e53d-2bd14eb06826");
        if (obj is TableRecords) return new Guid("98e54ba3-0cd3-01d3-896f-ef4b33c324be");
        if (obj is HeaderCell) return new Guid("ae551904-b3f0-2a89-ecd0-142aa261609f");
        if (obj is RowCell) return new Guid("e907942d-ff32-f7ab-d641-997f3c1c655e");
        if (obj is Form) return new Guid("ce9ba7a0-fcb0-b1f8-293c-5f708b6f8a99");
        if (obj is List) return new Guid("b43fe58b-968b-14c7-1db8-e0a34388a019");
        if (obj is Dropdown) return new Guid("385b2f84-9afe-0bd9-4a2a-cef76dd19216");
        if (obj is Upload) return new Guid("eec3cf75-55d2-6881-6413-3d1e344d0935");
        // Reached by any target whose type matches none of the tests above.
        throw new NotSupportedException();
    }
}
