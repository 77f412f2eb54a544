using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Type = ServiceStudio.Model.AbstractType;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;

#pragma warning disable 109, 114, 219, 429, 162
namespace ServiceStudio.Model {
	using global::BridaNia.ObjectKeys;
	using global::BridaNia.RuntimeCommon;
	using global::ServiceStudio.Commands;
	using global::ServiceStudio.CopyPaste;
	using global::ServiceStudio.Import;
	using global::ServiceStudio.Model.Interfaces;
	using global::ServiceStudio.Model.PropertyDescriptors;
	using global::ServiceStudio.ModelFeatures;
	using global::ServiceStudio.Presenter;
	using global::ServiceStudio.Scope;
	using global::ServiceStudio.Serialization;
	using global::ServiceStudio.Undo;
	
	
	
	public static partial class Variables {
		/// <summary>
		/// An output parameter of a client-side script action. Each property setter below reports
		/// the change before and after writing the field, so the surrounding model can record and
		/// react to every edit.
		/// </summary>
		public sealed partial class JSOutputParameter : global::ServiceStudio.Model.Variables.AbstractOutputParameter {
			#region Properties
			
			#region Type
			private AbstractType _type;
			
			
			/// <summary>
			/// The default Type is read from the instance, unlike the other properties, whose
			/// defaults are fixed constants.
			/// </summary>
			private static object get_TypeDefaultValue(Model.Interfaces.IObject obj) => ((global::ServiceStudio.Model.Variables.JSOutputParameter)obj).TypeDefaultValue;
			
			#endregion
			
			#region PreviousTypeValue
			private PreviousValue _previousTypeValue;
			
			
			/// <summary>
			/// The <see cref="PropertyMetadata{TState}"/> for <see cref="PreviousTypeValue"/>.
			/// </summary>
			public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			
			
			private static object get_PreviousTypeValueDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region CreatedBy
			private string _createdBy;
			
			
			private static object get_CreatedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastModifiedBy
			private string _lastModifiedBy;
			
			
			private static object get_LastModifiedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastModifiedDate
			private System.DateTime _lastModifiedDate;
			
			
			/// <summary>
			/// Dates default to DateTime.MinValue (default(DateTime)), not null, because DateTime
			/// is a value type.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804")]
			private static object get_LastModifiedDateDefaultValue(Model.Interfaces.IObject obj) => default(System.DateTime);
			
			#endregion
			
			#region LastMergedBy
			private string _lastMergedBy;
			
			
			private static object get_LastMergedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastMergedDate
			private System.DateTime _lastMergedDate;
			
			
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804")]
			private static object get_LastMergedDateDefaultValue(Model.Interfaces.IObject obj) => default(System.DateTime);
			
			#endregion
			
			#region Folder
			private AbstractModelFolder _folder;
			
			
			private static object get_FolderDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			/// <summary>
			/// This table holds one metadata entry per generated property. A new property needs an
			/// entry here as well as its own PropertyMetadata field.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
			private static readonly GeneratedPropertyMetadataTable<JSOutputParameter> GeneratedProperties =
				new GeneratedPropertyMetadataTable<JSOutputParameter>(() =>
					new IPropertyMetadata<JSOutputParameter>[] {
						TypePropertyMetadata,
						PreviousTypeValuePropertyMetadata,
						CreatedByPropertyMetadata,
						LastModifiedByPropertyMetadata,
						LastModifiedDatePropertyMetadata,
						LastMergedByPropertyMetadata,
						LastMergedDatePropertyMetadata,
						FolderPropertyMetadata,
					}
				);
			#endregion
			
			#region Children
			
			#region Fields
			[Obsolete("TESTS ONLY. Use Metadata instead.")]
			public override global::BridaNia.C5.ISequence<global::ServiceStudio.Model.AbstractMetadata> Childs => Metadata;
			[OSEPInclude]
			private ISSSequence<global::ServiceStudio.Model.AbstractMetadata> _metadata; 
			#endregion
			#region ChildAPI
			#region Metadata Child Metadata
				#endregion
			#endregion
			
