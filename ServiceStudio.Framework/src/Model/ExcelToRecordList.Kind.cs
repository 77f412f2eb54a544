/*
 * Defines the kind for a node that turns spreadsheet data into a list of records. The kind has a
 * fixed tag and display name, and its description comes from the resource manager. The node class
 * implements interfaces for objects whose type depends on a record definition, that carry a type
 * property and a description, and whose properties are referred to by name. A static field exposes
 * the kind object taken from the generic kind's Instance.
 */
namespace ServiceStudio.Model {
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
	using OsmmL = global::BridaNia.Model.Logic;
	using OsmmExtensions = global::BridaNia.Model.Extensions;

	partial class Nodes {
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Partial class with auto-generated code")]
		public sealed partial class ExcelToRecordList : AbstractNode, global::ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, OsmmL::Nodes.IExcelToRecordListNode {

			public sealed partial class Kind: AbstractNodeKind<Kind> {
				public override string KindTag { get { return "EXCEL_TO_RECORDLIST"; }}
				public override string FriendlyName { get { return "Excel To Record List"; }}
				/// <summary>
				/// The text is looked up again on each access using the current UI culture;
				/// ResourceManager.GetString returns null when the key is not found.
				/// </summary>
				public override string Description { get { return MetadataResources.ResourceManager.GetString("NodeDescription_ActionExcelToRecordList"); }}
			}

			/// <summary>
			/// Set once from the generic Instance when the class is initialized, and shared by all
			/// nodes of this type.
			/// </summary>
			public static Kind ExcelToRecordListKind = AbstractNodeKind<Kind>.Instance;
		}
	}
}
