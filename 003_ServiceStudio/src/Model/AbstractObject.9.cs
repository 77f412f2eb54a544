#region Imports

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Image;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Enums;
using BridaNia.Model.MetaModel;
using ServiceStudio.Model;
using ServiceStudio.Framework.Common;
using ServiceStudio.Model.Implementation;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.Framework.Abstract.ApplicationModelProxies;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Common.Observability;
using BridaNia.MetaModel.CompoundKeys;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Undo;
using ProcessId = BridaNia.MetaModel.ProcessId;
using AttributeId = BridaNia.MetaModel.AttributeId;
using BridaNia.MetaModel.KeyNameXML;
using BridaNia.MetaModel;
#endregion

namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides the fundamental infrastructure for all extensible objects.
    /// </summary>
    public abstract partial class AbstractObject : BridaNia.Model.IObject, IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IComparable, IRecordable, ILoggable, IObjectWithProxyForTelemetry, IObjectCommandTarget
    {

        /// <summary>
        /// Public enumerable to iterate through the object's children.
        /// </summary>
        /// <remarks>If skipUnloadedObjects is set to true, then the iterator will skip all unloaded objects, not returning them.</remarks>
        public IEnumerable<AbstractObject> Refers(bool skipUnloadedObjects)
        {
            foreach (CollectionMetadata metadata in ChildCollections)
            {
                // ToArray snapshots each child collection before yielding, so a caller that adds
                // or removes children while iterating does not change the sequence being walked.
                foreach (AbstractObject childInCollection in GetChildCollection(metadata.Index, skipUnloadedObjects).AsAbstractObjectEnumerable.ToArray())
                {
                    yield return childInCollection;
                }
            }
        }

        /// <summary>
        /// Goes through the expression attributes on this object and returns them
        /// </summary>
        /// <returns>The expression collection</returns>
        private IEnumerable<ParsedExpression> Parsed
        {
            get
            {
                foreach (CollectionMetadata metadata in Expressions)
                {
                    // Each expression collection holds a single expression, read from the child
                    // collection at the metadata index.
                    AbstractExpression expr = GetChildCollection(metadata.Index).Expression;
                    {
                        // A plain parsed expression is returned as is; an object expression may
                        // hold several parsed expressions, and each one is returned.
                        ParsedExpression e1 = expr as ParsedExpression;
                        if (e1 != null)
                        {
                            yield return e1;
                        }
                        else if (expr is AbstractObjectExpression)
                        {
                            foreach (ParsedExpression innerExpr in ((AbstractObjectExpression) expr).GetParsedExpressions())
                            {
                                yield return innerExpr;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text resources collection when this kind of object stores text resources
        /// </summary>
        private IEnumerable<CollectionMetadata> TextResourceCollections
        {
            get
            {
                // Kinds that store no text resources give an empty sequence rather than null, so
                // callers can iterate without checking.
                if (AbstractObjectKind.StoresTextResources)
                {
                    yield return TextResourcesCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Enumerator that returns additional objects related to this abstract object
        /// </summary>
        protected virtual IEnumerable<AbstractObject> ExtraChildren
        {
            get
            {
                // By default there are no extra children; derived types override this to add
                // related objects.
                yield break;
            }
        }

        /// <summary>
        /// Enumerator that returns the verify msgs generated by this abstract object
        /// </summary>
        internal IEnumerable<VerifyMessage> VerifyMessages
        {
            get
            {
                // Always empty at this level.
                yield break;
            }
        }

        /// <summary>
        /// Enumerator that returns the objects that will need to be verified when this object is verified
        /// </summary>
        /// <remarks>Returns nothing if this AbstractObject has no verify cache</remarks>
        public IEnumerable<AbstractObject> DependentObjects
        {
            get
            {
                // With no verify cache there is nothing to refresh, so not even the object itself
                // is returned.
                if (!NeedsVerifyCache)
                {
                    yield break;
                }

                // The object itself comes first, so its own verification results are always
                // refreshed before any related object's.
                yield return this;

                // An intermediate object's verification also depends on its parent, so the parent
                // is refreshed along with it.
                if (this is IIntermediateObject)
                {
                    yield return parent;
                }

                if (this is IReferer) {
                    foreach (AbstractObject dependency in ((IReferer)this).ReferedObjects) {
                        // A referenced object leads to an anonymous structure in three ways: it is
                        // one, it is a record list whose element type is one, or it is an
                        // attribute whose parent is one.
                        AnonymousStructure anonymousStructure = dependency as AnonymousStructure;
                        if (anonymousStructure == null)
                        {
                            if (dependency is IRecordListType recordListType)
                            {
                                anonymousStructure = recordListType.ElementType as AnonymousStructure;
                            }
                            else if (dependency is AnonymousStructureAttribute attribute)
                            {
                                anonymousStructure = attribute.Parent;
                            }
                        }

                        // References that resolve to no anonymous structure add nothing here.
                        if (anonymousStructure == null) continue;

                        foreach (AnonymousStructureAttribute structureAttribute in anonymousStructure.Attributes)
                        {
                            // Only attributes that keep a verify cache are returned; the others
                            // have no stored results to refresh.
                            if (structureAttribute.NeedsVerifyCache) {
                                yield return structureAttribute;
                            }
                        }
                    }
                }
            }
        }

        private partial class TouchLastModifiedOperation : Operation
        {
        }
    }
}
