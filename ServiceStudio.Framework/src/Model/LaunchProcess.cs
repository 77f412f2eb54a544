/*
 * Defines the model element for an action that launches a process. It is created either under a
 * process or a reference process, or rebuilt from a key or an undo stream. When a parent is given,
 * the element is built under a write lock. It then adds one synthetic input per input parameter of
 * its parent, and its signature gets a single ProcessId output whose type is resolved from a
 * constant signature. A nested Kind object supplies the tag, display name, documentation flags and
 * child collection metadata. The private scope cache and scope entry types only forward to the
 * base process action scope types.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using ServiceStudio.UserSettings;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Communication;
using BridaNia.SOAP.Introspection;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model
{
	public static partial class ProcessActions
	{
		/// <summary>
		/// Also exposes its parameters through IActionSignature, so callers that only know action
		/// signatures can read the inputs and outputs of a launch action.
		/// </summary>
		public sealed class LaunchProcess : AbstractProcessAction, IActionSignature
		{
			#region Kind

			/// <summary>
			/// Metadata singleton for LaunchProcess, reached through
			/// AbstractProcessActionKind&lt;LaunchProcess.Kind&gt;.Instance. It names the tag used
			/// for this element, says how instances are created, and lists the child collections
			/// the kind declares.
			/// </summary>
			public sealed class Kind : AbstractProcessActionKind<LaunchProcess.Kind>
			{
                                public override string TagName
                                {
                                        get { return "ProcessActions.LaunchProcess"; }
                                }
                                public override string DisplayName
                                {
                                        get { return "Launch Process"; }
                                }
                                public override bool ExcludeFromAutoDoc { get { return true; } }

                                /// <summary>
                                /// The loader and the merge path both go through the private key
                                /// constructor, which does not itself run OnAfterInit, so no
                                /// synthetic inputs are added by it.
                                /// </summary>
                                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new LaunchProcess(key); }
                                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new LaunchProcess(key); }
                                public override LocalKeyValue SignatureElementIndex { get { return ((LocalKeyValue)296); } }

                                /// <summary>
                                /// Declares the four child collections of the kind: inputs, outputs
                                /// and metadata from the element action signature, then the
                                /// synthetic inputs. ChildCollections on the instance yields the
                                /// same four with synthetic inputs first.
                                /// </summary>
                                public override IEnumerable<CollectionMetadata> Children
                                {
                                    get 
                                    { 
                                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                                        yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
                                    }
                                } 
                                public override int HelpId { get{
						return 17055;
					}
                                }

                public override string DocName
                {
                    get
                    {
                        return ("LaunchProcess");
                    }
                }
                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }
                /// <summary>
                /// Reports the start-activity software unit class for this kind.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
					get
					{
						return SoftwareUnitClass.ActivityElementActions_StartActivity;
					}
                }
                /// <summary>
                /// The kind declares no editable properties and no runtime properties, so both
                /// sequences are empty rather than null.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        return Enumerable.Empty<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>();
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
			}
			#endregion

			#region LaunchProcessScopeCache

			/// <summary>
			/// Scope cache for a launch action; AddEntries only runs the base entries and adds
			/// nothing of its own.
			/// </summary>
			private class LaunchProcessScopeCache
				: AbstractProcessAction.AbstractProcessActionScopeCache
			{
				private LaunchProcess Owner
				{
					get { return (LaunchProcess)this.owner; }
				}

				public LaunchProcessScopeCache(LaunchProcess owner)
					: base(owner) { }

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			#endregion
			#region LaunchProcessScopeEntry

			/// <summary>
			/// Scope entry for a launch action that keeps the base behaviour unchanged; it is
			/// created anew by each AsScopeEntry call.
			/// </summary>
			private class LaunchProcessScopeEntry : AbstractProcessAction.AbstractProcessActionScopeEntry
			{
				private LaunchProcess Owner
				{
					get { return (LaunchProcess)OwnerObject; }
				}

				public LaunchProcessScopeEntry(ScopeEntry parent, AbstractObject context, LaunchProcess owner)
					: base(parent, context, owner) { }
			}
			#endregion
			/// <summary>
			/// Typed entry points for the two kinds of parent; both cast to
			/// IParent&lt;AbstractProcessAction&gt; and run the main constructor. That parent must
			/// also be an IInputParametersProvider, or OnAfterInit fails on its cast.
			/// </summary>
			public LaunchProcess(Flows.Process parent)
				: this((IParent<AbstractProcessAction>)parent) { }
			public LaunchProcess(ReferenceProcess parent)
				: this((IParent<AbstractProcessAction>)parent) { }
			[ModelAPIConstructor]
			public LaunchProcess(IParent<AbstractProcessAction> parent)
				: base(parent) {
                // The write lock is held while OnAfterInit adds the synthetic inputs, and the
                // finally block releases it even if that step throws, so a failed init cannot
                // leave the model locked.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
			private LaunchProcess(ObjectKey key)
				: base(key) {}
			/// <summary>
			/// Rebuilds the element from an undo stream through the base constructor only, without
			/// running OnAfterInit here.
			/// </summary>
			public LaunchProcess(IUndoDeserializer reader) : base(reader) { }

			/// <summary>
			/// OfType drops any child in the collection that does not implement the signature
			/// interface, so these views may hold fewer items than InputParameters or
			/// OutputParameters.
			/// </summary>
			IEnumerable<IInputParameterSignature> IActionSignature.InputParameters { get { return InputParameters.OfType<IInputParameterSignature>(); } }
			IEnumerable<IOutputParameterSignature> IActionSignature.OutputParameters { get { return OutputParameters.OfType<IOutputParameterSignature>(); } }

			public sealed override AbstractProcessActionKind AbstractProcessActionKind
			{
				get { return ServiceStudio.Model.AbstractProcessActionKind<LaunchProcess.Kind>.Instance; }
			}

			/// <summary>
			/// Derives the name from the parent. If the parent's kind has an extended name, the
			/// parent name is first passed through FixName; otherwise it is used as is. A parent
			/// named Orders gives LaunchOrders. An empty parent name falls back to base.Name, and
			/// with no parent the result is Unknown. GetParent is called again for each use rather
			/// than kept in a local.
			/// </summary>
			public sealed override string Name
			{
				get
				{
					if (GetParent() != null)
					{
						var parentName = GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name;
						if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(parentName))
						{
							return "Launch" + parentName;
						}
						return base.Name;
					}
					return "Unknown";
				}
			}

			/// <summary>
			/// Child collections in the order this instance walks them: synthetic inputs first,
			/// then inputs, outputs and metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
				}
			}

			#region Visitors

			/// <summary>
			/// Double dispatch: the overload of Visit chosen at compile time is the one for
			/// LaunchProcess.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <summary>
			/// Hooks for recursive visitors. The value from OnEnter is handed back to the base
			/// walk, which decides from it whether to go into the children.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <summary>
			/// Maps a requested element type to the child collections that may hold it, anywhere
			/// below this action. Types are compared for exact equality, so a subtype or interface
			/// that is not listed here falls through to the final branch. For example, asking for
			/// AbstractOutputParameter yields only the outputs collection, while IInputParameter
			/// yields the inputs and the synthetic inputs.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				// Change tracking and referenceable elements are matched only in the input and
				// output collections, not in the synthetic inputs.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
					// No match: nothing is yielded, and the type is handed to
					// CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator,
					// that check runs only when the result is enumerated.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
			}

			/// <summary>
			/// Same lookup limited to direct children. It differs from the method above only for
			/// IIntermediateObject, which here yields the metadata collection alone; the method
			/// above also lists the three parameter collections for that type.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				// Of the four collections, only metadata is listed as holding intermediate objects
				// as direct children.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else
				{
				if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					yield return AbstractProcessAction.SyntheticInputParametersCollectionMetadata;
				}
				else
				{
					// Unmatched types again yield an empty sequence after the selector check, and
					// the check runs only on enumeration.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
				}
			}
			#endregion

                        /// <summary>
                        /// Each call builds a new scope entry that is linked to the given parent
                        /// and context, and no entry is cached here.
                        /// </summary>
                        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
			{
				return new LaunchProcessScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Gives the top-level scope lookups a cache built from the launch-specific scope cache
			/// type.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new LaunchProcessScopeCache(this);
			}
			#region OnAfterInit

			/// <summary>
			/// Runs the base initialisation first, then creates one synthetic input for each
			/// parameter of the parent process. Each one takes the source parameter's name and a
			/// reference to that parameter. For example, a parent with inputs A and B gives
			/// synthetic inputs named A and B. The direct cast throws if the parent is not an
			/// IInputParametersProvider.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();

				((IInputParametersProvider)Parent).Parameters.Apply(input => new SyntheticInputParameter(this, input.AsAbstractObject.Name, input));
			}
			#endregion

                        #region CreateSignatureElements

                        /// <summary>
                        /// Builds the one fixed signature output, ProcessId. Its key is a constant
                        /// local key, and FixSignatureElementTypes looks the output up by that same
                        /// key, so the two methods must use the same value.
                        /// </summary>
                        protected override void CreateSignatureElements()
                        {
                                var ProcessId_Parameter = new GenericOutputParameter(this, ((LocalKeyValue)317).ToObjectKey(), "ProcessId");
                                // The type comes from the constant ProcessId signature, resolved
                                // through this action's ParameterTypeResolver.
                                ProcessId_Parameter.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId, ParameterTypeResolver);
                        }
                        #endregion

                        #region FixSignatureElementTypes

                        /// <summary>
                        /// Re-resolves the ProcessId output type on an existing element. The output
                        /// is found by its fixed key, compared without the parent part of the key.
                        /// </summary>
                        protected override void FixSignatureElementTypes()
                        {
                            // FirstIfSingleOrDefault may yield null when no child has the key, and
                            // the cast throws if the matching child is not a
                            // GenericOutputParameter.
                            var ProcessId_Parameter = (GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)317).ToObjectKey()));
                            // When no ProcessId output is found, the method leaves the element
                            // unchanged and creates nothing.
                            if (ProcessId_Parameter != null)
                            {
                                ProcessId_Parameter.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId, ParameterTypeResolver);
                            }
                        }
                        #endregion
		}
	}
}
