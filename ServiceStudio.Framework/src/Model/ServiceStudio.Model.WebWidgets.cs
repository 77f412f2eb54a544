/*
 * Extends the web block instance model type with three things: the child collection metadata of
 * its kind, a pair of kind conversions between it and the reference web block instance kind, and a
 * scope cache and scope entry typed to a web block instance owner. The conversion classes only
 * name their source and target kinds, and their base classes supply the conversion itself.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Model.UI;


using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class WebBlockInstance : AbstractWebBlockInstance
        {
            public new sealed partial class Kind : AbstractWebBlockInstanceKind<Kind>, IBuiltinWidgetKind, IWidgetKind, ServiceStudio.PluginAPI.DragDrop.IDraggableType
            {

                /// <summary>
                /// Yields six collection metadata entries lazily, in this fixed order: metadata,
                /// arguments, placeholder arguments, reference parameter arguments, on-notify
                /// handlers, then custom event handlers.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return PlaceholderArgumentsCollectionMetadata;
                        yield return ReferenceParameterArgumentsCollectionMetadata;
                        yield return OnNotifyCollectionMetadata;
                        yield return CustomEventHandlersCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts from this kind to the reference web block instance kind; the class right
            /// below it maps the same pair in the opposite direction.
            /// </summary>
            public sealed class FromWebBlockInstanceToReferenceWebBlockInstanceConversion : FromReferenceableElementToReferenceElementConversion<FromWebBlockInstanceToReferenceWebBlockInstanceConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractWebBlockInstanceKind<Kind>.Instance;

                public override AbstractObjectKind TargetKind => AbstractReferenceWebBlockInstanceKind<ReferenceWebBlockInstance.Kind>.Instance;
            }

            public sealed class FromReferenceWebBlockInstanceToWebBlockInstanceConversion : AutoRegistryKindConversion<FromReferenceWebBlockInstanceToWebBlockInstanceConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractReferenceWebBlockInstanceKind<ReferenceWebBlockInstance.Kind>.Instance;

                public override AbstractObjectKind TargetKind => AbstractWebBlockInstanceKind<Kind>.Instance;
            }

            #region Scope Entries

            /// <summary>
            /// The constructor only accepts a WebBlockInstance and hands it to the base, which is
            /// what the Owner cast relies on.
            /// </summary>
            private class WebBlockInstanceScopeCache : AbstractWebBlockInstanceScopeCache
            {
                private WebBlockInstance Owner => (WebBlockInstance)owner;
                public WebBlockInstanceScopeCache(WebBlockInstance owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own beyond those added by the base cache.
                /// </summary>
                protected override void AddEntries()
                {
                    //Do not forget to call the base method
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Passes parent, context and owner unchanged to the base; Owner views OwnerObject as a
            /// WebBlockInstance.
            /// </summary>
            private class WebBlockInstanceScopeEntry : AbstractWebBlockInstanceScopeEntry
            {
                private WebBlockInstance Owner => (WebBlockInstance)OwnerObject;

                public WebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context, WebBlockInstance owner) : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        
    }
}
