using System;
using System.Drawing;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
#if SS_CLOUD
#else
#endif
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Hashes = ServiceStudio.Hashes.HashType;

namespace ServiceStudio.Model
{
    using ExpKind = Expressions.AbstractExpressionKind;

    public static partial class NRFlows
    {

        public abstract partial class AbstractClientActionFlow : Flows.AbstractStandaloneActionFlow,
            IClientActionFlowWithChildJsController,
            IExecuteActionClientSideTarget,
            IInputParametersProvider,
            IDownloadAndOpenTarget,
            IGlobalExecuteActionClientSideTarget,
            ITestableAction,
            IAsyncAction,
            IObjectWithCustomLocalsScopeFolder,
            PluginAPI.Model.UI.IGlobalClientSideAction,
            PluginAPI.Model.UI.IEventHandlerTarget,
            BridaNia.Model.Logic.IClientAction,
            PluginAPI.Model.IModelObjectWithName,
            PluginAPI.DragDrop.IDraggableModelObject<PluginAPI.Model.UI.IGlobalClientSideAction>,
            IObjectWithCustomToolOrder
        {
            #region Classes
            protected class AbstractClientActionFlowScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                AbstractClientActionFlow Owner
                {
                    get
                    {
                        return (AbstractClientActionFlow)this.owner;
                    }
                }

                public AbstractClientActionFlowScopeCache(AbstractClientActionFlow owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                    // We add entries to the Help and Function related expressions (Expression and HelpTextExpression)
                    // only when we are in the context of the same Function, so that we can't, for example, define a Input or Output
                    // with the same name in the Action and in any of its local variables.
                    if (!AvoidEntry(AbstractClientActionFlow.InputParametersCollectionMetadata))
                        Owner.InputParameters.Apply(obj => Add(obj));

                    if (!AvoidEntry(AbstractClientActionFlow.OutputParametersCollectionMetadata))
                        Owner.OutputParameters.Apply(obj => Add(obj));
                }
            }

            protected class AbstractClientActionFlowScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                internal Scope.FunctionScopeEntryHelper helper;
                AbstractClientActionFlow Owner
                {
                    get
                    {
                        return (AbstractClientActionFlow)this.OwnerObject;
                    }
                }

                public AbstractClientActionFlowScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractClientActionFlow owner)
                    : base(parent, context, owner)
                {
                }

                Scope.FunctionScopeEntryHelper Helper
                {
                    get
                    {
                        if (this.helper == null)
                        {
                            helper = new Scope.FunctionScopeEntryHelper(this, Owner, this.context);
                        }
                        return helper;
                    }
                }

                public override Icon Icon => Owner.Icon;
                public override AbstractType Type => Helper.GetType(Owner.IsFunction, Owner);
                public override Scope.IFunctionScopeEntry FunctionScopeEntry => (Owner.IsFunction) ? Helper : null;
            }
            #endregion

        }



    }
}
