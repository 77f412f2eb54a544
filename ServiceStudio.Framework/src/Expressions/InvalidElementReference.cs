/*
 * Represents an expression reference that names no model object and keeps only its source text. It
 * writes that text into undo data and into XML, shows it as its display value, and uses it for
 * equality and hashing. ObjectElementReference.GetMappedReference builds one from the old display
 * name when mapping finds no object. It also serves as an unknown-object binding whose name is the
 * text, while the model navigation members throw.
 */
#region Using Directives

using System;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Undo;

#endregion

namespace ServiceStudio.Expressions {

	public sealed class InvalidElementReference : ExpressionElementReference, BridaNia.Model.Expressions.IUnknownObjectBinding {

		/// <summary>
		/// The only state of an instance; display, LCS atom, equality, hashing and the binding name
		/// all derive from it.
		/// </summary>
		private readonly String value;

		/// <summary>
		/// Leaves value null; only Empty is built this way.
		/// </summary>
		private InvalidElementReference() {
		}

		public InvalidElementReference(String value) {
			// Instances built from text go through the non-empty check before the value is stored.
			this.value = value.AndCheckNotEmpty();
		}

		public InvalidElementReference(IUndoDeserializer reader) {
			// Reads the string that Serialize writes after the base data; the two must stay in the
			// same order.
			reader.Read(out value);
		}

		public override ExpressionElementReferenceType Type { 
			get { return ExpressionElementReferenceType.Invalid; }
		}

		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			writer.Write(value);
		}

		/// <summary>
		/// The XML form keeps only the text, as the Value attribute; unlike Serialize, no base data
		/// is written.
		/// </summary>
		public override void Save(IReferer owner, IXmlSerializer writer) {
			writer.AddAttribute(ExpressionProperties.Value, value);
		}

		public override String DisplayValue {
			get {
				return value;
			}
		}

		/// <summary>
		/// The same text is given both as the display string and as the atom's value.
		/// </summary>
		public override LCSAtom AsLCSAtom { 
			get { return new LCSAtom(DisplayValue, value); }
		}

		/// <summary>
		/// Only another InvalidElementReference can be equal; an ObjectElementReference with the
		/// same display text is never equal.
		/// </summary>
		public override Boolean Equals(Object obj) {
			InvalidElementReference asInvalidElementReference = obj as InvalidElementReference;
			if (asInvalidElementReference == null) {
				return false;
			}
			else if (this.value == null) {
				// This is reached only when this value is null, so it is true only when the other
				// value is null as well.
				return value == asInvalidElementReference.value;
			}
			else {
				return value.Equals(asInvalidElementReference.value);
			}

		}

		/// <summary>
		/// The hash comes from the same text that Equals compares, so equal references hash alike.
		/// </summary>
		public override Int32 GetHashCode() {
			return value.SafeGetHashCode();
		}

		/// <summary>
		/// Object.Equals covers two nulls and the same instance; after the null test, the texts are
		/// compared with string ==, which agrees with Equals.
		/// </summary>
		public static Boolean operator == (InvalidElementReference obj1, InvalidElementReference obj2) {
			if (Object.Equals(obj1, obj2)) {
				return true;
			}
			if ((Object)obj1 == null || (Object)obj2 == null) {
				return false;
			}
			return obj1.value == obj2.value;
		}

		public static Boolean operator != (InvalidElementReference obj1, InvalidElementReference obj2) {
			if (Object.Equals(obj1, obj2)) {
				return false;
			}
			if ((Object)obj1 == null || (Object)obj2 == null) {
				return true;
			}
			return obj1.value != obj2.value;
		}

		/// <summary>
		/// An unresolved reference points at no object, so it moves to a new owner expression
		/// unchanged.
		/// </summary>
		public override ExpressionElementReference GetMappedReference(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper) {
			//There's nothing to map, just return the same reference.
			return this;
		}

		/// <summary>
		/// The model API sees the raw text as the name of the unknown object.
		/// </summary>
		String IUnknownObjectBinding.Name {
			get { return value; }
		}

		#region Not supported methods

		// The binding names no model object, so it has no place in the model tree: as for
		// AbstractType.PluginNoneType, the model API navigation is not supported.
		System.Collections.Generic.IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObjectSignature.Children { get { throw new InvalidOperationException(); } }
		System.Collections.Generic.IEnumerable<T> BridaNia.Model.IObjectSignature.GetAllDescendantsOfType<T>() { throw new InvalidOperationException(); }
		BridaNia.Model.IGlobalKey BridaNia.Model.IObjectSignature.GlobalKey { get { throw new InvalidOperationException(); } }
		BridaNia.Model.IKey BridaNia.Model.IObjectSignature.ObjectKey { get { throw new InvalidOperationException(); } }
		BridaNia.Model.IObjectSignature BridaNia.Model.IObjectSignature.Parent { get { throw new InvalidOperationException(); } }
		BridaNia.Model.IESpace BridaNia.Model.IObjectSignature.GetESpace() { throw new InvalidOperationException(); }
		/// <summary>
		/// GetInterface and IsValid return a value, while the other members here throw.
		/// </summary>
		Type BridaNia.Model.IObjectSignature.GetInterface() { return null; }
		bool BridaNia.Model.IObjectSignature.IsValid { get { return true; } }
		System.Collections.Generic.IEnumerable<BridaNia.Model.IValidationMessage> BridaNia.Model.IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants) { throw new InvalidOperationException(); }
		String BridaNia.Model.IObjectSignature.Digest { get { throw new InvalidOperationException(); } }
		bool BridaNia.Model.IObjectSignature.WasDeleted { get { throw new InvalidOperationException(); } }
		void BridaNia.Model.IObjectSignature.Delete() { throw new InvalidOperationException(); }
		void BridaNia.Model.IObject.DeleteTranslations(BridaNia.Model.Data.ILocale locale) { throw new InvalidOperationException(); }
		BridaNia.Model.IObjectSignature BridaNia.Model.IObject.Duplicate(BridaNia.Model.IObjectSignature obj) { throw new InvalidOperationException(); }
		System.Collections.Generic.IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObject.Duplicate(System.Collections.Generic.IEnumerable<BridaNia.Model.IObjectSignature> objects) { throw new InvalidOperationException(); }

		#endregion
		
		/// <summary>
		/// Its value is null, so it equals only references whose text is also null.
		/// </summary>
		public static readonly InvalidElementReference Empty = new InvalidElementReference();

	}

}
