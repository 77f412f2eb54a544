/*
 * Supplies the metadata and scope behaviour for client screen action flows. The scope cache adds
 * the flow's input parameters to the entries the base cache produces. The Kind class returns fixed
 * identity values: tag name, display name, icon, help ids, doc flags, the property list and the
 * child collections. It allows these flows only under web interactive content nodes. When a
 * referring object needs a new action, CreateInstanceFromReferer tries widget event handlers
 * first, then extended events, then custom event handlers, and otherwise builds a generically
 * named flow.
 */
#pragma warning disable IDE0030

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow
        {
			#region DEFINITIONS
			/// <summary>
			/// The new modifier hides an inherited static member of the same name, so code reaching
			/// _kind through this type gets this declaration.
			/// </summary>
			new public static readonly Kind _kind;
            #endregion

            #region KIND
            private class ClientScreenActionFlowScopeCache : AbstractClientScreenActionFlowScopeCache
			{
				#region CLASS METHODS
				/// <summary>
				/// Casts the base class's owner field back to the concrete flow; the constructor
				/// only accepts a ClientScreenActionFlow, so the cast matches what was passed in.
				/// </summary>
				private ClientScreenActionFlow Owner
				{
					get { return ((ClientScreenActionFlow)this.owner); }
				}

				public ClientScreenActionFlowScopeCache(ClientScreenActionFlow owner) : base(owner)
				{
				}
				#endregion

				#region INSTANCE METHODS
				override protected void AddEntries()
				{
					// Base entries are added before the input parameters, so the parameters come
					// after whatever the base cache contributes.
					base.AddEntries();
					// INPUT PARAMETERS
					if (!this.AvoidEntry(InputParametersCollectionMetadata))
					{
						// Adds each input parameter to the cache as its own entry, which skipped
						// entirely when AvoidEntry reports the input-parameter collection should
						// be left out.
						Owner.InputParameters.Apply(obj => this.Add(obj));
					}
				}
				#endregion
			} // ClientScreenActionFlowScopeCache

			private class ClientScreenActionFlowScopeEntry : AbstractClientScreenActionFlowScopeEntry
			{
                #region CLASS METHODS
                private ClientScreenActionFlow Owner
                {
                    // Like the cache's Owner, this reads the base owner object and casts it to the
                    // concrete flow type passed to the constructor.
                    get { return ((ClientScreenActionFlow)this.OwnerObject); }
                }
                #endregion

				public ClientScreenActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, ClientScreenActionFlow owner) : base(parent, context, owner)
				{
				}
			} // ClientScreenActionFlowScopeEntry

			#endregion
			public sealed partial class Kind : AbstractClientScreenActionFlowKind<Kind>
            {
				private static readonly Icon _icon;
				static Kind()
				{
					// Runs once per type, so every Kind instance shares the same loaded icon.
					_icon = "ServiceStudio.Framework/Images/ClientAction.ico".ToIcon();
				}

				public override string TagName
				{
					get { return "NRFlows.ClientScreenActionFlow"; }
				}

				public override string DisplayName
				{
					get { return "Client Action"; }
				}

				public override Icon Icon
				{
					get { return _icon; }
				}

				/// <summary>
				/// Creates a bare flow from its key only; the merge path below builds it the same
				/// way.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new ClientScreenActionFlow(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new ClientScreenActionFlow(key);
				}

				override public bool IsAllowedInKind(ServiceStudio.Model.AbstractObjectKind parentKind)
				{
					// Both the inherited placement rule and the parent-kind check must hold, so a
					// parent that passes the base rule is still rejected unless its kind is a web
					// interactive content node kind.
					return BaseIsAllowedInKind(parentKind) && (parentKind is NRNodes.AbstractWebInteractiveContentNodeKind);
				}

				// UI presentation
				public override int PropertyHelpId
				{ get { return 30098; } }

				// UI presentation
				public override int HelpId
				{ get { return 30099; } }

				public override bool IsSoftwareUnit
				{
					get { return true; }
				}
				// Show doc		
				public override string DocName
				{
					get { return "ClientAction"; }
				}

				public override bool CountReferers
				{
					get { return true; }
				}

				public override bool DocSummary
				{
					get { return true; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.ClientAction; }
				}

				/// <summary>
				/// Yields ten descriptor/metadata pairs in a fixed sequence, mixing pairs declared
				/// on several abstract flow types with the two async pairs from
				/// AbstractClientScreenActionFlow.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenActionFlow.NamePropertyDescriptor, Flows.AbstractScreenActionFlow.NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenActionFlow.DescriptionPropertyDescriptor, Flows.AbstractScreenActionFlow.DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractClientScreenActionFlow.IsAsyncPropertyDescriptor, NRFlows.AbstractClientScreenActionFlow.IsAsyncPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractClientScreenActionFlow.IsAsyncOverridePropertyDescriptor, NRFlows.AbstractClientScreenActionFlow.IsAsyncOverridePropertyMetadata);
					}
				}

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This kind exposes no runtime properties, so callers get an empty
                        // sequence rather than null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The input parameter collection listed last is the same one the scope cache adds
                /// to scope.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
						yield return NRFlows.ClientScreenActionFlow.InputParametersCollectionMetadata;
					}
				}

				public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
				{
					NRNodes.AbstractWebInteractiveContentNode targetContentNode = referer.FindParentOrSelf<NRNodes.AbstractWebInteractiveContentNode>();

					// Each builder returns null when the referer is not its kind of object, which
					// lets the next strategy run.
					NRFlows.ClientScreenActionFlow nActionFlow = GetActionForWidgetEvent(targetContentNode, referer);
					if (nActionFlow == null)
					{
						nActionFlow = GetActionForWidgetExtendedEvent(targetContentNode, referer);
					}
					// Custom event handlers may supply their own action; a non-null result is
					// returned as is, skipping the standard nodes, while a null result falls
					// through to the generic flow.
					if (nActionFlow == null && referer is CustomEventHandler opHandler)
					{
						AbstractObject s = opHandler.CreateHandlerAction();
						if (s != null)
						{
							return s;
						}
					}
					if (nActionFlow == null)
					{
						// Generic fallback: the name is the referer's parent name joined with its
						// display name passed through WithoutInvalidChars.
						nActionFlow = new NRFlows.ClientScreenActionFlow(targetContentNode, referer.GetParent().Name + referer.DisplayName.WithoutInvalidChars());
						nActionFlow.CreateStandardNodes();
					}
					return nActionFlow;
				}

				private NRFlows.ClientScreenActionFlow GetActionForWidgetEvent(NRNodes.AbstractWebInteractiveContentNode contentNode, AbstractObject referer)
				{
					// A referer that is not a widget event handler yields null, which sends the
					// caller on to the extended-event attempt.
					if (!(referer is NRWebWidgetEvents.EventHandler eventHandler))
					{
						return null;
					}
					NRFlows.ClientScreenActionFlow nActionFlow = new NRFlows.ClientScreenActionFlow(contentNode, (eventHandler.Parent).GetNameBasedOnNRWidget(eventHandler));
					// The validity-check node set is used only when validation is CheckFormIsValid
					// and an aggregator is found; otherwise the standard nodes are created.
					if (eventHandler.Validation == BridaNia.Model.Implementation.Enumerations.ValidationBehavior.CheckFormIsValid)
					{
						AbstractWidget validationAggregator = eventHandler.Parent.GetValidationAggregator();
						if (validationAggregator != null)
						{
							nActionFlow.CreateStandardNodesWithValidCheck(validationAggregator);
							return nActionFlow;
						}
					}
					nActionFlow.CreateStandardNodes();
					return nActionFlow;
				}

				private NRFlows.ClientScreenActionFlow GetActionForWidgetExtendedEvent(NRNodes.AbstractWebInteractiveContentNode contentNode, AbstractObject referer)
				{
					if (!(referer is ExtendedEvent externalEventHandler))
					{
						return null;
					}

					// The null check below guards StartsWith against a null result from
					// Capitalize.
					string eventName = externalEventHandler.EventName.Capitalize();

					//To avoid situations where moving from Async Actions to Sync Actions create two Actions with "Onevent"
					if (eventName != null && eventName.StartsWith("On"))
					{
						// Only names starting with "On" are rewritten: the part left by LeftCut(2)
						// is capitalized and "On" is prefixed again, so the case used after the
						// prefix is the same whichever form the event name arrived in.
						eventName = "On" + eventName.LeftCut(2).Capitalize();
					}

					// The name is the referer's parent name followed by the adjusted event name,
					// with standard nodes added just as in the generic fallback.
					NRFlows.ClientScreenActionFlow nActionFlow = new NRFlows.ClientScreenActionFlow(contentNode, referer.GetParent().Name + eventName);
					nActionFlow.CreateStandardNodes();
					return nActionFlow;
				}
			} // Kind
		} // ClientScreenActionFlow
    } // NRFlows
} // ServiceStudio.Model
#pragma warning restore IDE0030
