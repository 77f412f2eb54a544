using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using JetBrains.Annotations;
using System.Xml.Serialization;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using static ServiceStudio.Scope.ScopeExtensions;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;


namespace ServiceStudio.Model {
    public static partial class Variables {

        /// <summary>
        /// Represents model objects of kind {@link ReferenceProcessOutput.Kind}' .<br/>
        /// This kind models object instances of type ReferenceProcessOutput.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public sealed partial class ReferenceProcessOutput : AbstractProcessOutput {

            /// <summary>
            /// The object kind for ReferenceProcessOutput objects.
            /// </summary>
            [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
            public new sealed partial class Kind : AbstractProcessOutputKind<Kind> {

                /// <summary>
                /// Creates a ReferenceProcessOutput object instance from the disk loader.<br/>
                /// Only called when actually loading an object from disk.
                /// </summary>
                /// <param name="key">The key of the object to load</param>
                /// <returns>An empty new ReferenceProcessOutput object. Load data will be set by the disk loader.</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    // The loader and merge paths both build the object from its key alone and set
                    // no other state. Data is filled in afterwards by the caller, so the
                    // constructor must not depend on loaded values.
                    return new ReferenceProcessOutput(key);
                }

                /// <summary>
                /// Creates a new ReferenceProcessOutput object instance when creating a new object or on Merge.
                /// </summary>
                /// <param name="key">The key of the object being created.</param>
                /// <returns>An empty new object</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceProcessOutput(key);
                }

                /// <summary>
                /// Checks if an ReferenceProcessOutput can be a child of a certain kind.
                /// <param name="parentKind">The kind of object to check</param>
                /// <returns>True if an ReferenceProcessOutput can be a child of the kind of object being checked, false otherwise</returns>
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // The parent kind must pass the base check and also be exactly the
                    // ReferenceProcess kind singleton. The (object) casts force a reference
                    // comparison, so any == operator declared on the kind types is bypassed and
                    // only that one instance matches. A process output under any other parent kind
                    // is rejected.
                    return base.BaseIsAllowedInKind(parentKind)
                           && (object)parentKind == ReferenceProcess.Kind.Instance;
                }

                /// <summary>
                /// Whether ReferenceProcessOutput stores text that needs Localization or StringsValidation
                /// </summary>
                public override bool StoresTextResources {
                    // Returning false keeps these objects out of localization and string
                    // validation, so their text is never collected as a resource.
                    get { return false; }
                }

