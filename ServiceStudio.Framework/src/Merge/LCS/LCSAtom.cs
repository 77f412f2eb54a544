/*
 * Represents one unit of a sequence compared by the LCS merge: a character, a piece of text or a
 * model object. Each atom carries the text shown for it and the operation later assigned to it.
 * Equality decides which atoms the comparison can pair. Text atoms compare by display text, model
 * objects by whether the merge has matched them. Anonymous structure attributes compare by name,
 * type and previous type name, so equivalent attributes created separately on each side can still
 * pair.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using AbstractObject = ServiceStudio.Model.AbstractObject;

namespace ServiceStudio.Merge.LCS {
    public sealed partial class LCSAtom {
        /// <summary>
        /// Text used for display, for decorated output and by ConvertToString; for string atoms it
        /// also decides equality.
        /// </summary>
        readonly string displayValue;
        /// <summary>
        /// The compared payload: a char, a string or a model object, depending on which constructor
        /// was used.
        /// </summary>
        readonly object value;

        /// <summary>
        /// Starts as Undefined in every constructor, and the setter is internal, so only code in
        /// this assembly labels atoms. The decorated-text writers group consecutive atoms by this
        /// value.
        /// </summary>
        LCSOperation op;
        public LCSOperation Operation {
            get {
                return op;
            }
            internal set { 
                op = value;
            }
        }

        public string DisplayValue {
            get {
				return displayValue;
			}
        }

        public object Value {
			get {
				return value;
			}
		}

		/// <summary>
		/// Character atom, as produced at the finest detail level. Its display text is the char as
		/// a string, which lets it equal a string atom with the same text.
		/// </summary>
		public LCSAtom(string displayValue, char value) {
            this.displayValue = displayValue.AndCheckNotEmpty();
            this.value = value;
            op = LCSOperation.Undefined;
        }

        public LCSAtom(string displayValue, string value) {
			this.displayValue = displayValue;
			this.value = value;
			op = LCSOperation.Undefined;
		}

		/// <summary>
		/// Model object atom; the display text is the object's name, while equality goes through
		/// the merge match.
		/// </summary>
		public LCSAtom(string displayValue, AbstractObject value) {
            this.displayValue = displayValue.AndCheckNotEmpty();
            this.value = value;
            op = LCSOperation.Undefined;
		}

        /// <summary>
        /// Equal atoms must hash alike: atoms holding null or a model object hash to 0, as matched
        /// objects are different instances, and other atoms hash by display text, which equal
        /// char and string atoms share.
        /// </summary>
        public override int GetHashCode() {
            return value is null || value is AbstractObject ? 0 : displayValue.GetHashCode();
        }

        /// <summary>
        /// A null operand equals only null (the line readers compare atoms with null).
        /// </summary>
        public static bool operator ==(LCSAtom obj1, LCSAtom obj2) {
            return Equals(obj1, obj2);
        }

        public static bool operator !=(LCSAtom obj1, LCSAtom obj2) {
            return ! Equals(obj1, obj2);
        }

        /// <summary>
        /// Atoms are equal in these cases, checked in order: both values are null; both are model
        /// objects that match, with anonymous structure attributes compared by their data; either
        /// value is a string and the display texts are equal; otherwise the values' own Equals
        /// decides. For example, LCSAtom("a", 'a') equals LCSAtom("a", "a"): the second holds a
        /// string, so only the display texts are compared.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is LCSAtom)) {
                return false;
            }
            LCSAtom other = (LCSAtom)obj;
            if (value is null) {
                return other.value is null;
            } else {
                if (other.value is null) {
                    return false;
                }
                if (value is AbstractObject && other.value is AbstractObject) {
                    AbstractObject thisObj = value as AbstractObject;
                    AbstractObject otherObj = other.value as AbstractObject;

                    AnonymousStructureAttributeData thisData = GetAnonymousStructureAttributeData(thisObj);
                    AnonymousStructureAttributeData otherData = GetAnonymousStructureAttributeData(otherObj);

                    // The data compare is used only when both objects are anonymous structure
                    // attributes; if just one is, the general match check below decides.
                    if (thisData != null && otherData != null) {
                        if (thisData.Equals(otherData)) {
                            // With the feature flag off, equal data is enough. With it on, the
                            // parent anonymous structures must also be matched, so alike
                            // attributes in unrelated structures stay apart.
                            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CheckParentForAnonymousStructureAttributeDataInLCSMerge) {
                                return true;
                            } else {
                                return Match.AreMatched(thisData.GetParent(), otherData.GetParent());
                            }
                        }
                        return false;
                    }
                    return Match.AreMatched(thisObj, otherObj);
                }
                // A string on either side means the display texts are compared, so a char atom and
                // a string atom with the same text are equal.
                if (value is string || other.value is string) {
                    return displayValue.Equals(other.displayValue);
                }
                return value.Equals(other.value);
            }
        }

        /// <summary>
        /// Returns null for anything other than an anonymous structure attribute, which tells
        /// Equals to fall back to the merge match.
        /// </summary>
        private static AnonymousStructureAttributeData GetAnonymousStructureAttributeData(AbstractObject obj) {
            if (obj is AnonymousStructureAttribute) {
                return new AnonymousStructureAttributeData(obj as AnonymousStructureAttribute);
                
            }
            return null;
        }

        public override string ToString() {
            return displayValue;
        }

        private sealed partial class AnonymousStructureAttributeData {
            /// <summary>
            /// Wraps an anonymous structure attribute so that attributes from different sides can
            /// be compared by content instead of identity.
            /// </summary>
            internal AnonymousStructureAttribute attribute;
            public AnonymousStructureAttributeData(AnonymousStructureAttribute attribute) {
                this.attribute = attribute;
            }

            public override bool Equals(object obj) {
                AnonymousStructureAttributeData other = obj as AnonymousStructureAttributeData;

                if (other == null) {
                    return false;
                }

                // The names must be equal, unless both attributes carry the same custom name with
                // the same suffix setting.
                if (attribute.Name != other.attribute.Name && !CompareCustomNames(other)) {
                    return false;
                }

                // The types must be either both absent, or both present and matched by the merge;
                // if only one is missing, the compare fails.
                if (attribute.AttributeType != null && other.attribute.AttributeType != null) {
                    if (! Match.AreMatched(attribute.AttributeType, other.attribute.AttributeType)) {
                        return false;
                    }
                }
                else if (attribute.AttributeType != null || other.attribute.AttributeType != null) {
                     return false;
                }

                // Previous type names follow the same both-or-neither rule and compare
                // case-insensitively.
                if (attribute.AttributePreviousType != null && other.attribute.AttributePreviousType != null) {
                    if (! StringUtils.EqualsIgnoreCase(attribute.AttributePreviousType.PreviousNameUsedInReference, other.attribute.AttributePreviousType.PreviousNameUsedInReference)) {
                        return false;
                    }
                }
                else if (attribute.AttributePreviousType != null || other.attribute.AttributePreviousType != null) {
                    return false;
                }

                return true;
            }

            private bool CompareCustomNames(AnonymousStructureAttributeData other) {
                IObjectWithCalculatedName thisAttribute = this.attribute as IObjectWithCalculatedName;
                IObjectWithCalculatedName otherAttribute = other.attribute as IObjectWithCalculatedName;

                return thisAttribute != null &&
                        otherAttribute != null &&
                        thisAttribute.CustomNameIsSuffix == otherAttribute.CustomNameIsSuffix &&
                        thisAttribute.CustomName == otherAttribute.CustomName;
            }

            public override int GetHashCode() {
                return attribute.Name.GetHashCode();
            }

            /// <summary>
            /// Used by LCSAtom.Equals when the parent check is switched on.
            /// </summary>
            public AnonymousStructure GetParent() {
                return attribute.Parent;
            }
        }
    }
}
