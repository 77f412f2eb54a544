/*
 * Defines the kind for the TutorialLink widget and the scope types it uses. The kind gives its tag
 * and display names, loads a shared icon once, and builds instances in three ways: from a key
 * while loading, from a key while merging, or under a parent. It also lists the widget's
 * properties, its child collections, and an empty set of runtime properties. The two private scope
 * classes plug TutorialLink into the AbstractLink scope cache and scope entry. Their Owner
 * properties cast the base owner back to TutorialLink.
 */
using System.Reactive.Linq;
using System.ComponentModel;
using System.Reactive;
using C5;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class TutorialLink : AbstractLink
        {
            public sealed partial class Kind: AbstractLinkKind<Kind>
            {
                private static readonly global::ServiceStudio.Model.Icon _icon;

                /// <summary>
                /// The static constructor runs once, before the kind is first used, so every Icon
                /// read returns the same loaded icon.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Tutorial.ico");
                }

                public override string TagName
                { get { return "TutorialWidgets.TutorialLink"; } }

                public override string DisplayName
                { get { return "TutorialLink"; } }

                public override global::ServiceStudio.Model.Icon Icon
                { get { return _icon; } }

                public override bool ExcludeFromAutoDoc { get { return true; } }
 
                /// <summary>
                /// The loader and merge paths both build the widget from an existing object key.
                /// CreateInstanceInParent builds it from a parent instead.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                { return new TutorialWidgets.TutorialLink(key); }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                { return new TutorialWidgets.TutorialLink(key); }

                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                { return new TutorialWidgets.TutorialLink(parent); }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                { get { return BridaNia.Model.Implementation.SoftwareUnitClass.ExtendedProperty; } }

                /// <summary>
                /// A lazy iterator: the shared custom style pair comes first, then AbstractLink's
                /// value pair, and last the tutorial pair declared on TutorialLink.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get{
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.AbstractLink.ValuePropertyDescriptor, TutorialWidgets.AbstractLink.ValuePropertyMetadata);
        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialLink.TutorialPropertyDescriptor, TutorialLink.TutorialPropertyMetadata);

                    }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties
                {
                    get{
                        // Returns an empty sequence, so this kind declares no runtime properties.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                    }
                }

                /// <summary>
                /// Only the metadata collection is yielded, so this kind lists no child widgets
                /// collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                get { 
                     yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
            }
        }

            private class TutorialLinkScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// The constructor passes only a TutorialLink to the base, so this cast of the
                /// stored owner holds.
                /// </summary>
                private TutorialLink Owner { get { return (TutorialLink)owner; } }
                
                public TutorialLinkScopeCache(TutorialLink owner) : base(owner) 
                { 
                
                }

                /// <summary>
                /// Adds no entries of its own, so the cache holds exactly the entries AbstractLink
                /// adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();                    
                }
            }

            private class TutorialLinkScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                /// <summary>
                /// Casts the base OwnerObject, set from the TutorialLink the constructor takes,
                /// back to TutorialLink.
                /// </summary>
                private TutorialLink Owner { get { return (TutorialLink)OwnerObject; } }

                public TutorialLinkScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TutorialLink owner)
                    : base(parent, context, owner)
                {

                }
            }  
        }
    }
}
