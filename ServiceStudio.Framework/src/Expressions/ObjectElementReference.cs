/*
 * Links an expression element to a model object that must be set and must implement
 * IReferedInScope. The reference is written into undo data as the object and saved to XML as a
 * named reference. Its display value is the object's scope name. Equals compares the referred
 * objects; when the expression is copied to a new owner, a mapper picks the new target, and an
 * InvalidElementReference carrying the old name is produced when the mapper returns null.
 */
#region Using Directives

using System;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.Expressions {

	public sealed partial class ObjectElementReference : ExpressionElementReference, IObjectBinding {
		/// <summary>
		/// The sole state; both constructors require it to be set.
		/// </summary>
		internal AbstractObject referedObject;

		public override ExpressionElementReferenceType Type { 
			get { return ExpressionElementReferenceType.AbstractObject; }
		}

		/// <summary>
		/// Pass isLoading true only while references are loaded, since that skips the zombie check.
		/// </summary>
		public ObjectElementReference(AbstractObject referedObject, Boolean isLoading) {
			referedObject.MustBeSet();
			referedObject.MustBe<IReferedInScope>();
			//When this object is created, the referedObject should be still alive.
			//The only exception is when the RefererMap is loading, in which case the object is a Top-Level model and hasn't been "resurrected" yet.
			if (!isLoading && !UndoManager.InsideUndoOrRedo) {
				referedObject.IsZombie.MustBeFalse();
			}
			this.referedObject = referedObject;
		}

		public ObjectElementReference(IUndoDeserializer reader) {
			// Only the non-null check applies here; the scope interface and zombie checks of the
			// other constructor are not made.
			reader.Read(out this.referedObject);
			referedObject.MustBeSet();
		}

		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			writer.Write(referedObject);
		}

		public override void Save(IReferer owner, IXmlSerializer writer) {
			SaveReference(owner, writer, ExpressionProperties.ObjectReference, referedObject);
		}

		/// <summary>
		/// Static so other callers save a reference in the same form; the object's scope name must
		/// not be empty before it is written.
		/// </summary>
		public static void SaveReference(IReferer owner, IXmlSerializer writer, IPropertyMetadata property,  AbstractObject referedObject) { 
			referedObject.NameForScope.MustNotBeEmpty();
			writer.SaveReference(owner, property, ExpressionProperties.Value, referedObject);
		}

		public AbstractObject ReferedObject {
			get {
				return referedObject;
			}
		}

		public override String DisplayValue {
			get {
				return referedObject.NameForScope.AndCheckNotEmpty();
			}
		}

		public override LCSAtom AsLCSAtom { 
			get { return new LCSAtom(DisplayValue, referedObject); }
		}

		/// <summary>
		/// Uses the referred object's Equals, whereas == and != compare the referred objects by
		/// reference.
		/// </summary>
		public override Boolean Equals(Object obj) {
			ObjectElementReference asSubreferenceElement = obj as ObjectElementReference;
			if (asSubreferenceElement == null) {
				return false;
			} else {
				return this.referedObject.Equals(asSubreferenceElement.referedObject);
			}
		}

		public override Int32 GetHashCode() {
			return referedObject.SafeGetHashCode();
		}

		public static Boolean operator == (ObjectElementReference obj1, ObjectElementReference obj2) {
			if (Object.Equals(obj1, obj2)) {
				return true;
			}
			if ((Object)obj1 == null || (Object)obj2 == null) {
				return false;
			}
			// Two references to the same object instance are equal.
			return (Object)obj1.referedObject == (Object)obj2.referedObject;
		}

		public static Boolean operator != (ObjectElementReference obj1, ObjectElementReference obj2) {
			if (Object.Equals(obj1, obj2)) {
				return false;
			}
			if ((Object)obj1 == null || (Object)obj2 == null) {
				return true;
			}
			return (Object)obj1.referedObject != (Object)obj2.referedObject;
		}

		/// <summary>
		/// Example: if this refers to an object named "Total" and the mapper returns null, the
		/// result is an InvalidElementReference with text "Total". A non-null result goes through
		/// the zombie check, since isLoading is false.
		/// </summary>
		public override ExpressionElementReference GetMappedReference(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper) {
			AbstractObject newObject = mapper(newOwnerExpression, this.referedObject);
			if (newObject != null) {
				return new ObjectElementReference(newObject, false);
			} else {
				return new InvalidElementReference(DisplayValue);
			}
		}

		global::BridaNia.Model.IObjectSignature IObjectBinding.Object {
			get { return referedObject; }
		}
		
	}

}
