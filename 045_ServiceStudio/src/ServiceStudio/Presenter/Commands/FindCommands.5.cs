using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.ScriptNodes;
using System;
using System.Threading;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        /// <param name="resultFoundCallback">Callback that returns the result and an optional action in case we need to change some UI after selecting it</param>
        public static IEnumerable<Action> GetAutoFindResults(AbstractObject baseObject, Action <FindResult> resultFoundCallback, bool referencesOnly, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            var elementExceptionAutoFind = baseObject as AbstractSystemException;
            if (elementExceptionAutoFind is not null)
            {
                // A handler matches when the exception is a subtype of the handler's triggering
                // error, so a handler for a broader error is also listed. A handler or exception
                // without an id never matches.
                var possibleDeclarations = baseObject.OwnerESpace.GetAllChildrenOfType<ErrorHandler>().Where(handler => handler.TriggeringError.HasValue && ((AbstractSystemException)baseObject).ExceptionId.HasValue && handler.TriggeringError.Value.IsExceptionIdSubtype(((AbstractSystemException)baseObject).ExceptionId.Value)).Cast<AbstractNode>();
                var userRaisableSystemException = baseObject as UserRaisableSystemException;
                if (userRaisableSystemException is not null)
                {
                    // Raise nodes only match on the exact exception id, and only exceptions that
                    // users can raise are searched for them.
                    possibleDeclarations = possibleDeclarations.Concat(baseObject.OwnerESpace.GetAllChildrenOfType<RaiseError>().Where(raiseError => raiseError.ExceptionIdentifier != null && ((AbstractSystemException)baseObject).ExceptionId.HasValue && ((AbstractSystemException)baseObject).ExceptionId.Value == raiseError.ExceptionIdentifier.ExceptionId));
                }
                // Handlers and raises are ordered by model hierarchy so the list follows the tree,
                // not discovery order.
                foreach (var element in possibleDeclarations.OrderBy(c => c, ModelExtensions.HierarchicalCompare))
                {
                    yield return () => resultFoundCallback((FindResult)new UsageFindResult(element));
                }
                // For exceptions only handlers and raises are reported; none of the reference
                // searches below run.
                yield break;
            }

            /* Also search for references in mobile plugin source code */
            if (baseObject is ITopLevelReferenceElement && ((ITopLevelReferenceElement)baseObject).AsAbstractObject.FindParent<Reference>().IsMobilePlugin)
            {
                // Reported at once, while enumeration runs, and not as a yielded action, so it
                // shows even if the caller stops iterating early.
                resultFoundCallback(new RuntimeUsageFindResult(((ITopLevelReferenceElement)baseObject).AsAbstractObject.FindParent<Reference>()));
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Property matches are collected here instead of being reported at once, so they can
            // be replayed at the end grouped by owning element, in property display order and then
            // by text position.
            var elementsLocationInProperties = new Dictionary<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>>();

            void ResultFoundCallback(FindResult result)
            {
                // Results are keyed by the element that owns the matched property; the reported
                // name falls back to that element when the result has none.
                result.GetElementAndProperty(out var parentElement, out var foundProperty);
                // The stored closure calls the outer callback later, when the matching action is
                // yielded in the final section.
                elementsLocationInProperties.GetOrSet(parentElement).Add(new Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>(result.GetNameAsAbstractObject().GetValueOrDefault(parentElement), foundProperty, new Pair<TextSelection, Action>(result.FoundExpressions, () => resultFoundCallback(result))));
            }

            // The referers are copied into a set once and shared by the typed searches and the
            // loop below.
            var elementReferers = baseObject.Referers.LegacyToHashSet();
            // These typed searches report through the local collecting callback, so their hits
            // show up only in the property section at the end.
            foreach (var action in EnumerateTypedFindActions<IExecuteActionTarget, AbstractExecuteAction>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IExecuteScriptActionTarget, ExecuteScriptAction>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IProcess, ExecuteProcess>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IDestinationWithUrl, AbstractGoToDestinationNode>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<AbstractNamedRecord, SimpleQueryRecord>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }

            foreach (var referer in elementReferers)
            {
                var expression = referer as AbstractObjectExpression;
                // A referer that uses baseObject as its expression type gets a detailed identifier
                // result instead of a plain one.
                var isExpressionType = expression != null && ReferenceEquals(expression.ExpressionType, baseObject);

                void Action()
                {
                    FindResult result;
                    
                    if (isExpressionType)
                    {
                        result = new IdentifierUsageDetailsFindResult(referer);
                    }
                    else
                    {
                        result = new IdentifierUsageFindResult(referer);
                    }
                    resultFoundCallback(result);
                }

                yield return Action;
            }

            /* When baseObject has attributes, search for it's attributes' referers. */
            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Named records also report usages of each of their attributes.
            if (baseObject is AbstractNamedRecord namedBaseObject)
            {
                foreach (var attribute in namedBaseObject.GetAttributes())
                {
                    foreach (var attRefer in attribute.Referers)
                    {
                        void Action()
                        {
                            FindResult result = new AttributeUsageFindResult(attRefer);
                            resultFoundCallback(result);
                        }
                        yield return Action;
                    }
                }
                var baseEntity = namedBaseObject as AbstractEntity;
                if (baseEntity is not null)
                {
                    if (baseEntity.IdentifierType != null)
                    {
                        foreach (var parRefer in baseEntity.IdentifierType.Referers)
                        {
                            void Action()
                            {
                                FindResult result = new ParameterUsageFindResult(parRefer);
                                resultFoundCallback(result);
                            }

                            // Referers of the identifier type are skipped when their parent is
                            // hidden from the user, except anonymous structure attributes, which
                            // are always reported.
                            if (!(parRefer is AnonymousStructureAttribute) && parRefer.GetParent() != null
                                                                              && !(parRefer.GetParent().IsUserVisible))
                            {
                                continue;
                            }
                            yield return Action;
                        }
                    }
                    // Only static entities have records whose usages can be listed.
                    if (baseEntity.IsStaticEntity)
                    {
                        foreach (var rec in baseEntity.GetStaticRecords())
                        {
                            foreach (var recRef in rec.Referers)
                            {
                                void Action()
                                {
                                    FindResult result = new StaticRecordUsageFindResult(recRef);
                                    resultFoundCallback(result);
                                }
                                yield return Action;
                            }
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it has data sources search refers there*/
            if (baseObject is IDataSource)
            {
                // Data source usages are found indirectly: baseObject to each AddSource referring
                // to it, to the DataSources referring to that, to their referers.
                var refList = ((IDataSource)baseObject).AsAbstractObject.ReferersOfType<AddSource>();
                foreach (var rf in refList)
                {
                    foreach (var dataSource in rf.ReferersOfType<DataSource>())
                    {
                        foreach (var dataSourceRef in dataSource.Referers)
                        {
                            void Action()
                            {
                                FindResult result = new DataSourceUsageFindResult(dataSourceRef);
                                resultFoundCallback(result);
                            };
                            yield return Action;
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it has linked operations search refers there */
            foreach (var element in baseObject.GetDirectChildrenOfType<AbstractElementActionSignature>())
            {
                foreach (var refer in element.Referers)
                {
                    void Action()
                    {
                        FindResult result = new SpecificUsageFindResult(refer);
                        resultFoundCallback(result);
                    }
                    yield return Action;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it's a role, search usages of its exception */
            if (baseObject is AbstractRole)
            {
                // Roles with no exception skip this section.
                var exceptionRef = ((AbstractRole)baseObject).RoleException;
                if (exceptionRef != null)
                {
                    foreach (var refer in exceptionRef.Referers)
                    {
                        void Action()
                        {
                            FindResult result = new ExceptionUsageFindResult(refer);

                            resultFoundCallback(result);
                        }
                        yield return Action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* For an image we also search references in css by url */
            if (baseObject is AbstractImage)
            {
                // Images can be referenced by URL inside CSS text, which creates no model referer,
                // so style sheets are searched as text.
                String urlToSearch = ((AbstractImage)baseObject).GetUrlForFind();
                foreach (var obj in baseObject.OwnerESpace.GetAllChildrenOfType<AbstractStyleSheet>().Where(c => c.IsUserVisible))
                {

                    List<PropertyDescriptor> propertyDescriptorsToSearch;
                    // When generated CSS is in use, both the user and the generated CSS are
                    // searched; otherwise only the single CSS property is searched.
                    if (!obj.IsGeneratedEffectiveValueInUse())
                    {
                        propertyDescriptorsToSearch = new List<PropertyDescriptor> {obj.CssPropertyDescriptor};
                    }
                    else
                    {
                        propertyDescriptorsToSearch = new List<PropertyDescriptor>
                        {
                            obj.UserCssPropertyDescriptor, obj.GeneratedCssPropertyDescriptor
                        };
                    }

                    foreach (PropertyDescriptor property in propertyDescriptorsToSearch)
                    {
                        void Action()
                        {
                            // The result records only the property to search, and the match inside
                            // the CSS is left to CSSUsageFindResult.
                            FindResult result = new CSSUsageFindResult(property);
                            resultFoundCallback(result);
                        };

                        yield return Action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            if (baseObject is ITopLevelReferenceElementParent)
            {
                foreach (var element in ((ITopLevelReferenceElementParent)baseObject).AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>())
                {
                    // Child reference elements go through the collecting callback, so their
                    // property matches join the sorted output at the end.
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, element.AsAbstractObject, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it's a web reference, search usages of its methods and structures */
            if (baseObject is WebReference wr)
            {
                foreach (var method in wr.WebReferenceMethods)
                {
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, method, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }

                foreach (var structure in wr.WebReferenceStructures)
                {
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, structure, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // When only references are requested, the collected property matches are dropped, so
            // anything reported only through the collecting callback is never shown.
            if (!referencesOnly)
            {
                // Owners are ordered by model hierarchy, the same order used for exception
                // results.
                foreach (var controlProperties in elementsLocationInProperties.OrderBy(c => c.Key, ModelExtensions.HierarchicalCompare))
                {
                    // Only accessible properties define the display order.
                    var sortedPropertyTriplets = controlProperties.Key.GetPropertiesInOrder(new PropertyFilter((element, property) => property.IsAccessible), default(MergeContext), false).ToArray();

                    var foundProperties = controlProperties.Value.Select(v => v.Second).LegacyToHashSet()
                        .OrderBy(property => Array.FindIndex(sortedPropertyTriplets, t => t.Second.Equals(property)));

                    foreach (var foundProperty in foundProperties)
                    {
                        var propertyList =
                            controlProperties.Value.Where(c => c.Second.Equals(foundProperty))
                                .OrderBy(c => c.Third.First.Start);

                        foreach (var secondOrderProperty in propertyList)
                        {
                            yield return secondOrderProperty.Third.Second;
                        }
                    }
                }
            }
        }
    }
}
