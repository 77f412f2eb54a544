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
            
            
            internal ClearPointers(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, AbstractObjectKind kind = null, bool allowIncrement = true) : 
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
            
            internal ClearPointers(PasteIntoContext context, ClearPointers source, ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, bool allowIncrement = true) : 
                    base(context, source, parent)
            {
            }
            
        }
    }
}
