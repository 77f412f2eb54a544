/*
 * Provides the property list, visibility rule, feature usages and verification checks for an
 * error-handler node in a flow. Property descriptors are built lazily. Each instance keeps its own
 * list of specific descriptors. A single static combined list is built under a lock the first time
 * any instance asks for it, and every instance shares that list afterwards. Verification compares
 * the handler with the other error handlers of the parent flow and inspects the nodes its links
 * point to. Because of that cross-node comparison, setting the exception clears the cached
 * verification of every handler in the same flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class ErrorHandler : AbstractNode, IExceptionHandlerNode, IServerScreenFlowNode
        {
            /// <summary>
            /// Filled on the first read of SpecificPropertyCollection and then reused for the life
            /// of this instance.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            private List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static, so the combined descriptor list is built once for the whole type and the
            /// same list is returned to every instance afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Properties
            public bool IsIndeedWatchable { get { return true; } }

            #endregion

            #region Children

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (this.specificProperties == null)
                    {
                        this.specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, ExceptionPropertyDescriptor, AbortTransactionPropertyDescriptor, LogErrorPropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
                    }
                    return this.specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes the one-time build of the shared list
                    // happen on one thread at a time. Without it, two callers could both see null,
                    // or one could return the list while another is still filling it.
                    lock (typeof(Nodes.ErrorHandler))  
                    {
                        if (this.inheritedProperties == null)
                            this.inheritedProperties = new List<IPropertyDescriptor>();

                        // Only the first caller across all instances builds the list. It appends
                        // that instance's inherited descriptors, then its specific ones, and
                        // CustomizePropertiesOrder then rearranges the list in place.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion

            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // The ElementsMetadata feature is reported when at least one metadata child has a
                // kind whose feature is missing or is a different feature. When there are no
                // metadata children, or all of them carry ElementsMetadata, only the base usages
                // are added.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                // Abort Transaction is hidden for handlers inside client-side logic. Every other
                // property, and this one outside client-side logic, falls back to the base rule.
                if (IsInsideClientSide && prop == AbortTransactionPropertyDescriptor)
                    return false;

                return base.PropertyIsUserVisible(prop);
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // The duplicate-exception check below compares this handler's exception with the
                // exceptions of its siblings. A change here therefore clears the cached results of
                // every error handler in the parent flow, this one included. Otherwise a sibling
                // could keep a stale duplicate message or miss a new one.
                if (wasSet(ExceptionPropertyMetadata))
                    ((AbstractFlow)Parent).Nodes.OfType<ErrorHandler>().Apply(n => n.InvalidateSelfVerifyCache());
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                //Additional verification:
                if (Exception != null)
                {
                    // Only enabled siblings count. If two handlers catch the same exception and
                    // neither is disabled, each reports the duplicate. If one of them is disabled,
                    // the enabled one does not report it.
                    if (((AbstractFlow)Parent).Nodes.OfType<ErrorHandler>().Where(other => other != this && other.Exception == this.Exception && !other.IsDisabled).Any())
                        addMessage(new VerifyMessage(this, ExceptionPropertyDescriptor, VerifyMessageId.InvalidErrorHandler_MultiHandler, Exception.DisplayName));
                }

                // The checks inside this loop run once per outgoing link. A handler with two links
                // can report the same message twice, and a handler with no links reports none of
                // them.
                foreach (var link in Links)
                {
                    AbstractContentNode content = link.TargetNode as AbstractContentNode;
                    if (content != null)
                    {
                        // The break stops at the first mandatory parameter, so each link to a
                        // content node adds at most one such message, however many mandatory
                        // parameters the target has.
                        foreach (IInputParameter p in ((IInputParametersProvider)content).Parameters)
                        {
                            if (p.IsMandatory)
                            {
                                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFlow_BadErrHandlerScreen, this.DisplayName, ((Interfaces.IObject)this.Parent).AsAbstractObject.DisplayName));
                                break;
                            }
                        }
                    }

                    if (Exception != null)
                    {
                        var node = link.TargetNode as INodeWithPermissions;

                        if (node != null)
                        {
                            // For security and not-registered exceptions, the target must grant
                            // access to at least one anonymous role. A target with no permissions
                            // at all also fails, because Any returns false on an empty sequence.
                            if ((Exception.Key == FixedKeys.SecurityException || Exception.Key == FixedKeys.NotRegisteredException) && 
                                    !node.Permissions.Any(perm => perm.Role.IsAnonymous))
                                addMessage(new VerifyMessage(this, Permission.RolePropertyDescriptor, VerifyMessageId.InvalidFlow_BadErrHandlerPermission, ((AbstractFlow)Parent).DisplayName));
                        }

                        // A catch-all handler in a screen flow must both abort the transaction and
                        // log the error. Each setting that is off adds its own message.
                        if ((Parent is IScreenFlow) && Exception.Key == FixedKeys.AllExceptions)
                        {
                            if (!AbortTransaction)
                                addMessage(new VerifyMessage(this, AbortTransactionPropertyDescriptor, VerifyMessageId.InvalidErrorHandler_AbortTrans, DisplayName));
                            if (!LogError)
                                addMessage(new VerifyMessage(this, LogErrorPropertyDescriptor, VerifyMessageId.InvalidErrorHandler_Log, ""));
                        }
                    }
                }
            }
        }
    }
}
