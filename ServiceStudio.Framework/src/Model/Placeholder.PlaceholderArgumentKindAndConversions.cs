/*
 * Defines the kind metadata for the placeholder-content widget and two kind conversions that map
 * it to and from its reference counterpart. The Kind singleton tells the model framework how to
 * name, display and create instances, which parent kinds may hold one, which properties and child
 * collections it carries, and that it counts as a software unit of the custom-controls class.
 * Loading and merging both build a new PlaceholderArgument from the supplied key. Each conversion
 * class only pairs a source kind with a target kind and leaves the work to its base class. The
 * Placeholder declaration adds no members here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget
        {
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class PlaceholderArgument : AbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget
        {
            public sealed partial class Kind : AbstractServerWebWidgetKind<WebWidgets.PlaceholderArgument.Kind>
            {
                /// <summary>
                /// Carries the WebWidgets prefix, unlike DocName below, which returns the bare type
                /// name.
                /// </summary>
                public override string TagName
                {
                    get { return @"WebWidgets.PlaceholderArgument"; }
                }

                public override string DisplayName
                {
                    get { return "Placeholder Content"; }
                }

                /// <summary>
                /// Loaded once into a static field, so every access to Icon returns the same object
                /// instead of reading the image again.
                /// </summary>
                static readonly Icon icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");

                public override Icon Icon
                {
                    get { return icon; }
                }

                /// <summary>
                /// Creation from a loader and creation on merge are identical: both wrap the given
                /// key in a fresh PlaceholderArgument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebWidgets.PlaceholderArgument(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebWidgets.PlaceholderArgument(key);
                }

                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both tests must pass, the base rules first. The as-cast yields null for any
                    // parent kind that is not an AbstractWebBlockInstanceKind or derived from it,
                    // so such parents are refused even when the base rules allow them.
                    return (BaseIsAllowedInKind(parentKind) && (parentKind as AbstractWebBlockInstanceKind) != null);
                }

                public override int HelpId
                {
                    get { return 17141; }
                }

                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override bool GenerateScriptingMetadata
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get
                    {
                        return "PlaceholderArgument";
                    }
                }

                /// <summary>
                /// Default and navigation properties point to the same Placeholder descriptor, so
                /// the editor's default focus and its navigation target stay in step.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    get { return PlaceholderPropertyDescriptor; }
                }

                public sealed override PropertyDescriptor NavigationProperty
                {
                    get { return PlaceholderPropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.CustomControls; }
                }

                /// <summary>
                /// Built lazily on every enumeration and yields exactly two pairs, custom style
                /// before placeholder. Callers that depend on position see that order.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(PlaceholderPropertyDescriptor, PlaceholderPropertyMetadata);
                    }
                }

                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a null check.
                    get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Two child collections are exposed, the shared metadata collection first and this
                /// widget's own child widgets second.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
                    }
                }
            }
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class PlaceholderArgument : AbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget
        {
            /// <summary>
            /// Converts a PlaceholderArgument into a ReferencePlaceholderArgument. The base class
            /// takes this class as its type argument and receives its source and target kinds
            /// through the two overrides.
            /// </summary>
            public sealed class FromPlaceholderArgumentToReferencePlaceholderArgumentConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<WebWidgets.PlaceholderArgument.FromPlaceholderArgumentToReferencePlaceholderArgumentConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return WebWidgets.ReferencePlaceholderArgument.Kind.Instance; }
                }
            }
        }
    }
}
namespace ServiceStudio.Model
{

    public static partial class WebWidgets
    {
        public sealed partial class PlaceholderArgument : AbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget
        {
            /// <summary>
            /// The reverse direction, from the reference kind back to PlaceholderArgument. It
            /// derives from a different base than the forward conversion, and it supplies only the
            /// two kinds.
            /// </summary>
            public sealed class FromReferencePlaceholderArgumentToPlaceholderArgumentConversion : ServiceStudio.Import.AutoRegistryKindConversion<WebWidgets.PlaceholderArgument.FromReferencePlaceholderArgumentToPlaceholderArgumentConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return WebWidgets.ReferencePlaceholderArgument.Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return Kind.Instance; }
                }
            }
        }
    }
}
