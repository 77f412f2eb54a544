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
            public override string TagName { get { return "Variables.ProcessInput"; } }
            public override string DisplayName { get { return "Input Parameter"; } }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Placement is limited to a process: the base rules must pass and the parent kind
                // must be exactly the process kind, so any other parent is refused even when the
                // base allows it.
                return BaseIsAllowedInKind(parentKind) && parentKind == Flows.Process.Kind.Instance;
            }

            public AbstractObject CreateSibling(AbstractObject obj)
            {
                // Siblings can only be made from an object of this same kind; the parent is then
                // cast to a parent of process inputs, which would not hold for any other kind.
                obj.AbstractObjectKind.MustBe(this);
                // The new input is attached to the same parent as the source object rather than
                // copied from it, so none of the source's property values carry over.
                var item = new ProcessInput((IParent<ProcessInput>)obj.GetParent(), null);
                // Runs the shared post-creation step before the caller gets the item, so any setup
                // it does is in place by the time the sibling is returned.
                OnAfterCreateSibling(item);
                return item;
            }

            /// <summary>
            /// Loading and merging both build the object from its key alone; its state is filled in
            /// afterwards by the loader or merge, not by these constructors.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ProcessInput(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ProcessInput(key); }

            /// <summary>
            /// Names of process inputs are capped at 28 characters, a limit set per kind.
            /// </summary>
            public override int NameLimit { get { return 28; } }
            public override bool DocSummary { get { return true; } }
            public override bool HasSiblingCreationCommand { get { return true; } }
            /// <summary>
            /// Classified as a local action argument for software unit purposes, even though the
            /// element lives on a process.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.LocalActionArgument; } }

            /// <summary>
            /// The order here is the order in which properties are yielded to consumers of the kind
            /// metadata; the name comes first and uses the default name metadata.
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
            /// No runtime properties are exposed; this yields an empty sequence, never null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            /// <summary>
            /// Metadata is the only child collection this kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { yield return ProcessInput.MetadataCollectionMetadata; } }
        }

        /// <summary>
        /// Supplies the source and target kinds used to turn a process input into a reference
        /// process input; all conversion behaviour comes from the generic base.
        /// </summary>
        public sealed class FromProcessInputToReferenceProcessInputConversion : global::ServiceStudio.Import.FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromProcessInputToReferenceProcessInputConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractProcessInputKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractProcessInputKind<global::ServiceStudio.Model.Variables.ReferenceProcessInput.Kind>.Instance; } }
        }

        private class ProcessInputScopeCache : AbstractProcessInput.AbstractProcessInputScopeCache
        {
            /// <summary>
            /// Hides the base owner with a typed view; the cast holds only while the cache is built
            /// with a ProcessInput, which the constructor enforces.
            /// </summary>
            private new ProcessInput Owner { get { return (ProcessInput)owner; } }
            public ProcessInputScopeCache(ProcessInput owner) : base(owner) { }
            /// <summary>
            /// Adds no entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }

        private class ProcessInputScopeEntry : AbstractProcessInput.AbstractProcessInputScopeEntry
        {
            /// <summary>
            /// Typed view of the owning object; valid because the constructor only accepts a
            /// ProcessInput as owner.
            /// </summary>
            private new ProcessInput Owner { get { return (ProcessInput)OwnerObject; } }
            public ProcessInputScopeEntry(ScopeEntry parent, AbstractObject context, ProcessInput owner) : base(parent, context, owner) { }
        }
    }

    public sealed partial class LocalVariable : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue, global::BridaNia.Model.ILocalVariable, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, global::ServiceStudio.Model.Interfaces.IReferer, global::ServiceStudio.PluginAPI.Model.ILocalVariable, global::ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.ILocalVariable>
    {
    }
}