                /// <summary>
                /// Gets the unique id of this class as used by the external DX analysis tool
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass {
                    // Each kind maps to its own SoftwareUnitClass value, which must stay distinct
                    // per kind.
                    get { return SoftwareUnitClass.Variables_ReferenceProcessOutput; }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/> for each property of the <see cref="AbstractObject"/>.<br/>
                /// Only the properties defined by the PropertyDescriptor list are shown to Service Studio.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // A process output exposes only name, default value, description, type and
                        // original key. No mandatory or hidden flag is editable for it. The
                        // iterator runs again each time the property is enumerated.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="BridaNia.RuntimeCommon.Triplet&lt;T, T1, T2&gt;"/> for each runtime property of the <see cref="AbstractObject"/>.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    // No runtime properties are declared, so enumerating this always yields zero
                    // items.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Gets an enumeration of containers available for ReferenceProcessOutput objects.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    // An empty container list makes this kind a leaf: no child collections can be
                    // attached beneath it.
                    get { return Enumerable.Empty<CollectionMetadata>();}
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceProcessOutput"/> object scopes and allows resolution of sub-scopes and <see cref="ScopeEntry">entries</see> within it's own scope.
            /// </summary>
            private class ReferenceProcessOutputScopeCache : AbstractProcessOutputScopeCache {

                /// <summary>
                /// The cast succeeds because the only constructor shown takes a
                /// ReferenceProcessOutput as its owner.
                /// </summary>
                private ReferenceProcessOutput Owner {
                    get { return (ReferenceProcessOutput)owner; }
                }
                public ReferenceProcessOutputScopeCache(ReferenceProcessOutput owner)
                    : base(owner) {
                }

                /// <summary>
                /// Calculates the cache entries.
                /// </summary>
                protected override void AddEntries() {
                    // No entries are added beyond those of the base cache, so scope lookup for
                    // this kind is the same as for any process output.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceProcessOutput"/> scope entries.
            /// </summary>
            private class ReferenceProcessOutputScopeEntry : AbstractProcessOutputScopeEntry {

                /// <summary>
                /// OwnerObject is the owner passed to the constructor, and that parameter is typed
                /// as ReferenceProcessOutput, so this cast does not fail for instances created
                /// through it.
                /// </summary>
                private ReferenceProcessOutput Owner {
                    get { return (ReferenceProcessOutput)OwnerObject; }
                }

                public ReferenceProcessOutputScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceProcessOutput owner)
                    : base(parent, context, owner) {

                }
            }
        }

        /// <summary>
        /// Represents model objects of kind {@link ReferenceSerializableInputParameter.Kind}' .<br/>
        /// This kind models object instances of type ReferenceSerializableInputParameter.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public sealed partial class ReferenceSerializableInputParameter : AbstractSerializableInputParameter {

            /// <summary>
            /// The object kind for ReferenceSerializableInputParameter objects.
            /// </summary>
            [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
            public new sealed partial class Kind : AbstractSerializableInputParameterKind<Kind> {

                /// <summary>
                /// Gets the XML tag name to use when serializing ReferenceSerializableInputParameter objects.
                /// </summary>
                public override string TagName {
                    // This string is the serialized tag for these objects. Documents already
                    // written carry it, so changing it means saved tags no longer match the value
                    // returned here. It differs from DisplayName and DocName, which are separate
                    // strings for display and documentation.
                    get { return "Variables.ReferenceSerializableInputParameter"; }
                }

                /// <summary>
                /// Gets the kind display name of an ReferenceSerializableInputParameter object.
                /// </summary>
                public override string DisplayName {
                    // This user-facing kind name does not distinguish referenced parameters from
                    // other input parameters.
                    get { return "Input Parameter"; }
                }

                /// <summary>
                /// Creates a ReferenceSerializableInputParameter object instance from the disk loader.<br/>
                /// Only called when actually loading an object from disk.
                /// </summary>
                /// <param name="key">The key of the object to load</param>
                /// <returns>An empty new ReferenceSerializableInputParameter object. Load data will be set by the disk loader.</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    // This is the same construction as on merge. The loader supplies the field
                    // values after this returns.
                    return new ReferenceSerializableInputParameter(key);
                }

                /// <summary>
                /// Creates a new ReferenceSerializableInputParameter object instance when creating a new object or on Merge.
                /// </summary>
                /// <param name="key">The key of the object being created.</param>
                /// <returns>An empty new object</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceSerializableInputParameter(key);
                }

                /// <summary>
                /// Checks if an ReferenceSerializableInputParameter can be a child of a certain kind.
                /// <param name="parentKind">The kind of object to check</param>
                /// <returns>True if an ReferenceSerializableInputParameter can be a child of the kind of object being checked, false otherwise</returns>
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // An input parameter may sit under five parent kinds: a referenced service API
                    // method, and both the plain and NewRuntime variants of referenced web screens
                    // and web blocks. Each variant is a separate singleton compared by reference,
                    // so a new parent kind is not accepted until it is added here. The base check
                    // must also pass.
                    return base.BaseIsAllowedInKind(parentKind)
                           && ((object)parentKind == ReferenceServiceAPIMethod.Kind.Instance
                               || (object)parentKind == ReferenceWebScreen.Kind.Instance
                               || (object)parentKind == NewRuntime.ReferenceWebScreen.Kind.Instance
                               || (object)parentKind == ReferenceWebBlock.Kind.Instance
                               || (object)parentKind == NewRuntime.ReferenceWebBlock.Kind.Instance);
                }

                /// <summary>
                /// Whether ReferenceSerializableInputParameter stores text that needs Localization or StringsValidation
                /// </summary>
                public override bool StoresTextResources {
                    get { return false; }
                }

