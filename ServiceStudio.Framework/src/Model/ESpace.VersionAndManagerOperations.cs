using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation.Oml.Referers;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Hashes;
using ServiceStudio.Scope;
using BridaNia.FrameworkExtensions;

namespace ServiceStudio.Model
{
    [SuppressMessage("BridaNia.Internal.Analyzers", "OSMA0010:Don't inherit from non-abstract classes.", Justification = "existing code")]
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {

        #region StaticData

        static partial class Upgrader
        {
        }
        #endregion

        private static partial class UpgradeSessionUserIdToGetUserIdBuiltInFunction
        {
            /// <summary>
            /// Visitor that generates the expression text, writing the GetUserId function in place of an unresolved Session.UserId.
            /// </summary>
            internal partial class ReplaceUserIdVisitor : GenerateTextVisitor
            {
                /// <summary>
                /// The two trailing false arguments are passed to the base text generator
                /// unchanged.
                /// </summary>
                public ReplaceUserIdVisitor(ScopeEntryRoot scope, bool trimFormatting)
                    : base(scope, trimFormatting, false, false)
                {
                }
            }
        }


        /// <summary>
        /// Class that keeps track of the version history within the eSpace.
        /// </summary>
        internal sealed partial class VersionsManager
        {
            /// <summary>
            /// Undo class that removes a new version from the stack of versions.
            /// </summary>
            private partial class VersionOperation : Operation
            {
                private readonly BridaNia.FrameworkExtensions.Hash basedOnHash;
                private readonly DateTime basedOnDate;
                internal VersionsManager versionsManager;
                internal Version version;
                /// <summary>
                /// Receives as parameters the new version being added in the stack. Since this is an undo class it can undo the insertion of the new version.
                /// </summary>
                /// <param name="versionsManager">The stack of versions</param>
                /// <param name="version">The new version</param>
                private VersionOperation(VersionsManager versionsManager, Version version)
                {
                    this.version = version;
                    this.versionsManager = versionsManager;
                    // Captures the base as it was before this push, for Undo to restore.
                    basedOnHash = versionsManager.basedOnHash;
                    basedOnDate = versionsManager.basedOnLastModifiedDate;
                }
                /// <summary>
                /// Creates the operation and adds it to the operation group of the eSpace 
                /// </summary>
                /// <param name="versionsManager">The stack of versions</param>
                /// <param name="version">The new version</param>
                public static void Push(VersionsManager versionsManager, Version version)
                {
                    // The operation is registered before the version is pushed; its constructor
                    // copies the current base hash and date, which Undo restores.
                    Operation.CreateAndAdd(
                        versionsManager.eSpace.InstanceId,
                        () => new VersionOperation(versionsManager, version)
                    );
                    versionsManager.Versions.Push(version);
                }
                /// <summary>
                /// Disposes the operation.
                /// </summary>
                public override void Dispose() { }
            }

            /// <summary>
            /// Represents a save point of a eSpace.
            /// </summary>
            internal sealed partial class Version : IVersion, IXmlSerializable
            {
                /// <summary>
                /// Constructor for Version of a module. Creates a version of a module and adds it to the stack of versions.
                /// </summary>
                /// <param name="versions">The stack the version is added to</param>
                public Version(Stack<IVersion> versions)
                {
                    // The constructor pushes itself onto the given stack, so the version is in the
                    // stack before its properties are loaded.
                    versions.Push(this);
                }

                /// <summary>
                /// Constructor for Version of a module.
                /// </summary>
                /// <param name="generalHash">Hash of the version</param>
                /// <param name="date">Date of the version</param>
                public Version(Hash generalHash, DateTime? date = null)
                {
                    DateTime now = DateTime.UtcNow;

                    // Drops sub-second ticks, e.g. 12:00:05.730 becomes 12:00:05.000, so dates
                    // compare at whole-second precision. The Kind of the source date is kept.
                    ModifiedDate        = Truncate(date ?? now, TimeSpan.TicksPerSecond);
                    // The save time always uses the current UTC time, even when a modified date is
                    // supplied.
                    SaveDate            = now;
                    GeneralHash         = generalHash.Value;
                }
             
                #region IVersion properties
                public Guid GeneralHash { get; private set; }
                public DateTime ModifiedDate { get; private set; }
                public DateTime SaveDate { get; private set; }

                /// <summary>
                /// A version loaded without a modified date keeps the DateTime default and is
                /// reported as invalid here.
                /// </summary>
                public bool IsModifiedDateValid => ModifiedDate != default;
                #endregion

                #region IXmlSerializable interface

                void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader)
                {
                    ModifiedDate = loader.GetDateTime(FrameworkConstants.Properties.VersionsModifiedDate);
                    SaveDate = loader.GetDateTime(FrameworkConstants.Properties.VersionsSaveDate);
                    GeneralHash  = loader.GetGuid(FrameworkConstants.Properties.VersionsHash);
                }


                void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader)
                { }
                void IXmlSerializable.LoadChildren(IXmlDeserializer loader)
                { }
                 
                void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
                {
                    saver.AddAttribute(FrameworkConstants.Properties.VersionsModifiedDate, ModifiedDate);
                    saver.AddAttribute(FrameworkConstants.Properties.VersionsSaveDate, SaveDate);
                    saver.AddAttribute(FrameworkConstants.Properties.VersionsHash, GeneralHash);
                }
                void IXmlSerializable.SavePropertyElements(IXmlSerializer saver)
                { }

                void IXmlSerializable.SaveChildren(IXmlSerializer saver)
                { }

                #endregion
                private static DateTime Truncate(DateTime dateTime, long resolution)
                {
                    // Subtracts the remainder to round down to a multiple of the resolution; with
                    // TicksPerSecond (10,000,000) a value of 25,300,000 ticks becomes 20,000,000.
                    return new DateTime(dateTime.Ticks - (dateTime.Ticks % resolution), dateTime.Kind);
                }
            }
 
