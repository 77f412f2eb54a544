using System;
using System.Collections.Generic;
using System.Xml.XPath;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceNRWebWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument
        {
            public sealed partial class Kind : AbstractReferenceNRWebWidgetKind<Kind>
            {
                /// <summary>
                /// The icon is loaded once per type, when Kind is first used.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
                }

                /// <summary>
                /// Only the custom-style property is listed as editable here; Placeholder is not
                /// among these entries.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return new Pair<PropertyDescriptor, PropertyMetadata>(
                            AbstractWidget.CustomStylePropertyDescriptor,
                            AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// This widget has no runtime properties, so an empty sequence is returned instead
                /// of null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The child-widgets collection is the only child collection this kind declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }

            //-------------------------------------------
            // Scope Cache
            //-------------------------------------------
            private class ReferencePlaceholderArgumentScopeCache : AbstractReferenceNRWebWidgetScopeCache
            {
                /// <summary>
                /// The cast assumes the cache was built for a ReferencePlaceholderArgument, as
                /// CreateScopeCache does.
                /// </summary>
                private ReferencePlaceholderArgument Owner { get { return (ReferencePlaceholderArgument)owner; } }

                public ReferencePlaceholderArgumentScopeCache(ReferencePlaceholderArgument owner) : base(owner)
                {
                }

                /// <summary>
                /// This widget adds no scope entries of its own, so only the base entries are
                /// registered.
                /// </summary>
                protected override void AddEntries()
                {
                    // Hasn't any entries
                    base.AddEntries();
                }
            }

            //-------------------------------------------
            // Scope Entry
            //-------------------------------------------
            private class ReferencePlaceholderArgumentScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
            {
                /// <summary>
                /// The cast assumes the entry was built with a ReferencePlaceholderArgument owner,
                /// as CreateScopeEntry does.
                /// </summary>
                private ReferencePlaceholderArgument Owner { get { return (ReferencePlaceholderArgument)OwnerObject; } }

                public ReferencePlaceholderArgumentScopeEntry(ScopeEntry parent, AbstractObject context, ReferencePlaceholderArgument owner) : base(parent, context, owner)
                {
                }
            }

            //-------------------------------------------
            // Getters / Setters
            //-------------------------------------------
            public override IEnumerable<string> PreviousNames
            {
                // Yields at most one name: the previous placeholder name when a previous value is
                // recorded, otherwise nothing.
                get
                {
                    if (PreviousPlaceholderValue != null) { yield return PreviousPlaceholderValue.PreviousName; }
                    yield break;
                }
            }

            public IEnumerable<CollectionMetadata> ChildCollectionsOfType<Type>()
            {
                // Each recognised type yields only the child-widgets collection; any other type
                // yields nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector,
                // which runs only when the sequence is enumerated, since this is an iterator.
                if(typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIntermediateObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ReferenceCustomWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same checks as ChildCollectionsOfType except that IIntermediateObject and
            /// IObjectWithDefaultValue are absent, so for those two types this returns nothing
            /// while ChildCollectionsOfType returns the child-widgets collection. Keep the two
            /// lists in step deliberately when adding a type.
            /// </summary>
            public IEnumerable<CollectionMetadata> DirectChildCollectionsOfType<Type>()
            {
                if(typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ReferenceCustomWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public override IEnumerable<AbstractObject> ChildObjects
            {
                get
                {
                    // Base children come first; the referenced placeholder is appended after them,
                    // only when one is set.
                    foreach(AbstractObject child in base.ChildObjects) { yield return child; }

                    if(_placeholder != null) { yield return _placeholder.AsAbstractObject; }

                }
            }

            //ScopeCreator methods
            public override ScopeCache CreateScopeCache()
            {
                // A new cache is built on each call; nothing is kept here.
                return new ReferencePlaceholderArgumentScopeCache(this);
            }

            /// <summary>
            /// The entry keeps this widget as its owner, so its Owner cast always succeeds.
            /// </summary>
            public override ScopeEntry CreateScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferencePlaceholderArgumentScopeEntry(parent, context, this);
            } 
        }
    }
}
