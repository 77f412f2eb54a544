/*
 * Holds the set of types that content assist accepts at a position in an expression. The
 * constructors drop null types and sort the rest by type, and most of them also remove duplicates.
 * An empty set means any type is accepted. Matches first applies the optional filter, then the
 * any-type rule, then tests each required type through implicit casts, equality or subtyping. The
 * subtyping flag is fixed at construction, and AllowingSubtypingConversions returns a new instance
 * when it needs to change.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Scope;

#endregion

namespace ServiceStudio.Expressions {

	/// <summary>
	/// Content assist required types for a given expression 
	/// </summary>
	public sealed partial class RequiredTypes {

		/// <summary>
		/// Built with an empty array, so AllowsAnyType is true; a filter set on this shared
		/// instance applies to every holder of Any.
		/// </summary>
		public static readonly RequiredTypes Any = new RequiredTypes();
		
		private readonly Boolean allowsSubtypingConversions;
		private readonly ExpressionTypeReference[] requiredTypes;
		/// <summary>
		/// Unlike the other fields, it can be set after construction; Matches checks it before the
		/// any-type rule, so it can reject types even when any type is allowed.
		/// </summary>
		private Func<ExpressionTypeReference, Boolean> typeFilter;

		public IEnumerable<ExpressionTypeReference> GetRequiredTypes() {
			return requiredTypes;
		}

		public RequiredTypes(ExpressionTypeReference type, Boolean allowSubtyping = false) : this()
		{
			// A missing type gives an empty array, which means any type is accepted, not that none
			// is.
			if (type == null || type.Type == null) {
				requiredTypes = EmptyArray<ExpressionTypeReference>.Instance;
			} else {
				requiredTypes = new [] { type };
			}
			allowsSubtypingConversions = allowSubtyping;
		}

		public RequiredTypes(IEnumerable<ExpressionTypeReference> types, Boolean allowSubtyping = false) : this()
		{
			// Distinct uses ExpressionTypeReference equality, and the sort makes the stored order
			// independent of the input order.
			requiredTypes = types
				.Where(expressionType => expressionType.Type != null)
				.Distinct()
				.OrderBy(t => t.Type)
				.ToArray();
			allowsSubtypingConversions = allowSubtyping;
		}

		/// <summary>
		/// The sequence is copied to an array so the params overload below handles it.
		/// </summary>
		public RequiredTypes(IEnumerable<AbstractType> types) : this(types.ToArray()) {}

		/// <summary>
		/// This overload leaves subtyping conversions off.
		/// </summary>
		public RequiredTypes(params AbstractType[] types) : this()
		{
			requiredTypes = types
				.Where(type => type != null)
				.Distinct()
				.OrderBy(t => t)
				.Select(type => new ExpressionTypeReference(type))
				.ToArray();
		}

		private RequiredTypes() {
			allowsSubtypingConversions = false;
			requiredTypes = EmptyArray<ExpressionTypeReference>.Instance;
		}

		/// <summary>
		/// Default TypeKind entries are skipped and each remaining kind becomes the eSpace's basic
		/// type; duplicates are not removed here.
		/// </summary>
		public RequiredTypes(ESpace eSpace, params TypeKind[] typeKinds) : this()
		{
			requiredTypes = typeKinds
				.Where(typeKind => typeKind != default(TypeKind))
				.Select(typeKind => new ExpressionTypeReference(eSpace.GetBasicTypeForUnderlyingType(typeKind)))
				.OrderBy(t => t.Type)
				.ToArray();
		}
		
		public Func<ExpressionTypeReference, Boolean> GetTypeFilter() {
			return typeFilter;
		}

		public void SetTypeFilter(Func<ExpressionTypeReference, Boolean> filter) {
			this.typeFilter = filter;
		}

		public Boolean Matches(ExpressionTypeReference type) {
			return Matches(type, this.allowsSubtypingConversions);
		}

		/// <summary>
		/// Example: true gives AllowImplicitCasts combined with AllowSubtypingConversions, and
		/// false gives AllowImplicitCasts alone.
		/// </summary>
		public Boolean Matches(ExpressionTypeReference type, Boolean allowSubtypingConversions) {
			TypeCompatibility compatibilityCriteria = TypeCompatibility.AllowImplicitCasts;

			if (allowSubtypingConversions)
			{
			  compatibilityCriteria |= TypeCompatibility.AllowSubtypingConversions;
			}
			return Matches(type, compatibilityCriteria);
		}

		/// <summary>
		/// Checks run in this order: a null type fails, then the filter, then the any-type rule,
		/// then each required type until one accepts.
		/// </summary>
		public Boolean Matches(ExpressionTypeReference type, TypeCompatibility compatibilityCriteria) {
			if (type == null) {
				return false;
			}
			if (this.typeFilter != null && this.typeFilter(type) == false) {
				return false;
			}
			if (AllowsAnyType) {
				return true;
			}
			foreach (ExpressionTypeReference t in requiredTypes) {
				// Generic, compound and entity reference required types are matched by cast or
				// subtyping rules that take the criteria; any other type needs equality or, when
				// allowed, a subtyping conversion.
				if (t.Type is AbstractGenericType || 
					t.Type is ICompoundType || 
					t.Type is IEntityReferenceType) {
					if (AbstractType.HasImplicitCastTo(type.Type, t.Type, compatibilityCriteria)) {
				  	    return true;
				    }
					if (compatibilityCriteria.HasFlag(TypeCompatibility.AllowSubtypingConversions)
						&& TypeConversion.HasSubtypingConversionTo(type.Type, t.Type, compatibilityCriteria))
					{
						return true;
					}
				}
				else if (t.Equals(type)) {
					return true;
				}
				else if (compatibilityCriteria.HasFlag(TypeCompatibility.AllowSubtypingConversions) 
				           && IsTypeCompatible(t, type))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Under subtyping, a type fits a required type when it is a subtype of it.
		/// </summary>
		private static Boolean IsTypeCompatible(ExpressionTypeReference requiredType, ExpressionTypeReference type) {
			return TypeConversion.HasSubtypingConversionTo(type.Type, requiredType.Type);
		}

		public Boolean Matches(ScopeEntry scopeEntry) {
			return this.Matches(scopeEntry, this.allowsSubtypingConversions);
		}

		public Boolean Matches(ScopeEntry scopeEntry, Boolean allowSubtypingConversions) {
			return Matches(new ExpressionTypeReference(scopeEntry.Type), allowSubtypingConversions);
		}
		
		/// <summary>
		/// Compares only underlying type kinds; the filter and subtyping rules are not applied.
		/// </summary>
		public Boolean Matches(TypeKind typeKind) {
			return AllowsAnyType || requiredTypes.Any(type => type.Type != null && type.Type.UnderlyingType == typeKind);
		}

		public ExpressionTypeReference SingleType {
			get { return requiredTypes.FirstIfSingleOrDefault(); }
		}

		public Boolean AllowsAnyType {
			get { return requiredTypes.IsEmpty(); }
		}

		/// <summary>
		/// When types are present, their display names are joined by StrCat with ", " and " or ".
		/// </summary>
		public String GetDisplayName() {
			return AllowsAnyType ? 
				"Any" : 
				requiredTypes.Select(type => type.GetTypeDisplayName(true)).ToList().StrCat(", ", " or ");
		}

		/// <summary>
		/// The copy is made with the same types but without any filter set on this instance.
		/// </summary>
		public RequiredTypes AllowingSubtypingConversions() {
			if (!allowsSubtypingConversions)
			{
				return new RequiredTypes(requiredTypes, allowSubtyping: true);
			}
			return this;
		}

		public Boolean AllowsSubtypingConversions => allowsSubtypingConversions;

	}

}
