using System;
using System.Collections;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST.Parser {
    /// <summary>
    /// A visitor over a swagger V2 schema over all the json objects where we look for unparsed/unknown json atributes.
    /// </summary>
    internal class CollectUnparsedAttributesVisitor20 : AbstractSwaggerSchema20RecursiveVisitor {
        /// <summary>
        /// A map that holds each attribute count, useful because in the future we might need that count
        /// but for now all we need is Keys.
        /// Key -> Class Name, Attribute Name
        /// Value -> Ocorrencies
        /// </summary>
        public readonly IDictionary<(Type ObjectType, string AttributeName), int> UnparsedAttributesCount;

        public CollectUnparsedAttributesVisitor20() {
            UnparsedAttributesCount = new Dictionary<(Type ObjectType, string AttributeName), int>();
        }

        /// <summary>
        /// The unparsed attributes found.
        /// </summary>
        public IEnumerable<UnparsedAttributeInfo> UnparsedAttributes {
            get {
                return CollectUnparsedAttributesUtils.GetAttributeInfo(UnparsedAttributesCount);
            }
        }

        /// <summary>
        /// Same depth check as the 3.0 visitor; the frame count includes callers outside the
        /// visitor, so the usable nesting depth is less than MAX_STACK_SIZE.
        /// </summary>
        protected override void DefaultProcessObject(BaseJsonObject jsonObject) {
            if (new System.Diagnostics.StackTrace().FrameCount >= CollectUnparsedAttributesUtils.MAX_STACK_SIZE) {
                throw new StackOverflowException();
            }
            CollectUnparsedAttributesUtils.AddAttributes(jsonObject, UnparsedAttributesCount);
        }

        /// <summary>
        /// Visit the root swagger to know all it's unparsed attributes.
        /// </summary>
        /// <param name="schema"></param>
        /// <returns>Returns the unparsed attributes not processed by the library.</returns>
        public new IEnumerable<UnparsedAttributeInfo> Visit(SwaggerSchema20 schema) {
            // Results accumulate across calls on the same instance.
            base.Visit(schema);
            return UnparsedAttributes;
        }
    }
}
