using System;
using System.Collections.Generic;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Applications;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using Observability = ServiceStudio.Common.Observability;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        IModule,
        IEspace,
        IObjectWithClientEntities,
        IObjectWithClientVariables,
        IObjectWithDestinationProperty,
        IObjectWithJsController,
        IObjectWithJsModule,
        IObjectWithJsModel,
        IObjectWithPropertiesReferedByName,
        IObjectWithScriptDependencies,
        IObjectWithServerSideController,
        IObjectWithTopLevelJsController,
        IObjectWithTopLevelJsModel,
        IObjectWithWritableName,
        IXmlSerializable,
        ICompoundDataTypeProvider,
        ITopLevelReferenceableElementParent,
        IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon,
        IObjectWithEntities
    {
        /// <summary>Hash of the module as last uploaded (published); null until an upload happens.</summary>
        public Hash LastUploadVersionHash { get; set; }

        /// <summary>When the module version was uploaded to the server; default until an upload or download sets it.</summary>
        public DateTime LastUploadDateTime { get; set; }

        /// <summary>Who uploaded the module version.</summary>
        public string LastUploadUser { get; set; }

        /// <summary>The complete host name of the server the module version was uploaded to.</summary>
        public string LastUploadServer { get; set; }

        /// <summary>True when the module is the version published on the server.</summary>
        public bool IsPublishedVersion { get; set; }

        /// <summary>The server's version number of the module version.</summary>
        public int Version { get; set; }

        /// <summary>Where the module was opened from.</summary>
        public ServiceStudio.Framework.ESpaceOpenedFromSource ESpaceOpenedFrom { get; set; }

        /// <summary>How many times the publish was retried after new broken references.</summary>
        public int PublishRetryCount { get; set; }

        /// <summary>The server version to publish again instead of uploading the module; null when none.</summary>
        public int? VersionIdToRepublish { get; set; }

        /// <summary>
        /// Hash-set fragments last received from the server for this module; a one-shot hint for
        /// the next publish request, cleared once a request is made.
        /// </summary>
        public string LastServerFragments { get; set; }

        /// <summary>The server version whose conflict was last solved; 0 when none.</summary>
        public int LastSolvedConflictVersion { get; set; }

        /// <summary>The server version the module was last compared to; 0 when none.</summary>
        public int LastComparedToVersion { get; set; }

        /// <summary>The broken references the user last accepted; null when none.</summary>
        public IEnumerable<BridaNia.ObjectKeys.ObjectKey> LastCheckedBrokenReferences { get; set; }

        /// <summary>True when the next publish moves the converted module's elements to independent modules.</summary>
        public bool MoveToIndependentModulesOnPublish { get; set; }

        /// <summary>The module's name at its last publish.</summary>
        public string LastPublishESpaceName { get; set; }

        /// <summary>Seconds the last publish took.</summary>
        public double LastPublishDuration { get; set; }

        /// <summary>Seconds the last run took.</summary>
        public double LastRunDuration { get; set; }

        /// <summary>True once the module was opened in the browser.</summary>
        public bool OpenedInBrowser { get; set; }

        #region Data Model usage

        #region static methods and classes

        static partial class Upgrader
        {
        }

        static partial class UpgradeSessionUserIdToGetUserIdBuiltInFunction
        {
            internal partial class ReplaceUserIdVisitor : GenerateTextVisitor
            {
                public override VisitorResult OnEnter(CompoundIdentifier element)
                {
                    // Matches only an unresolved Session.UserId (ReferedObject is null), so a
                    // reference that resolved elsewhere is left as it is.
                    if (element.Reference != null && (element.Reference.DisplayValue == "Session" && (element.Rest.Reference != null && element.Rest.Reference.DisplayValue == "UserId" && element.ReferedObject == null)))
                    {
                        AddElementPosition(element);
                        // The second argument to Lookup is true. Its result is used without a null
                        // check, so GetUserId is assumed to be in scope.
                        var getUserIdScopeEntry = element.OwnerExpression.OwnerESpace.Scope.Lookup("GetUserId", true);
                        Append(getUserIdScopeEntry.DisplayName);
                        // The whole compound identifier is replaced by the function name, so its
                        // children must not be emitted as well.
                        return VisitorResult.SkipChildren;
                    }
                    else
                        return base.OnEnter(element);
                }
            }
        }

        internal sealed partial class VersionsManager
        {
            private partial class VersionOperation : Undo.Operation
            {

                public override void Undo()
                {
                    Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Undo] Start");

                    if (versionsManager.eSpace.LastUploadVersionHash != null)
                    {
                        Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Undo] FixConflictsWithSelf: Start");
                        // If the current base, set by a save or publish after this change, is the
                        // published version, it is kept as a based-on version before the base is
                        // cleared, and the stack is left unpopped, so undoing a change that was
                        // published never drops history that matches the server.
                        if (versionsManager.basedOnHash == versionsManager.eSpace.LastUploadVersionHash)
                        {
                            Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Undo] FixConflictsWithSelf: Version being undone was published");
                            versionsManager.AddBasedOnVersion(versionsManager.basedOnHash, versionsManager.basedOnLastModifiedDate, true);
                            versionsManager.basedOnHash = Hash.InvalidHash;
                            versionsManager.basedOnLastModifiedDate = default;
                            return;
                        }
                        else if (versionsManager.Versions.Peek().GeneralHash == versionsManager.eSpace.LastUploadVersionHash.Value)
                        {
                            Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Undo] FixConflictsWithSelf: Published version is the topmost one");
                            versionsManager.basedOnHash = Hash.InvalidHash;
                            versionsManager.basedOnLastModifiedDate = default;
                            return;
                        }
                    }
                    // Normal path: restore the base captured when this operation was created, then
                    // drop the version it pushed. The restore must come first, because the pop
                    // makes the stack top the prior version.
                    versionsManager.basedOnHash = basedOnHash;
                    versionsManager.basedOnLastModifiedDate = basedOnDate;
                    versionsManager.Versions.Pop();

                    Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Undo] End");
                }

                public override void Redo()
                {
                    Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Redo] Start");

                    // The base is always cleared on redo, even when the push below is skipped; the
                    // saved base values are used only by Undo.
                    versionsManager.basedOnHash = Hash.InvalidHash;
                    versionsManager.basedOnLastModifiedDate = default;

                    if (versionsManager.eSpace.LastUploadVersionHash != null)
                    {
                        Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Redo] FixConflictsWithSelf");
                        // If the top of the stack is already the published version, redo does not
                        // push again, which avoids a duplicate entry above the published hash.
                        if (versionsManager.Versions.Peek().GeneralHash == versionsManager.eSpace.LastUploadVersionHash.Value)
                        {
                            return;
                        }
                    }
                    versionsManager.Versions.Push(version);
                    Logger.Log(Observability.LogLevel.Information, "[ESpace.VersionsManager.Redo] End");
                }
            }

            internal sealed partial class Version : IVersion, IXmlSerializable
            {

                #region IXmlSerializable Members

                string IXmlSerializable.TagName
                {
                    get
                    {
                        return "Version";
                    }
                }
                #endregion

            }
        }

        private sealed partial class CompilationUnitsManager
        {
            private partial class AddCompilationUnitOperation : Undo.Operation
            {
            }
        }

        #endregion

        #endregion
    }
}
