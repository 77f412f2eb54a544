/*
 * Describes the JavaScript flow node to the model framework and gives it scope behaviour. The
 * nested Kind supplies the node's tag name, display strings, icon, help ids, the parent flow kinds
 * that may hold it, its ordered property list and child collections, and builds JavascriptNode
 * instances when loading, merging or adding to a parent. The scope cache keeps only the base
 * entries. The scope entry files the node under a "Locals" folder and adds the node's visible
 * output parameters as extra children.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using BridaNia.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using System.Web;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.ModelFeatures;

using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;

using System.Collections;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using BridaNia.Model.Logic.Nodes;
using ExportContentId = BridaNia.RuntimeCommon.Pair<string, ServiceStudio.Model.AbstractObject>;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

using static ServiceStudio.Model.Collections;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Common;


namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
	
	#pragma warning disable 108
	public sealed partial class JavascriptNode : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJavaScriptNode, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript, ServiceStudio.Model.Interfaces.IObjectWithSyntaxValidation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
	{
		#pragma warning restore 108
	} // JavascriptNode

	public sealed partial class JavascriptNode
	{
		public sealed partial class Kind : AbstractNodeKind<JavascriptNode.Kind>, IObjectWithLightweightExpressionsKind {
			/// <summary>
			/// Set once in the static constructor and shared by every Kind instance, so the icon
			/// file is loaded only once per process.
			/// </summary>
			private static readonly Icon _icon;
			public override string TagName { get { return "NRNodes.JavascriptNode"; } }

			public override string DisplayName { get { return "JavaScript"; } }

			public override Icon Icon { get { return _icon; } }
			public override bool IsAdvanced { get { return true; } }

			/// <summary>
			/// Loading and merging both rebuild a node around a key that already exists, so both
			/// factories use the key constructor.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new JavascriptNode(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new JavascriptNode(key);
			}

			/// <summary>
			/// The cast on null picks the string overload of the constructor, since a bare null
			/// could match more than one two-argument overload.
			/// </summary>
			public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
				return new JavascriptNode(parent, (string)null);
			}
			#region IsAllowedInKind Method

			/// <summary>
			/// Both checks must pass: the base rule, and a parent kind that is one of the four
			/// client flow kinds below. A parent kind outside these four returns false even when
			/// the base rule allows it.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return
					BaseIsAllowedInKind(parentKind)
					&&
					(parentKind is NRFlows.AbstractClientScreenActionFlowKind ||
					parentKind is NRFlows.AbstractClientActionFlowKind ||
					parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind ||
					parentKind is NRFlows.AbstractSystemClientActionKind);
			}

			#endregion

			public override string DefaultName { get { return "JavaScript"; } }
			public override int PropertyHelpId { get { return 30111; } }
			public override int HelpId { get { return 30108; } }
			public override bool IsSoftwareUnit { get { return true; } }
			public override string DocName { get { return "Javascript"; } }
		
			public override bool IsTopLevelScopeEntry { get { return true; } }
		
			/// <summary>
			/// The JavaScript source property is the node's default, the one the framework treats
			/// as primary for this kind.
			/// </summary>
			public sealed override PropertyDescriptor DefaultPropertyForKind {
				get { return JavascriptSourcePropertyDescriptor;	}
			}

			public override SoftwareUnitClass	SoftwareUnitClass 	{ get { return SoftwareUnitClass.SystemFlow; } }
		 
			/// <summary>
			/// An iterator, so each enumeration yields the pairs afresh in this fixed order: the
			/// inherited position and disabled flags first, then the node's own properties.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)JavascriptSourcePropertyDescriptor, JavascriptSourcePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)JsSourcePropertyDescriptor, JsSourcePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)HasSyntaxErrorsPropertyDescriptor, HasSyntaxErrorsPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IsAsyncJSPropertyDescriptor, IsAsyncJSPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
				}
			}
		
			/// <summary>
			/// No runtime properties are declared for this kind, so callers get an empty sequence.
			/// </summary>
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}
		

			/// <summary>
			/// Yields five collections each time: the links inherited from AbstractNode, then the
			/// JavaScript inputs, outputs, arguments and metadata.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get { 
					yield return AbstractNode.LinksCollectionMetadata;
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			public Kind() {
			}

			/// <summary>
			/// Runs once before the first use of Kind and fills the shared icon field.
			/// </summary>
			static Kind() {
				_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/JavascriptNode.ico");
			}
		
		} // Kind
	} // JavascriptNode

	public sealed partial class JavascriptNode
	{
		#pragma warning disable 108
		/// <summary>
		/// The cache casts its stored owner back to JavascriptNode, which holds as long as only a
		/// JavascriptNode is passed to the constructor.
		/// </summary>
		private class JavascriptNodeScopeCache : AbstractNode.AbstractNodeScopeCache {
			private JavascriptNode Owner { get { return (JavascriptNode)owner; } }
			
			public JavascriptNodeScopeCache(JavascriptNode owner) : base(owner) {}
			
			/// <summary>
			/// Adds nothing of its own, so the node's cache holds exactly what the base cache adds.
			/// </summary>
			protected override void AddEntries() {
				base.AddEntries();
			}
		}	
		
		/// <summary>
		/// Owner relies on OwnerObject being the JavascriptNode given to the constructor.
		/// </summary>
		private class JavascriptNodeScopeEntry : AbstractNode.AbstractNodeScopeEntry {
			private JavascriptNode Owner { get { return (JavascriptNode)OwnerObject; } }
			
			public JavascriptNodeScopeEntry(ScopeEntry parent, AbstractObject context, JavascriptNode owner) : base(parent, context, owner) {}		
			
			
			/// <summary>
			/// Shows this entry in the scope tree under the "Locals" folder.
			/// </summary>
			public override string ScopeTreeFolder {
				get { return "Locals"; }
			}
			
			/// <summary>
			/// Takes the node's output parameters, filters them to the visible ones and returns
			/// their entries with this entry as parent, under the same context. The parameters can
			/// then be reached through the node in scope.
			/// </summary>
			protected override IEnumerable<ScopeEntry> GetExtraChildren() {
				return Owner.OutputParameters.VisibleScopeEntries(this, context);
				#pragma warning restore 108
			}
		}	
	}
	} // NRNodes
} // ServiceStudio.Model
