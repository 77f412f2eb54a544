/*
 * Describes which child collections an AdvancedQuery node exposes, and gives the AjaxRefresh
 * node's kind its tag name, display name and icon. AllCollectionMetadata lists every collection in
 * a fixed order. CollectionMetadataForType picks the subset that can hold elements of a requested
 * type. Any type it does not recognise goes to a check against the eSpace element selector types.
 * Both members are lazy iterators, so none of their code runs until a caller enumerates the
 * result.
 */
#pragma warning disable CS0169 // Field is never used
#pragma warning disable CS0067 // Event is never used
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor.

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.SQLExpressions;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model;

public static partial class Nodes
{
    //
    // A query that uses SQL that is database-specific (uses full SQL inside the SQL tag)
    //
    public sealed partial class AdvancedQuery : AbstractQuery, global::BridaNia.Model.Logic.Nodes.ISQLNode, IInputParametersProvider, IBreakpointable
    {

        /// <summary>
        /// Member names are upper-case SQL function and keyword names from several database
        /// dialects, and the names themselves carry the meaning. Renaming a member changes the text
        /// it stands for, and nothing in the code here reads these values.
        /// </summary>
        private enum nondeterministicKeywords
        {
            CURRENT_USER,
            CONCURRENT_USER,
            TRANSACTION_TIMESTAMP,
            RAND,
            RANDOM,
            NEWID,
            NEWSEQUENTIALID,
            SYS_GUID,
            GENERATE_UUID,
            SYSUTCDATETIME,
            GETUTCDATE,
            UTC_DATE,
            SESSION_USER,
            CURRENT_SCHEMA,
            CURRENT_ROLE,
            CURRENT_SCHEMAS,
            PG_BACKEND_PID,
            INET_CLIENT_ADDR,
            INET_CLIENT_PORT,
            INET_SERVER_ADDR,
            INET_SERVER_PORT,
            PG_CURSOR,
            PG_LIST_PREPARED_STATEMENTS,
            PG_LIST_PORTALS
        }

        /// <summary>
        /// Declared with new and static, so it hides the base list rather than overriding it. Which
        /// list a caller gets depends on the class named in the call, not on a node's runtime type.
        /// </summary>
        public new static IEnumerable<CollectionMetadata> AllCollectionMetadata
        {
            get
            {
                // Text resources come from AbstractObject; the other seven descriptors resolve
                // through this class or its bases. The order runs from text resources to SQL, and
                // callers walking the sequence see it in that order.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield return MaxRecordsCollectionMetadata;
                yield return SQLCollectionMetadata;
            }
        }
        /// <summary>
        /// The generic parameter is named Type, so inside this method typeof(Type) means the type
        /// argument, not System.Type. Each branch tests exact equality, so a subclass of a listed
        /// type does not match and falls to the final else. For example,
        /// CollectionMetadataForType&lt;Argument&gt;() yields only ArgumentsCollectionMetadata.
        /// </summary>
        public static IEnumerable<CollectionMetadata> CollectionMetadataForType<Type>()
        {
            if (typeof(Type) == typeof(AbstractQueryRecord))
            {
                yield return OutputStructureCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParameter))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // An IIntermediateObject can live in five collections, yielded in this order,
                // which differs from the order of AllCollectionMetadata. Text resources, max
                // records and SQL are the collections that no branch here returns.
                yield return MetadataCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return OutputStructureCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return QueryParametersCollectionMetadata;
                yield return OutputStructureCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IParameter))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
            {
                yield return QueryParametersCollectionMetadata;
            }
            else
            {
                // For an unmatched type, this check runs only once enumeration starts, because the
                // iterator is deferred. The sequence then ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
    }

    //
    // An Ajax Refresh node which is used to refresh parts of a WebScreen or a web block
    //
    public sealed partial class AjaxRefresh : AbstractNode, global::BridaNia.Model.IFlowNode, IBreakpointable, IObjectWithPropertiesReferedByName, global::BridaNia.Model.Logic.Nodes.IAjaxRefreshNode, IReferer
    {
        public new sealed partial class Kind : AbstractNodeKind<Kind>
        {
            private static readonly Icon _icon;
            /// <summary>
            /// The tag string mirrors the nesting of Nodes.AjaxRefresh, and code that stores or
            /// looks up this kind by tag depends on that exact text.
            /// </summary>
            public override string TagName
            {
                get { return "Nodes.AjaxRefresh"; }
            }
            public override string DisplayName
            {
                get { return "Ajax Refresh"; }
            }
            /// <summary>
            /// Returns the single static field, so every AjaxRefresh kind shares one icon instance.
            /// </summary>
            public override Icon Icon
            {
                get { return _icon; }
            }
        }
    }
}
