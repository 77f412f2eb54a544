// ServiceStudio.Framework/Code/Variables.cs

using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model;

public static partial class Variables
{
    public sealed partial class ProcessInput : global::ServiceStudio.Model.Variables.AbstractProcessInput, global::BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, global::BridaNia.Model.IParameterSignature, global::BridaNia.Model.IInputParameter, global::BridaNia.Model.IInputParameterSignature, global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, global::ServiceStudio.Model.Interfaces.IReferenceableElement, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking
    {
        public sealed partial class Kind : AbstractProcessInputKind<Kind>, IHasSiblingCreationCommandKind
        {
            /// <summary>
            /// Tag string reported for this kind; the LocalVariable kind below reports
            /// "Variables.LocalVariable", so the two kinds never share a tag.
            /// </summary>
            public override string TagName { get { return "Variables.ProcessInput"; } }
            public override string DisplayName { get { return "Input Parameter"; } }

            /// <summary>
            /// Both conditions must hold: the base kind rules and a parent kind equal to the single
            /// Process kind instance. Any other parent kind, such as a standalone action flow,
            /// returns false even if the base check passes.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == Flows.Process.Kind.Instance;
            }

            /// <summary>
            /// Builds a new input under the same parent as obj. MustBe checks first that obj is of
            /// this exact kind. The cast needs that parent to implement
            /// IParent&lt;ProcessInput&gt;, and OnAfterCreateSibling runs on the new item before it
            /// is returned.
            /// </summary>
            public AbstractObject CreateSibling(AbstractObject obj)
            {
                obj.AbstractObjectKind.MustBe(this);
                var item = new ProcessInput((IParent<ProcessInput>)obj.GetParent(), null);
                OnAfterCreateSibling(item);
                return item;
            }

            /// <summary>
            /// Objects loaded from storage and objects created during a merge are both built from
            /// the key alone, so neither path sets a parent here.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ProcessInput(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ProcessInput(key); }

            /// <summary>
            /// Name length limit for this kind is 28. The LocalVariable kind below does not
            /// override NameLimit, so it keeps whatever its base kind reports.
            /// </summary>
            public override int NameLimit { get { return 28; } }
            public override bool DocSummary { get { return true; } }
            public override bool HasSiblingCreationCommand { get { return true; } }
            /// <summary>
            /// Input parameters are classed as LocalActionArgument, while local variables below
            /// report Variable.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.LocalActionArgument; } }

            /// <summary>
            /// Yields eleven descriptor/metadata pairs lazily, in this order, on each enumeration.
            /// IsMandatory and LambdaParameterType appear here but not in the LocalVariable list,
            /// which has nine entries.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Returns an empty sequence rather than null, so callers can enumerate it without a
            /// null check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            /// <summary>
            /// Exposes exactly one child collection, the metadata collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { yield return ProcessInput.MetadataCollectionMetadata; } }
        }

