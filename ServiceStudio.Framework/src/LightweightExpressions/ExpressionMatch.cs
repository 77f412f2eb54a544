/*
 * Records one matched span of expression text (its start offset and length), the matched text, a
 * suffix and the model object it refers to, and turns that match into a lightweight reference
 * element. All values are set once by the constructors, as the setters are private.
 */
using BridaNia.Model.Implementation.Expressions;

namespace ServiceStudio.LightweightExpressions {
    public partial class ExpressionMatch : IExpressionMatch {
        public int Start { get; private set; }
        public int Length { get; private set; }
        public string Match { get; private set; }
        public string Suffix { get; private set; }
        public Model.AbstractObject ReferedObject { get; private set; }

        /// <summary>
        /// The suffix is passed through to the reference element unchanged.
        /// </summary>
        public ExpressionMatch(int start, int length, string match, string suffix, Model.AbstractObject referedObject) {
            this.Start = start;
            this.Length = length;
            this.Match = match;
            this.Suffix = suffix;
            this.ReferedObject = referedObject;
        }

        /// <summary>
        /// Builds a match that has an empty suffix.
        /// </summary>
        public ExpressionMatch(int start, int length, string name, Model.AbstractObject referedObject) : this(start, length, name, "", referedObject) { }

        /// <summary>
        /// The element keeps the matched text, suffix and referred object, but not Start or Length,
        /// so the position of the match is not carried over.
        /// </summary>
        public LightweightElement ExpressionMatchToLightweightElement() {
            return new LightweightReferenceElement(this.Match, this.Suffix, this.ReferedObject);
        }
    }
}