            ///<summary>
            ///Generates a list with all the common version between the two modules.
            /// </summary>
            public IEnumerable<Guid> GetCommonVersions(ESpace foreignESpace)
            {
                List<IVersion> def;
                {
                    // Stack enumeration runs from most recent to oldest, so index 0 after the
                    // insert is the newest entry.
                    var ownVersions = Versions.ToList();
                    // The current state of this module goes first, as a version made from its live
                    // general hash and last modified time, so an unsaved state can also match.
                    ownVersions.Insert(0, new Version(eSpace.GetHash(HashType.General), eSpace.Oml.Header.LastModifiedUTC));
                    def = ownVersions;
                }
                List<IVersion> foreign;
                {
                    var foreignVersions = foreignESpace.versionsManager.Versions.ToList();
                    // The foreign module's current state is taken from its header hash rather than
                    // a recomputed one, unlike the own module above.
                    foreignVersions.Insert(0, new Version(foreignESpace.oml.Header.GeneralHash, foreignESpace.oml.Header.LastModifiedUTC));
                    foreign = foreignVersions;
                }

                // Stays empty when date matching is off, so every version from the second pass is
                // yielded.
                var versions = Enumerable.Empty<Guid>();

                // When date matching is on, its results are streamed first; the hash-only service
                // still runs afterwards and adds only versions not yet returned.
                if (FeaturesProvider.Values.Merge_CalculateCommonVersionsConsideringDates)
                {
                    var commonVersionWithDatesService = new CommonVersionWithDatesService(Logger);
                    versions = commonVersionWithDatesService.GetCommonVersions(def, foreign);

                    foreach (var version in versions)
                        yield return version;
                }

                ICommonVersionService commonVersionService;

                // The flag picks the hash-only service; both receive the same two lists, newest
                // first.
                if (!FeaturesProvider.Values.Merge_FixWrongBaseVersionCalculatedAfterReverts)
                    commonVersionService = new BasicCommonVersionService();
                else
                    commonVersionService = new LowestForeignCommonVersionService(Logger);

                // ToDictionary throws on duplicate keys, so this relies on the date-aware service
                // never returning the same version twice.
                var commonVersionsWithDatesDictionary = versions.ToDictionary(version => version, version => version);

                IEnumerable<Guid> commonVersions = commonVersionService.GetCommonVersions(def, foreign);

                // Only yields versions the date-aware pass did not already yield, so each common
                // version appears once across both passes.
                foreach (var version in commonVersions)
                    if (!commonVersionsWithDatesDictionary.ContainsKey(version))
                        yield return version;

            }
        }

        #region Compilation Units In Use
        /// <summary>
        /// Class that takes care of the compilation units used in the eSpace. 
        /// </summary>
        [SuppressMessage("BridaNia.Internal.Analyzers", "OSMA0002:Avoid constructors that invoke virtual members.", Justification = "existing code")]
        private sealed partial class CompilationUnitsManager
        {
            /// <summary>
            /// Undo class that adds a compilation unit to the list of used compilation units.
            /// </summary>
            private partial class AddCompilationUnitOperation : Operation
            {

            }

            /// <summary>
            /// Undo class that removes a compilation unit from the list of the used compilation units.
            /// </summary>
            private partial class RemoveCompilationUnitOperation : Operation
            {

            }
        }
        #endregion

        #region Licensed Features In Use
        /// <summary>
        /// Class that takes care of the licensed features used by objects in the eSpace.
        /// </summary>
        public sealed partial class LicensedFeaturesManager
        {
            /// <summary>
            /// Undo class that adds a licensed feature to the list of used licensed features.
            /// </summary>
            private partial class AddLicensedFeatureOperation : Operation
            {

            }
            /// <summary>
            /// Undo class that removes a licensed feature from the list of the used licensed features.
            /// </summary>
            private partial class RemoveLicensedFeatureOperation : Operation
            {
            }
        }
        #endregion

        #region Lost Translations
        /// <summary>
        /// Class that manages the lost translations target keys of the eSpace.
        /// </summary>
        private sealed partial class LostTranslationsManager
        {
            /// <summary>
            /// Undo class that adds a translation target key to the list of lost translations target keys.
            /// </summary>
            private partial class RegisterOperation : Operation
            {

            }

            /// <summary>
            /// Undo class that removes a translation target key from the list of lost translations target keys.
            /// </summary>
            private partial class UnregisterOperation : Operation
            {

            }

            /// <summary>
            /// Class used when loading lost translations objects from an Oml document.
            /// </summary>
            private partial class TranslatedResource : IXmlSerializable
            {
                
            }
        }
        #endregion

        #region Rebind manager

        /// <summary>
        /// Class that manages info to rebind references of elements that refer to other elements that have been soft-deleted.
        /// </summary>
        private sealed partial class RebindManager
        {
            /// <summary>
            /// Undo class that adds an object to the list of wanted references to rebind.
            /// </summary>
            [SuppressMessage("BridaNia.Internal.Analyzers", "OSMA0104:Unused or empty undo class.", Justification = "Unused until we leverage it in Service Studio")]
            private partial class AddListenerOperation : Operation
            {

            }

            /// <summary>
            /// Undo class that removes an object from the list of wanted references to rebind.
            /// </summary>
            [SuppressMessage("BridaNia.Internal.Analyzers", "OSMA0104:Unused or empty undo class.", Justification = "Unused until we leverage it in Service Studio")]
            private partial class RemoveListenerOperation : Operation
            {
            }

            /// <summary>
            /// Undo class that removes objects from the list of wanted references to rebind.
            /// </summary>
            private partial class RemoveListenersOperation : Operation
            {
               
            }
        }
        #endregion

        #region Referers Manager

        [SuppressMessage("BridaNia.Internal.Analyzers", "OSMA0071:Remove explicit default value assignment", Justification = "Generated")]
        private sealed partial class ReferersManager<RefererType, ReferredType> : BridaNia.Model.Implementation.Oml.Referers.ReferersManager
            where RefererType : ServiceStudio.Model.Interfaces.IObject
            where ReferredType : ServiceStudio.Model.Interfaces.IObject
        {

            private partial class AddRefererOperation : Operation
            {

            }
            private partial class RemoveRefererOperation : Operation
            {
            }
        }

        #endregion
    }
}
