/*
 * Controls how several abstract parameter kinds of the partial Variables class appear in the scope
 * tree: plain inputs and outputs, process inputs and outputs, and serializable inputs. Each kind
 * pairs a scope cache with a scope entry. The caches only defer to their base when adding entries.
 * The entries decide the tree folder, whether the value may be written, and, for outputs, which
 * type is shown. Each entry reaches its parameter by casting the stored owner to the concrete
 * type. Small lazy iterators list the objects a parameter references and the names kept in its
 * previous-value containers.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        #region Abstract Input Parameter

        public abstract partial class AbstractInputParameter : AbstractScopedVariableWithDefaultValue, IInputParameterSignature, ServiceStudio.Model.Interfaces.IInputParameter, ServiceStudio.PluginAPI.Model.IInputParameter, IDraggableModelObject<ServiceStudio.PluginAPI.Model.IInputParameter>
        {
            #region ProviderEntries

            protected partial class AbstractInputParameterScopeCache : AbstractScopedVariableWithDefaultValue.AbstractScopedVariableWithDefaultValueScopeCache
            {
                /// <summary>
                /// Casts the base cache's owner field to this parameter type; the constructor
                /// accepts only an AbstractInputParameter, so the cast matches what it was given.
                /// </summary>
                private AbstractInputParameter Owner
                {
                    get { return (AbstractInputParameter)owner; }
                }

                public AbstractInputParameterScopeCache(AbstractInputParameter owner)
                    : base(owner)
                { }


                /// <summary>
                /// Adds nothing beyond the base entries; subclasses override this to extend the
                /// cache and should keep calling base first.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }


            protected partial class AbstractInputParameterScopeEntry : AbstractScopedVariableWithDefaultValue.AbstractScopedVariableWithDefaultValueScopeEntry, ServiceStudio.Scope.IParameterScopeEntry
            {
                private AbstractInputParameter Owner
                {
                    get { return (AbstractInputParameter)OwnerObject; }
                }
                

                public AbstractInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractInputParameter owner)
                    : base(parent, context, owner)
                { }

                /// <summary>
                /// Parameters whose parent is a content node are grouped under "Screen Data"; all
                /// others use the base folder, so moving a parameter to another parent changes its
                /// folder.
                /// </summary>
                public override string ScopeTreeFolder
                {
                    get
                    {
                        if (Owner.GetParent() is NRNodes.AbstractContentNode)
                            return "Screen Data";

                        return base.ScopeTreeFolder;
                    }
                }

                /// <summary>
                /// Read-only if the base says so, or if both screen-data conditions hold: the
                /// parent is a content node and the context lies inside a DataScreenActionFlow. For
                /// example, a content-node parameter used from a flow of another kind stays
                /// writable.
                /// </summary>
                public override bool IsReadOnly
                {
                    get
                    {
                        if (base.IsReadOnly) 
                            return true;

                        // Parameters of screen data actions are read-only, since they should only be set on the action
                        if (Owner.GetParent() is NRNodes.AbstractContentNode && Context.IsInside<NRFlows.DataScreenActionFlow>())
                            return true;

                        return false;
                    }
                }

                /// <summary>
                /// Explicit interface member that hands parameter-aware callers this same entry as
                /// a plain ScopeEntry, without a cast.
                /// </summary>
                ServiceStudio.Scope.ScopeEntry ServiceStudio.Scope.IParameterScopeEntry.AsScopeEntry { get { return this; } }

                /// <summary>
                /// Mandatory status comes straight from the owning parameter, so it tracks that
                /// property whenever it changes.
                /// </summary>
                bool ServiceStudio.Scope.IParameterScopeEntry.IsMandatory { get { return Owner.IsMandatory; } }
                /// <summary>
                /// Input parameter values are never evaluated late through this entry; the value is
                /// constant false.
                /// </summary>
                bool ServiceStudio.Scope.IParameterScopeEntry.DelayEvaluation { get { return false; } }
                /// <summary>
                /// Yields exactly one required type, built from this entry's Type, so callers get a
                /// one-element sequence rather than a list.
                /// </summary>
                IEnumerable<ServiceStudio.Expressions.ExpressionTypeReference> ServiceStudio.Scope.IParameterScopeEntry.RequiredArgumentTypes { get { return new ServiceStudio.Expressions.ExpressionTypeReference(Type).ToEnumerable<ServiceStudio.Expressions.ExpressionTypeReference>(); } }

                /// <summary>
                /// Uses the local-variable kind icon when the parameter belongs to a custom event,
                /// and Icon.Empty otherwise.
                /// </summary>
                protected ServiceStudio.Model.Icon GetIconForCustomEvent()
                {
                    if (OwnerObject.GetParent() is ICustomEvent)
                    {
                        return AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance.Icon;
                    }
                    return ServiceStudio.Model.Icon.Empty;
                }

                /// <summary>
                /// Returns "Event" for custom-event parameters and null otherwise. Unlike
                /// ScopeTreeFolder it does not fall back to the base folder, so the caller must
                /// handle null.
                /// </summary>
                protected string GetScopeTreeFolderForCustomEvent()
                {
                    if (Owner.GetParent() is ICustomEvent)
                    {
                        return "Event";
                    }
                    return null;
                }
            }

            #endregion



            /// <summary>
            /// Deferred iterator: yields every base referenced type first, then the lambda
            /// parameter type only when one is set.
            /// </summary>
            internal override IEnumerable<AbstractObject> YieldReferencedTypes()
            {
                foreach (var obj in base.YieldReferencedTypes())
                {
                    yield return obj;
                }
                if (_lambdaParameterType != null)
                    yield return _lambdaParameterType;
            }

            /// <summary>
            /// Yields at most one name, the lambda parameter type's previous name, and yields
            /// nothing when no previous value is stored.
            /// </summary>
            IEnumerable<string> GetEnumerableNamesFromPreviousValuesContainer()
            {
                if (PreviousLambdaParameterTypeValue != null)
                {
                    yield return PreviousLambdaParameterTypeValue.PreviousName;
                }
            }
        }

        #endregion

        #region ScopedVariableWithDefaultValue
        
        public abstract partial class AbstractOutputParameter : AbstractScopedVariableWithDefaultValue, IOutputParameterSignature, IInputOrOutputParameter, IObjectWithDescription
        {
        /// <summary>
        /// Each concrete output parameter supplies its own kind descriptor here.
        /// </summary>
        public abstract global::ServiceStudio.Model.Variables.AbstractOutputParameterKind AbstractOutputParameterKind { get; }
            #region Providers

            /// <summary>
            /// AddEntries defers to the base, so output caches hold the same entries as their
            /// parent cache type.
            /// </summary>
            protected class AbstractOutputParameterScopeCache : AbstractScopedVariableWithDefaultValueScopeCache
            {
                private AbstractOutputParameter Owner
                {
                    get { return (AbstractOutputParameter)owner; }
                }


                public AbstractOutputParameterScopeCache(AbstractOutputParameter owner)
                    : base(owner)
                { }


                /// <summary>
                /// Adds nothing beyond the base entries; kept as an override point for subclasses.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractOutputParameterScopeEntry : AbstractScopedVariableWithDefaultValueScopeEntry
            {
                private AbstractOutputParameter Owner
                {
                    get { return (AbstractOutputParameter)OwnerObject; }
                }


                public AbstractOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractOutputParameter owner)
                    : base(parent, context, owner)
                { }
                
                /// <summary>
                /// Only generic types are specialised. If the base type is not an
                /// AbstractGenericType, or the parent entry's owner does not consume generic-typed
                /// inputs, the base type is returned unchanged. Otherwise ScopeUtils works out the
                /// concrete output type from the consumer's argument types in this context.
                /// </summary>
                protected override AbstractType GetTypeForScope()
                {
                    AbstractType result = base.GetTypeForScope();

                    AbstractGenericType gt = result as AbstractGenericType;
                    if (gt == null)
                    {
                        return result;
                    }

                    IInputParametersConsumerSupportingGenericTypes parentActionNode = parent.OwnerObject as IInputParametersConsumerSupportingGenericTypes;
                    if (parentActionNode == null)
                    {
                        return result;
                    }
                    else
                    {
                        return ScopeUtils.GetOutputTypeBasedOnArgumentTypes(context, parentActionNode, gt);
                    }
                }

                /// <summary>
                /// Replaces the base rule entirely: the output is read-only exactly when the parent
                /// entry belongs to an ExecuteScriptAction, and writable everywhere else.
                /// </summary>
                public override bool IsReadOnly => parent.OwnerObject is global::ServiceStudio.Model.ScriptNodes.ExecuteScriptAction;
            }

            #endregion
            

            private string _description;
        }
        #endregion

        #region Consts Actions and Event Handlers
        public abstract partial class AbstractProcessInput : AbstractConstantDBInputParameter, IInputParameterSignature
        {
        /// <summary>
        /// Each concrete process input supplies its own kind descriptor here.
        /// </summary>
        public abstract global::ServiceStudio.Model.Variables.AbstractProcessInputKind AbstractProcessInputKind { get; }
            #region Provides

            /// <summary>
            /// AddEntries defers to the constant-DB input cache, so process inputs contribute the
            /// same entries as their base.
            /// </summary>
            protected class AbstractProcessInputScopeCache : AbstractConstantDBInputParameterScopeCache
            {
                private AbstractProcessInput Owner => (AbstractProcessInput)owner;

                public AbstractProcessInputScopeCache(AbstractProcessInput owner)
                    : base(owner)
                { }


                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractProcessInputScopeEntry : AbstractConstantDBInputParameterScopeEntry
            {
                private AbstractProcessInput Owner => (AbstractProcessInput)OwnerObject;

                /// <summary>
                /// Process inputs are always read-only in the scope tree, whatever the context; the
                /// inherited rule is not consulted.
                /// </summary>
                public override bool IsReadOnly => true;
                
                public AbstractProcessInputScopeEntry(ScopeEntry parent, AbstractObject context, AbstractProcessInput owner)
                    : base(parent, context, owner)
                { }
            }
            #endregion

            
        }

        public abstract partial class AbstractProcessOutput :
            AbstractOutputParameter,
            IOutputParameterSignature,
            IObjectWithTypeProperty,
            IObjectWithPropertiesReferedByName,
            IReferer
        {
            #region Provides

            /// <summary>
            /// Inherits output-parameter scoping unchanged; AddEntries only calls the base.
            /// </summary>
            protected class AbstractProcessOutputScopeCache : AbstractOutputParameterScopeCache
            {
                private AbstractProcessOutput Owner => (AbstractProcessOutput)owner;

                public AbstractProcessOutputScopeCache(AbstractProcessOutput owner)
                    : base(owner)
                { }


                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Inherits the generic-type resolution and the ExecuteScriptAction read-only rule from
            /// AbstractOutputParameterScopeEntry.
            /// </summary>
            protected class AbstractProcessOutputScopeEntry : AbstractOutputParameterScopeEntry
            {
                private AbstractProcessOutput Owner => (AbstractProcessOutput)OwnerObject;

                public AbstractProcessOutputScopeEntry(ScopeEntry parent, AbstractObject context, AbstractProcessOutput owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion

            


            /// <summary>
            /// Deferred iterator over the base ReferedObjects followed by _type when it is set.
            /// Callers that stop early never reach the type.
            /// </summary>
            public IEnumerable<AbstractObject> GetReferencedItemsInternal()
            {
                foreach (AbstractObject item in base.ReferedObjects)
                {
                    yield return item;
                }

                if (_type != null)
                {
                    yield return _type;
                }
            }

            /// <summary>
            /// Yields the previous name of the type property when a previous type value is
            /// recorded, else nothing.
            /// </summary>
            IEnumerable<string> GetEnumerableNamesFromPreviousValuesContainer()
            {
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }
        #endregion

        #region Serializable Types
        public abstract partial class AbstractSerializableInputParameter : AbstractInputParameter, IInputParameterSignature, IObjectWithTypeProperty, IObjectWithDescription, IReferer
        {
            #region Provides

            /// <summary>
            /// AddEntries defers to the input parameter cache, so serializable inputs contribute
            /// the same entries as plain inputs.
            /// </summary>
            protected class AbstractSerializableInputParameterScopeCache : AbstractInputParameterScopeCache
            {
                private AbstractSerializableInputParameter Owner
                {
                    get { return (AbstractSerializableInputParameter)owner; }
                }

                public AbstractSerializableInputParameterScopeCache(AbstractSerializableInputParameter owner)
                    : base(owner)
                { }


                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Inherits the screen-data folder, read-only and parameter-entry behaviour of
            /// AbstractInputParameterScopeEntry without changes.
            /// </summary>
            protected class AbstractSerializableInputParameterScopeEntry : AbstractInputParameterScopeEntry
            {
                private AbstractSerializableInputParameter Owner
                {
                    get { return (AbstractSerializableInputParameter)OwnerObject; }
                }

                public AbstractSerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSerializableInputParameter owner)
                    : base(parent, context, owner)
                { }
            }
            #endregion
            


            /// <summary>
            /// Yields the type's previous name only when a previous type value exists, so the
            /// sequence holds zero or one names.
            /// </summary>
            IEnumerable<string> GetEnumerableNamesFromPreviousValuesContainer()
            {
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }
        #endregion
    }
}
