/*
 * Represents what an expression element refers to, in one of three concrete forms: a model object,
 * a name, or an invalid reference. In binary form each reference starts with a type tag, written
 * by the base Serialize, and Read switches on that tag to pick the matching reader constructor.
 * XML loading instead chooses the form from which attributes are present, and each subclass saves
 * the attributes that lead back to its own form.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using BridaNia.Model.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Merge.LCS;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Expressions;

namespace ServiceStudio.Expressions
{
	public abstract partial class ExpressionElementReference : IBinding
	{
        /// <summary>
        /// This produces the reference to use under a new owner expression, passing model objects
        /// through the mapper; the by-name form returns itself unchanged.
        /// </summary>
        public abstract global::ServiceStudio.Expressions.ExpressionElementReference GetMappedReference(global::ServiceStudio.Expressions.ParsedExpression newOwnerExpression, global::System.Func<global::ServiceStudio.Model.Interfaces.IReferer, global::ServiceStudio.Model.AbstractObject, global::ServiceStudio.Model.AbstractObject> mapper);
		public abstract ExpressionElementReferenceType Type { get; }
		public abstract string DisplayValue { get; }
		public abstract LCSAtom AsLCSAtom { get; }

		public abstract void Save(IReferer owner, IXmlSerializer writer);

		/// <summary>
		/// Subclasses call this first so that the tag precedes their own fields, and Read depends
		/// on that order.
		/// </summary>
		public virtual void Serialize(IBinarySerializer writer)
		{
			writer.Write((Enum)Type);
		}

		public override string ToString()
		{
			return DisplayValue;
		}

		public static ExpressionElementReference Read(IUndoDeserializer reader)
		{
			ExpressionElementReferenceType type;
			reader.Read(out type);
			switch(type)
			{
				case ExpressionElementReferenceType.AbstractObject:
					return new ObjectElementReference(reader);
				case ExpressionElementReferenceType.Name:
					return new ExpressionElementReferenceByName(reader);
				// Any tag other than AbstractObject or Name falls through to an invalid reference.
				default:
					return new InvalidElementReference(reader);
			}
		}

		public static ExpressionElementReference Load(IReferer ownerExpression, IObjectAttributeReader reader)
		{
			return ExpressionElementReference.LoadProperty(ownerExpression, ExpressionProperties.ObjectReference, reader);
		}

		/// <summary>
		/// The precedence is as follows. A non-empty name attribute wins and gives a by-name
		/// reference. Otherwise a loaded object reference gives an object reference. Otherwise the
		/// result is an invalid reference that keeps whatever text was there. If that text is
		/// empty, the shared Empty instance is returned.
		/// </summary>
		public static ExpressionElementReference LoadProperty(IReferer ownerExpression, IPropertyMetadata property, IObjectAttributeReader reader)
		{
			string refName = reader.GetString(ExpressionProperties.NameReference);
			ExpressionElementReference loadedRef;
			if(!StringUtils.IsEmpty(refName))
			{
				bool isInsideIteration = reader.GetBoolean(ExpressionProperties.IsInsideIteration);
				loadedRef = new ExpressionElementReferenceByName(refName, isInsideIteration);
			}
			else
			{
				AbstractObject optimizedRef = reader.LoadReference<AbstractObject>(ownerExpression, property);
				if(optimizedRef != null)
				{
					loadedRef = new ObjectElementReference(optimizedRef, false);
				}
				else
				{
					// The previous value's PreviousName is preferred when one is recorded;
					// otherwise the current Value attribute is used.
					string unoptimizedName = reader.GetPreviousValue(ExpressionProperties.Value)?.PreviousName ?? reader.GetString(ExpressionProperties.Value);
					loadedRef = StringUtils.IsEmpty(unoptimizedName) ? InvalidElementReference.Empty : new InvalidElementReference(unoptimizedName);
				}
			}

			return loadedRef;
		}
	}

	public sealed class ExpressionElementReferenceByName : ExpressionElementReference, IRuntimePropertyBinding
	{
		public override ExpressionElementReferenceType Type { get { return ExpressionElementReferenceType.Name; } }

		private string refName;
		private bool isInsideIteration;
		
		public ExpressionElementReferenceByName(string refName, bool isInsideIteration = false)
		{
			// The name must be both set and non-empty, as checked by MustBeSet and
			// AndCheckNotEmpty.
			refName.MustBeSet();
			this.refName = refName.AndCheckNotEmpty();
			this.isInsideIteration = isInsideIteration;
		}

		/// <summary>
		/// The type tag has already been consumed by Read, so this reads the name and then the
		/// flag, in the same order Serialize writes them after the tag.
		/// </summary>
		public ExpressionElementReferenceByName(IUndoDeserializer reader)
		{
			reader.Read(out this.refName);
			refName.MustBeSet();
			reader.Read(out this.isInsideIteration);
		}

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			writer.Write(refName);
			writer.Write(isInsideIteration);
		}

		public override void Save(IReferer owner, IXmlSerializer writer)
		{
			// Writing NameReference makes LoadProperty take its first branch and rebuild a by-name
			// reference.
			writer.AddAttribute(ExpressionProperties.NameReference, refName);
			writer.AddAttribute(ExpressionProperties.IsInsideIteration, isInsideIteration);
		}

		internal bool IsInsideIteration { get { return isInsideIteration; } }

		public override string DisplayValue { get { return refName; } }
		
		public override LCSAtom AsLCSAtom
		{
			// Both parts of the atom are the name, so two atoms match when the names match.
			get { return new LCSAtom(DisplayValue, refName); }
		}

		public override bool Equals(object obj)
		{
			ExpressionElementReferenceByName that = obj as ExpressionElementReferenceByName;
			if(that is null) return false;
			// Equality requires the same name, compared with string.Equals (case-sensitive), and
			// the same iteration flag.
			return refName.Equals(that.refName) && isInsideIteration == that.isInsideIteration;
		}

		public override int GetHashCode()
		{
			return ObjectUtils.GetHashCodeBasedOnParts(refName, isInsideIteration);
		}

		public static bool operator ==(ExpressionElementReferenceByName obj1, ExpressionElementReferenceByName obj2)
		{
			// Object.Equals covers the same instance and two nulls, and otherwise defers to Equals
			// above.
			if(Object.Equals(obj1, obj2)) return true;
			if(obj1 is null || obj2 is null) return false;
			return obj1.refName == obj2.refName && obj1.isInsideIteration == obj2.isInsideIteration;
		}

		public static bool operator !=(ExpressionElementReferenceByName obj1, ExpressionElementReferenceByName obj2)
		{
			if(Object.Equals(obj1, obj2)) return false;
			if(obj1 is null || obj2 is null) return true;
			return obj1.refName != obj2.refName || obj1.isInsideIteration != obj2.isInsideIteration;
		}
		
		/// <summary>
		/// This reference holds only a name and a flag, so there is nothing for the mapper to
		/// translate.
		/// </summary>
		public override ExpressionElementReference GetMappedReference(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper) 
		{ 
			return this; 
		}

		string IRuntimePropertyBinding.Name { get { return this.refName; } }

	}
}
