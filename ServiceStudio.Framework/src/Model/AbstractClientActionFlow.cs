/*
 * Client action flows. The code saves the input and output parameter collections and exposes them
 * through several parameter interfaces. It lazily caches dependent user actions and test cases,
 * copies seven properties from a matched foreign object during merge, and verifies the function
 * and public rules. IsAsync is a cached value with a validity flag: InvalidateIsAsync clears the
 * flag, and RefreshCacheProperties recomputes the value from IsAsyncOverride. Changes to the name
 * or to IsFunction invalidate child hashes, scope caches and verify caches. Property descriptor
 * lists are static, so every instance shares them after the first build.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using System.Linq;
using NRNodes = ServiceStudio.Model.NRNodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
	public static partial class NRFlows
	{
		public abstract partial class AbstractClientActionFlow : Flows.AbstractStandaloneActionFlow, ServiceStudio.Model.Interfaces.IReferedInScope, IClientActionFlowWithChildJsController, IClientActionFlow, IClientAction, IAction, ICallable, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, ServiceStudio.PluginAPI.Model.UI.IGlobalClientSideAction, IDraggableObject, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IGlobalClientSideAction>, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDescription, IObjectWithWritableName
		{
			/// <summary>
			/// Null means not yet computed. The Invalidate methods reset these fields to null, and
			/// the next Get call recomputes them.
			/// </summary>
			private IEnumerable<TestFlows.AbstractTestCase> dependentTestCases;
			private IEnumerable<Flows.AbstractUserAction> dependentUserActions;
			/// <summary>
			/// These are static, so all instances share them. Each list is built lazily on first
			/// access.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Base children are saved first. Each parameter collection is then written only when
			/// the saver accepts it for this object.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, InputParametersCollectionMetadata))
					saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
				if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
					saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
			}

			#region IArgumentParametersProvider<IInputParameter> Members

			IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
			{
				get
				{
					return InputParameters.Cast<IInputParameter>();
				}
			}

			#endregion

			#region IInputOrReferenceParametersProvider<IInputParameter> Members

			bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
			{
				get
				{
					// A read-only flow never accepts new parameters, whatever the kind rules
					// allow.
					if (IsReadOnly)
						return false;
					// Otherwise the object-kind import rules decide whether a generic input
					// parameter may be added here.
					return AbstractObjectKind.AllowImportOf(this, Variables.GenericInputParameter.Kind.Instance, tagName => null);
				}
			}

			AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
			{
				get { return Variables.GenericInputParameter.Kind.Instance; }
			}

			IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
			{
				// The guard uses the same MayAddNewParameter check that callers see. Read-only or
				// disallowed flows throw InvalidOperationException.
				if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
					throw new InvalidOperationException("Cannot add parameters because the object is readonly");
				// The new parameter is created with this flow as its owner, and its type is
				// assigned afterwards through the initializer.
				return new Variables.GenericInputParameter(this, name) { Type = type };
			}

			#endregion

            #region ITestableObject Members

            IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters
            {
                get
                {
                    return InputParameters.Cast<IInputParameterWithTestValue>();
                }
            }

            #endregion
			
			#region DependentUserActions&TestCases

			/// <summary>
			/// The result is computed once and reused until InvalidateDependentUserActions runs. An
			/// empty computed sequence is not null, so it stays cached too.
			/// </summary>
			public IEnumerable<Flows.AbstractUserAction> GetDependentUserActions()
			{
				if (dependentUserActions == null)
					dependentUserActions = this.CalculateDependentUserActions();

				return dependentUserActions;
			}

			public IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases()
			{
				if (dependentTestCases == null)
					dependentTestCases = this.CalculateDependentTestCases();

				return dependentTestCases;
			}

			public void InvalidateDependentUserActions()
			{
				// The invalidation is recorded through Operations with a callback that repeats it
				// on this object. The fields are cleared after that.
				Operations.CreateInvalidateCache<AbstractClientActionFlow>(this, Operations.CacheType.DependentUserActions, obj => obj.InvalidateDependentUserActions());
				dependentUserActions = null;
				// Clearing user actions also drops the test-case cache.
				// InvalidateDependentTestCases does not touch the user-action cache.
				dependentTestCases = null;
			}

			public void InvalidateDependentTestCases()
			{
				Operations.CreateInvalidateCache<AbstractClientActionFlow>(this, Operations.CacheType.DependentTestCases, obj => obj.InvalidateDependentTestCases());
				dependentTestCases = null;
			}

			#endregion
			
			/// <summary>
			/// Adding and removing a referer both go to the same testable-action handler after the
			/// base handling.
			/// </summary>
			internal override void OnAfterRefererAdded(IReferer referer)
			{
				base.OnAfterRefererAdded(referer);
				this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
			}

			/// <summary>
			/// Mirrors OnAfterRefererAdded, so add and remove keep the testable-action state in
			/// step.
			/// </summary>
			internal override void OnAfterRefererRemoved(IReferer referer)
			{
				base.OnAfterRefererRemoved(referer);
				this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
			}

			/// <summary>
			/// Base invalidation runs first, then the testable-action handler reacts to the same
			/// hash flags.
			/// </summary>
			protected override void OnAfterHashInvalidation(HashType invalidatedHashes)
			{
				base.OnAfterHashInvalidation(invalidatedHashes);
				this.OnAfterTestableActionHashInvalidation(invalidatedHashes);
			}

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				
				// In current implementation, if a user action has IP's and the user changes the 
				// IP's order (thus changing their indexes), then we must to rebind parsed expressions
				// that variables are assigned with the old order.
				// Example use case:
				// Screen has variable tmp1. User action has two IP's (int i, j). Expression: tmp1 = UA(i=1, j=2).
				// User changes the IP's order. UA(i=1, j=2) should be now UA(j=1, i=2)
				if (reason == UpdateReason.ChildMoved && 
					ReferenceEquals(collection, InputParametersCollectionMetadata)) 
				{
					// Every ParsedExpression that refers to this flow is rebound, not only those
					// assigning to variables.
					foreach (ParsedExpression expr in this.ReferersOfType<ParsedExpression>())
						expr.Rebind();
				}
			}

			/// <summary>
			/// Update events are raised only for those of the seven merged properties that the
			/// merge actually set. This matches the list in MergeRegularProperties.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				
				if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
				if (wasSet(IsFunctionPropertyMetadata)) OnPropertyUpdate(IsFunctionPropertyMetadata);
				if (wasSet(ImagePropertyMetadata)) this.OnPropertyUpdate(ImagePropertyMetadata);
				if (wasSet(IsAsyncPropertyMetadata)) this.OnPropertyUpdate(IsAsyncPropertyMetadata);
				if (wasSet(IsAsyncOverridePropertyMetadata)) this.OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
				if (wasSet(PublicPropertyMetadata)) OnPropertyUpdate(PublicPropertyMetadata);
			}

			/// <summary>
			/// For each of the seven properties, the value is either recorded in skippedProperties
			/// or copied from the matched foreign object with SetReason.Merge.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The cast throws if the matched foreign object is not an
				// AbstractClientActionFlow.
				AbstractClientActionFlow parent = (AbstractClientActionFlow)Match.ForeignObject;

				if (Match.SkipProperty(NamePropertyMetadata))
					skippedProperties.Add(NamePropertyMetadata);
				else
					SetName(parent.Name, SetReason.Merge);

				if (Match.SkipProperty(DescriptionPropertyMetadata))
					skippedProperties.Add(DescriptionPropertyMetadata);
				else
					SetDescription(parent.Description, SetReason.Merge);

				if (Match.SkipProperty(IsFunctionPropertyMetadata))
					skippedProperties.Add(IsFunctionPropertyMetadata);
				else
					SetIsFunction(parent.IsFunction, SetReason.Merge);

				if (Match.SkipProperty(ImagePropertyMetadata))
					skippedProperties.Add(ImagePropertyMetadata);
				else
					SetImage(parent.Image, SetReason.Merge);

				if (Match.SkipProperty(IsAsyncPropertyMetadata))
					skippedProperties.Add(IsAsyncPropertyMetadata);
				else
					SetIsAsync(parent.IsAsync, SetReason.Merge);

				if (Match.SkipProperty(IsAsyncOverridePropertyMetadata))
					skippedProperties.Add(IsAsyncOverridePropertyMetadata);
				else
					SetIsAsyncOverride(parent.IsAsyncOverride, SetReason.Merge);

				if (Match.SkipProperty(PublicPropertyMetadata))
					skippedProperties.Add(PublicPropertyMetadata);
				else
					SetPublic(parent.Public, SetReason.Merge);
			}

			/// <summary>
			/// This flag guards the cached IsAsync value.
			/// </summary>
			private bool IsAsyncValueIsValid
			{
				get { return _isAsyncValueIsValid; }
				set
				{
					// Setting false always notifies the owner eSpace, even when the flag is
					// already false.
					if (!value)
					{
						OwnerESpace.OnCachePropertyInvalidation(this);
					}

					// The change is recorded through Operations before the field is written, and
					// only when the value really changes.
					if (value != _isAsyncValueIsValid)
					{
						Operations.CreateChangeField(this, _isAsyncValueIsValidGetter, _isAsyncValueIsValidSetter, typeof(bool));
						_isAsyncValueIsValid = value;
					}
				}
			}

			internal void InvalidateIsAsync()
			{
				IsAsyncValueIsValid = false;
			}

			internal override void InvalidateAllCacheProperties()
			{
				base.InvalidateAllCacheProperties();
				InvalidateIsAsync();
			}

			internal override bool HasInvalidCacheProperties
			{
				// Invalid when the base has invalid caches or when IsAsync needs recomputing.
				get { return base.HasInvalidCacheProperties || !IsAsyncValueIsValid; }
			}

			internal override void RefreshCacheProperties()
			{
				base.RefreshCacheProperties();
				// The flag is set to true before the value is recomputed and assigned. The base
				// refresh has already run at that point.
				if (!IsAsyncValueIsValid)
				{
					IsAsyncValueIsValid = true;
					IsAsync = CalculateIsAsync();
				}
			}

			internal override void OnAfterLoad()
			{
				base.OnAfterLoad();

				// The field is written directly after load, so no operation is recorded and the
				// owner eSpace is not notified. The loaded IsAsync value is trusted.
				_isAsyncValueIsValid = true;
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				// Imported or merged objects have all cached properties invalidated before the
				// base refresh runs.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
					this.InvalidateAllCacheProperties();

				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}

			#region IObjectWithWritableName

			bool IObjectWithWritableName.NameIsOptional
			{
				get { return false; }
			}

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
			{
				get { return NamePropertyDescriptor; }
			}

			#endregion

			#region IObjectWithDescription

			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
			{
				get { return DescriptionPropertyMetadata; }
			}

			string IObjectWithDescription.CompleteDescription
			{
				get { return Description; }
			}

			#endregion
			
			#region PropertyDescriptor lists
			
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// There is no lock here, unlike PropertyCollection. The list order is the
					// default order before any customization.
					if (specificProperties == null)	
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							NamePropertyDescriptor,
							DescriptionPropertyDescriptor,
                            PublicPropertyDescriptor,
							IsFunctionPropertyDescriptor,
							ImagePropertyDescriptor,
							IsAsyncPropertyDescriptor,
							IsAsyncOverridePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, nameof(AbstractClientActionFlow.InputParameters)),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, nameof(AbstractClientActionFlow.OutputParameters))
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock is taken on the type object, so concurrent first accesses build the
					// shared list only once.
					lock(typeof(AbstractClientActionFlow))
					{
						if (inheritedProperties == null)
						{
							// This list is never filled here, so propertyCollection ends up
							// holding just the specific descriptors, reordered.
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// CustomizePropertiesOrder reorders the combined list once, and that
							// order is then reused for all instances.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			#endregion

			#region Dependents (name changes)

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

				// A rename invalidates the hashes of direct child nodes of several kinds. Content
				// nodes get both Compilation|Debugger and CompilationInterface. Screens and blocks
				// get Compilation|Debugger only. Process activities get CompilationInterface only.
				if (ReferenceEquals(metadata, NamePropertyMetadata))
				{
					this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				}
			}

			#endregion

            #region IGlobalClientSideAction Members
            
			string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
			{
                get
				{
                    return Name;
                }
                set
				{
					// Writes from the plugin API go through SetName, the same path the flow's own
					// name changes use.
					SetName(value);
				}
            }
            
			#endregion
            
            #region Refreshing/caches
            
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);

				// This reacts only when IsFunction was among the properties set by this refresh.
				if (wasSet(IsFunctionPropertyMetadata))
				{
					// A name-clash check is forced only when the flow becomes a function, not when
					// it stops being one.
					if (IsFunction)
						ForceNameClash(reason);

					InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
					// Execute-action nodes that call this flow and sit directly in another
					// function flow make that caller re-verify, because function restrictions
					// depend on what they call.
					this.ReferersOfType<Nodes.AbstractExecuteAction>().Select(node => node.Parent)
						.OfType<AbstractClientActionFlow>().Where(action => action.IsFunction)
						.Apply(action => action.InvalidateSelfVerifyCache());
					RefreshFunctionRestrictionsChildren();
					
				}
			}

			/// <summary>
			/// Data set, execute-action and JavaScript children re-verify, since their validity
			/// depends on whether this flow is a function.
			/// </summary>
			private void RefreshFunctionRestrictionsChildren()
			{
					this.GetDirectChildrenOfType<Nodes.DataSet>().Apply(n => n.InvalidateSelfVerifyCache());
					this.GetDirectChildrenOfType<Nodes.AbstractExecuteAction>().Apply(n => n.InvalidateSelfVerifyCache());
					this.GetDirectChildrenOfType<NRNodes.JavascriptNode>().Apply(n => n.InvalidateSelfVerifyCache());
			}

			#endregion

            #region IAction Members

			IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters
			{
				get
				{
					return InputParameters.Cast<Variables.AbstractInputParameter>();
				}
			}

			IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters
			{
				get
				{
					return OutputParameters.Cast<Variables.AbstractOutputParameter>();
				}
			}

			#endregion

			#region Verify

			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);
				// A function needs exactly one output parameter. With zero or with two outputs,
				// the InvalidFunction_WrongOutputParameters message is added.
				if (IsFunction && !OutputParameters.IsSingle())
					addMessage(new VerifyMessage(this, IsFunctionPropertyDescriptor, VerifyMessageId.InvalidFunction_WrongOutputParameters, Name));

				// A public flow must use only public record types in its parameters. A non-public
				// flow with no referers is reported as unused, and a public one never is.
				if (Public)
				{
					VerifyUtils.VerifyAllTypesAreFromPublicRecords(this, InputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
					VerifyUtils.VerifyAllTypesAreFromPublicRecords(this, OutputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
				}
				else if (!Referers.Any())
					addMessage(new VerifyMessage(this, VerifyMessageId.UnusedUserAction, Name));
			}
			
			#endregion

			protected override void InvalidateDependentsOnRefererAddedOrRemoved()
			{
				base.InvalidateDependentsOnRefererAddedOrRemoved();
				// Referers affect the unused-action verify message, so a referer change drops the
				// cached verify result.
				InvalidateSelfVerifyCache();
			}

			public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
			{
				OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
			}

			public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// Non-functions are always excluded. A function is excluded only when the context
				// is non-null and outside a screen or client-side context, so a null context keeps
				// it in scope.
				return !IsFunction || (context != null && !context.IsInsideScreenOrClientSideContext());
			}

			public override Icon Icon
			{
				get
				{
					// The icon is built lazily from Image and the base icon. InnerOnPropertyUpdate
					// resets it to empty when Image changes, which forces a rebuild here.
					if (icon.IsEmpty()) 
						icon = new Icon(Image, base.Icon);

					return icon; 
				}
			}

            public bool IsBuiltinAction
            {
                get
                {
                    // A flow is built-in only inside the ServiceCenter eSpace and only when its
                    // key is in the fixed built-in list.
                    return OwnerESpace.IsServiceCenter && FixedKeys.BuiltinActions.Contains(Key);
                }
            }

			public override bool CanBeUserDeleted
            {
                get
                {
                    // Built-in actions cannot be deleted by the user.
                    return !IsBuiltinAction;
                }
            }
        
            public override bool SkipValidation 
            {
                get 
                {
                    // Built-in actions skip validation.
                    return IsBuiltinAction;
                }
            }

			public override bool ShowAsReadOnlyInTree
			{
				// Built-in actions also show as read-only in the tree.
				get { return base.ShowAsReadOnlyInTree || IsBuiltinAction; }
			}
			
			public bool HiddenWhenIndirectlyReferenced 
			{
				get { return false; }
			}

            private bool CalculateIsAsync()
            {
                // Inherited derives the value from the flow's content. No and Yes fix it directly.
                // Any other enum value falls through to the exception.
                var isAsyncOverride = this.IsAsyncOverride;
                switch (isAsyncOverride) {
                    case global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited:
                        return AsyncActionExtensions.RecalculateIsAsyncAction(this);
                    case global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.No:
                        return false;
                    case global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Yes:
                        return true;
                }
                throw new InvalidOperationException("There's a case missing in this switch: " + this.IsAsyncOverride);
            }

            /// <summary>
            /// The cached value is always invalidated, and the method always reports true.
            /// </summary>
            bool IAsyncAction.InvalidateIsAsync()
            {
                InvalidateIsAsync();
                return true;
            }

            bool IAsyncAction.IsAsyncByDefinition
            {
                // Only an explicit Yes counts as asynchronous by definition. Inherited does not
                // count, even when the computed value is true.
                get { return IsAsyncOverride == global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Yes; }
            }

			/// <summary>
			/// Inherited leaves obj.IsAsync unchanged. Only Yes or No overwrite it.
			/// </summary>
			public static void ConvertToAbstractReferenceClientAction(AbstractReferenceClientAction obj, IObjectConverter converter)
			{
				var isAsyncOverride = converter.GetEnum<global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance>(IsAsyncOverridePropertyMetadata);

				if (isAsyncOverride == global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Yes)
				{
					obj.IsAsync = true;
				}
				else if (isAsyncOverride == global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.No)
				{
					obj.IsAsync = false;
				}
			}

			protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
			{
				base.InnerOnPropertyUpdate(metadata);
				if (ReferenceEquals(metadata, IsAsyncOverridePropertyMetadata))
				{
					// Outside ServiceCenter and outside unit tests, any new override value is
					// forced back to Inherited. The recursive invalidation runs in every case.
					if (!OwnerESpace.IsServiceCenter && !Runtime.Instance.RunningUnitTests)
					{
						IsAsyncOverride = global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited;
					}
					this.RecursivelyInvalidateIsAsync();
				}

				if (ReferenceEquals(metadata, ImagePropertyMetadata))
				{
				    // Clearing the icon makes the Icon getter rebuild it with the new image.
				    icon = Icon.Empty;
				}
			}
			
			/// <summary>
			/// Returns false only when IsAsync is false, no direct DataSet child is async, and no
			/// execute-action child calls a non-function action. Example: IsAsync false, no async
			/// data sets, and one execute node whose Action is null gives false. If IsAsync is
			/// true, the result is true.
			/// </summary>
			private bool IsViolatingFunctionRestrictions
			{
				get
				{
					if (IsAsync == false)
					{
						if (!this.GetDirectChildrenOfType<Nodes.DataSet>().Any(ds => ds.IsAsync))
						{
							 return this.GetDirectChildrenOfType<Nodes.AbstractExecuteAction>().Any(
									n => (n.Action != null && !n.Action.IsFunction));
						}
					}
					return true;
				}
			}
		}
	}
}
