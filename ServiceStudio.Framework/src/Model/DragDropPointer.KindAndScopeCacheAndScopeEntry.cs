using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using IEnumerable = System.Collections.IEnumerable;
using ReflectionObject = System.Object;
using SSString = System.String;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using Model = ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {		
        public sealed partial class DragDropPointer : AbstractPointer
        {
            
            #region Kind
            public sealed partial class Kind : AbstractPointerKind<DragDropPointer.Kind>
            {
                /// <summary>
                /// Loaded once by the static constructor and shared by every Kind instance, so all
                /// drag &amp; drop pointers show the same icon object.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "ScriptNodes.DragDropPointer";
                public override string DisplayName => "Drag & Drop Pointer";
				public override Icon Icon => _icon;
                
                                /// <summary>
                                /// Keeps this kind out of the generated documentation, even though
                                /// it still lists properties and children below.
                                /// </summary>
                                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Runs once, before the first use of Kind. If ToIcon throws here, the runtime
                /// wraps it in a TypeInitializationException and every later use of Kind fails as
                /// well.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Pointer.ico");
                }

                /// <summary>
                /// The loader and merge paths build the same object from the key; only
                /// CreateInstanceInParent below attaches the new pointer to a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new DragDropPointer(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new DragDropPointer(key);
                }
                
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new DragDropPointer(parent);
                }

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.DragDropPointer;
                
                /// <summary>
                /// 15 pairs: X, Y and IsDisabled from AbstractNode, Label from AbstractPointer,
                /// five DragSource and six DropTarget properties. Only the drag source has
                /// CustomObjectKindName, and only the drop target has X and Y. Each enumeration
                /// runs the iterator again.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractPointer.LabelPropertyDescriptor, AbstractPointer.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DragSourceTargetPropertyDescriptor, DragSourceTargetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DragSourceLocationPropertyDescriptor, DragSourceLocationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DragSourceTextPositionPropertyDescriptor, DragSourceTextPositionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DragSourceCustomObjectKindNamePropertyDescriptor, DragSourceCustomObjectKindNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DragSourceFolderNamePropertyDescriptor, DragSourceFolderNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetTargetPropertyDescriptor, DropTargetTargetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetLocationPropertyDescriptor, DropTargetLocationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetTextPositionPropertyDescriptor, DropTargetTextPositionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetFolderNamePropertyDescriptor, DropTargetFolderNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetXPropertyDescriptor, DropTargetXPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DropTargetYPropertyDescriptor, DropTargetYPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// An empty sequence, not null, so callers can enumerate it without a check.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>>();
                    }
                }
                
                /// <summary>
                /// Only inherited collections: Links from AbstractNode and Metadata from
                /// AbstractPointer. This kind declares no child collection of its own.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
                    }
                }
            }
            #endregion
            
            private class DragDropPointerScopeCache : AbstractPointerScopeCache
            {
                
                /// <summary>
                /// Hides the base Owner with a typed view. The cast cannot fail here, because the
                /// only constructor takes a DragDropPointer. Code that reaches Owner through the
                /// base type still gets the base member.
                /// </summary>
                private new DragDropPointer Owner {
                    get { return ((DragDropPointer) this.owner); }
                }
                
                public DragDropPointerScopeCache(DragDropPointer owner) : 
                        base(owner)
                {
                }
                
                /// <summary>
                /// Adds no entries beyond the base pointer's, so this cache's scope matches
                /// AbstractPointerScopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            private class DragDropPointerScopeEntry : AbstractPointerScopeEntry
            {
                
                /// <summary>
                /// Reads OwnerObject, not an owner field as the cache does; the constructor passes
                /// a DragDropPointer there, so the cast holds.
                /// </summary>
                private new DragDropPointer Owner {
                    get { return ((DragDropPointer) this.OwnerObject); }
                }
                
                public DragDropPointerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, DragDropPointer owner) : 
                        base(parent, context, owner)
                {
                }
            }
        }
    }
}
