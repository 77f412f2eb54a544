using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using ServiceStudio.CompilerServices;
using ServiceStudio.CompilerServices.Export;
using ServiceStudio.CompilerServices.Intermediate;
using ServiceStudio.CompilerServices.Intermediate.Internal;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Metadata;
using ServiceStudio.Import;
using ServiceStudio.Model.Attributes;
using ServiceStudio.Model.Expressions;
using ServiceStudio.Model.Expressions.Internal;
using ServiceStudio.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Locks;
using ServiceStudio.Model.Nodes;
using ServiceStudio.Model.AdvancedQuery;
using ServiceStudio.Model.Reflection;
using ServiceStudio.Model.References;
using ServiceStudio.Model.Structures;
using ServiceStudio.Settings;
using ServiceStudio.Model.Variables;
using ServiceStudio.Model.Screens;
using ServiceStudio.Model.Flows.FlowVersions;
using ServiceStudio.Model.Serialization;
using ServiceStudio.Model.Versions;
using ServiceStudio.Model.Events;
using ServiceStudio.Diagnostics;
using ServiceStudio.Dom;
using ServiceStudio.DomExtensions;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Refactoring;
using ServiceStudio.Model.Structures.Internal;
using ServiceStudio.MetaModel.Mapping;
using ServiceStudio.BridaNiaSpaceIntegration;
using ServiceStudio.Refactoring;
using ServiceStudio.Refactoring.AI;
using ServiceStudio.Refactoring.FolderConcerns;
using ServiceStudio.Refactoring.Refactorings;
using ServiceStudio.Refactoring.SourceControlConcerns;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Solution;
using ServiceStudio.Undo;
using ServiceStudio.Utils;
using ServiceStudio.WeakReferences;
using ServiceStudio.WebServices;
using ServiceStudio.WebServices.RewriteRules;
using ServiceStudio.ServiceStudioServices;
using ServiceStudio.GenericForms.Web;
using ServiceStudio.Upgrade;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.Diagnostics.Telemetry;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Graphics;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractActionFlow : AbstractFlowWithScope, IObjectWithUnusedParametersWarning
        {
            /// <summary>
            /// Scope cache for action flows; it adds no entries of its own, so scope lookup here
            /// sees exactly what the base flow-with-scope cache provides.
            /// </summary>
            protected class AbstractActionFlowScopeCache : AbstractFlowWithScopeScopeCache
            {
                /// <summary>
                /// The cast relies on the constructor accepting only an AbstractActionFlow as
                /// owner.
                /// </summary>
                private AbstractActionFlow Owner { get { return (AbstractActionFlow)owner; } }
                public AbstractActionFlowScopeCache(AbstractActionFlow owner) : base(owner) { }
                /// <summary>
                /// The override only defers to the base; entries specific to a subclass belong in
                /// that subclass's override, which should call this one first.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for action flows that adds nothing beyond the base entry; subclasses
            /// build on it to change things such as the scope tree folder.
            /// </summary>
            protected class AbstractActionFlowScopeEntry : AbstractFlowWithScopeScopeEntry
            {
                private AbstractActionFlow Owner { get { return (AbstractActionFlow)OwnerObject; } }
                public AbstractActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActionFlow owner) : base(parent, context, owner) { }
            }
        }
    }
}
