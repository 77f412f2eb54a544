/*
 * Builds Argument and Metadata children, attaches them to a QueueInteractiveSMS node, and detaches
 * them again; it also holds a loader hook for the MSISDN property. Each ADD helper creates a fresh
 * child and copies in only the optional values the caller supplied. It then passes the parent's
 * collection through Collections.Initialize with the matching collection metadata and appends or
 * inserts the child. REMOVE helpers call the existing collection directly, so a child must have
 * been added before it can be removed.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using ServiceStudio.Undo;
    using BridaNia.Model;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {
            #region ADD
            public static partial class ADD
            {
                /// <summary>
                /// A null optional value means "not given", so the Argument keeps its own default
                /// for that field; isMandatory is nullable so that false can still be passed on
                /// purpose. fromSystemStructure can only switch the flag on, never off.
                /// </summary>
                public static Argument Argument(QueueInteractiveSMS parentOutlet, bool fromSystemStructure = false, string name = null, ISSEnumeration<ArgumentDirection> argumentDirection = null, ISSEnumeration<InternalParameterTypeEnum> internalParameterType = null, string dataType = null, string entity = null, string xPath = null, bool? isMandatory = null)
                {
                    var child = new Argument();
                    if (fromSystemStructure == true)
                        child.FromSystemStructure = true;
                    if (name != null)
                        child.SetName(name);
                    if (argumentDirection != null)
                        child.ArgumentDirectionId = argumentDirection;
                    if (internalParameterType != null)
                        child.InternalParameterTypeId = internalParameterType;
                    if (dataType != null)
                        child.DataType = dataType;
                    if (entity != null)
                        child.Entity = entity;
                    if (xPath != null)
                        child.XPath = xPath;
                    if (isMandatory != null)
                        child.IsMandatory = isMandatory.Value;
                    // The collection returned by Initialize is written back to the property before
                    // Add, so even the first argument goes into a collection tied to this parent
                    // and to ArgumentsCollectionMetadata.
                    parentOutlet.Arguments = Collections.Initialize(parentOutlet.Arguments, parentOutlet, ArgumentsCollectionMetadata);
                    // The result of Add goes to AndCheckResult instead of being dropped.
                    parentOutlet.Arguments.Add(child).AndCheckResult();
                    return child;
                }

                public static Metadata Metadata(QueueInteractiveSMS parentOutlet, bool fromSystemStructure = false, int? lineNumber = null)
                {
                    var child = new Metadata();
                    if (fromSystemStructure == true)
                        child.FromSystemStructure = true;
                    if (lineNumber != null)
                        child.LineNumber = lineNumber.Value;
                    parentOutlet.Metadata = Collections.Initialize(parentOutlet.Metadata, parentOutlet, MetadataCollectionMetadata);
                    parentOutlet.Metadata.Add(child).AndCheckResult();
                    return child;
                }

                /// <summary>
                /// Inserts at a position in the ordered Metadata sequence instead of appending;
                /// indexInParent must lie between 0 and the current count, so with two entries 0
                /// puts the new one first and 2 puts it last.
                /// </summary>
                public static Metadata Metadata(QueueInteractiveSMS parentOutlet, int indexInParent)
                {
                    var child = new Metadata();
                    parentOutlet.Metadata = Collections.Initialize(parentOutlet.Metadata, parentOutlet, MetadataCollectionMetadata);
                    parentOutlet.Metadata.Insert(indexInParent, child);
                    return child;
                }

                /// <summary>
                /// Same positional insert, but the fromSystemStructure flag is applied first;
                /// unlike the appending overload there is no lineNumber.
                /// </summary>
                public static Metadata Metadata(QueueInteractiveSMS parentOutlet, bool fromSystemStructure, int indexInParent)
                {
                    var child = new Metadata();
                    if (fromSystemStructure == true)
                        child.FromSystemStructure = true;
                    parentOutlet.Metadata = Collections.Initialize(parentOutlet.Metadata, parentOutlet, MetadataCollectionMetadata);
                    parentOutlet.Metadata.Insert(indexInParent, child);
                    return child;
                }
            }
            #endregion

            #region REMOVE
            public static partial class REMOVE
            {
                public static void Argument(QueueInteractiveSMS parentOutlet, Argument child)
                {
                    // Removal goes through the same Arguments collection that ADD.Argument fills,
                    // and its result is passed to AndCheckResult.
                    parentOutlet.Arguments.Remove(child).AndCheckResult();
                }

                public static void Metadata(QueueInteractiveSMS parentOutlet, Metadata child)
                {
                    parentOutlet.Metadata.Remove(child).AndCheckResult();
                }

                /// <summary>
                /// Removes by position, so indexInParent must point at an existing entry in the
                /// Metadata sequence.
                /// </summary>
                public static void Metadata(QueueInteractiveSMS parentOutlet, int indexInParent)
                {
                    parentOutlet.Metadata.RemoveAt(indexInParent);
                }
            }
            #endregion

            /// <summary>
            /// Reads the serialized MSISDN text from the loader, keyed by MSISDNPropertyMetadata,
            /// and passes it to SetMSISDN, so the value goes through the setter and not straight
            /// into the field.
            /// </summary>
            private static void LoaderPostProcessMSISDN(QueueInteractiveSMS obj, global::ServiceStudio.Expressions.ExpressionParser.Reader loader)
            {
                obj.SetMSISDN(loader.GetString(Nodes.QueueInteractiveSMS.MSISDNPropertyMetadata));
            }
        }
    }
}
