/*
 * Defines WakeTimer, a sealed timer action element that is declared in two partial parts nested in
 * TimerActions. It exposes its input and output parameters through IActionSignature, takes its
 * name from its parent, and tells tree-walking code which child collections can hold a given
 * element type. Scope lookups go through a private scope entry and scope cache pair, and the
 * nested Kind class supplies the factories and fixed metadata used when loading or merging. Only
 * construction from a parent runs OnAfterInit, and it does so under the write lock; the key and
 * undo-reader constructors skip it.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Linq;
	using System.Diagnostics;
	using System.Collections.Generic;

	using BridaNia.Model;
	using BridaNia.RuntimeCommon;

	using ServiceStudio.Scope;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Undo;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using static ServiceStudio.Model.Nodes;

	using IInputParameter = Variables.AbstractInputParameter;
	using IOutputParameter = Variables.AbstractOutputParameter;
	using BridaNia.ObjectKeys;
	using BridaNia.Model.Implementation;

	public static partial class TimerActions
	{
		public sealed partial class WakeTimer : global::ServiceStudio.Model.AbstractTimerAction , BridaNia.Model.Logic.IActionSignature
		{
		    #region Interface Property Redefinitions
            /// <summary>
            /// OfType both filters and casts, so any parameter that does not implement
            /// IInputParameterSignature is silently left out; the sequence is lazy and reflects the
            /// collection at the time it is enumerated.
            /// </summary>
            IEnumerable<IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<IInputParameterSignature>(); } }
            /// <summary>
            /// Same filtering as the input side: outputs not implementing IOutputParameterSignature
            /// are dropped, and nothing is copied until enumeration.
            /// </summary>
            IEnumerable<IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<IOutputParameterSignature>(); } }            
            #endregion
            
            #region Static constructor
            /// <summary>
            /// Empty body; declaring a static constructor at all makes the runtime run static
            /// initialization on first use of the type rather than at a time of its choosing.
            /// </summary>
            static WakeTimer() {
            }
            #endregion

		    #region Constructors
			/// <summary>
			/// The explicit cast throws InvalidCastException at run time if the Timer does not
			/// implement IParent&lt;AbstractTimerAction&gt;; a null parent passes through the cast
			/// unchanged to the other constructor.
			/// </summary>
			public WakeTimer(global::ServiceStudio.Model.Timer parent) : this((IParent<ServiceStudio.Model.AbstractTimerAction >)parent) {}

			[ModelAPIConstructor]
			public WakeTimer(IParent<global::ServiceStudio.Model.AbstractTimerAction > parent) : base(parent) {
                // The write lock is held for the whole of OnAfterInit so initialization runs with
                // exclusive access, and the finally block releases it even when OnAfterInit
                // throws, so a failed init never leaves the object locked.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
			}

			/// <summary>
			/// Only Kind's loader and merge factories call this; unlike the parent constructor it
			/// neither takes the write lock nor calls OnAfterInit.
			/// </summary>
			private WakeTimer(ObjectKey key) : base(key) {
			}

			/// <summary>
			/// Rebuilds the element from undo data through the base class and, like the key
			/// constructor, does not run OnAfterInit.
			/// </summary>
			public WakeTimer(IUndoDeserializer reader) : base(reader) {
			}
			#endregion
		}
	}
}
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BridaNia.RuntimeCommon;

    using BridaNia.ObjectKeys;
    using ServiceStudio.Scope;
    using ServiceStudio.UserSettings;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.Nodes;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using IParameter = ServiceStudio.Model.Interfaces.IParameter;


    using IInputParameter = Variables.AbstractInputParameter;
    using IOutputParameter = Variables.AbstractOutputParameter;

    public static partial class TimerActions {
        public sealed partial class WakeTimer : global::ServiceStudio.Model.AbstractTimerAction , BridaNia.Model.Logic.IActionSignature {
            

#region PropertyAccessors
                /// <summary>
                /// Accessor method to get the name of the current element.
                /// </summary>
                public sealed override string Name {
                    // With a parent, the parent's name is used, first passed through
                    // FixName(false) when the parent's kind has an extended name, and then
                    // prefixed: a parent named "Cleanup" yields "WakeCleanup". An empty parent
                    // name falls back to base.Name, and having no parent at all yields "Unknown".
                    // GetParent() is called up to four times, so it is assumed to keep returning
                    // the same parent.
                    get { 
                        if (GetParent() != null) {
                            var parentName = (GetParent().AbstractObjectKind.HasExtendedName) ? (GetParent().Name).FixName(false) : GetParent().Name;
                            return !StringUtils.IsEmpty(parentName) ? "Wake" + parentName : base.Name;
                        }
                        return "Unknown";
                    }
                }
#endregion


            #region Abstract Methods Implementation

            #region Visitors

            /// <summary>
            /// Double dispatch: the visitor's WakeTimer overload is chosen at compile time here, so
            /// every concrete element needs its own Accept.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) { visitor.Visit(this); }

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                // The visitor's result is handed back unchanged to the base recursive traversal,
                // which decides from it how to continue.
                return visitor.OnEnter(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { 
                // Paired with OnEnter above; runs when the recursive traversal leaves this
                // element.
                visitor.OnExit(this);
            }


            #endregion

            #region TypeFinder

			/// <summary>
			/// Matches the requested type by exact typeof equality, not assignability, so a subtype
			/// of a listed type falls through to the final else. Most listed types yield both
			/// parameter collections, input-only types yield just inputs, the output alias yields
			/// just outputs, and IIntermediateObject also adds metadata. Being an iterator, the
			/// body (including the check in the else branch) runs only when the result is
			/// enumerated.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IOutputParameter)) {
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			}

			/// <summary>
			/// Same table as the method above with one difference: for IIntermediateObject it
			/// yields only the metadata collection, whereas the other method also lists both
			/// parameter collections.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParameter)) {
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IOutputParameter)) {
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
				}
				else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			}

            #endregion

            /// <summary>
            /// Yields inputs, outputs and metadata in that order, the same three collections and
            /// order as Kind.Children, so the two should be changed together.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get 
                { 
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                }
            }
            
            #endregion

        #region Caching

        /// <summary>
        /// Adds no entries of its own: AddEntries only defers to the base timer action cache.
        /// </summary>
        private class WakeTimerScopeCache : AbstractTimerAction.AbstractTimerActionScopeCache {
            /// <summary>
            /// Hides the base Owner by casting the inherited owner field; the cast holds because
            /// the only construction path here passes a WakeTimer.
            /// </summary>
            private new WakeTimer Owner { get { return ((WakeTimer)owner); } }
            public WakeTimerScopeCache(WakeTimer owner) : base(owner) { }


            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        #endregion

        #region Scoping Rules

        /// <summary>
        /// Builds a new scope entry on every call, wrapping this element with the given parent
        /// entry and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { 
            return new WakeTimerScopeEntry(parent, context, this); 
        }


        /// <summary>
        /// Supplies the type-specific cache that the base class uses for top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new WakeTimerScopeCache(this);
        }

        #endregion

        private class WakeTimerScopeEntry : AbstractTimerAction.AbstractTimerActionScopeEntry {
            /// <summary>
            /// Casts OwnerObject back to WakeTimer; the constructor below only accepts a WakeTimer,
            /// so the cast cannot fail for entries made here.
            /// </summary>
            private new WakeTimer Owner { get { return ((WakeTimer)OwnerObject); } }
            public WakeTimerScopeEntry(ScopeEntry parent, AbstractObject context, WakeTimer owner) : base(parent, context, owner) { } 
        }
        #region Abstract Methods Overriden
        
		/// <summary>
		/// Every WakeTimer reports the shared Kind.Instance rather than a kind object of its own.
		/// </summary>
		public sealed override AbstractTimerActionKind AbstractTimerActionKind { get { return WakeTimer.Kind.Instance; } }
        #region Visibility

        public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch) {
            // Visible only where the base rule already allows it, and never in any flow that is an
            // AbstractTestFlow.
            return base.IsVisibleOnActionFlow(actionFlow, kindToMatch) && !(actionFlow is TestFlows.AbstractTestFlow);
        }    
        #endregion

        #region Virtual Methods Override
        
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            // Short-circuits: inside a screen or client-side context the element is excluded
            // without consulting the base rule, which is asked only in other contexts.
            return context.IsInsideScreenOrClientSideContext() || base.ExcludeFromScope(context, propertyInEdition);
        }
        #endregion
        #endregion

			#region Kind
		/// <summary>
		/// Per-type descriptor; both factory methods below build the element through the private
		/// key constructor, so loading and merging skip OnAfterInit.
		/// </summary>
		public sealed class Kind : AbstractTimerActionKind<Kind> { // not abstract!
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new WakeTimer(key); }
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new WakeTimer(key); }

            #region Properties

            /// <summary>
            /// Tag string for this element kind; it has the form "TimerActions.WakeTimer", which
            /// matches where the class is nested.
            /// </summary>
            public override string TagName { get { return "TimerActions.WakeTimer"; } }

            public override string DisplayName { get { return "Wake Timer"; } }

            /// <summary>
            /// Casts the same SoftwareUnitClass member that SoftwareUnitClass below returns, so the
            /// two values must be kept in step.
            /// </summary>
            public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue) SoftwareUnitClass.WakeTimer; } }
                        /// <summary>
                        /// Marks this kind as left out of automatically generated documentation.
                        /// </summary>
                        public override bool ExcludeFromAutoDoc => true;

			public override int HelpId { get { return 13003; } }

			public override string DocName { get { return "WakeTimer"; } }

			public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WakeTimer; } }

			#endregion

			#region Children
			/// <summary>
			/// Yields nothing, so this kind exposes no editable properties and no runtime
			/// properties beyond what the base class provides.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { yield break; } }

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { yield break; } }

				#region Children
			/// <summary>
			/// Declares the same three collections, in the same order, as the element's
			/// ChildCollections property.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get 
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
				}
			}

				
				#endregion
			#endregion
		}

			#endregion
		}
    }
}
