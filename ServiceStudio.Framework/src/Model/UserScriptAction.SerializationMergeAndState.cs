/*
 * Keeps the stored state of a script action that can be marked as a function: binary streams
 * through the reader constructor and Serialize, XML through the attribute, element and children
 * load and save methods, and merge through MergeRegularProperties followed by
 * CallEventsForMergedProperties. A cached HasValidations value is tracked by a validity flag that
 * is cleared on invalidation, on import and on merge, and rebuilt in RefreshCacheProperties by
 * CalculateHasValidations. That calculation looks at direct Validate children and at the
 * HasValidations of each action run by a direct ExecuteScriptAction child. Verification and the
 * Icon getter both read this cached value. Property descriptor lists and the validations icon are
 * static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /* ---------------------------------------------------------------------------
            UserScriptAction
        --------------------------------------------------------------------------- */
        public sealed partial class UserScriptAction : ScriptFlows.AbstractScriptActionFlow, Interfaces.IExecuteScriptActionTarget, Interfaces.IAction,
            Interfaces.ICallable, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
            IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, Interfaces.IInputParametersProvider,
            Interfaces.IReferedByName, Interfaces.IReferedInScope, Interfaces.IObjectWithCustomizableIcon, Interfaces.IObjectWithDescription,
            Interfaces.IObjectWithWritableName, Interfaces.IObjectWithModelFolder, Interfaces.IReferer
        {
            /// <summary>
            /// Per-instance re-entry guard for CalculateHasValidations. It is true only while that
            /// method is running on this instance.
            /// </summary>
            private bool calculatingHasValidations;
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and then shared by all
            /// instances. That getter takes no lock of its own.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty on the first read of PropertyCollection and copied in ahead of the
            /// specific descriptors. The code shown here never adds entries to it.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined and reordered descriptor list. It is built once under the type lock in
            /// PropertyCollection and returned to every instance afterwards.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /* ---------------------------------------------------------------------------
                Constructors
            --------------------------------------------------------------------------- */
            public UserScriptAction(IUndoDeserializer reader) : base(reader)
            {
                // The base constructor has already read its fields by this point. These empty
                // defaults mean the collection fields hold a value before the reads below replace
                // them.
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();

                // Empty means not built yet, and the Icon getter rebuilds both on next access.
                // validationsIcon is static, so constructing any instance also clears the icon
                // shared by all others.
                icon = Icon.Empty;
                validationsIcon = Icon.Empty;

                // These reads must follow the field order used by Serialize: name, description,
                // function flag, image, validations flag, validity flag, folder, then the three
                // collections.
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _isFunction);
                reader.Read(out _image);
                reader.Read(out _hasValidations);
                reader.Read(out _hasValidationsValueIsValid);
                reader.Read(out _folder);
                reader.Read(out _inputParameters);
                // A stream may carry no collection here. Null is replaced by an empty sequence so
                // later code can count and iterate without checks.
                if (_inputParameters == null)
                {
                    _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                }
                reader.Read(out _outputParameters);
                if (_outputParameters == null)
                {
                    _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                }
                reader.Read(out _localVariables);
                if (_localVariables == null)
                {
                    _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                }
            }
            /* ---------------------------------------------------------------------------
                Serialize
            --------------------------------------------------------------------------- */
            public override void Serialize(IBinarySerializer writer)
            {
                // The base fields are written first. This matches base(reader) in the constructor,
                // which consumes them before this class reads its own.
                base.Serialize(writer);
                // Each field is written only when the writer selects its metadata. The guarded
                // writes follow the same order as the constructor's reads.
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(IsFunctionPropertyMetadata))
                {
                    writer.Write(_isFunction);
                }
                if (writer.ShouldSerialize(ImagePropertyMetadata))
                {
                    writer.Write(_image);
                }
                if (writer.ShouldSerialize(HasValidationsPropertyMetadata))
                {
                    writer.Write(_hasValidations);
                    // The validity flag is written only for undo. The constructor always reads it
                    // back, so undo streams must keep this exact order of fields.
                    if (writer.ForUndo)
                    {
                        writer.Write(_hasValidationsValueIsValid);
                    }
                }
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write(_folder);
                }
                // The collections are written through their public properties, not the backing
                // fields. The constructor reads them back into the fields in the same input,
                // output, local order.
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(InputParameters);
                }
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                {
                    writer.Write(OutputParameters);
                }
                if (writer.ShouldSerialize(LocalVariablesCollectionMetadata))
                {
                    writer.Write(LocalVariables);
                }
            }
            /* ---------------------------------------------------------------------------
                Loading and Saving
            --------------------------------------------------------------------------- */
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Name, description and the two flags are XML attributes. The image is a binary
                // element and is read later in LoadPropertyElements.
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _isFunction = loader.GetBoolean(IsFunctionPropertyMetadata);
                _hasValidations = loader.GetBoolean(HasValidationsPropertyMetadata);
                // The file stores only the opposite flag, HasValidationsWasSkipped. When it is
                // absent the value reads as false, so the stored HasValidations is trusted; when
                // saving skipped the value, the cache is marked invalid and recalculated.
                _hasValidationsValueIsValid = !loader.GetBoolean(HasValidationsWasSkippedPropertyMetadata);
                // The folder is stored as a reference, not a value. LoadReference resolves it with
                // this action as the referer.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Each attribute is written only when ShouldSave allows it. This mirrors the reads
                // in LoadPropertyAttributes.
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, IsFunctionPropertyMetadata))
                {
                    saver.AddAttribute(IsFunctionPropertyMetadata, _isFunction);
                }

                if (saver.ShouldSave(this, HasValidationsPropertyMetadata))
                {
                    saver.AddAttribute(HasValidationsPropertyMetadata, _hasValidations);
                }
                else
                {
                    // The marker is written only in this branch and always as true. A later load
                    // can then tell a skipped HasValidations from a stored false one.
                    saver.AddAttribute(HasValidationsWasSkippedPropertyMetadata, true);
                }

                if (saver.ShouldSave(this, FolderPropertyMetadata))
                {
                    // The folder is saved as a reference with this action as the referer, so
                    // LoadPropertyAttributes can resolve it again with LoadReference. A null
                    // folder is passed as null.
                    saver.SaveReference(this, FolderPropertyMetadata, null, (_folder == null) ? null : _folder);
                }
            }
            public override void LoadPropertyElements(IObjectAttributeReader loader)
            {
                base.LoadPropertyElements(loader);
                // Elements are loaded in a separate pass after the attributes, so the image is
                // read after name, flags and folder.
                _image = loader.GetElementBinary(ImagePropertyMetadata);
            }
            public override void SavePropertyElements(IXmlSerializer saver)
            {
                base.SavePropertyElements(saver);
                // The image is saved as a binary element only when ShouldSave allows it, matching
                // GetElementBinary on load.
                if (saver.ShouldSave(this, ImagePropertyMetadata))
                {
                    saver.AddElement(ImagePropertyMetadata, _image);
                }
            }
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                // Base children are loaded first. Then the three collections are loaded in the
                // order input, output, local, and each is skipped when the loader does not select
                // its metadata.
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    // The collection indexes 85, 87 and 86 must match the ones used by
                    // SpecificPropertyCollection. Local variables use 86 even though they are
                    // loaded last.
                    loader.LoadChildren(this, CollectionIndex.InputParameters);
                }
                if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.OutputParameters);
                }
                if (loader.ShouldLoad(LocalVariablesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.LocalVariables);
                }
            }
            public override void SaveChildren(IXmlSerializer saver)
            {
                // The base children are saved first. Each collection is then passed to the saver
                // together with its current count.
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
                if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
                }
                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata))
                {
                    saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
                }
            }
            /* ---------------------------------------------------------------------------
                Reference management
            --------------------------------------------------------------------------- */
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                // The base handles its own references first. This override only deals with the
                // folder.
                base.ReplaceReferences(previousObject, newObject);
                // Matching is by object identity, not by equality. The null check keeps an unfiled
                // action from matching a null previousObject.
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    // If newObject is not a folder, the cast gives null and the action ends up
                    // unfiled. SetFolder records the change with ReferenceReplaced as its reason.
                    AbstractModelFolder newFolder = newObject as AbstractModelFolder;
                    SetFolder(newFolder, SetReason.ReferenceReplaced);
                }
            }
            public override void CleanupReferences(AbstractObject previousObject)
            {
                // The base clears its own references first. The folder is then cleared here only
                // if it is the object being removed.
                base.CleanupReferences(previousObject);
                // This runs only while change tracking is off, so the folder is cleared directly
                // and no undo step is recorded.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    _folder = null;
                }
            }

            /// <summary>
            /// This is a lazy iterator, so every enumeration rebuilds the sequence. Base references
            /// come first, then the folder when one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject item in base.ReferedObjects)
                    {
                        yield return item;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }

            IEnumerable<Interfaces.IInputParameter> Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters
            {
                get
                {
                    // Cast gives a deferred view over InputParameters, so callers see later
                    // changes to the collection without asking again.
                    return InputParameters.Cast<Interfaces.IInputParameter>();
                }
            }

            bool Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter
            {
                get
                {
                    // Adding is allowed only when the action is writable and its kind accepts the
                    // generic input parameter kind. The tagName => null lambda supplies no extra
                    // import data.
                    return (!IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance, tagName => null));
                }
            }

            AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind
            {
                get
                {
                    // The same kind instance is checked in MayAddNewParameter, so the kind
                    // reported here is the one that gate tests.
                    return Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance;
                }
            }

            Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Adding a parameter is refused on read-only actions, or where the kind does not
                // allow input parameters, with an InvalidOperationException.
                if (!((Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                // The parameter is built with this action as its owner, and its type is set after
                // construction through the initializer.
                return new Variables.GenericInputParameter(this, name) { Type = type };
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // The base reacts to the collection update first.
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only a move inside the input parameter collection triggers rebinding. Adds,
                // removes and moves in other collections do not reach this branch.
                if (reason == UpdateReason.ChildMoved && ReferenceEquals(collection, ScriptFlows.UserScriptAction.InputParametersCollectionMetadata))
                {
                    // Moving an input parameter changes positional argument order, so every
                    // expression that refers to this action is unbound and will bind again.
                    this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                }
            }
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // The base events are raised first. After a merge, each property that
                // MergeRegularProperties actually set raises one property update, and skipped
                // properties raise none.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ScriptFlows.UserScriptAction.NamePropertyMetadata))
                {
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.NamePropertyMetadata);
                }
                if (wasSet(ScriptFlows.UserScriptAction.DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.DescriptionPropertyMetadata);
                }
                // This raises the IsFunction update only when the merge set IsFunction.
                if (wasSet(ScriptFlows.UserScriptAction.IsFunctionPropertyMetadata))
                {
                    // CalculateHasValidations guards re-entry with calculatingHasValidations and
                    // returns false while it is running, so a chain of actions that call each
                    // other ends instead of recursing forever. A nested call in that chain can
                    // therefore count as having no validations.
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.IsFunctionPropertyMetadata);
                }
                if (wasSet(ScriptFlows.UserScriptAction.ImagePropertyMetadata))
                {
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.ImagePropertyMetadata);
                }
                if (wasSet(ScriptFlows.UserScriptAction.HasValidationsPropertyMetadata))
                {
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.HasValidationsPropertyMetadata);
                }
                if (wasSet(ScriptFlows.UserScriptAction.FolderPropertyMetadata))
                {
                    OnPropertyUpdate(ScriptFlows.UserScriptAction.FolderPropertyMetadata);
                }
            }
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The matched foreign object is cast to this class. A foreign object of another
                // type would throw InvalidCastException here.
                UserScriptAction other = (UserScriptAction)Match.ForeignObject;

                // Every property follows the same pattern: a skipped property is recorded in
                // skippedProperties and left unchanged, otherwise the foreign value is copied
                // through its setter with Merge as the reason.
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(other.Name, SetReason.Merge);
                }

                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(other.Description, SetReason.Merge);
                }

                if (Match.SkipProperty(IsFunctionPropertyMetadata))
                {
                    skippedProperties.Add(IsFunctionPropertyMetadata);
                }
                else
                {
                    SetIsFunction(other.IsFunction, SetReason.Merge);
                }

                if (Match.SkipProperty(ImagePropertyMetadata))
                {
                    skippedProperties.Add(ImagePropertyMetadata);
                }
                else
                {
                    SetImage(other.Image, SetReason.Merge);
                }

                if (Match.SkipProperty(HasValidationsPropertyMetadata))
                {
                    skippedProperties.Add(HasValidationsPropertyMetadata);
                }
                else
                {
                    // Copying HasValidations through its setter does not mark the cache valid. A
                    // merge refresh later invalidates it in InnerRefreshState anyway.
                    SetHasValidations(other.HasValidations, SetReason.Merge);
                }

                if (Match.SkipProperty(FolderPropertyMetadata))
                {
                    skippedProperties.Add(FolderPropertyMetadata);
                }
                else
                {
                    AbstractModelFolder foreignValue = other.Folder;
                    // The foreign folder is translated into its local counterpart through the
                    // match tree. A null foreign folder stays null without a lookup.
                    AbstractModelFolder localValue = ((foreignValue != null) ? (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue) : null);
                    // A folder that maps to a zombie local object is dropped and the action stays
                    // unfiled, so no reference to a deleted folder remains.
                    if (localValue != null && localValue.IsZombie)
                    {
                        localValue = null;
                    }
                    SetFolder(localValue, SetReason.Merge);
                }
            }

            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                // Scope lookups of this action are wrapped in a dedicated entry that receives the
                // parent entry and the context object.
                return new UserScriptActionScopeEntry(parent, context, this);
            }

            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The cache for top-level scope entries is created per action.
                // InvalidateTopLevelScopeEntriesCachesOfPossibleReferers clears such caches across
                // the eSpace.
                return new UserScriptActionScopeCache(this);
            }

            private bool HasValidationsValueIsValid
            {
                get
                {
                    return _hasValidationsValueIsValid;
                }
                set
                {
                    // Clearing the flag tells the owner eSpace even when it was already false, so
                    // the object is queued for refresh on every invalidation. Only a real change
                    // is recorded as an undoable field change.
                    if (!value)
                    {
                        this.OwnerESpace.OnCachePropertyInvalidation(this);
                    }
                    if (value != _hasValidationsValueIsValid)
                    {
                        // The change is recorded with getter and setter delegates before the field
                        // is assigned, so undo can restore the previous value.
                        Operations.CreateChangeField(this, _hasValidationsValueIsValidGetter, _hasValidationsValueIsValidSetter, typeof(bool));
                        _hasValidationsValueIsValid = value;
                    }
                }
            }
            internal void InvalidateHasValidations()
            {
                // This goes through the property rather than the field, so every invalidation
                // notifies the owner eSpace.
                HasValidationsValueIsValid = false;
            }
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                // After the base caches are invalidated, the HasValidations cache is invalidated
                // as well.
                InvalidateHasValidations();
            }
            internal override bool HasInvalidCacheProperties
            {
                get
                {
                    // The result is true when either the base has stale caches or this action's
                    // HasValidations value is stale.
                    return base.HasInvalidCacheProperties || !(HasValidationsValueIsValid);
                }
            }
            internal override void RefreshCacheProperties()
            {
                // The base caches are refreshed first. Actions run by ExecuteScriptAction children
                // may then already hold fresh values when CalculateHasValidations reads them.
                base.RefreshCacheProperties();
                if (!HasValidationsValueIsValid)
                {
                    // The flag is marked valid before HasValidations is assigned. If the setter or
                    // a nested refresh comes back here, it then skips the recalculation instead of
                    // starting it again.
                    HasValidationsValueIsValid = true;
                    HasValidations = this.CalculateHasValidations();
                }
            }
            internal override void OnAfterLoad()
            {
                // The direct field write skips the property setter, so no undo step is recorded
                // and the owner eSpace is not notified.
                base.OnAfterLoad();
                // Loaded values are taken as already computed, so a fresh load does not force a
                // recalculation. Import and merge clear this flag again in InnerRefreshState.
                _hasValidationsValueIsValid = true;
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // Cached values are invalidated before the base refresh runs, so anything the base
                // computes sees them as stale. The folder is coerced afterwards, once references
                // have been resolved.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // This forces HasValidations to be recalculated for imported and merged
                    // objects, overriding the valid state set by OnAfterLoad.
                    this.InvalidateAllCacheProperties();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            bool Interfaces.IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    // A script action always needs a name, so the name can never be left empty
                    // through this interface.
                    return false;
                }
            }

            PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    // The writable-name interface hands out the class's own name descriptor, so
                    // edits through it follow that descriptor's rules.
                    return NamePropertyDescriptor;
                }
            }

            BridaNia.MetaModel.IPropertyMetadata Interfaces.IObjectWithModelFolder.FolderPropertyMetadata
            {
                get
                {
                    return FolderPropertyMetadata;
                }
            }
            public override AbstractObject CustomViewParent
            {
                get
                {
                    // Tree views show the action under its folder. An unfiled action returns null
                    // here.
                    return Folder;
                }
            }
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                // With no folder, the plain base display name is returned unchanged.
                if (Folder != null)
                {
                    // A foldered action is shown as folder name, a backslash, then its own name,
                    // for example Utils\Format.
                    return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                }
                return base.GetDisplayNameUsedInReference(referer);
            }

            PropertyMetadata Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return DescriptionPropertyMetadata;
                }
            }

            string Interfaces.IObjectWithDescription.CompleteDescription
            {
                get
                {
                    // No extra text is added, so the complete description equals the stored
                    // description.
                    return Description;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The descriptors for the three collections are wrappers over the
                    // CollectionIndex values that InnerLoadChildren uses.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
                            NamePropertyDescriptor, DescriptionPropertyDescriptor, IsFunctionPropertyDescriptor, ImagePropertyDescriptor,
                            HasValidationsPropertyDescriptor, FolderPropertyDescriptor, new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                                CollectionIndex.InputParameters, "InputParameters"), new
                                PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters,
                                "OutputParameters"), new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                                CollectionIndex.LocalVariables, "LocalVariables") };
                    }
                    return specificProperties;
                }
            }
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type keeps two threads from building the shared property
                    // list at the same time. Inherited entries come before specific ones, and the
                    // order is then customized.
                    lock (typeof(ScriptFlows.UserScriptAction))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Reordering happens once, when the list is first built. Every later
                            // read returns the already ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                // Only a name change invalidates child hashes here. Changes to other properties
                // and collections only reach the base.
                if (ReferenceEquals(metadata, ScriptFlows.UserScriptAction.NamePropertyMetadata))
                {
                    // A rename changes the compiled name that child nodes depend on, so their
                    // compilation, debugger and interface hashes are marked stale.
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    // Content nodes get two separate invalidation calls, one for compilation and
                    // debugger hashes and one for the compilation interface hash. The web screens,
                    // web blocks and process activities below each get only one of these.
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                }
            }

            internal override void RefreshState(Model.RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs first. The function checks run only when IsFunction was
                // set during this refresh.
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(ScriptFlows.UserScriptAction.IsFunctionPropertyMetadata))
                {
                    // A name clash is forced only when the action became a function. Scope caches
                    // are cleared in both directions, so a former function also disappears from
                    // its referers' scopes.
                    if (IsFunction)
                    {
                        // Turning an action into a function puts its name into expression scope,
                        // where it can clash with other names. Scope caches across the eSpace are
                        // cleared so referers can see or lose the function.
                        ForceNameClash(reason, false);
                    }
                    InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                }
            }

            bool Interfaces.IExecuteScriptActionTarget.IsVisibleOnReferer(Interfaces.IReferer referer)
            {
                // These visibility checks always answer true, whatever referer or flow asks.
                return true;
            }

            bool Interfaces.IExecuteScriptActionTarget.IsVisibleOnScriptActionFlow(ScriptFlows.AbstractScriptActionFlow scriptActionFlow)
            {
                return true;
            }

            IEnumerable<Variables.AbstractInputParameter> Interfaces.IAction.InputParameters
            {
                get
                {
                    return (InputParameters.Cast<Variables.AbstractInputParameter>());
                }
            }

            IEnumerable<Variables.AbstractOutputParameter> Interfaces.IAction.OutputParameters
            {
                get
                {
                    return (OutputParameters.Cast<Variables.AbstractOutputParameter>());
                }
            }
            internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // The output and validation rules apply only to functions. A plain action never
                // receives either message from this method.
                if (IsFunction)
                {
                    // A function must have exactly one output parameter. Zero, or two or more,
                    // produces the WrongOutputParameters message.
                    if (
                        !(Collections.IsSingle<Variables.GenericOutputParameter>(OutputParameters))
                    )
                    {
                        // For example, a function with no output, or with two outputs, gets this
                        // message, while one with exactly one output does not.
                        addMessage(new ServiceStudio.Verify.VerifyMessage(this, ScriptFlows.UserScriptAction.IsFunctionPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidFunction_WrongOutputParameters,
                            Name));
                    }

                    // An action that contains validations, directly or through an action it calls,
                    // is reported when it is marked as a function.
                    if (HasValidations)
                    {
                        // HasValidations is read from its cached value here. Its accuracy
                        // therefore depends on the cache having been refreshed.
                        addMessage(new ServiceStudio.Verify.VerifyMessage(this, ScriptFlows.UserScriptAction.IsFunctionPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.ActionsWithValidationsCanNotBeUDFs,
                            DisplayName));
                    }
                }
            }

            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                // The whole owner eSpace is invalidated, not only the objects that actually refer
                // to this action.
                this.OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
            }

            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                // Only functions appear in expression scopes; other script actions are always
                // excluded.
                return (!(IsFunction));
            }
            /// <summary>
            /// This static field holds one icon shared by all instances. It is emptied by any
            /// instance's constructor or by its HasValidations update.
            /// </summary>
            static Icon validationsIcon;
            public override Icon Icon
            {
                get
                {

                    // An action with a custom image shows that image, with the base icon passed
                    // along. Without an image, the validate icon is shown when HasValidations is
                    // set, and the base icon otherwise.
                    if (Image.IsEmpty())
                    {
                        if (this.HasValidations)
                        {
                            // validationsIcon is static, so one loaded icon is shared by every
                            // instance. It is reloaded only after a HasValidations change empties
                            // it.
                            if (validationsIcon.IsEmpty())
                            {
                                // The icon is loaded from an embedded image path only when the
                                // shared field is empty.
                                validationsIcon = "ServiceStudio.Framework/Images/Validate.ico".ToIcon();
                            }
                            return validationsIcon;
                        }
                        else
                        {
                            return base.Icon;
                        }
                    }
                    else
                    {
                        // The per-instance icon is built lazily and cached. An image change
                        // empties it in InnerOnPropertyUpdate.
                        if (icon.IsEmpty())
                        {
                            // The custom image is combined with the base icon. The result is kept
                            // until InnerOnPropertyUpdate sees an image change.
                            icon = new Icon(Image, base.Icon);
                        }
                        return icon;
                    }
                }
            }
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                // The base handles the update first. Only the image and HasValidations updates
                // touch the icon caches below.
                base.InnerOnPropertyUpdate(metadata);
                if (ReferenceEquals(metadata, ScriptFlows.UserScriptAction.ImagePropertyMetadata))
                {
                    // This clears only this instance's icon, so the next Icon read rebuilds it
                    // from the new image.
                    icon = Model.Icon.Empty;
                }
                if (ReferenceEquals(metadata, ScriptFlows.UserScriptAction.HasValidationsPropertyMetadata))
                {
                    // This clears the shared static icon, so every instance reloads it on its next
                    // Icon read.
                    validationsIcon = Model.Icon.Empty;
                }
            }

            string Interfaces.IExecuteScriptActionTarget.CallbackPredicateName
            {
                // A script action has no callback predicate, so all three callback names are null.
                get { return null; }
            }

            string Interfaces.IExecuteScriptActionTarget.CallbackPredicateInputName
            {
                get { return null; }
            }

            string Interfaces.IExecuteScriptActionTarget.CallbackPredicateOutputName
            {
                get { return null; }
            }

            private bool CalculateHasValidations()
            {
                // A nested call made during the same calculation lands here. Returning false ends
                // a cycle of actions that execute each other, at the cost of treating the inner
                // action as having no validations.
                if (calculatingHasValidations)
                {
                    return false;
                }
                // The flag is set before any child is inspected, so a cycle that leads back to
                // this same instance returns false at the guard above.
                calculatingHasValidations = true;
                try
                {
                    // Direct Validate children are checked first, and Any stops at the first
                    // match. For example, if action A runs action B and B has a Validate node, A's
                    // check finds B.HasValidations true and A returns true. Calls with no target
                    // action are ignored.
                    return this.GetDirectChildrenOfType<ScriptNodes.Validate>().Any()
                        || this.GetDirectChildrenOfType<ScriptNodes.ExecuteScriptAction>().Any(executeScriptAction => executeScriptAction.ScriptAction != null && executeScriptAction.ScriptAction.HasValidations);
                }
                finally
                {
                    // The flag is cleared in finally so an exception thrown by a child still lets
                    // later calculations run. Without this, every later call would return false.
                    calculatingHasValidations = false;
                }
            }
        }
    }
}