                /// <summary>
                /// Get the .doc output name for ReferenceSerializableInputParameter
                /// </summary>
                public override string DocName {
                    // The documentation name has no space, unlike DisplayName.
                    get { return "InputParameter"; }
                }

                /// <summary>
                /// Returns true if this object's usages counter is to be updated
                /// </summary>
                public override bool CountReferers {
                    // Only the input parameter kind among these three overrides this to true. Uses
                    // of an input parameter are therefore counted, while the other two kinds keep
                    // whatever the base kind returns.
                    get { return true; }
                }

                /// <summary>
                /// Gets the unique id of this class as used by the external DX analysis tool
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.Variables_ReferenceSerializableInputParameter; }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/> for each property of the <see cref="AbstractObject"/>.<br/>
                /// Only the properties defined by the PropertyDescriptor list are shown to Service Studio.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // The input parameter exposes three properties that the other two kinds
                        // lack: LambdaParameterType, IsMandatory and Hidden. The sequence is
                        // rebuilt lazily on every enumeration, and its pairs appear in the order
                        // they are yielded here.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HiddenPropertyDescriptor, HiddenPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="BridaNia.RuntimeCommon.Triplet&lt;T, T1, T2&gt;"/> for each runtime property of the <see cref="AbstractObject"/>.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Gets an enumeration of containers available for ReferenceSerializableInputParameter objects.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    // These parameters have no child collections, so nothing can be nested under
                    // them.
                    get { return Enumerable.Empty<CollectionMetadata>();}
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceSerializableInputParameter"/> object scopes and allows resolution of sub-scopes and <see cref="ScopeEntry">entries</see> within it's own scope.
            /// </summary>
            private class ReferenceSerializableInputParameterScopeCache : AbstractSerializableInputParameterScopeCache {

                /// <summary>
                /// The constructor accepts only a ReferenceSerializableInputParameter, which keeps
                /// this cast valid.
                /// </summary>
                private ReferenceSerializableInputParameter Owner {
                    get { return (ReferenceSerializableInputParameter)owner; }
                }
                public ReferenceSerializableInputParameterScopeCache(ReferenceSerializableInputParameter owner)
                    : base(owner) {
                }

                /// <summary>
                /// Calculates the cache entries.
                /// </summary>
                protected override void AddEntries() {
                    // Scope entries are exactly those of the base serializable input parameter
                    // cache.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceSerializableInputParameter"/> scope entries.
            /// </summary>
            private class ReferenceSerializableInputParameterScopeEntry : AbstractSerializableInputParameterScopeEntry {

                private ReferenceSerializableInputParameter Owner {
                    get { return (ReferenceSerializableInputParameter)OwnerObject; }
                }

                public ReferenceSerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSerializableInputParameter owner)
                    : base(parent, context, owner) {

                }
            }
        }

        /// <summary>
        /// Represents model objects of kind {@link ReferenceSerializableOutputParameter.Kind}' .<br/>
        /// This kind models object instances of type ReferenceSerializableOutputParameter.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public sealed partial class ReferenceSerializableOutputParameter : AbstractSerializableOutputParameter, IReferenceElementWithUsage {

            /// <summary>
            /// The object kind for ReferenceSerializableOutputParameter objects.
            /// </summary>
            [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
            public new sealed partial class Kind : AbstractSerializableOutputParameterKind<Kind> {

                /// <summary>
                /// Gets the XML tag name to use when serializing ReferenceSerializableOutputParameter objects.
                /// </summary>
                public override string TagName {
                    // This is the serialized tag for output parameters, kept distinct from the
                    // input parameter tag. Existing saved documents carry this exact text.
                    get { return "Variables.ReferenceSerializableOutputParameter"; }
                }

                /// <summary>
                /// Gets the kind display name of an ReferenceSerializableOutputParameter object.
                /// </summary>
                public override string DisplayName {
                    get { return "Output Parameter"; }
                }

                /// <summary>
                /// Creates a ReferenceSerializableOutputParameter object instance from the disk loader.<br/>
                /// Only called when actually loading an object from disk.
                /// </summary>
                /// <param name="key">The key of the object to load</param>
                /// <returns>An empty new ReferenceSerializableOutputParameter object. Load data will be set by the disk loader.</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    // This builds an empty output parameter. Its contents come from the loader
                    // afterwards.
                    return new ReferenceSerializableOutputParameter(key);
                }

                /// <summary>
                /// Creates a new ReferenceSerializableOutputParameter object instance when creating a new object or on Merge.
                /// </summary>
                /// <param name="key">The key of the object being created.</param>
                /// <returns>An empty new object</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceSerializableOutputParameter(key);
                }

                /// <summary>
                /// Checks if an ReferenceSerializableOutputParameter can be a child of a certain kind.
                /// <param name="parentKind">The kind of object to check</param>
                /// <returns>True if an ReferenceSerializableOutputParameter can be a child of the kind of object being checked, false otherwise</returns>
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Unlike the input parameter, an output parameter is accepted only under the
                    // ReferenceServiceAPIMethod kind. Referenced screens and blocks therefore hold
                    // inputs but never outputs of this kind. The comparison is by reference on the
                    // kind singleton.
                    return base.BaseIsAllowedInKind(parentKind)
                           && (object)parentKind == ReferenceServiceAPIMethod.Kind.Instance;
                }

                /// <summary>
                /// Whether ReferenceSerializableOutputParameter stores text that needs Localization or StringsValidation
                /// </summary>
                public override bool StoresTextResources {
                    get { return false; }
                }

                /// <summary>
                /// Get the .doc output name for ReferenceSerializableOutputParameter
                /// </summary>
                public override string DocName {
                    // This is the documentation name for output parameters. Like the input
                    // version, it is written without a space.
                    get { return "OutputParameter"; }
                }

                /// <summary>
                /// Gets the unique id of this class as used by the external DX analysis tool
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.Variables_ReferenceSerializableOutputParameter; }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/> for each property of the <see cref="AbstractObject"/>.<br/>
                /// Only the properties defined by the PropertyDescriptor list are shown to Service Studio.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // This is the same five-property set as the referenced process output.
                        // There is no IsMandatory, Hidden or LambdaParameterType for an output
                        // parameter.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Gets an enumeration of <see cref="BridaNia.RuntimeCommon.Triplet&lt;T, T1, T2&gt;"/> for each runtime property of the <see cref="AbstractObject"/>.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Gets an enumeration of containers available for ReferenceSerializableOutputParameter objects.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    // The output parameter is also a leaf with no containers.
                    get { return Enumerable.Empty<CollectionMetadata>();}
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceSerializableOutputParameter"/> object scopes and allows resolution of sub-scopes and <see cref="ScopeEntry">entries</see> within it's own scope.
            /// </summary>
            private class ReferenceSerializableOutputParameterScopeCache : AbstractSerializableOutputParameterScopeCache {

                /// <summary>
                /// The cast relies on the typed constructor parameter below.
                /// </summary>
                private ReferenceSerializableOutputParameter Owner {
                    get { return (ReferenceSerializableOutputParameter)owner; }
                }
                public ReferenceSerializableOutputParameterScopeCache(ReferenceSerializableOutputParameter owner)
                    : base(owner) {
                }

                /// <summary>
                /// Calculates the cache entries.
                /// </summary>
                protected override void AddEntries() {
                    // Nothing is added beyond the base output parameter entries.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Class that represents individual <see cref="ReferenceSerializableOutputParameter"/> scope entries.
            /// </summary>
            private class ReferenceSerializableOutputParameterScopeEntry : AbstractSerializableOutputParameterScopeEntry {

                /// <summary>
                /// OwnerObject comes from the typed owner argument, so the cast matches it.
                /// </summary>
                private ReferenceSerializableOutputParameter Owner {
                    get { return (ReferenceSerializableOutputParameter)OwnerObject; }
                }

                public ReferenceSerializableOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSerializableOutputParameter owner)
                    : base(parent, context, owner) {

                }
            }
        }
    }
}
