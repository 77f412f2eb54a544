/*
 * Describes the custom widget kind's collections and property metadata for the base kind to
 * consume. The kind exposes the metadata collection and the child widgets collection. Its
 * published metadata is the base kind's list plus one entry for property name changes. Its
 * unpublished metadata lists the widget definition, designer mode, extension reference and tag
 * name, then action and placeholder settings, server data conversion, custom style and the
 * writable name, in a fixed order as lazy iterators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

using ServiceStudio.Undo;
using ServiceStudio.Import;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

using ServiceStudio.WeakReferences;


using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model;
using BridaNia.Model.UI;

using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [SerializeEntity(ModelRule.ALLSCOPES)]
        [EAttribute("{9CA8332F-C201-4e35-94E5-FE3217D5A305}")]
        public partial class CustomWidget : AbstractTopLevelWidget, IReferenceableCustomObject, IWebCustomWidget, IWidgetWithPlaceholders, global::ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget
        {
            [Kind(typeof(Kind), true)]
            public partial class Kind : AbstractTopLevelWidgetKind<Kind>, ICustomObjectKind, IDiscoverable
            {
                internal Kind(Guid extensionID, Guid ID) : base(extensionID, ID) { }

                /// <summary>
                /// The metadata collection is yielded before the child widgets collection, and no
                /// other collections are reported.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }

                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPublishedPropertiesMetadatas()
                {
                    // Every pair from the base kind is passed on unchanged and first, so this kind
                    // only appends to the inherited published list.
                    foreach (Pair<PropertyDescriptor, PropertyMetadata> t_pair in base.GetPublishedPropertiesMetadatas())
                        yield return t_pair;

                    // The property name changes metadata is added after all inherited entries.
                    yield return AbstractWidget.CustomWidgetPropertyNameChangesPropertyMetadata.AsPair;
                }

                /// <summary>
                /// Each entry is a descriptor paired with its metadata. Most come from an AsPair
                /// helper, while the last two are built with Pair.Create.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetUnpublishedPropertyMetadatas()
                {
                    yield return WebWidgets.CustomWidget.WidgetDefinitionPropertyMetadata.AsPair;
                    yield return WebWidgets.CustomWidget.DesignerModePropertyMetadata.AsPair;
                    yield return WebWidgets.CustomWidget.RefersToExtensionPropertyMetadata.AsPair;
                    yield return WebWidgets.CustomWidget.CustomWidgetTagNamePropertyMetadata.AsPair;

                    yield return IWidgetWithActionDescriptor.ActionDescriptorPropertyMetadata.AsPair;

                    yield return IWidgetWithPlaceholdersDescriptor.PlaceholdersPropertyMetadata.AsPair;
                    yield return IWidgetWithPlaceholdersDescriptor.PrefferedHeightPropertyMetadata.AsPair;
                    yield return IWidgetWithPlaceholdersDescriptor.PrefferedWidthPropertyMetadata.AsPair;

                    yield return IWebWidgetDescriptor.ConvertToServerDataActionMetadata.AsPair;
                    yield return IWebWidgetDescriptor.ConvertToServerDataOriginalWidgetPropertyMetadata.AsPair;

                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);

                    // The cast fixes the pair's first type argument to PropertyDescriptor, so the
                    // created pair matches the iterator's element type.
                    yield return Pair.Create(
                        (PropertyDescriptor)IObjectWithWritableNameDescriptor.NamePropertyDescriptor,
                        IObjectWithWritableNameDescriptor.NamePropertyMetadata);
                }
            }
        }
    }
}
