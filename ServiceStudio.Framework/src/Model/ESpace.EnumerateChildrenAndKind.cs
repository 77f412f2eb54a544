/*
 * Exposes the module's child collections as plain enumerations, clears single-valued children,
 * translates an extension's built-in types into this module's types, keeps per-unit compilation
 * hashes, and describes the module kind. CompilationUnitsManager is filled in two stages: Load
 * reads stored entries with their hashes but no objects, and a later Add for the same unit hands
 * those hashes to the live object. Save then writes every entry back, whether or not it was ever
 * attached. The nested Kind forbids creating a module through the loader or during a merge, and
 * decides which children an import may bring into a module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Model.NewRuntime;
using BridaNia.Internal.Db;
using System.Diagnostics;
using System.Drawing;
using ServiceStudio.Telemetry;
using BridaNia.Model.Extensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, ServiceStudio.PluginAPI.Model.IEspace
        , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName
        , IReferer, ServiceStudio.Model.Interfaces.IObject, WeakReferences.IObjectWithIdentifier
        , ServiceStudio.Commands.ICommandTarget, Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, DragDrop.IDropTarget
        , DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent
        , IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController
        , IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel
        , IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities
        , IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        /// <summary>
        /// Each Enumerate method returns its backing field as it is, with no copy, filter or
        /// ordering step between the caller and the collection.
        /// </summary>
        private IEnumerable<Resource> EnumerateResources() {
            return this._resources;
        }

        private IEnumerable<Script> EnumerateScripts() {
            return this._scripts;
        }

        private IEnumerable<Reference> EnumerateReferences() {
            return this._references;
        }

        private IEnumerable<AnonymousStructure> EnumerateAnonymousStructures() {
            return this._anonymousStructures;
        }

        private IEnumerable<ListType> EnumerateListTypes() {
            return this._listTypes;
        }

        private IEnumerable<Flows.EntityDiagram> EnumerateEntityDiagrams() {
            return this._entityDiagrams;
        }

        private IEnumerable<ScriptFlows.UserScriptAction> EnumerateUserScriptActions() {
            return this._userScriptActions;
        }

        private IEnumerable<BuiltinScriptAction> EnumerateBuiltinScriptActions() {
            return this._builtinScriptActions;
        }

        private IEnumerable<MetaEntity> EnumerateMetaEntities() {
            return this._metaEntities;
        }

        private IEnumerable<ScriptFlows.Tutorial> EnumerateTutorials() {
            return this._tutorials;
        }

        private IEnumerable<ScriptFlows.TutorialBlock> EnumerateTutorialBlocks() {
            return this._tutorialBlocks;
        }

        private IEnumerable<ScriptFlows.ContextualTutorial> EnumerateContextualTutorials() {
            return this._contextualTutorials;
        }

        private IEnumerable<Theme> EnumerateThemes() {
            return this._themes;
        }

        private IEnumerable<NewRuntime.Theme> EnumerateNRThemes() {
            return this._nrThemes;
        }

        private IEnumerable<TestFlows.TestCase> EnumerateTestCases() {
            return this._testCases;
        }

        private IEnumerable<TestFlows.TestStub> EnumerateTestStubs() {
            return this._testStubs;
        }

        private IEnumerable<CustomClient> EnumerateCustomClients() {
            return this._customClients;
        }

        private IEnumerable<CustomService> EnumerateCustomServices() {
            return this._customServices;
        }

        /// <summary>
        /// Returns the configuration child under the general AbstractObject type rather than its
        /// own type.
        /// </summary>
        private AbstractObject GetEspaceConfigurationsObject() {
            return this._espaceConfigurations;
        }

        /// <summary>
        /// The set check runs before the property is cleared, so it inspects the value being
        /// removed rather than null; the other Reset methods follow the same order.
        /// </summary>
        private void ResetJavaScript() {
            {
                DebugExtensions.MustBeSet((object) this.JavaScript);
                this.JavaScript = null;
            }
        }

        private void ResetInvisibleStyleSheet() {
            {
                DebugExtensions.MustBeSet((object) this.InvisibleStyleSheet);
                this.InvisibleStyleSheet = null;
            }
        }

        private void ResetPreviousScreen() {
            {
                DebugExtensions.MustBeSet((object) this.PreviousScreen);
                this.PreviousScreen = null;
            }
        }

        private void ResetSentinel() {
            {
                DebugExtensions.MustBeSet((object) this.Sentinel);
                this.Sentinel = null;
            }
        }

        private void ResetEspaceConfigurations() {
            {
                DebugExtensions.MustBeSet((object) this.EspaceConfigurations);
                this.EspaceConfigurations = null;
            }
        }

        /// <summary>
        /// Exposes the base class's ReferedObjects through a private method; DebuggerHidden keeps
        /// the debugger from stopping inside this one-line accessor.
        /// </summary>
        [DebuggerHidden]
        private IEnumerable<AbstractObject> EnumerateBaseReferedObjects() {
            return base.ReferedObjects;
        }

        private partial class ExtensionTypeMapper {
            /// <summary>
            /// Keys are the extension's built-in types and values are the matching types of the
            /// module, one pair per built-in type.
            /// </summary>
            private readonly Dictionary<BridaNia.Model.Extensions.IType, BridaNia.Model.Types.IType> mapper;

            public ExtensionTypeMapper(BridaNia.Model.IESpace eSpace, IExtension xif) {
                // The collection initializer calls Add for each pair, so if two extension
                // properties return equal types, construction throws an ArgumentException instead
                // of keeping one of them.
                this.mapper = new Dictionary<BridaNia.Model.Extensions.IType, BridaNia.Model.Types.IType>() {
                    {xif.TextType, eSpace.TextType},
                    {xif.IntegerType, eSpace.IntegerType},
                    {xif.LongIntegerType, eSpace.LongIntegerType},
                    {xif.DecimalType, eSpace.DecimalType},
                    {xif.BooleanType, eSpace.BooleanType},
                    {xif.DateTimeType, eSpace.DateTimeType},
                    {xif.DateType, eSpace.DateType},
                    {xif.TimeType, eSpace.TimeType},
                    {xif.PhoneNumberType, eSpace.PhoneNumberType},
                    {xif.EmailType, eSpace.EmailType},
                    {xif.BinaryDataType, eSpace.BinaryDataType},
                    {xif.CurrencyType, eSpace.CurrencyType},
                    {xif.ObjectType, eSpace.ObjectType},
                    {xif.TextIdentifierType, eSpace.TextIdentifierType},
                    {xif.IntegerIdentifierType, eSpace.IntegerIdentifierType},
                    {xif.LongIntegerIdentifierType, eSpace.LongIntegerIdentifierType},
                };            
            }
            
            /// <summary>
            /// TryGetValue leaves the out value at null when the type is missing, so any extension
            /// type outside the built-in list, such as a structure, yields null and the caller has
            /// to handle it.
            /// </summary>
            public BridaNia.Model.Types.IType ToESpaceType(BridaNia.Model.Extensions.IType type) {            
                BridaNia.Model.Types.IType collectionTypeCached;
                this.mapper.TryGetValue(type, out collectionTypeCached);
                return collectionTypeCached;
            }
        }
    
        private sealed partial class CompilationUnitsManager {
            // The compilation units of the module, by full compound key; an entry loaded from the
            // module file has no Object until its unit is attached.
            private readonly Dictionary<BridaNia.MetaModel.CompoundKeys.CompoundKey, CompilationUnitData> compilationUnits;

            /// <summary>
            /// Clearing also drops hashes read by Load for units that were never attached, so Save
            /// afterwards writes an empty CompilationUnits element.
            /// </summary>
            public void Clear() {
                this.compilationUnits.Clear();
            }
            
            /// <summary>
            /// Only objects whose kind is a compilation unit belong here; the module itself
            /// qualifies, since its Kind reports IsCompilationUnit as true.
            /// </summary>
            public void Add(AbstractObject compUnit) {
                DebugExtensions.MustBeTrue(compUnit.AbstractObjectKind.IsCompilationUnit);
                // The operation is created before the dictionary changes, so it is built while the
                // entry, if any, is still in its old state.
                ESpace.CompilationUnitsManager.AddCompilationUnitOperation.Create(this, compUnit);
                CompilationUnitData data;
                var fullCompoundKey = GetFullCompoundKey(compUnit);
                // Example: Load stored an entry for a unit with its two hashes and a null Object;
                // when that unit is added, the hashes are copied onto it and the entry is then
                // bound to it. If the entry already held an object, no hashes are copied and the
                // entry is simply rebound to the new object.
                if (this.compilationUnits.TryGetValue(fullCompoundKey, out data)) {
                    if (data.Object == null)
                    {
                        compUnit.SetCompilationHashes(data.CompilationHash, data.CompilationInterfaceHash);
                    }
                }
                else {
                    data = new CompilationUnitData();
                    this.compilationUnits.Add(fullCompoundKey, data);
                }
            
                data.Object = compUnit;
            }
            
            /// <summary>
            /// Here the operation is also created before the entry is removed; Remove's boolean
            /// result is passed to the debug check, which expects the unit to have been registered.
            /// Removing discards its stored hashes too.
            /// </summary>
            public void Remove(AbstractObject compUnit) {
                ESpace.CompilationUnitsManager.RemoveCompilationUnitOperation.Create(this, compUnit);
                DebugExtensions.MustBeTrue(compUnit.AbstractObjectKind.IsCompilationUnit);
                DebugExtensions.AndCheckResult(this.compilationUnits.Remove(GetFullCompoundKey(compUnit)));
            }
            
            /// <summary>
            /// The key must be the full compound key as built by GetFullCompoundKey, or an existing
            /// unit will not be found.
            /// </summary>
            internal bool Contains(BridaNia.MetaModel.CompoundKeys.CompoundKey compUnitFullCompoundKey) {            
                return this.compilationUnits.ContainsKey(compUnitFullCompoundKey);            
            }
            
            /// <summary>
            /// Each child element of CompilationUnits becomes one entry keyed by its own stored
            /// compound key. Entries already present are not cleared first, and the indexer
            /// assignment means a later element with the same key replaces an earlier one.
            /// </summary>
            public void Load(BridaNia.Model.Implementation.XElementReader reader) {
                var compUnitsElement = reader.Element(System.Xml.Linq.XName.Get("CompilationUnits"));
                foreach (var element in compUnitsElement.Elements())
                {
                    var compUnitData = new CompilationUnitData();
                    compUnitData.Load(element);
                    this.compilationUnits[compUnitData.CompoundKey] = compUnitData;
                }
            }
            
            /// <summary>
            /// Every entry is written, including those loaded but never attached, so their hashes
            /// survive a load and save cycle; the element order follows dictionary enumeration.
            /// </summary>
            public void Save(BridaNia.Model.Implementation.Oml.Oml.Writer writer) {
                writer.StartElement(System.Xml.Linq.XName.Get("CompilationUnits"));
                this.compilationUnits.Values.Apply(c => c.Save(writer));
                writer.EndElement();
            }
            
            public CompilationUnitsManager() {
                this.compilationUnits = new Dictionary<BridaNia.MetaModel.CompoundKeys.CompoundKey, CompilationUnitData>();            
            }
                            
            /// <summary>
            /// The key is built from the object together with its owner module, so Add, Remove and
            /// Contains all depend on the unit having the same owner when they are called.
            /// </summary>
            private static BridaNia.MetaModel.CompoundKeys.CompoundKey GetFullCompoundKey(AbstractObject obj) {
                return WeakReferences.CompoundKeyCreator.Create(obj, obj.OwnerESpace);
            }
        }
    
        public sealed partial class Kind : AbstractObjectKind<Kind> {
            private static readonly Icon _icon;
            /// <summary>
            /// Modules are not created through the generic loader or during merge; both paths throw
            /// an InvalidOperationException.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                throw new InvalidOperationException("Cannot load the eSpace directly from the loader.");
            }
            
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                throw new InvalidOperationException("Cannot create eSpaces during merge.");
            }
            
            /// <summary>
            /// A subtree can be the root of an import only if at least one top-level referenceable
            /// element inside it is public; a subtree with no such elements gives false.
            /// </summary>
            public override bool CanBeRootOfImport(AbstractObject obj) {            
                return obj.GetAllChildrenOfType<Interfaces.ITopLevelReferenceableElement>().Any(referenceElement => referenceElement.Public);            
            }
            
            /// <summary>
            /// The base rules are applied first, and only if they pass are the module-specific
            /// rules checked.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, Import.IImportAdditionalData> childAdditionalDataGetter) {            
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {                    return false;                }
            
                var espace = (ESpace) self;
                // A reference is refused when its source object belongs to this module itself, or
                // when the module already has a reference to that owner. For example, importing a
                // reference whose source belongs to module B into a module that already references
                // B returns false.
                if (childKind == Reference.Kind.Instance) {
                    var additionalData = Import.ReferenceOriginAdditionalData.Get(childAdditionalDataGetter);
                    if (additionalData != null) {
                        var referenceOwnerKey = additionalData.SourceObjectGlobalCompoundKey.GetGlobalObjectKey().OwnerKey;
                        return self.Key != referenceOwnerKey && !espace.References.Any(reference => reference.ReferenceKey == referenceOwnerKey);
                    }
                }
            
                // A library module accepts an imported entity only when the entity is static. When
                // the additional data is absent, the check falls through and the import is
                // allowed.
                if (espace.IsLibraryEspace && childKind == Entity.Kind.Instance) {
                    var additionalData = Import.EntityAdditionalData.Get(childAdditionalDataGetter);
                    if (additionalData != null) {
                        return additionalData.IsStaticEntity;
                    }
                }
            
                return true;
            }
            
            public override string TagName {            
                get {
                    return "ESpace";
                }
            }
            public override string DisplayName {            
                get {
                    return "Module";
                }
            }
            public override Icon Icon {            
                get {
                    return _icon;
                }
            }
            
            /// <summary>
            /// System exceptions and system roles are never imported into a module, whatever the
            /// other rules say.
            /// </summary>
            protected override bool DisallowImportOf(AbstractObjectKind childKind) {            
                return childKind == AbstractSystemExceptionKind<SystemException.Kind>.Instance || childKind == AbstractRoleKind<SystemRole.Kind>.Instance;            
            }
            
            public override bool IsShownInESpaceTree {            
                get {
                    return true;
                }
            }
            public override bool IsCompilationUnit {            
                get {
                    return true;
                }
            }
            public override int NameLimit {            
                get {
                    return 35;
                }
            }
            public override string DefaultName {            
                get {
                    return "Module";
                }
            }
            public override int PropertyHelpId {            
                get {
                    return 1011;
                }
            }
            public override int HelpId {            
                get {
                    return 17145;
                }
            }
            /// <summary>
            /// The module counts both as a software unit and, above, as a compilation unit, so it
            /// is tracked by CompilationUnitsManager like its child units.
            /// </summary>
            public override bool IsSoftwareUnit {            
                get {
                    return true;
                }
            }
            public override string DocName {            
                get {
                    return "ESpace";
                }
            }
            public override bool DocSummary {            
                get {
                    return true;
                }
            }
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {            
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.ESpace;
                }
            }
        }
    }
}
