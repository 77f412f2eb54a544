using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using System;
using System.Collections.Generic;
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
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        
        
        public abstract partial class AbstractPointer : AbstractNode, Interfaces.IObjectWithWritableLabel
        {
            
            #region LabelPropertyDescriptor
            public new class LabelPropertyDescriptorClass : AbstractNode.LabelPropertyDescriptorClass
            {
                public LabelPropertyDescriptorClass(Type type) : 
                        base(type)
                {
                }
                
                public override bool AllowEmpty {
                    get { return true; }
                }
                
            }
            
            #endregion
            
            #region MetadataCollectionMetadata
            #endregion
            
            internal AbstractPointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, AbstractObjectKind kind, bool allowIncrement = true) : 
                    base(parent, kind, true)
            {
                // The following policy was the one used in legacy Service Studio (and still used for object types being added to structure)
                // First, check for a name to use in metadata, in this order: this object's name, the parent's name, and the parent's parent's name.
                SSString genericName = "";
                var objectName = this.Name;
                var parentName = parent.Name;
                var parentparentName = parent.AsAbstractObject.GetParent() != null ? parent.AsAbstractObject.GetParent().Name : "";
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
            
            internal AbstractPointer(PasteIntoContext context, AbstractPointer source, ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, bool allowIncrement = true) : 
                    base(context, source, parent)
            {
            }
            
        }
    }
}