			#region Scoping
			
			
			/// <summary>
			/// All <see cref="AbstractObject" />s owned by this object.
			/// </summary>
			public override IEnumerable<AbstractObject> SubObjects
			{
				get
				{
					// Objects owned through the base class come first, then Type and Folder, and
					// each of those only when set. Metadata children are not yielded here.
					foreach (AbstractObject o in base.SubObjects) yield return o;
					if(_type!=null) yield return _type;
					if(_folder!=null) yield return _folder;
				}
			}
			#endregion
			#endregion
		}
		
		public sealed partial class LocalVariable : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue {
			#region Kind
			
			public sealed partial class Kind : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>, IHasSiblingCreationCommandKind {
				/// <summary>
				/// The icon is loaded once, when the type is initialized, and shared by every Kind
				/// access.
				/// </summary>
				private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/LocalVariable.ico");
				
				public override string TagName {
					get {
						return "Variables.LocalVariable";
					}
				}
				public override string DisplayName {
					get {
						return "Local Variable";
					}
				}
				
				
				
				public override Icon Icon {
					get {
						return _icon;
					}
				}
				
				public AbstractObject CreateSibling(AbstractObject obj) {
					// Sibling creation is only valid for an existing local variable. The new
					// sibling is attached to the same parent, so it lands in the same flow or
					// node.
					obj.AbstractObjectKind.MustBe(this);
					// The cast needs the parent to hold LocalVariable children. A parent of
					// another type throws here before OnAfterCreateSibling runs.
					var sibling = new LocalVariable((IParent<global::ServiceStudio.Model.Variables.LocalVariable>)obj.GetParent());
					OnAfterCreateSibling(sibling);
					return sibling;
				}
				
				
				
				
				/// <summary>
				/// Loading and merging both build an empty instance from its key alone. The
				/// property values are filled in later by the caller that owns the key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new LocalVariable(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new LocalVariable(key);
				}
				
				/// <summary>
				/// A parent kind must pass the base check and also match one entry in this list.
				/// Some entries are type tests that accept any derived kind. Others compare against
				/// one singleton Kind instance, so only that exact kind matches. Adding a new
				/// parent kind means adding it here.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind) && (
						(parentKind is global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlowKind)
						||
						(parentKind == global::ServiceStudio.Model.Flows.AbstractContentNodeActionFlowKind<global::ServiceStudio.Model.Flows.OnSubmitAction.Kind>.Instance)
						||
						(parentKind is global::ServiceStudio.Model.Flows.AbstractScreenActionFlowKind)
						||
						(parentKind is global::ServiceStudio.Model.Nodes.AbstractContentNodeKind)
						||
						(parentKind == global::ServiceStudio.Model.AbstractNodeKind<global::ServiceStudio.Model.Nodes.WaitForMessage.Kind>.Instance)
						||
						(parentKind is global::ServiceStudio.Model.NRNodes.AbstractContentNodeKind)
						||
						(parentKind == global::ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlowKind<global::ServiceStudio.Model.ScriptFlows.UserScriptAction.Kind>.Instance)
						||
						(parentKind is global::ServiceStudio.Model.ScriptFlows.AbstractTaskValidationsKind)
						||
						(parentKind == global::ServiceStudio.Model.AbstractTutorialWidgetKind<global::ServiceStudio.Model.TutorialWidgets.SubTask.Kind>.Instance)
						);
				}
				
				public override string DefaultName {
					get {
						// Used as the base name for new local variables. Any suffix needed to keep
						// names unique is added elsewhere.
						return "Var"; 
					}
				}				
				public override int PropertyHelpId {
					get {
						return (int) global::ServiceStudio.Help.HelpId.Variable_Property; 
					}
				}
				
				public override int HelpId {
					get {
						return (int) global::ServiceStudio.Help.HelpId.LocalVariable; 
					}
				}
				
