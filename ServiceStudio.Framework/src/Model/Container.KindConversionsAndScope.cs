/*
 * Defines the Container web widget's kind and how it converts to and from the ReferenceContainer
 * kind, plus the private types that link scope lookups to a Container. The nested Kind reports one
 * runtime property and the ordered child collections a container holds. The two conversion classes
 * only name a source and a target kind instance, one for each direction, and take all conversion
 * behavior from their base classes. The scope cache and scope entry pass their arguments to the
 * abstract container scope bases and cast the stored owner back to Container.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using MetadataCollection = BridaNia.Model.IMetadata[];
using ExtendedPropertiesCollection = BridaNia.Model.IExtendedProperty[];
using WidgetsCollection = BridaNia.Model.UI.Web.Widgets.IWebWidget[];
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Container : AbstractContainer, BridaNia.Model.UI.Web.Widgets.IContainerWidget, IWidgetThatCanSubmit, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IContainer, ServiceStudio.PluginAPI.Model.UI.Legacy.IContainer
        {
            #region Kind

            public sealed partial class Kind : AbstractContainerKind<Kind>
            {
                /// <summary>
                /// Yields a single triplet built from "Id", true and "Text". The iterator starts
                /// over on each enumeration, so each caller gets a fresh sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Yields four collection metadata entries in a fixed order: widget metadata, child
                /// widgets, extended properties, then the OnClick collection. Code that enumerates
                /// children sees them in this order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        // Read through the outer Container type, while the other three entries are
                        // named without qualification.
                        yield return Container.OnClickCollectionMetadata;
                    }
                }

                public Kind()
                {
                }
            }

            #endregion Kind

            #region ConversionsToReference
            #region Container to ReferenceContainer

            /// <summary>
            /// Converts from the shared Container kind instance to the ReferenceContainer kind
            /// instance. The referenceable-element base class carries out the conversion from these
            /// two kinds.
            /// </summary>
            public sealed class FromContainerToReferenceContainerConversion : FromReferenceableElementToReferenceElementConversion<FromContainerToReferenceContainerConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractContainerKind<Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceContainerKind<ReferenceContainer.Kind>.Instance; }
                }
            }

            #endregion Container to ReferenceContainer
            #endregion ConversionsToReference

            #region ReferenceContainer to Container
            /// <summary>
            /// Works in the reverse direction of the conversion above. It derives from the
            /// auto-registering base instead of the referenceable-element base, and like that class
            /// it only supplies the two kinds.
            /// </summary>
            public sealed class FromReferenceContainerToContainerConversion : AutoRegistryKindConversion<FromReferenceContainerToContainerConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractReferenceContainerKind<ReferenceContainer.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractContainerKind<Kind>.Instance; }
                }
            }
            #endregion ReferenceContainer to Container

            #region ScopeCache

            private class ContainerScopeCache : AbstractContainerScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to Container. The cast holds for instances made
                /// here because the constructor accepts only a Container.
                /// </summary>
                private Container Owner
                {
                    get { return (Container)owner; }
                }

                public ContainerScopeCache(Container owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds only the entries the base cache adds, since the base call is the whole
                /// body.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion ScopeCache

            #region ScopeEntry

            private class ContainerScopeEntry : AbstractContainerScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject back to Container; the constructor fills it from a Container
                /// owner.
                /// </summary>
                private Container Owner
                {
                    get { return (Container)OwnerObject; }
                }

                /// <summary>
                /// Passes the parent entry, the context object and the owning Container unchanged
                /// to the base entry.
                /// </summary>
                public ContainerScopeEntry(ScopeEntry parent, AbstractObject context, Container owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion ScopeEntry
        }
    }
}
