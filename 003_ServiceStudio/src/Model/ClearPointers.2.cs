using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using IEnumerable = System.Collections.IEnumerable;
using ReflectionObject = System.Object;
using IDebuggerInfo = System.Collections.Generic.IDictionary<System.String, ServiceStudio.Expressions.AbstractExpression?>;
using IPropertyDebugInfo = System.Collections.Generic.KeyValuePair<System.String, ServiceStudio.Expressions.AbstractExpression?>;
using PointerLocation = BridaNia.Model.Implementation.Enumerations.PointerLocation;
using SSString = System.String;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using AbstractObject = ServiceStudio.Model.AbstractObject;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        
        
        public sealed partial class ClearPointers : AbstractNode
        {
            
            #region Kind
            public sealed partial class Kind : AbstractNodeKind<ClearPointers.Kind>
            {
                private static readonly Icon _icon;
                public override string TagName => "ScriptNodes.ClearPointers";
                public override string DisplayName => "Clear Pointers";
				public override Icon Icon => _icon;
                
                                public override bool ExcludeFromAutoDoc => true;

                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ClearPointers.ico");
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ClearPointers(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ClearPointers(key);
                }
                
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new ClearPointers(parent);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return (
                                 this.BaseIsAllowedInKind(parentKind)
                                 && ((parentKind == ScriptFlows.TaskPreparation.Kind.Instance)
                                  || (parentKind == ScriptFlows.TaskValidations.Kind.Instance)
                                 )
                            );
                }

                public override bool IsShownInESpaceTree => true;

                public override bool GenerateScriptingMetadata => false;

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ClearPointers;
                
                
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    }
                }
                
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>>();
                    }
                }
                
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.ClearPointers.MetadataCollectionMetadata;
                    }
                }
            }
            #endregion
            
            internal ClearPointers(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, AbstractObjectKind kind = null, bool allowIncrement = true) : 
                    base(parent, kind, true)
            {
                // The following policy was the one used in legacy Service Studio (and still used for object types being added to structure)
                // First, check for a name to use in metadata, in this order: this object's name, the parent's name, and the parent's parent's name.
                SSString genericName = "";
                var objectName = this.Name;
                var parentName = parent.Name;
                var parentparentName = parent.Parent != null ? parent.Parent.Name : "";
                // Second, select the first non-empty string in this list
                if (!string.IsNullOrEmpty(objectName))
                {
                    genericName = objectName;
                }
                else if (!string.IsNullOrEmpty(parentName))
                {
                    genericName = parentName;
                }
                else if (!string.IsNullOrEmpty(parentparentName))
                {
                    genericName = parentparentName;
                }
                // That's it. On a side note, putting a "TO DO: " prefix on the metadata is just for spotting uninitialized metadata in the structure treeview.
                this.Metadata.Add(new TextMetadataNoPlaceholders() {
                            Locale = Locale.DefaultLocale, Text = "TODO: " + genericName});
            }
            
            internal ClearPointers(PasteIntoContext context, ClearPointers source, ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, bool allowIncrement = true) : 
                    base(context, source, parent)
            {
            }
            
            #region MetadataCollectionMetadata
            #endregion
            
            #region Collections
            
            
            internal new IEnumerable<CollectionMetadata> OwnedAndReferenceChildrenCollectionsForCommandListEnabledState<Type>() {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return ClearPointers.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
            
            private class ClearPointersScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                
                private new ClearPointers Owner {
                    get { return ((ClearPointers) this.owner); }
                }
                
                public ClearPointersScopeCache(ClearPointers owner) : 
                        base(owner)
                {
                }
                
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            private class ClearPointersScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                
                private new ClearPointers Owner {
                    get { return ((ClearPointers) this.OwnerObject); }
                }
                
                public ClearPointersScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ClearPointers owner) : 
                        base(parent, context, owner)
                {
                }
            }
        }
    }
}
