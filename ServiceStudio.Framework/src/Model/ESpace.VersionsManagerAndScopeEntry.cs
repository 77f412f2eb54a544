/*
 * Tracks an eSpace's version history, rewrites old Session.UserId references during upgrade, and
 * finds structures whose record attributes form a cycle. VersionsManager keeps a stack of version
 * hashes, newest on top. OnSaveOrUpload records the current hash as a pending base, and the next
 * OnEspaceChanged pushes that base once. ESpaceScopeEntry adds the eSpace's roles and system roles
 * to the children its base scope entry exposes. The cycle visitor keeps the records on its current
 * traversal path and marks the structure being visited as recursive when a record appears twice on
 * that path.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Applications;
using System.Linq.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Internal;
using BridaNia.Model.UI;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Undo;
using H = ServiceStudio.Hashes;
using HashTypeStudio = ServiceStudio.Hashes.HashType;
using Newtonsoft.Json;
using System.Reactive.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;


#pragma warning disable 660,661

namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides the capability to version and deploy User Interface elements that compose the interface of an App with its background logic. An eSpace can include the following types of objects: Forms, Blocks, Entities, Structures, Actions, Web Services. Additionally, an eSpace can hold other elements such as Site and Form Properties, Roles, and Images.
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IModule, ServiceStudio.PluginAPI.Model.IEspace
    {
        private partial class ESpaceScopeEntry : AbstractObjectScopeEntry
        {
            public ESpaceScopeEntry(ScopeEntry parent, AbstractObject context, ESpace owner)
                : base(parent, context, owner) { }
            /// <summary>
            /// Roles and system roles are appended after the base children, and each list is
            /// filtered by VisibleScopeEntries for this entry and context.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren()
                    .Concat(Owner.Roles.VisibleScopeEntries(this, context))
                    .Concat(Owner.SystemRoles.VisibleScopeEntries(this, context));
            }
        }

        #region Versions Manager
        internal sealed partial class VersionsManager
        {
            /// <summary>
            /// A freshly built manager counts as new and has no pending base hash until
            /// OnSaveOrUpload records one.
            /// </summary>
            public VersionsManager(ESpace eSpace)
            {
                this.isNew = true;
                this.basedOnHash = Hash.InvalidHash;
                this.versions = new Stack<IVersion>();
                this.eSpace = eSpace;
            }


            /// <summary>
            /// Version entries are collected into a temporary stack first. Building a Stack from
            /// another Stack enumerates the source top-first and pushes each item, so the stored
            /// order ends up reversed.
            /// </summary>
            public void Load(IXmlDeserializer loader)
            {
                Stack<IVersion> versions = new Stack<IVersion>();
                loader.LoadChildrenInSeparateFragment("Versions", () => new Version(versions));

                Versions = new Stack<IVersion>(versions);
                this.isNew = false;
            }

            /// <summary>
            /// If the newest version already has this hash, the call does nothing, so repeated
            /// calls with hash H add only one entry. Upgrades push straight onto the stack, while
            /// edits go through VersionOperation.Push.
            /// </summary>
            public void AddBasedOnVersion(Hash generalHash, DateTime modifiedDate, bool isUpgrade)
            {
                if (!Versions.IsEmpty() && Versions.First().GeneralHash == generalHash.Value)
                {
                    return;
                }

                Version version = new Version(generalHash, modifiedDate);
                if (isUpgrade)
                {
                    Versions.Push(version);
                }
                else
                {
                    VersionOperation.Push(this, version);
                }
            }

            public void Save(IXmlSerializer saver)
            {
                saver.SaveChildrenInSeparateFragment("Versions", Versions);
            }

            /// <summary>
            /// Records the hash and modified date of the state just saved or uploaded. They are
            /// kept as a pending base for the next change, and the eSpace is no longer treated as
            /// new.
            /// </summary>
            public void OnSaveOrUpload()
            {
                this.basedOnHash = eSpace.GetHash(HashTypeStudio.General);
                this.basedOnLastModifiedDate = eSpace.Oml.Header.LastModifiedUTC;
                this.isNew = false;
            }

            public bool IsNewEspace
            {
                get { return isNew; }
            }

            /// <summary>
            /// An upgrade records the pre-upgrade state as a version right away, using the direct
            /// push path.
            /// </summary>
            public void OnUpgrade(Hash fromHash, DateTime fromModifiedDate)
            {
                AddBasedOnVersion(fromHash, fromModifiedDate, true);
            }

            /// <summary>
            /// Stack.First returns the top element, so this is the most recently added version. An
            /// empty history yields InvalidHash.
            /// </summary>
            public Hash GetLastVersionHash()
            {
                if (Versions.IsEmpty<IVersion>())
                {
                    return Hash.InvalidHash;
                }
                else
                {
                    return new Hash(Versions.First<IVersion>().GeneralHash);
                }
            }

            public bool ContainsVersion(Guid generalHash)
            {
                return Versions.Any(version => version.GeneralHash == generalHash);
            }

            /// <summary>
            /// Only the first change after a save or upload adds a version. Clearing basedOnHash
            /// afterwards makes later edits skip this block until OnSaveOrUpload sets a new base.
            /// When SkipCreateVersions is set, the pending base stays in place.
            /// </summary>
            public void OnEspaceChanged()
            {
                if (eSpace.SkipCreateVersions)
                {
                    return;
                }

                if (basedOnHash != Hash.InvalidHash)
                {
                    AddBasedOnVersion(basedOnHash, basedOnLastModifiedDate, false);

                    basedOnHash = Hash.InvalidHash;
                    basedOnLastModifiedDate = default(DateTime);
                }
            }

            /// <summary>
            /// Hashes are returned newest first, following the stack's enumeration order.
            /// </summary>
            public IEnumerable<Hash> GetVersionHashes()
            {
                return Versions.Select(v => new Hash(v.GeneralHash));
            }

            /// <summary>
            /// Clears the whole history and marks the eSpace as new again, but leaves any pending
            /// base hash in place.
            /// </summary>
            internal void ResetVersions()
            {
                this.Versions.Clear();
                this.isNew = true;
            }

            private Stack<IVersion> versions;
            private Hash basedOnHash;
            private DateTime basedOnLastModifiedDate;
            private bool isNew;
            private ESpace eSpace;

            private static ServiceStudio.Common.Observability.Logger Logger = new ServiceStudio.Common.Observability.Logger("1a206a46-12e0-5ad0-8fbe-34b0a9a5766f", Runtime.Instance, null, null);
        }
        #endregion

        #region Upgrade Session.UserId to get_UserId
        private static partial class UpgradeSessionUserIdToGetUserIdBuiltInFunction
        {
            /// <summary>
            /// Returns null for a missing element. Otherwise it returns the text produced by
            /// ReplaceUserIdVisitor after the visitor walks the element.
            /// </summary>
            private static string GetExpressionElementText(ScopeEntryRoot ownerScope, ExpressionElement element, bool trimFormatting)
            {
                if (element == null)
                {
                    return null;
                }

                ReplaceUserIdVisitor visitor = new ReplaceUserIdVisitor(ownerScope, trimFormatting);
                element.Accept(visitor);

                return visitor.Text;
            }

            public static void Upgrade(ESpace espace)
            {
                // SingleOrDefault gives null when no session variable has the fixed key, and it
                // throws if more than one does.
                Variables.SessionVariable sessionUserIdVariable = espace.SessionVariables.SingleOrDefault(sv => sv.Key == FixedKeys.Session_UserId);

                if (sessionUserIdVariable != null)
                {
                    // The referers are copied with ToArray, so the loop runs over a fixed list
                    // while each expression is rewritten.
                    foreach (AbstractExpression expression in sessionUserIdVariable.Referers.OfType<AbstractExpression>().ToArray())
                    {
                        // Zombie expressions are skipped. Each remaining expression gets its
                        // replacement text written back through its parent and associated
                        // property.
                        if (!expression.IsZombie)
                        {
                            string newExpressionText = ReplaceUserIdReferences(expression);
                            AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, newExpressionText);
                        }
                    }

                    // The variable is deleted only after all of its live referers have been
                    // rewritten.
                    sessionUserIdVariable.Delete();
                }
            }
        }
        #endregion

        #region GlobalHasRecordCycleVisitor class
        /// <summary>
        /// Visitor to check whether records have a cyclic relation
        /// </summary>
        internal sealed partial class GlobalHasRecordCycleVisitor : RecursiveVisitor
        {

            /// <summary>
            /// Reset current traversed elems
            /// </summary>
            public void OnVisitComplete()
            {
                currentVisited.Clear();
            }

            /// <summary>
            /// Checks if by visiting the given entity, we are reaching a previously visited structure
            /// </summary>
            /// <param name="recordObject">Structure being visited</param>
            /// <returns>continue if we havent visited a structure before, else abort</returns>
            public override VisitorResult OnEnter(AbstractRecord recordObject)
            {
                // Finding a key already on the current path means a cycle. The structure marked is
                // CurrentStructure, not the record being entered. For example, with A holding a
                // record of B and B holding a record of A, the path A, B, A marks the current
                // structure.
                if (currentVisited.Contains(recordObject.Key))
                {
                    recursiveStructures.Add(CurrentStructure.Key);
                    // Aborting stops the descent at the point where the cycle was found.
                    return VisitorResult.Abort;
                }
                else
                {
                    currentVisited.Add(recordObject.Key);
                    return VisitorResult.Continue;
                }
            }

            /// <summary>
            /// When exitting, removed the entity exitted form the number of visited entities
            /// </summary>    
            public override void OnExit(AbstractRecord recordObject)
            {
                // Removing the key on exit keeps currentVisited limited to the current path.
                // Without it, two sibling attributes of the same record type would be reported as
                // a cycle.
                currentVisited.Remove(recordObject.Key);
            }

            /// <summary>
            /// Reset saved structures' status
            /// </summary>
            public void Reset()
            {
                // Clears only the per-structure results. The path set is cleared separately by
                // OnVisitComplete.
                knownStructures.Clear();
                recursiveStructures.Clear();
            }

            /// <summary>
            /// Gets whether the given structure contains a record attribute cycle
            /// </summary>
            /// <param name="str">Structure to consider</param>
            /// <returns>True if the structure has a record attribute cycle otherwise false</returns>
            public bool IsStructureRecursive(AbstractStructure str)
            {
                return recursiveStructures.Contains(str.Key);
            }

            /// <summary>
            /// Gets whether the visitor knows if the structure has a record attribute cycle
            /// </summary>
            /// <param name="str">Structure</param>
            /// <returns>True if the structure is known</returns>
            public bool KnowsStructure(AbstractRecord str)
            {
                return knownStructures.Contains(str.Key);
            }

            /// <summary>
            /// Current structure being visited
            /// </summary>
            public AbstractStructure CurrentStructure
            {
                get { return currentStructure; }
                // Setting the current structure also marks it as known, so KnowsStructure reports
                // it even when no cycle is found.
                set
                {
                    currentStructure = value;
                    knownStructures.Add(value.Key);
                }
            }

            public AbstractAttribute Attribute
            {
                get
                {
                    return currentAttribute;
                }
            }

            /// <summary>
            /// Records on the current traversal path, added in OnEnter and removed in OnExit.
            /// </summary>
            private readonly HashSet<ObjectKey> currentVisited = new HashSet<ObjectKey>();
            /// <summary>
            /// Structures that have been set as CurrentStructure since the last Reset.
            /// </summary>
            private readonly HashSet<ObjectKey> knownStructures = new HashSet<ObjectKey>();
            /// <summary>
            /// Structures in which a record cycle was detected.
            /// </summary>
            private readonly HashSet<ObjectKey> recursiveStructures = new HashSet<ObjectKey>();
            private AbstractStructure currentStructure;
            private AbstractAttribute currentAttribute;
        }
        #endregion
    }
}
