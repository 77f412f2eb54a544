/*
 * Declares two sealed reference widget classes inside the partial WebWidgets container, each
 * tagged with a ModelClass attribute and built on AbstractReferenceTopLevelWidget.
 * ReferenceListRecords adds no members here. ReferencePlaceholder carries a nested Kind that
 * supplies the placeholder's tag name, display name, flags and help ids, and that constructs new
 * instances for loading, merging and insertion under a parent.
 */
using System;
using Newtonsoft.Json.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region ReferenceListRecords
        [global::BridaNia.Model.Checker.ModelClass("ReferenceListRecords", BridaNia.Model.Implementation.SoftwareUnitClass.WebScreenEmbeddableWidget)]
        public sealed partial class ReferenceListRecords :
            AbstractReferenceTopLevelWidget,
            IListRecordsWidgetSignature,
            Model.Interfaces.WebWidgetInterfaces.IListRecords,
            ILegacyWidgetWithFormatting
        {
        }
        #endregion

        #region ReferencePlaceholder
        [global::BridaNia.Model.Checker.ModelClass("ReferencePlaceholder", BridaNia.Model.Implementation.SoftwareUnitClass.WebScreenEmbeddableWidget, true)]
        public sealed partial class ReferencePlaceholder :
            AbstractReferenceTopLevelWidget,
            IPlaceholderWidgetSignature,
            ServiceStudio.Model.Interfaces.IReferencePlaceholder
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, IReferencePlaceholderKind
            {
                private static readonly Icon _icon;
                public override string TagName => "WebWidgets.ReferencePlaceholder";
                public override string DisplayName => "Placeholder";
                public override Icon Icon => _icon;

                /// <summary>
                /// Loading and merging both build the instance from the ObjectKey alone, so
                /// placeholders created either way share the same constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ReferencePlaceholder(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ReferencePlaceholder(key); }

                /// <summary>
                /// Used when a placeholder is inserted under an existing parent rather than read
                /// from a key; the two remaining constructor arguments are passed as null.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(
                    ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferencePlaceholder(parent, null, null);
                }

                /// <summary>
                /// These flags are constant for every placeholder, whatever the instance's
                /// contents.
                /// </summary>
                public override Boolean OnlyAllowedInBlocks => true;
                public override Boolean MustBeMatchedByKey => true;
                public override Boolean IsShownInESpaceTree => true;
                public override int PropertyHelpId => 17142;
                public override int HelpId => 17141;

                /// <summary>
                /// The kind reports itself as a software unit of class PartialPlaceholder, set here
                /// apart from the WebScreenEmbeddableWidget class named in the ModelClass attribute
                /// on ReferencePlaceholder.
                /// </summary>
                public override Boolean IsSoftwareUnit => true;

                public override string DocName => "Placeholder";
                public override SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.PartialPlaceholder;
            }
        }
        #endregion
    }
}
