using System.Collections.Generic;
using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30;
using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30.SwaggerSchema30;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// A visitor over a swagger V3 schema over all the json objects where we look for unparsed/unknown json attributes.
    /// </summary>
    internal class CollectUnparsedAttributesVisitor30 : AbstractSwaggerSchema30RecursiveVisitor
    {
        /// <summary>
        /// A map that holds each attribute count. Useful because in the future we might need that count.
        /// However for now all we need is Keys.
        /// Key -> Class Name, Attribute Name
        /// Value -> Occurrences
        /// </summary>
        private readonly IDictionary<(System.Type ObjectType, string AttributeName), int> UnparsedAttributesCount;

        public CollectUnparsedAttributesVisitor30()
        {
            UnparsedAttributesCount = new Dictionary<(System.Type ObjectType, string AttributeName), int>();
        }

        /// <summary>
        /// The unparsed attributes found.
        /// </summary>
        public IEnumerable<UnparsedAttributeInfo> UnparsedAttributes
        {
            get
            {
                return CollectUnparsedAttributesUtils.GetAttributeInfo(UnparsedAttributesCount);
            }
        }

        /// <summary>
        /// Each call counts the frames on the current stack and aborts once the count reaches
        /// MAX_STACK_SIZE, so a deeply nested or self referencing definition fails before the real
        /// stack runs out. The exception is thrown explicitly, so callers can catch it, unlike a
        /// runtime stack overflow.
        /// </summary>
        protected override void DefaultProcessObject(BaseJsonObject jsonObject)
        {
            if (new System.Diagnostics.StackTrace().FrameCount >= CollectUnparsedAttributesUtils.MAX_STACK_SIZE)
            {
                throw new System.StackOverflowException();
            }
            CollectUnparsedAttributesUtils.AddAttributes(jsonObject, UnparsedAttributesCount);
        }

        /// <summary>
        /// Visit the root swagger to know all it's unparsed attributes.
        /// </summary>
        /// <param name="schema">The schema to visit.</param>
        /// <returns>Returns the unparsed attributes not processed by the library.</returns>
        public new IEnumerable<UnparsedAttributeInfo> Visit(SwaggerSchema30 schema)
        {
            // The counts accumulate in this instance and are never cleared, so a second Visit adds
            // to the first.
            base.Visit(schema);
            return UnparsedAttributes;
        }
    }
}
