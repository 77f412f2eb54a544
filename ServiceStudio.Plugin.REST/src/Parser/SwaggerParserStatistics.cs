/*
 * Collects counters about one parse of a service description. The parsing time is fixed at
 * construction, and the other counters are filled in by Register calls made while the schema is
 * walked.
 */
using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30;
using static ServiceStudio.Plugin.REST.Parser.AbstractSwaggerSchema;
namespace ServiceStudio.Plugin.REST.Parser {
    internal class SwaggerParserStatistics {
        public long ParsingTimeMs { get; }
        public int ElementsWithMultipleTypesCount { get; private set; }
        public int ElementsWithMultipleTypesAssumedAsTextCount { get; private set; }
        public int ParametersUnderPathCount { get; private set; }
        public int UsagesOfAllOfCount { get; private set; }
        public int ServerEndpointsCount { get; private set; }

        public SwaggerParserStatistics(long parsingTimeMs) {
            ParsingTimeMs = parsingTimeMs;
        }

        /// <summary>
        /// Counts a schema with more than one possible type, and separately whether such a schema
        /// was converted to text. A schema using AllOf adds one, however many members it lists.
        /// </summary>
        public void RegisterTypes(AbstractSwaggerSchema.TypeSchema schema) {
            if (schema == null) {
                return;
            }

            if (schema.PossibleTypes?.Count > 1) {
                ElementsWithMultipleTypesCount++;
                if (schema.WasTypeConvertedToString) {
                    ElementsWithMultipleTypesAssumedAsTextCount++;
                }
            }

            if (schema.AllOf != null) {
                UsagesOfAllOfCount++;
            }
        }

        /// <summary>
        /// Assigns the count rather than adding to it, so the last call wins.
        /// </summary>
        public void RegisterServerEndpoints(SwaggerSchema30 schema30) {
            if (schema30 != null && schema30.Servers != null) {
                ServerEndpointsCount = schema30.Servers.Length;
            }
        }

        /// <summary>
        /// pathItem must not be null. Only its Parameters array is null-checked, and its length is
        /// added to the running total.
        /// </summary>
        public void RegisterParametersUnderPath<O, P, R, H>(PathItem<O, P, R, H> pathItem) where O : AbstractOperation<P, R, H>
                where P : AbstractParameter
                where R : AbstractResponse<H>
                where H : IHeader {
            if (pathItem.Parameters != null) {
                ParametersUnderPathCount += pathItem.Parameters.Length;
            }
        }
    }
}
