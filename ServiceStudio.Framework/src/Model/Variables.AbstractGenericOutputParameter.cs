/*
 * Describes two parameter element kinds for the model: an output parameter and an input parameter
 * that belongs to JavaScript nodes. Each nested Kind gives the element's tag and display strings
 * and builds new instances for three paths: loading, merging and creating a sibling. It also
 * decides which parent kinds may hold the element and yields an ordered list of editable
 * properties plus the child collections. The output parameter also gets a conversion to its
 * reference counterpart and a scope cache and entry pair. The JavaScript input parameter gets a
 * scope cache only.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Implementation;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using C5;


namespace ServiceStudio.Model {
	public static partial class Variables {
		#region Kind Repository Substitution

		public sealed partial class GenericOutputParameter : AbstractGenericOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IReferedByName {
			public sealed new partial class Kind : AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>, IHasSiblingCreationCommandKind {
				public override string TagName {
					get { return "Variables.GenericOutputParameter"; }
				}

				public override string DisplayName {
					get { return "Output Parameter"; }
				}

				/// <summary>
				/// Requires obj to be of this exact kind, then builds the new parameter under obj's
				/// parent rather than under obj, so it becomes a peer. The cast assumes that parent
				/// is an IParent&lt;GenericOutputParameter&gt;. OnAfterCreateSibling runs on the
				/// new object before it is returned.
				/// </summary>
				public AbstractObject CreateSibling(AbstractObject obj) {
					obj.AbstractObjectKind.MustBe(this);
					GenericOutputParameter sibling = new GenericOutputParameter((IParent<GenericOutputParameter>) obj.GetParent(), null);
					OnAfterCreateSibling(sibling);
					return sibling;
				}

				/// <summary>
				/// Loading and merging build the instance the same way, from its ObjectKey alone.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new GenericOutputParameter(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new GenericOutputParameter(key);
				}

				/// <summary>
				/// Both conditions must hold: the base check, and one parent match from the list.
				/// Clauses using == accept only that exact singleton kind, while clauses using "is"
				/// accept any subclass. For example, only the WebScreenAction flow kind Instance
				/// passes the first test, but every AbstractUserActionKind subtype passes the
				/// second. A new parent kind must be added here before output parameters can be
				/// placed in it.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind) && (
					  parentKind == Flows.AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance ||
					  parentKind is Flows.AbstractUserActionKind ||
					  parentKind is Flows.AbstractSystemActionKind ||
					  parentKind is NRFlows.AbstractClientActionFlowKind ||
					  parentKind == NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance ||
					  parentKind is AbstractElementActionSignatureKind ||
					  parentKind == ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance ||
					  parentKind == AbstractActionSignatureKind<BuiltinScriptAction.Kind>.Instance ||
					  parentKind == TestFlows.AbstractTestFlowKind<TestFlows.TestStub.Kind>.Instance
				  );
				}

				/// <summary>
				/// Differs from TagName and DisplayName, so each of the three strings can be
				/// changed on its own.
				/// </summary>
				public override string DocName {
					get { return "OutputParameter"; }
				}

				public override bool CountReferers {
					get { return true; }
				}

				public override bool DocSummary {
					get { return true; }
				}

				public override bool HasSiblingCreationCommand {
					get { return true; }
				}

				/// <summary>
				/// The flags are ORed together, so the value carries both the NonSystem and
				/// AnyArtifact bits at once.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass {
   					get { return SoftwareUnitClass.NonSystem | SoftwareUnitClass.AnyArtifact; }
				}

				/// <summary>
				/// Yielded lazily in this fixed order, which is the sequence consumers enumerate.
				/// Name pairs with its default metadata, and there is no IsMandatory entry, unlike
				/// the JavaScript input parameter's list.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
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
				/// Enumerable.Empty gives an empty sequence rather than null, so callers can
				/// enumerate it without a null check.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// Exactly one child collection, the metadata collection declared on
				/// GenericOutputParameter.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get { yield return GenericOutputParameter.MetadataCollectionMetadata; }
				}
			}
			#endregion

			#region Conversions
			/// <summary>
			/// Maps this element kind to the reference output parameter kind through the two
			/// AbstractGenericOutputParameterKind singletons. Everything except the source and
			/// target kinds is inherited from the generic base conversion.
			/// </summary>
			public sealed class FromGenericOutputParameterToReferenceGenericOutputParameterConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromGenericOutputParameterToReferenceGenericOutputParameterConversion> {
				public sealed override AbstractObjectKind SourceKind {
					get { return AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance; }
				}
				public sealed override AbstractObjectKind TargetKind {
					get { return AbstractGenericOutputParameterKind<ReferenceGenericOutputParameter.Kind>.Instance; }
				}
			}
			#endregion

			#region ScopeCache/Entry

			/// <summary>
			/// Owner narrows the base owner field to GenericOutputParameter. This is only valid
			/// because the constructor accepts that type alone.
			/// </summary>
			class GenericOutputParameterScopeCache : AbstractGenericOutputParameterScopeCache {
				GenericOutputParameter Owner {
					get { return (GenericOutputParameter)owner; }
				}

				public GenericOutputParameterScopeCache(GenericOutputParameter owner)
					: base(owner) {}

				/// <summary>
				/// Adds nothing beyond the base entries. Entries specific to this element would go
				/// after the base call.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// The constructor forwards the parent scope entry, context object and owner unchanged.
			/// Owner casts OwnerObject back to the type the constructor required.
			/// </summary>
			class GenericOutputParameterScopeEntry : AbstractGenericOutputParameterScopeEntry {
				GenericOutputParameter Owner {
					get { return (GenericOutputParameter)OwnerObject; }
				}

				public GenericOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, GenericOutputParameter owner)
					: base(parent, context, owner) {}
			}
			#endregion
		}

		public sealed partial class JSInputParameter : AbstractInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, ServiceStudio.Model.Interfaces.IInputParameter, ServiceStudio.Model.Interfaces.IInputOrReferenceParameter, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IInputOrOutputParameter, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {
			public sealed new partial class Kind : AbstractInputParameterKind<JSInputParameter.Kind>, IHasSiblingCreationCommandKind {
				public override string TagName {
					get { return "Variables.JSInputParameter"; }
				}

				public override string DisplayName {
					get { return "Input Parameter"; }
				}

				/// <summary>
				/// Same sibling pattern as the output parameter: the kind must match, the new
				/// object goes under obj's parent (cast to IParent&lt;JSInputParameter&gt;), and
				/// the post-creation hook runs before return.
				/// </summary>
				public AbstractObject CreateSibling(AbstractObject obj) {
					obj.AbstractObjectKind.MustBe(this);
					JSInputParameter sibling = new JSInputParameter((IParent<JSInputParameter>) obj.GetParent(), null);
					OnAfterCreateSibling(sibling);
					return sibling;
				}

				/// <summary>
				/// The loader and merge paths both build the instance from the key alone.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new JSInputParameter(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new JSInputParameter(key);
				}

				/// <summary>
				/// Names the "Parameters" folder for this kind, even though IsShownInESpaceTree
				/// below returns false.
				/// </summary>
				protected override string ESpaceTreeFolder {
					get { return "Parameters"; }
				}

				/// <summary>
				/// Unlike the output parameter, this kind is allowed under a single parent: the
				/// exact JavascriptNode node kind singleton, and only after the base check also
				/// passes.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractNodeKind<NRNodes.JavascriptNode.Kind>.Instance);
				}

				/// <summary>
				/// "In" is the name this kind supplies as its default.
				/// </summary>
				public override string DefaultName {
					get { return "In"; }
				}

				public override bool HasSiblingCreationCommand {
					get { return true; }
				}

				public override SoftwareUnitClass SoftwareUnitClass {
   					// ORs three flags, so the value carries the LineExtensions,
   					// LineExtensionProvider and WebBlocks bits together.
   					get { return SoftwareUnitClass.LineExtensions | SoftwareUnitClass.LineExtensionProvider | SoftwareUnitClass.WebBlocks; }
				}

				/// <summary>
				/// Compared with the output parameter list, this adds IsMandatory and
				/// LambdaParameterType before Type, and Folder at the end. The yield order is the
				/// order consumers see.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
					}
				}

				/// <summary>
				/// An empty sequence rather than null, so enumeration needs no guard.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// The single child collection is JSInputParameter's own metadata collection.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get { yield return JSInputParameter.MetadataCollectionMetadata; }
				}

				public override bool IsShownInESpaceTree {
					get { return false; }
				}
			}
			#region ScopeCache/Entry

			/// <summary>
			/// Owner casts the base owner field to JSInputParameter, which the constructor
			/// guarantees. AddEntries only defers to the base, so no extra scope entries are added.
			/// </summary>
			class JSInputParameterScopeCache : AbstractInputParameterScopeCache {
				JSInputParameter Owner {
					get { return (JSInputParameter)owner; }
				}

				public JSInputParameterScopeCache(JSInputParameter owner)
					: base(owner) {}

				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			#endregion
		}
	}
}
