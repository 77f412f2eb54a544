/*
 * Maps a requested type parameter to the child collections of this data set that can hold elements
 * of that type, for use by an element selector. Each type is matched by exact equality, not by
 * assignability, so a subclass or an implementing type never matches a listed entry. Most listed
 * types reach only the table collection, while a few reach the links, query metadata or implicit
 * parameters collections as well. An unlisted type yields nothing and is passed to the
 * AbstractObject check instead.
 */
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class ViewEntityDataDataSet : AbstractDataSet {

            /// <summary>
            /// As an iterator, the method runs none of its body until the result is enumerated, so
            /// the fallback check also happens only during enumeration, not at call time. For
            /// example, TypesForESpaceElementSelector&lt;IObjectWithMetadata&gt;() yields links,
            /// table and implicit parameters, in that order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> TypesForESpaceElementSelector<Type>() {
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(AttributeSort)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(DataSource)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(Filter)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractQuery.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractDataSet.TableCollectionMetadata;
                    yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractDataSet.TableCollectionMetadata;
                    yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                    yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(ITableOperation)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else if (typeof(Type) == typeof(JoinCondition)) {
                    yield return AbstractDataSet.TableCollectionMetadata;
                } else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
