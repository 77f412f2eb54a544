/*
 * Implements the shared base for expressions stored as properties of a model object, where the
 * holding property is identified by a collection index kept in a field. That index is set through
 * the creation callback, written by Serialize and recovered from the object key on load, and it is
 * used to look up the property descriptor on the parent by name. The static setters replace an
 * expression under the parent's write lock. The string setter parses new text into a fresh
 * expression. The object setter merges another expression's content into the existing or a new
 * one. Text, LCS atoms, merging and reparsing are left to subclasses.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.ExpressionParser;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.LightweightExpressions {
	public abstract partial class AbstractLightweightExpression : AbstractObject, ILCSAtomSequence, IPropertyObject, IExpression {
		protected BridaNia.Model.Implementation.CollectionIndex associatedProperty; // the collection index of the parent's property holding this expression
        /// <summary>
        /// Subclasses supply their kind here; AbstractObjectKind is sealed to return it.
        /// </summary>
        public abstract global::ServiceStudio.LightweightExpressions.AbstractLightweightExpressionKind AbstractLightweightExpressionKind { get; }

        /// <summary>
        /// The expression's text as written in the model.
        /// </summary>
        public abstract string GetText();

        /// <summary>
        /// Parses the text again, rebuilding the elements and their references.
        /// </summary>
        public abstract void Reparse();

        /// <summary>
        /// Takes the content of another expression; mapper maps the foreign objects it refers to into
        /// this module.
        /// </summary>
        protected abstract void MergeWith(AbstractLightweightExpression other, Func<ServiceStudio.Model.Interfaces.IReferer, AbstractObject, AbstractObject> mapper);

        /// <summary>
        /// Backs the public GetAtoms used for LCS comparison; the detail level controls how finely
        /// the text is split.
        /// </summary>
        protected abstract IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel);

        public abstract IEnumerable<ServiceStudio.Presenter.TextSelection> GetReferedObjectLocations(AbstractObject obj);

		/// <summary>
		/// The base constructor runs the callback on the new object, so the property's collection
		/// index is stored before the object is used.
		/// </summary>
		protected AbstractLightweightExpression(AbstractObject parent, ILightweightExpressionPropertyDescriptor associatedProperty)
			: base(parent, expr => ((AbstractLightweightExpression)expr).associatedProperty = associatedProperty.CollectionIndex) {
		}

		protected AbstractLightweightExpression(ObjectKey key) : base(key) {
		}

		protected AbstractLightweightExpression(IUndoDeserializer reader) : base(reader) {
		}

		/// <summary>
		/// The index is written after the base data, so deserialization must read it in the same
		/// order.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			writer.Write(associatedProperty);
		}

		/// <summary>
		/// On load the index is taken from the key's local part before the base links the parent,
		/// since the key already encodes which property holds the expression.
		/// </summary>
		protected override void InnerLoadParent(AbstractObject parent, bool isLazyLoading) {
			associatedProperty = (BridaNia.Model.Implementation.CollectionIndex)Key.LocalPart;
			base.InnerLoadParent(parent, isLazyLoading);
		}

		/// <summary>
		/// The base version always throws InvalidOperationException; only subclasses that override
		/// it support find-and-replace.
		/// </summary>
		public virtual void ReplaceReferencesForFindAndReplace(AbstractObject previousObject, AbstractObject newObject) {
			throw new InvalidOperationException();
		}

		#region LCS

		public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel) {
			return InnerGetAtoms(detailLevel);
		}

		#endregion

		#region ILightweightExpression

		/// <summary>
		/// Assumes the parent implements IObjectWithLightweightExpressions; the cast throws
		/// otherwise.
		/// </summary>
		public IObjectWithLightweightExpressions Parent => (IObjectWithLightweightExpressions)GetParent();

		/// <summary>
		/// The descriptor is found by passing the index's string form to GetPropertyByName on the
		/// parent.
		/// </summary>
		public ILightweightExpressionPropertyDescriptor AssociatedProperty => (ILightweightExpressionPropertyDescriptor)((IObject)Parent).AsAbstractObject.GetPropertyByName(associatedProperty.ToString());

		IPropertyModelObjectPropertyDescriptor IPropertyObject.AssociatedProperty => AssociatedProperty;

		#endregion

		#region Execute

		/// <summary>
		/// Sealed so every expression hands itself and its parent to the action in the same way.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) {
			action.Execute((IParent<AbstractLightweightExpression>)GetParent(), this);
		}

		void IPropertyObject.MergeWith(IPropertyObject other, Func<IReferer, AbstractObject, AbstractObject> mapper) {
			MergeWith((AbstractLightweightExpression)other, mapper);
		}

		#endregion

		#region ILightweightExpression Setters

		/// <summary>
		/// With empty text, any existing expression is only deleted. Otherwise the old one is
		/// deleted and a new expression is built from elements parsed against the parent and
		/// property.
		/// </summary>
		public static void SetLightweightExpression(IObjectWithLightweightExpressions parent, ILightweightExpressionPropertyDescriptor associatedProperty, string value) {
			((IObject)parent).AsAbstractObject.EnterWriteLock();
			try {
				LightweightExpression oldValue = (LightweightExpression)associatedProperty.AsPropertyDescriptor.GetValue(parent);
				if (StringUtils.IsEmpty(value)) {
					oldValue?.Delete();
				} else {
					oldValue?.Delete();

					oldValue = new LightweightExpression(parent, associatedProperty, AbstractLightweightExpressionParser.ParseElements(parent, associatedProperty, value));
				}
			} finally {
				((IObject)parent).AsAbstractObject.ExitWriteLock();
			}
		}

		/// <summary>
		/// The mapper receives only the foreign object; the referer argument of the inner callback
		/// is dropped.
		/// </summary>
		public static void SetLightweightExpression(IObjectWithLightweightExpressions parent, ILightweightExpressionPropertyDescriptor associatedProperty, AbstractLightweightExpression newExpression,  Func<AbstractObject, AbstractObject> mapper) {
			SetLightweightExpression(
				parent,
				associatedProperty,
				newExpression,
				expr => expr.MergeWith(newExpression, (referer, foreignObject) => mapper(foreignObject)),
				(obj, prop) => new LightweightExpression(obj, prop)
			);
		}

		/// <summary>
		/// The lock is released in the finally block, so an exception in the merge or constructor
		/// still frees it.
		/// </summary>
		private static void SetLightweightExpression(
			IObjectWithLightweightExpressions parent,
			ILightweightExpressionPropertyDescriptor associatedProperty,
			object value,
			Action<AbstractLightweightExpression> valueSetterOnExpression,
			Func<IObjectWithLightweightExpressions, ILightweightExpressionPropertyDescriptor, AbstractLightweightExpression> expressionTypeConstructor
		) {
			((IObject)parent).AsAbstractObject.EnterWriteLock();
			try {
				LightweightExpression oldValue = (LightweightExpression)associatedProperty.AsPropertyDescriptor.GetValue(parent);
				// This is a reference comparison, so passing the expression already held makes no
				// change.
				if (oldValue == value) {
					return;
				} else if (value != null) {
					// Reuses the current expression when one exists and only creates one when the
					// property is empty. The setter then merges the new content into it.
					var expression = GetPropertyInExpressionType(oldValue, () => expressionTypeConstructor(parent, associatedProperty));
					valueSetterOnExpression(expression);
				} else {
					// A null value clears the property by deleting the held expression, if there
					// is one.
					oldValue?.Delete();
				}
			} finally {
				((IObject)parent).AsAbstractObject.ExitWriteLock();
			}
		}

		private static AbstractLightweightExpression GetPropertyInExpressionType(AbstractLightweightExpression oldExpressionValue, Func<AbstractLightweightExpression> expressionTypeConstructor) {
			return oldExpressionValue ?? expressionTypeConstructor();
		}

		#endregion

		#region AbstractObject overrides

		/// <summary>
		/// The diff flag comes from the metadata of the collection holding the expression, not from
		/// the expression itself.
		/// </summary>
		internal override bool IgnoreForDiff => base.CollectionMetadata.IgnoreForDiff;

		#endregion

		#region IExpression

		/// <summary>
		/// Through IExpression, this type reports no type signature, and Root below reports no
		/// element tree.
		/// </summary>
		ITypeSignature IExpression.Type => null;

		string IExpression.Text {
			get {
				return GetText();
			}
			// Setting text goes through the string setter, so the current expression is deleted
			// and a new one is built for the same property.
			set {
				SetLightweightExpression(Parent, AssociatedProperty, value);
			}
		}

		IExpressionElement IExpression.Root => null;

		void IExpression.SubstituteAndSimplify(Dictionary<IObjectSignature, object> substitutions) { }

		#endregion

		#region AbstractObject

		public sealed override AbstractObjectKind AbstractObjectKind => this.AbstractLightweightExpressionKind;

		/// <summary>
		/// Expressions are hidden from users, and their display name is simply their text.
		/// </summary>
		public override bool IsUserVisible => false;

		public sealed override string DisplayName => GetText();

		#endregion

		#region Scopes

		/// <summary>
		/// Adds no scope entries beyond those of the base cache.
		/// </summary>
		protected class AbstractLightweightExpressionScopeCache : AbstractObjectScopeCache {
			private AbstractLightweightExpression Owner => (AbstractLightweightExpression)owner;

			public AbstractLightweightExpressionScopeCache(AbstractLightweightExpression owner) : base(owner) { }

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		protected class AbstractLightweightExpressionScopeEntry : AbstractObjectScopeEntry {
			private AbstractLightweightExpression Owner => (AbstractLightweightExpression)OwnerObject;

			public AbstractLightweightExpressionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractLightweightExpression owner) : base(parent, context, owner) { }
		}

		#endregion

	}
}
