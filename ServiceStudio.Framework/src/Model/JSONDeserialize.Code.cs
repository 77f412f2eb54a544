#region Auto-generated classes for JSONDeserialize

// This code is automatically generated.
// You should not modify this code as your changes will be lost when
// the code is regenerated.

using System.Drawing;

using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using BridaNia.Internal.Db;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
// We add references to interfaces that are going be used for loading old model versions

namespace ServiceStudio.Model {
        public static partial class Nodes 
        {
            

            public sealed partial class JSONDeserialize
            {

            public sealed partial class Kind : ServiceStudio.Model.AbstractNodeKind<ServiceStudio.Model.Nodes.JSONDeserialize.Kind>
            {
                /// <summary>
                /// Static and read-only, so it is set exactly once, in the static constructor
                /// below.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName { get { return "Nodes.JSONDeserialize"; } }
                /// <summary>
                /// DisplayName has a space, while TagName and DocName use the unspaced
                /// "JSONDeserialize".
                /// </summary>
                public override string DisplayName { get { return "JSON Deserialize"; } }
                public override ServiceStudio.Model.Icon Icon { get { return _icon; } }
                /// <summary>
                /// Reports the node as advanced, which the If kind does not override.
                /// </summary>
                public override bool IsAdvanced { get { return true; } }
                /// <summary>
                /// Both the loader and merge paths construct the node from an existing key, the
                /// same way as for If.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new Nodes.JSONDeserialize(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new Nodes.JSONDeserialize(key); }

                /// <summary>
                /// A new node made under a parent is constructed with null as its second
                /// constructor argument.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new ServiceStudio.Model.Nodes.JSONDeserialize(parent, null);
                }

                /// <summary>
                /// Only action flow kinds that also pass the base check are accepted; unlike If,
                /// script action flow kinds are not, so a script flow parent gets false here.
                /// </summary>
                public override bool IsAllowedInKind(ServiceStudio.Model.AbstractObjectKind parentKind)
                {
                    return base.BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
                }
                public override bool AllowDropFromDefaultPropertyDrag { get { return false; } }
                public override int PropertyHelpId { get { return 30004; } }
                public override int HelpId { get { return 30003; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "JSONDeserialize"; } }
                /// <summary>
                /// Marks the node as a top-level scope entry, which the If kind does not override.
                /// </summary>
                public override bool IsTopLevelScopeEntry { get { return true; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.JsonDeserializeNode; } }
                /// <summary>
                /// Runs once before first use of Kind, which fills the read-only _icon field
                /// declared above.
                /// </summary>
                static Kind() {
                  _icon = ModelExtensions.ToIcon(@"ServiceStudio.Framework/Images/DeserializeJSON.ico");
                }

                /// <summary>
                /// Yields pairs in a fixed order: position and disabled state first, then Name and
                /// Description, then the JSON input, the target Type and the DateFormat.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties { 
                  get {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(JSONPropertyDescriptor, JSONPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DateFormatPropertyDescriptor, DateFormatPropertyMetadata);
                  }
                }

      
                /// <summary>
                /// The single runtime property is named Data, with false as its second value and
                /// the comma-separated names Record and RecordList as its third.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get {
                  yield return Triplet.Create("Data", false, "Record,RecordList");
                }}

    
                /// <summary>
                /// Same two child collections as the If kind: node links, then metadata.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children { get {
                  yield return LinksCollectionMetadata;
                  yield return MetadataCollectionMetadata;
                }}

                /// <summary>
                /// Client-side nodes get the client icon; all others defer to the base with
                /// isForObjectKind passed as false, whatever the caller supplied.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                  return (sourceObject.IsInsideClientSide)? ModelExtensions.ToIcon(@"ServiceStudio.Framework/Images/DeserializeJSONclient.ico"): base.GetIconForObject(sourceObject, false);
                }
            }
            } // class JSONDeserialize
        } // Nodes
} // ServiceStudio.Model
#endregion
