/*
 * Models one compound part of a CSS selector and prints it in a fixed order. The order is: an
 * optional > for a child combinator, the tag, #id, dot-joined classes, a :pseudo-class, and
 * finally an [attribute] or [attribute="value"] condition. For example, tag "div", classes a and
 * b, and isChildSelector set give ">div.a.b".
 */
namespace ServiceStudio.Model.HtmlModel {
    using System.Text.RegularExpressions;
    using BridaNia.RuntimeCommon;

    public sealed class CssSelectorElement {
        public readonly string Tag;
        public readonly string[] Classes;
        public readonly string Id;
        public readonly CssPseudoClass PseudoClass;
        public readonly string ConditionAttribute;
        public readonly string ConditionValue;
        public readonly bool IsChildSelector;

        public CssSelectorElement(string tag = null, string[] classes = null, string id = null, CssPseudoClass pseudoClass = CssPseudoClass.None, string conditionAttribute = null, string conditionValue = null, bool isChildSelector = false) {
            // Requires at least one of tag, classes, id, condition attribute or pseudo-class to be
            // set; a condition value alone does not satisfy this check.
            DebugExtensions.MustBeTrue(!tag.IsEmpty() || !classes.IsNullOrEmpty() || !id.IsEmpty() || !conditionAttribute.IsEmpty() || pseudoClass != CssPseudoClass.None, "Expected not all properties to be empty");
            DebugExtensions.MustBeTrue(Id.IsEmpty() || classes.IsNullOrEmpty(), "Expected id or classes to be empty");
            Tag = tag;
            Classes = classes;
            Id = id;
            PseudoClass = pseudoClass;
            ConditionAttribute = conditionAttribute;
            ConditionValue = conditionValue;
            IsChildSelector = isChildSelector;
        }

        public override string ToString() {
            // The pseudo-class enum name is lowercased after a hyphen is inserted before each
            // capital that follows a lowercase letter or digit, so a name like FirstChild prints
            // as :first-child. A condition value is placed in double quotes as it stands.
            return (IsChildSelector ? ">" : string.Empty) + (Tag ?? string.Empty) +
                   (Id.IsEmpty() ? string.Empty : "#" + Id) +
                   (Classes.IsNullOrEmpty() ? string.Empty : "." + Classes.StrCat(".")) +
                   (PseudoClass == CssPseudoClass.None ? string.Empty : ":" + Regex.Replace(PseudoClass.ToString(), "(?<=[a-z0-9])([A-Z])", "-$1").ToLower()) +
                   (ConditionAttribute.IsEmpty() ? string.Empty : "[" + ConditionAttribute + (ConditionValue.IsEmpty() ? string.Empty : "=\"" + ConditionValue + "\"") + "]");
        }
    }
}