				public override string DocName {
					get {
						return "LocalVariable"; 
					}
				}
				
				/// <summary>
				/// References to local variables are counted.
				/// </summary>
				public override bool CountReferers
				{
					get { return true; }
				}
				
				public override bool HasSiblingCreationCommand { get { return true; } }
				
				
				
				#region Metadata
				
				/// <summary>
				///     The <see cref="BridaNia.Model.Implementation.SoftwareUnitClass" /> of
				///     <see cref="ServiceStudio.Model.Variables.LocalVariable" />.
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.Variable; }
				}
				
				
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// This list fixes which properties the kind exposes and in what order.
						// Name and DefaultValue come from the base types, and the rest are
						// declared on LocalVariable. A property left out here is not listed for
						// this kind even if the class defines it.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, global::ServiceStudio.Model.AbstractVariable.NamePropertyMetadataDefault); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.DescriptionPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.DescriptionPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.TypePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.TypePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.CreatedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.CreatedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedDatePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedDatePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastMergedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastMergedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastMergedDatePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastMergedDatePropertyMetadata);}
				}
				
				
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// A local variable declares no runtime properties.
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				
				
				
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Metadata is the only child collection a local variable declares.
						yield return global::ServiceStudio.Model.Variables.LocalVariable.MetadataCollectionMetadata;}
				}
				#endregion
				public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, global::ServiceStudio.Presenter.IPresenter targetPresenter)
				{
					// convert parent in a valid type for this instance
					var validReferer = referer;
					// Climbs from the referer toward the root until it reaches an object that may
					// own a local variable, such as a flow or a node. If no ancestor qualifies,
					// validReferer ends as null and the constructor receives a null parent.
					while (validReferer != null && !global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance.IsAllowedIn(validReferer)) {
						validReferer = validReferer.GetParent();
					}
					
					// The cast assumes the ancestor found above implements IParent for
					// LocalVariable. An allowed kind whose object lacks that interface fails here
					// with an InvalidCastException, not in the loop.
					return new ServiceStudio.Model.Variables.LocalVariable((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.LocalVariable>)validReferer);
				}
			}
			#endregion
			
			/// <summary>
			/// Adds no scope entries beyond the base ones. The override exists only to keep a
			/// LocalVariable-specific cache type.
			/// </summary>
			private class LocalVariableScopeCache : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.AbstractScopedVariableWithDefaultValueScopeCache {
				private LocalVariable Owner
				{
					get { return (LocalVariable)owner; }
				}
				
				public LocalVariableScopeCache(LocalVariable owner) : base(owner) { }
				
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			private class LocalVariableScopeEntry : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.AbstractScopedVariableWithDefaultValueScopeEntry {
				private LocalVariable Owner
				{
					get { return (LocalVariable)OwnerObject; }
				}
				
				public LocalVariableScopeEntry(ScopeEntry parent, AbstractObject context, LocalVariable owner) : base(parent, context, owner) { }
				
				public override string ScopeTreeFolder
				{
					get
					{
						// Local variables owned by NRNodes content nodes are grouped under their
						// own folder in the scope tree. All other parents keep the folder chosen
						// by the base entry.
						if (Owner.Parent is NRNodes.AbstractContentNode)
							return "Screen Data";
						
						return base.ScopeTreeFolder;
					}
				}
				
				public override bool IsReadOnly
				{
					get
					{
						// A read-only result from the base entry always wins. The check below can
						// only add read-only cases and never lifts one.
						if (base.IsReadOnly)
							return true;
						// Under an NRNodes content node, a local variable is read-only only when
						// the expression's context lies inside a DataScreenActionFlow. The same
						// variable stays writable from every other context, so this depends on
						// where it is used, not on the variable itself.
						if (Owner.Parent is ServiceStudio.Model.NRNodes.AbstractContentNode && Context.IsInside<NRFlows.DataScreenActionFlow>())
							return true;
						
						return false;
					}
				}
			}
		}	
	}
}
#pragma warning restore 109, 114, 219, 429, 162
