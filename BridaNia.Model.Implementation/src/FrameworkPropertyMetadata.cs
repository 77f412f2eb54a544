using System;
using BridaNia.MetaModel;

namespace BridaNia.Model.Implementation {
	/// <summary>
	/// Encapsulates metadata about a property exposed by a MEX class.
	/// </summary>
	/// <seealso cref="IPropertyMetadata"/>
	/// <seealso cref="ClassFieldMetadata"/>
	/// <seealso cref="PropertyPIM"/>
	/// <seealso cref="FrameworkPropertyPIM"/>
	/// <seealso cref="PropertyExpression"/>
	/// <seealso cref="DerivedPropertyExpression"/>
	public sealed class FrameworkPropertyMetadata : IPropertyMetadata {

		/// <summary>
		/// Returned both by the explicit IPropertyMetadata.Name and by ToString, so it doubles as
		/// the display text.
		/// </summary>
		private readonly string Name;
		private readonly string docName;
		private readonly bool docSummary;
		/// <summary>
		/// Nullable so the name-only constructor can leave both flags unset; the explicit getters
		/// then throw instead of reporting false.
		/// </summary>
		private readonly bool? excludeFromSignature;
		private readonly bool? includeInCompatibilitySignature;

		public bool DocSummary {get {return docSummary;}}
		public string DocName {get {return docName;}}
		/// <summary>
		/// Framework properties never carry user state, whatever arguments the instance was built
		/// with.
		/// </summary>
		public bool IsUserState { get { return false; } }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="excludeFromSignature">indicates if the property should be excluded from the model signature.</param>
		/// <param name="includeInCompatibilitySignature">indicates if the property should be included in the compatibility signature.</param>
		public FrameworkPropertyMetadata(string name, bool excludeFromSignature, bool includeInCompatibilitySignature)
			: this(name, null, false, excludeFromSignature, includeInCompatibilitySignature) {
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="docName">The user readable name of the property.</param>
		/// <param name="docSummary">Indicates if the property should be included in the documentation's summary.</param>
		/// <param name="excludeFromSignature">indicates if the property should be excluded from the model signature.</param>
		/// <param name="includeInCompatibilitySignature">indicates if the property should be included in the compatibility signature.</param>
		public FrameworkPropertyMetadata(string name, string docName, bool docSummary, bool excludeFromSignature, bool includeInCompatibilitySignature) {
			Name = name;
			this.docName = docName;
			this.docSummary = docSummary;
			this.excludeFromSignature = excludeFromSignature;
			this.includeInCompatibilitySignature = includeInCompatibilitySignature;
			// The fields are assigned before this check, but a throwing constructor returns no
			// instance, so the order has no visible effect.
			if (excludeFromSignature && includeInCompatibilitySignature) {
				// Cannot have these two options set to true.
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Constructor. Doesn't check for valid values of excludeFromSignature and includeInCompatibilitySignature,
		/// when using this constructor, getting IPropertyMetadata.ExcludeFromSignature and IPropertyMetadata.IncludeInCompatibilitySignature will throw InvalidOperationExceptions
		/// </summary>
		public FrameworkPropertyMetadata(string name) {
			// Only the name is set; docName stays null, docSummary false and both signature flags
			// unset.
			Name = name;
		}

		/// <summary>
		/// Returns the name of the property.
		/// </summary>
		/// <returns>The name.</returns>
		string IPropertyMetadata.Name {
			get { return Name; }
		}

		/// <summary>
		/// Returns a description of the property.
		/// </summary>
		/// <returns>The name of the property.</returns>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Throws InvalidOperationException when the name-only constructor was used, since no value
		/// was ever given.
		/// </summary>
		bool IPropertyMetadata.ExcludeFromSignature {
			get {
				if (excludeFromSignature.HasValue) {
					return excludeFromSignature.Value;
				} else {
					throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Same rule as ExcludeFromSignature: throws when the flag was never set.
		/// </summary>
		bool IPropertyMetadata.IncludeInCompatibilitySignature {
			get {
				if (includeInCompatibilitySignature.HasValue) {
					return includeInCompatibilitySignature.Value;
				} else {
					throw new InvalidOperationException();
				}
			}
		}
	}
}
