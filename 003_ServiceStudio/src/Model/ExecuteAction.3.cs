namespace ServiceStudio.Model {
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.Xml.Linq;
	using ServiceStudio;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.DragDrop;
	using ServiceStudio.WeakReferences;
	using ServiceStudio.Scope;
	using ServiceStudio.PluginAPI.DragDrop;
	using RuntimeCommon = global::BridaNia.RuntimeCommon;
	using RuntimeInternal = global::BridaNia.Internal.Db;
	using BridaNia.RuntimeCommon;
	using Osmm = global::BridaNia.Model;
	using OsmmC5 = global::BridaNia.Model.C5;
	using OsmmL = global::BridaNia.Model.Logic;
	using OsmmIde = global::BridaNia.Model.Logic.IDE;
	using OsmmO11 = global::BridaNia.Model.Operations;
	using OsmmExtensions = global::BridaNia.Model.Extensions;

	partial class Nodes {
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Partial class with auto-generated code")]
		public sealed partial class ExecuteAction : AbstractExecuteAction, global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, OsmmL::Nodes.IExecuteServerActionNode {

			public sealed partial class Kind: AbstractExecuteActionKind<Kind> {
				public override string FriendlyName { get { return "Server Action"; }}
				/// <summary>
				/// The description text is read from resources by key, so it follows the UI
				/// language.
				/// </summary>
				public override string Description { get { return MetadataResources.ResourceManager.GetString("NodeDescription_ActionExecute"); }}
				/// <summary>
				/// Properties are listed in display order; the name fields and the Action come from
				/// the shared execute-action base, while AnimationEffect and Timeout belong to the
				/// server action node alone.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> PropertiesMetadata { get {
					yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)Nodes.AbstractExecuteAction.NamePropertyDescriptor, Nodes.AbstractExecuteAction.NamePropertyMetadata);
					// The custom name and its suffix flag work together with the calculated name,
					// since they decide how the shown name is built from the called action.
					yield return Pair.Create((PropertyDescriptor)Nodes.AbstractExecuteAction.CustomNamePropertyDescriptor, Nodes.AbstractExecuteAction.CustomNamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)Nodes.AbstractExecuteAction.CustomNameIsSuffixPropertyDescriptor, Nodes.AbstractExecuteAction.CustomNameIsSuffixPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)Nodes.ExecuteAction.AnimationEffectPropertyDescriptor, Nodes.ExecuteAction.AnimationEffectPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)Nodes.ExecuteAction.TimeoutPropertyDescriptor, Nodes.ExecuteAction.TimeoutPropertyMetadata);
					// The called action comes last in the list, after the server-action-only
					// settings.
					yield return Pair.Create((PropertyDescriptor)Nodes.AbstractExecuteAction.ActionPropertyDescriptor, Nodes.AbstractExecuteAction.ActionPropertyMetadata);
				}}
				/// <summary>
				/// Arguments sit between links and metadata, so each call carries its own argument
				/// values for the called action.
				/// </summary>
				public override IEnumerable<CollectionMetadata> CollectionsMetadata { get {
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
					yield return Nodes.AbstractExecuteAction.MetadataCollectionMetadata;
				}}
			}
		}
	}
}