        /// <summary>
        /// Import conversion from a ProcessInput to a ReferenceProcessInput. Each side is named by
        /// the singleton Instance of its generic kind, so this class only declares the source and
        /// target kinds.
        /// </summary>
        public sealed class FromProcessInputToReferenceProcessInputConversion : global::ServiceStudio.Import.FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromProcessInputToReferenceProcessInputConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractProcessInputKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractProcessInputKind<global::ServiceStudio.Model.Variables.ReferenceProcessInput.Kind>.Instance; } }
        }

        /// <summary>
        /// Adds no scope entries of its own beyond the base cache. Owner narrows the base owner
        /// field with a cast that assumes the cache was built with a ProcessInput.
        /// </summary>
        private class ProcessInputScopeCache : AbstractProcessInput.AbstractProcessInputScopeCache
        {
            private new ProcessInput Owner { get { return (ProcessInput)owner; } }
            public ProcessInputScopeCache(ProcessInput owner) : base(owner) { }
            protected override void AddEntries() { base.AddEntries(); }
        }

        /// <summary>
        /// Scope entry that only narrows OwnerObject to ProcessInput. All other behaviour comes
        /// from the base entry.
        /// </summary>
        private class ProcessInputScopeEntry : AbstractProcessInput.AbstractProcessInputScopeEntry
        {
            private new ProcessInput Owner { get { return (ProcessInput)OwnerObject; } }
            public ProcessInputScopeEntry(ScopeEntry parent, AbstractObject context, ProcessInput owner) : base(parent, context, owner) { }
        }
    }

    public sealed partial class LocalVariable : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue, global::BridaNia.Model.ILocalVariable, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, global::ServiceStudio.Model.Interfaces.IReferer, global::ServiceStudio.PluginAPI.Model.ILocalVariable, global::ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.ILocalVariable>
    {
			#region Kind
			
			public sealed partial class Kind : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>, IHasSiblingCreationCommandKind {
				/// <summary>
				/// Loaded once, when the Kind type is initialized, and shared by every call to
				/// Icon.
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
				
				/// <summary>
				/// Same pattern as ProcessInput.Kind.CreateSibling. The kind is checked, then the
				/// sibling goes under obj's parent, which must implement
				/// IParent&lt;LocalVariable&gt;, and OnAfterCreateSibling runs before it is
				/// returned.
				/// </summary>
				public AbstractObject CreateSibling(AbstractObject obj) {
					obj.AbstractObjectKind.MustBe(this);
					var sibling = new LocalVariable((IParent<global::ServiceStudio.Model.Variables.LocalVariable>)obj.GetParent(), null);
					OnAfterCreateSibling(sibling);
					return sibling;
				}
				
				
				
				
				/// <summary>
				/// Loader and merge paths build the variable from its key only, without a parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new LocalVariable(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new LocalVariable(key);
				}
				
				/// <summary>
				/// The base check must pass, plus at least one of the parent-kind clauses. The "is"
				/// clauses accept any kind derived from the named abstract kind families. The "=="
				/// clauses match one singleton only. For example, among content-node action flows
				/// only the OnSubmitAction kind is accepted, unless another clause also covers the
				/// parent kind.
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
				
				/// <summary>
				/// Base name offered for new local variables.
				/// </summary>
				public override string DefaultName {
					get {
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
				/// Returning true asks the framework to count objects that refer to local
				/// variables.
				/// </summary>
				public override bool CountReferers
				{
					get { return true; }
				}
				
				/// <summary>
				/// Pairs with CreateSibling above; the kind both claims the sibling-creation
				/// command and implements it.
				/// </summary>
				public override bool HasSiblingCreationCommand { get { return true; } }
				
				
				
				#region Metadata
				
				/// <summary>
				///     The <see cref="BridaNia.Model.Implementation.SoftwareUnitClass" /> of
				///     <see cref="ServiceStudio.Model.Variables.LocalVariable" />.
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					// Local variables are classed as Variable, unlike input parameters above.
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.Variable; }
				}
				
				
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Yields nine pairs in a fixed order: name, default value, description,
						// type, then the created, modified and merged audit fields. Unlike
						// ProcessInput, there is no mandatory or lambda-type entry.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, global::ServiceStudio.Model.AbstractVariable.NamePropertyMetadataDefault); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.DescriptionPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.DescriptionPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.TypePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.TypePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.CreatedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.CreatedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedDatePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastModifiedDatePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastMergedByPropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastMergedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata >(global::ServiceStudio.Model.Variables.LocalVariable.LastMergedDatePropertyDescriptor, global::ServiceStudio.Model.Variables.LocalVariable.LastMergedDatePropertyMetadata);}
				}
				
				
				/// <summary>
				/// Like ProcessInput, returns an empty sequence rather than null.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				
				
				
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// One child collection only, the metadata collection.
						yield return global::ServiceStudio.Model.Variables.LocalVariable.MetadataCollectionMetadata;}
				}
				#endregion
				/// <summary>
				/// Creates a local variable for an object that refers to one. The loop climbs from
				/// the referer through its ancestors until IsAllowedIn accepts one. If the referer
				/// fails the check but its parent passes, the parent becomes the new variable's
				/// parent. If no ancestor passes, the loop ends at null and null is passed as the
				/// parent. The cast needs the chosen ancestor to implement
				/// IParent&lt;LocalVariable&gt;.
				/// </summary>
				public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, global::ServiceStudio.Presenter.IPresenter targetPresenter)
				{
					// convert parent in a valid type for this instance
					var validReferer = referer;
					// The allowed-in check goes through the generic base kind's singleton
					// Instance, so the rules in IsAllowedInKind apply only as far as that
					// instance's IsAllowedIn uses them.
					while (validReferer != null && !global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance.IsAllowedIn(validReferer)) {
						validReferer = validReferer.GetParent();
					}
					
					return new ServiceStudio.Model.Variables.LocalVariable((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.LocalVariable>)validReferer, null);
				}
			}
			#endregion
			
			/// <summary>
			/// Scope cache that adds no entries beyond the base cache. Owner casts the base owner
			/// field and assumes a LocalVariable owner.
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
			
			/// <summary>
			/// Scope entry for a local variable. It changes only the folder the variable is shown
			/// under and whether it is read-only.
			/// </summary>
			private class LocalVariableScopeEntry : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.AbstractScopedVariableWithDefaultValueScopeEntry {
				private LocalVariable Owner
				{
					get { return (LocalVariable)OwnerObject; }
				}
				
				public LocalVariableScopeEntry(ScopeEntry parent, AbstractObject context, LocalVariable owner) : base(parent, context, owner) { }
				
				/// <summary>
				/// Variables whose parent is an NRNodes.AbstractContentNode are grouped under
				/// "Screen Data". A parent from the Nodes namespace with the same class name does
				/// not match this check and falls through to the base folder.
				/// </summary>
				public override string ScopeTreeFolder
				{
					get
					{
						if (Owner.Parent is NRNodes.AbstractContentNode)
							return "Screen Data";
						
						return base.ScopeTreeFolder;
					}
				}
				
				/// <summary>
				/// Base read-only wins first. Otherwise, a variable owned by an NRNodes content
				/// node is read-only only when seen from inside a DataScreenActionFlow. The same
				/// variable seen from any other context is writable unless the base says otherwise.
				/// </summary>
				public override bool IsReadOnly
				{
					get
					{
						if (base.IsReadOnly)
							return true;
						// Both tests are needed. A variable of another owner type stays writable
						// inside a DataScreenActionFlow, and a screen-data variable stays writable
						// outside one.
						if (Owner.Parent is ServiceStudio.Model.NRNodes.AbstractContentNode && Context.IsInside<NRFlows.DataScreenActionFlow>())
							return true;
						
						return false;
					}
				}
			}
    }
}
