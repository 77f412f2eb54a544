/*
 * Base class for expression elements that point at something through an
 * ExpressionElementReference. Changing Reference through the property first records an undo
 * operation and then tells the owning expression about the old and new reference. The nested
 * operation swaps the stored value with the field on both undo and redo, so repeated calls
 * alternate between the two references. ClearReference turns a live reference into an invalid one
 * that keeps a readable name. The element also supports binary and XML serialization and scope
 * lookup.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Expressions.ExpressionElements
{
	public abstract class ReferenceExpressionElement : ExpressionElement
	{
		/// <summary>
		/// Constructors, loaders and the undo operation write this field directly, bypassing the
		/// setter, so none of those writes records undo or triggers the change notification that
		/// passes true.
		/// </summary>
		private ExpressionElementReference reference;

		public virtual ExpressionElementReference Reference
		{
			get => reference;
			set
			{
				// An equal value does nothing: no undo operation is recorded and the owner is not
				// notified.
				if (!reference.Equals(value))
				{
					// In UNDO this will be recorded before the then changed count is incremented so it will be good on undo
					ChangeReferenceFieldOperation.Create(this);

					// The owner and the old reference are captured before the field is overwritten
					// so ChangeReference receives both; the owner may be null, in which case only
					// the field changes.
					var parsedExpression = OwnerExpression;
					var oldReference = reference;
					reference = value;
					parsedExpression?.ChangeReference(this, oldReference, reference, true);
				}
			}
		}

		/// <summary>
		/// Null whenever the reference is not an ObjectElementReference, for example an invalid
		/// reference.
		/// </summary>
		public AbstractObject ReferedObject => (reference as ObjectElementReference)?.ReferedObject;

		class ChangeReferenceFieldOperation : Operation
		{
			private readonly ValueHolder<ReferenceExpressionElement> obj;
			private readonly ValueHolder<ExpressionElementReference> previousValue;

			/// <summary>
			/// Reads the current field, stores it as the value for the next swap, notifies the
			/// owner from current to stored, then writes the field. For example, after A is changed
			/// to B the holder has A; undo leaves the field at A and the holder at B, and redo
			/// reverses that.
			/// </summary>
			private void SwapValue()
			{
				var theObj = obj.GetValue();
				var newValue = theObj.reference;
				var actualPreviousValue = previousValue.GetValue();
				previousValue.SetValue(newValue);
				theObj.OwnerExpression.ChangeReference(theObj, newValue, actualPreviousValue, false);
				theObj.reference = actualPreviousValue;
			}

			private ChangeReferenceFieldOperation(ReferenceExpressionElement obj)
			{
				this.obj = ValueHolderFactory<ReferenceExpressionElement>.Create(obj);
				// Captures the reference as it is before the change, which works because the
				// setter creates this operation before assigning the new value.
				previousValue = ValueHolderFactory<ExpressionElementReference>.Create(obj.reference);
			}
			public sealed override void Undo()
			{
				SwapValue();
			}
			public sealed override void Redo()
			{
				SwapValue();
			}
			public override string ToString()
			{
				return "ChangeReferenceField " + obj?.ToString();
			}
			public static void Create(ReferenceExpressionElement obj)
			{
				CreateAndAdd(obj, () => new ChangeReferenceFieldOperation(obj));
			}

			public override void Dispose()
			{
			}
		}

		internal bool ClearReference(string oldNameFallback)
		{
			// An element that already holds an invalid reference is left as it is, and false tells
			// the caller that nothing changed.
			if (Reference is InvalidElementReference)
			{
				return false;
			}
			else if (OwnerExpression.IsZombie)
			{
				// A zombie owner gets the empty invalid reference rather than a named one.
				Reference = InvalidElementReference.Empty;
			}
			else
			{
				var oldReference = ReferedObject;
				// When the referred object's scope name is empty, the caller's fallback name is
				// kept; otherwise the current display value is kept. Both paths go through the
				// setter, so they are recorded for undo.
				if (oldReference?.NameForScope.IsEmpty() == true)
				{
					Reference = new InvalidElementReference(oldNameFallback);
				}
				else
				{
					Reference = new InvalidElementReference(Reference.DisplayValue);
				}
			}
			return true;
		}

		internal ReferenceExpressionElement(ParsedExpression ownerExpression) : base(ownerExpression)
		{
			reference = InvalidElementReference.Empty;
		}

		public ReferenceExpressionElement(ParsedExpression ownerExpression, string value) : base(ownerExpression)
		{
			reference = new InvalidElementReference(value);
		}

		public ReferenceExpressionElement(ParsedExpression ownerExpression, ExpressionElementReference reference, ImplicitParameterReference parameter) : base(ownerExpression, parameter)
		{
			this.reference = reference;
		}

		public ReferenceExpressionElement(ExpressionElementReference reference) : base((ParsedExpression)null)
		{
			this.reference = reference;
		}

		public ReferenceExpressionElement(IUndoDeserializer reader) :
			base(reader)
		{
			reference = ExpressionElementReference.Read(reader);
			// After reading, the reference is registered with the owner, passing false as the undo
			// path does.
			OwnerExpression.SetReference(this, reference, false);
		}

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			reference.Serialize(writer);
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			var parsedExpression = OwnerExpression;
			reference = ExpressionElementReference.Load(parsedExpression, loader);
			// Registration is skipped when there is no owner expression.
			parsedExpression?.SetReference(this, reference, false);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			Reference.Save(OwnerExpression, saver);
		}

		public override string ToString()
		{
			return $"{base.ToString()}\n[Reference: {reference}({reference.GetType().Name})]";
		}

		public ScopeEntry GetReferedScope(ScopeEntry parentScope)
		{
			// Null and invalid references have no scope.
			if (reference == null || reference is InvalidElementReference)
				return null;

			// Looks up the name shown for the reference; the flag is true only when this element
			// is a CallFunction.
			var lookup = parentScope.Lookup(reference.DisplayValue, this is CallFunction);
			// A found entry is also dropped when its type is a zombie, or when it is a top-level
			// reference element marked Hidden.
			if (lookup is not null && lookup.Type is not null && lookup.Type.IsZombie)
				return null;
			if (lookup?.Type is ITopLevelReferenceElement && (lookup?.Type as ITopLevelReferenceElement)?.Hidden == true)
			{
				return null;
			}
			return lookup;
		}

		internal virtual void UnregisterSoftwareUnit()
		{
		}
	}
}
