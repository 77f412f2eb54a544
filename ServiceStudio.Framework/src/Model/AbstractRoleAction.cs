/*
 * An abstract model element for an action owned by a role, adapted to the BridaNia signature
 * interfaces. Subclasses supply only the role-action kind, which is returned as the sealed
 * base-class kind. The parent is read from the base class as an AbstractRole, and Execute hands
 * that parent and this action to a ParentDependentAction. Constructors that receive a parent take
 * the write lock around an empty body, while the key-only and undo-deserializer constructors do
 * not lock. Nested scope cache and entry types file these actions in the scope tree under "Roles".
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Model
{
    public  abstract partial class AbstractRoleAction : AbstractElementActionSignature, ServiceStudio.Model.Interfaces.IRoleAction,
        IActionSignature, BridaNia.Model.IFlowSignature
    {
        /// <summary>
        /// The cast through OfType keeps only parameters that implement the BridaNia signature
        /// interface; any that do not are silently left out rather than failing.
        /// </summary>
        IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }
        /// <summary>
        /// Output parameters are filtered the same way as the inputs, so this sequence can be
        /// shorter than OutputParameters itself.
        /// </summary>
        IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }

	        /// <summary>
	        /// Reading through the BridaNia interface returns the model's Name, but setting it
	        /// there always throws InvalidOperationException. Callers holding only IFlowSignature
	        /// therefore cannot rename the action.
	        /// </summary>
	        string BridaNia.Model.IFlowSignature.Name
        {
            get
            {
                return Name;
            }
            set
            {
                throw new InvalidOperationException("Property Name is not writable");
            }
        }

	    public abstract AbstractRoleActionKind AbstractRoleActionKind { get; }

	    /// <summary>
	    /// Sealed, so subclasses cannot report a base kind that differs from their role-action
	    /// kind; the value is implicitly converted to the base kind type.
	    /// </summary>
	    public sealed override AbstractElementActionSignatureKind AbstractElementActionSignatureKind => AbstractRoleActionKind;

	    /// <summary>
	    /// Hides the base Parent with a typed view. If the parent is not an AbstractRole, the cast
	    /// throws InvalidCastException; a null parent stays null.
	    /// </summary>
	    public new AbstractRole Parent => (AbstractRole)base.GetParent();


	    public sealed override void Execute(ParentDependentAction action)
	    {
	        // Double dispatch: the action receives both the typed parent and this element, so it
	        // can choose behaviour by parent.
	        action.Execute(Parent, this);
	    }

	    static AbstractRoleAction() { }

		/// <summary>
		/// Converts the role to its IParent view and forwards, so both parent-based paths run the
		/// same locked constructor below.
		/// </summary>
		protected AbstractRoleAction(AbstractRole parent) : this((IParent<AbstractRoleAction>)parent) { }
		protected AbstractRoleAction(IParent<AbstractRoleAction> parent) : base(parent.AsAbstractObject)
		{
			// The finally block releases the lock even if the body throws, so a failed
			// construction cannot leave the object locked.
			EnterWriteLock();
			try
			{

			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractRoleAction(ObjectKey key) : base(key) { }

	    protected internal AbstractRoleAction(IParent<AbstractRoleAction> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
		{
			EnterWriteLock();
			try
			{

			}
			finally
			{
				ExitWriteLock();
			}
		}

        protected AbstractRoleAction(IUndoDeserializer reader) : base(reader) { }

		protected class AbstractRoleActionScopeCache : AbstractElementActionSignatureScopeCache
		{
			/// <summary>
			/// Casts the base owner field, so it throws if the cache was built for another type.
			/// </summary>
			AbstractRoleAction Owner { get { return (AbstractRoleAction) owner; } }

			public AbstractRoleActionScopeCache(AbstractRoleAction owner) : base(owner) { }

			protected override void AddEntries()
			{
				base.AddEntries();
			}

		}

		protected class AbstractRoleActionScopeEntry : AbstractElementActionSignatureScopeEntry
		{
			AbstractRoleAction Owner { get { return (AbstractRoleAction) OwnerObject; } }

			public AbstractRoleActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractRoleAction owner) : base(parent, context, owner) { }

			/// <summary>
			/// Every entry of this type, and of any subclass that does not override it, is grouped
			/// in the scope tree folder "Roles".
			/// </summary>
			public override string ScopeTreeFolder { get { return "Roles"; } }

		}
	}
}
