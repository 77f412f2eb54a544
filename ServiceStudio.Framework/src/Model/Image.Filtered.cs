/*
 * Gives the Image widget its type-level descriptors and name-lookup behaviour: the Kind with its
 * icon, a pair of kind conversions between Image and ReferenceImage, and the scope cache and scope
 * entry used when resolving names inside an Image. The two conversions mirror each other, one with
 * Image as source and ReferenceImage as target, the other reversed. The scope entry adds a single
 * runtime property, Id, after whatever children the base widget entry provides.
 */
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            public sealed partial class Kind
            {
                public Kind()
                {
                }
                /// <summary>
                /// A static constructor runs once, before the type is first used, so the icon is
                /// loaded a single time for the type rather than once per instance.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Image.ico");
                }
            }
            public sealed partial class FromImageToReferenceImageConversion : FromReferenceableElementToReferenceElementConversion<FromImageToReferenceImageConversion>
            {
                /// <summary>
                /// Source side of the conversion is the Image kind; TargetKind names the
                /// ReferenceImage kind it turns into.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Kind.Instance;
                    }
                }
                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return ReferenceImage.Kind.Instance;
                    }
                }
                public FromImageToReferenceImageConversion()
                {
                }
            }
            public sealed partial class FromReferenceImageToImageConversion : AutoRegistryKindConversion<FromReferenceImageToImageConversion>
            {
                /// <summary>
                /// Reverse of the conversion above, with source and target swapped. It derives from
                /// the auto-registering base instead of the referenceable-element base, but, like
                /// the other conversion, passes its own type as the generic argument.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return ReferenceImage.Kind.Instance;
                    }
                }
                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return Kind.Instance;
                    }
                }
                public FromReferenceImageToImageConversion()
                {
                }
            }
            /// <summary>
            /// Scope cache for an Image. It keeps the base top-level widget behaviour unchanged.
            /// </summary>
            private class ImageScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private Image Owner
                {
                    get
                    {
                        // Casts the untyped owner held by the base. The constructor only accepts
                        // an Image, so the cast matches what was passed in.
                        return (Image)owner;
                    }
                }
                public ImageScopeCache(Image owner) : base(owner)
                {
                }
                /// <summary>
                /// Adds no entries of its own. An override that only calls the base leaves this
                /// cache filled exactly as the base class fills it.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            private partial class ImageScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private Image Owner
                {
                    get
                    {
                        return (Image)OwnerObject;
                    }
                }
                public ImageScopeEntry(ScopeEntry parent, AbstractObject context, Image owner) : base(parent, context, owner)
                {
                }
                /// <summary>
                /// Base children come first and the runtime properties after, so enumeration yields
                /// inherited entries before Id. Concat is lazy, so neither source is read until the
                /// result is enumerated.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<ScopeEntry> GetChildren()
                {
                    return Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }
                private System.Collections.Generic.IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // This is an iterator method: each enumeration builds a new RuntimeProperty
                    // named Id, typed as text, attached to this entry and its context.
                    yield return new RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }
            }
        }
    }
}
