/*
 * Decides whether a top-level reference element is deleted outright or kept hidden, based on
 * whether other non-hidden references still use it. The same file holds helpers for import checks,
 * path ordering, function signatures and creating objects for properties. TryDelete asks
 * HasNonHiddenReferenceElementReferer, which follows referers through IndirectReferers. After
 * deleting or hiding an element, TryDelete recurses into the hidden references its children
 * pointed at, so references kept alive only by the removed element go too. The import helpers
 * layer checks: CanImportKind tries CanImportKindWithoutConversion, which uses AllowImportOf, and
 * only then falls back to a kind conversion.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.UIProviders;
using BridaNia.Model.UI;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;


namespace ServiceStudio.Model
{
    public static partial class ModelExtensions
    {
        /// <summary>
        /// Returns true when the element is already a zombie or ends up deleted, and false when it
        /// is kept (hidden, or a web flow that survives). For an entity, skipDelete is true only
        /// when no non-hidden reference uses it. With forRemoveUnusedReferences, the eSpace must
        /// also not use its identifier type. Every other kind starts with skipDelete true, so
        /// unless the web block or image branches return early it is deleted.
        /// </summary>
        public static bool TryDelete(this ITopLevelReferenceElement referenceElement, bool forRemoveUnusedReferences = false)
        {
            bool skipDelete = true;

            if (referenceElement.AsAbstractObject.IsZombie)
            {
                return true;
            }
            // A web flow is never deleted itself. Its child references are tried one by one, and
            // the flow counts as removed only if that cascade leaves it a zombie. ToArray
            // snapshots the children because deleting them changes DirectChildren.
            if (referenceElement is IReferenceWebFlow refWebFlow)
            {
                refWebFlow.AsAbstractObject.DirectChildren.OfType<ITopLevelReferenceElement>().ToArray().Apply(refElem => TryDelete(refElem, forRemoveUnusedReferences));

                if (refWebFlow.AsAbstractObject.IsZombie)
                {
                    return true;
                }

                return false;
            }

            ReferenceEntity refEntity = referenceElement as ReferenceEntity;
            if (refEntity != null)
            {
                skipDelete = (!HasNonHiddenReferenceElementReferer(referenceElement, new HashSet<ITopLevelReferenceElement>()));
                if (forRemoveUnusedReferences)
                {
                    skipDelete = (skipDelete && !IdentifierTypeIsUsedInESpace(refEntity));
                }
            }
            else
            {
                skipDelete = true;
            }

            // A web block still used by a non-hidden reference is kept but hidden. Referers
            // outside reference elements are detached, and its serializable input parameters are
            // hidden too.
            if (referenceElement is IReferenceWebBlock webBlock)
            {
                if (HasNonHiddenReferenceElementReferer(referenceElement, new HashSet<ITopLevelReferenceElement>()))
                {
                    AbstractObject webBlockObject = webBlock.AsAbstractObject;
                    webBlock.Hidden = true;
                    webBlockObject.IsZombie.MustBeFalse();
                    RemoveNonReferenceReferers(webBlockObject);
                    foreach (ReferenceSerializableInputParameter param in GetDirectChildrenOfType<ReferenceSerializableInputParameter>(webBlockObject))
                    {
                        if (param != null)
                        {
                            param.Hidden = true;
                        }
                    }
                    return false;
                }
            }

            // Same keep-but-hide rule as for web blocks, applied to images still used by a
            // non-hidden reference.
            if (referenceElement is ReferenceImage referenceImage)
            {
                if (HasNonHiddenReferenceElementReferer(referenceElement, new HashSet<ITopLevelReferenceElement>()))
                {
                    referenceImage.Hidden = true;
                    referenceImage.IsZombie.MustBeFalse();
                    RemoveNonReferenceReferers(referenceImage);
                    return false;
                }
            }

            // Collects, before deletion, the hidden references that this element's contents point
            // at: variable and attribute entity types, web block instances, image widgets, custom
            // image widgets and style sheet images. Each is excluded if it is the element itself.
            // They must be read now because the links disappear once the element is deleted.
            var hiddenChildEntityReferences = GetDirectChildrenOfType<AbstractVariable>(referenceElement.AsAbstractObject)
                    .Select(@var => @var.VariableType).OfType<EntityIdentifierType>()
                    .Select(type => type.Parent).OfType<ITopLevelReferenceElement>()
                    .Where(element =>  !ReferenceEquals(element, referenceElement) && element.Hidden).LegacyToHashSet();

                hiddenChildEntityReferences.AddRange(
                    GetDirectChildrenOfType<AbstractAttribute>(referenceElement.AsAbstractObject)
                        .Select(attr => attr.AttributeType).OfType<EntityIdentifierType>()
                        .Select(type => type.Parent).OfType<ITopLevelReferenceElement>()
                        .Where(element =>  !ReferenceEquals(element, referenceElement) && element.Hidden));

                hiddenChildEntityReferences.AddRange(
                    GetAllChildrenOfType<IWebBlockInstanceWidget>(referenceElement.AsAbstractObject)
                        .Select(webBlockInstance => webBlockInstance.SourceWebBlock).OfType<ITopLevelReferenceElement>()
                        .Where(element =>  !ReferenceEquals(element, referenceElement) && element.Hidden));

                hiddenChildEntityReferences.AddRange(
                    GetAllChildrenOfType<WebWidgets.ReferenceImage>(referenceElement.AsAbstractObject)
                        .Select(imageWidget => imageWidget.ActualImage).OfType<ITopLevelReferenceElement>()
                        .Where(element =>  !ReferenceEquals(element, referenceElement) && element.Hidden));

                // Custom widgets count only when they behave as image widgets. The referenced
                // image is read through the image descriptor's ImageProperty, not from a typed
                // field.
                hiddenChildEntityReferences.AddRange(
                    GetAllChildrenOfType<NRWebWidgets.ReferenceCustomWidget>(referenceElement.AsAbstractObject)
                        .Where(widget => widget.BehavesAs<IImageWidgetDescriptor>())
                        .Select(imageWidget => WidgetFactory.Instance.GetWidgetDescriptor<IImageWidgetDescriptor>()
                            .ImageProperty.GetValue(imageWidget)).OfType<ITopLevelReferenceElement>()
                        .Where(element =>  !ReferenceEquals(element, referenceElement) && element.Hidden));


                if (referenceElement is ReferenceTheme referenceTheme)
                {
                    hiddenChildEntityReferences.AddRange(referenceTheme.StyleSheet.ReferenceStyleSheetImages
                        .Select(cssImage => cssImage.Image).Where(image => image.Hidden).Cast<ITopLevelReferenceElement>());
                }

                if (referenceElement is IReferenceWebBlock referenceWebBlock &&
                    ((IObjectWithWebStyleSheet)(referenceWebBlock)).StyleSheet is ReferenceWebStyleSheet widgetStyleSheet)
                {
                    hiddenChildEntityReferences.AddRange(widgetStyleSheet.ReferenceStyleSheetImages
                        .Select(cssImage => cssImage.Image).Where(image => image.Hidden).Cast<ITopLevelReferenceElement>());
                }

                // A used entity is hidden and has all its references replaced with null instead of
                // being deleted. Every other case is deleted.
                if (!skipDelete && refEntity != null)
                {
                    refEntity.Hidden = true;
                    refEntity.ReplaceAllReferences(null);
                }
                else
                {
                    referenceElement.AsAbstractObject.Delete();
                }

                // Recursing on the collected hidden references lets a hidden reference that lost
                // its last user be deleted in turn.
                hiddenChildEntityReferences.Apply(refElem => TryDelete(refElem, forRemoveUnusedReferences));

                return skipDelete;
            }

        /// <summary>
        /// Detaches obj from every referer that is not itself a reference element, leaving
        /// reference-to-reference links intact. For images, expression referers are also left in
        /// place.
        /// </summary>
        private static void RemoveNonReferenceReferers(AbstractObject obj)
        {
            bool objectIsReferenceImage = obj is ReferenceImage;
            AbstractObject realReferer;
            // Referers is queried again on each pass because ReplaceReferences changes it. The
            // loop ends once no matching referer remains.
            while ((realReferer = obj.Referers
                .FirstOrDefault(referer => !(referer is IReferenceElement) && !(objectIsReferenceImage && referer is IExpression))) != null)
            {
                // Asserts that a non-reference referer is not nested inside a reference element
                // before its link to obj is nulled.
                IsOrIsInside<IReferenceElement>(realReferer).MustBeFalse("Error on ModelExtensions RemoveNonReferenceReferers");
                ((IReferer) realReferer).ReplaceReferences(obj, null);
            }
        }

        /// <summary>
        /// Expands a referer into the objects that really use it. List types and anonymous
        /// structure attributes are treated as transparent: the walk continues to their referers,
        /// or to the referers of the attribute's parent. Any other object yields itself. The
        /// visited set stops cycles, and an object already seen yields nothing.
        /// </summary>
        public static IEnumerable<AbstractObject> IndirectReferers(this AbstractObject referer, HashSet<AbstractObject> visitedObjects)
        {
            if (!visitedObjects.Add(referer))
            {
                return Enumerable.Empty<AbstractObject>();
            }
            if (referer is ListType)
            {
                return referer.Referers.SelectMany(r => r.IndirectReferers(visitedObjects));
            }
            if (referer is AnonymousStructureAttribute anonStructureAttr)
            {
                return anonStructureAttr.GetParent().Referers.SelectMany(r => r.IndirectReferers(visitedObjects));
            }
            return referer.ToEnumerable();
        }

        /// <summary>
        /// True when any referer of the entity's identifier type lies outside every Reference,
        /// meaning the eSpace itself uses that type. An entity without an identifier type gives
        /// false.
        /// </summary>
        private static bool IdentifierTypeIsUsedInESpace(ReferenceEntity entity)
        {
            if (entity.IdentifierType != null)
            {
                return entity.IdentifierType.Referers.Any(r => FindParentOrSelf<Reference>(r) == null);
            }
            return false;
        }

        /// <summary>
        /// visitedReferences holds only the current recursion path, because each element is removed
        /// again in finally. Hitting an element already on the path returns false, which breaks
        /// cycles, while siblings can still revisit shared elements. Kinds not handled below,
        /// including any non-entity or non-web-block that is not an image, answer true.
        /// </summary>
        private static bool HasNonHiddenReferenceElementReferer(ITopLevelReferenceElement referenceElement, HashSet<ITopLevelReferenceElement> visitedReferences)
        {
            if (!visitedReferences.Add(referenceElement))
            {
                return false;
            }
            try
            {
                if (referenceElement is ReferenceEntity refEntity)
                {
                    if (FrameworkConstants.ProtectedReferenceEntities.Contains(refEntity.OriginalKey))
                    {
                        return true;
                    }
                    // Referers of the entity's identifier types are expanded through
                    // IndirectReferers and mapped to their enclosing top-level reference element.
                    // Referers with no such element, and the entity itself, are dropped. A
                    // remaining reference counts if it is visible or, when hidden, is itself
                    // reachable from a visible one.
                    return GetDirectChildrenOfType<EntityIdentifierType>(refEntity)
                        .SelectMany(child => child.Referers)
                        .SelectMany(refs => refs.IndirectReferers(new HashSet<AbstractObject>()))
                        .Select(referer => referer.FindParentOrSelf<ITopLevelReferenceElement>()).Where(reference => reference != null && !ReferenceEquals(referenceElement, reference))
                        .Distinct().Where(r => !r.Hidden || HasNonHiddenReferenceElementReferer(r, visitedReferences)).Any();
                }
                if (referenceElement is IReferenceWebBlock refWebBlock)
                {
                    // A web block is used through web block instances, and the owner of each
                    // instance is the referencing web block that is checked.
                    return refWebBlock.AsAbstractObject.ReferersOfType<IReferenceWebBlockInstance>()
                        .Select(webBlockRef => (IReferenceWebBlock)webBlockRef.Owner).Distinct().Where(r => !(r).Hidden || HasNonHiddenReferenceElementReferer(r, visitedReferences)).Any();
                }
                if (referenceElement is ReferenceImage refImage)
                {
                    // Unlike entities and web blocks, an image has no hidden-state check here. Any
                    // image widget referer, any referer whose parent is an image descriptor
                    // widget, or any style sheet image counts as a use.
                    return refImage.Referers.Where(r => r.BehavesAs<WebWidgetInterfaces.IImage>() || (r.GetParent().BehavesAs<IImageWidgetDescriptor>())).Any() ||
                           refImage.ReferersOfType<ReferenceStyleSheetImage>().Any();
                }

                return true;
            }
            finally
            {
                visitedReferences.Remove(referenceElement);
            }
        }

        public static bool CanBeReferencedDirectly(this ITopLevelReferenceableElement referenceableElement)
        {
            return ImportExtensions.CanBeReferencedDirectly(referenceableElement.AsAbstractObject);
        }

        public static void UpgradeHiddenReference(this ITopLevelReferenceElement hiddenReference, AbstractObject referedObject, bool forImport)
        {
            ImportExtensions.UpgradeHiddenReference(hiddenReference, referedObject, forImport);
        }

        /// <summary>
        /// Orders two objects by walking their GetObjectsInPath sequences side by side and skipping
        /// the shared part. If left's path runs out first the result is -1, so an object whose path
        /// is a prefix of the other's sorts first.
        /// </summary>
        public static int HierarchicalCompare(this AbstractObject left, AbstractObject right)
        {
            if (ReferenceEquals(left, right))
            {
                return 0;
            }

            IEnumerator<AbstractObject> leftObjects = left.GetObjectsInPath().GetEnumerator();
            IEnumerator<AbstractObject> rightObjects = right.GetObjectsInPath().GetEnumerator();

            while(true)
            {
                if (!leftObjects.MoveNext())
                {
                    return -1;
                }

                if (!rightObjects.MoveNext())
                {
                    return 1;
                }

                AbstractObject leftObject = leftObjects.Current;
                AbstractObject rightObject = rightObjects.Current;

                // At the first differing pair, sibling placeholder widgets are ordered by their
                // position in the parent sequence. Any other pair falls back to
                // AbstractObject.CompareTo.
                if (ReferenceEquals(leftObject, rightObject))
                {
                    continue;
                }
                else if (ReferenceEquals(leftObject.GetParent(), rightObject.GetParent()) &&
                         leftObject is IPlaceholderWidget leftPlaceholder && rightObject is IPlaceholderWidget rightPlaceholder)
                {
                    return leftPlaceholder.GetIndexInParentSequence().CompareTo(rightPlaceholder.GetIndexInParentSequence());
                }
                else
                {
                    return leftObject.CompareTo(rightObject);
                }
            }
        }

        /// <summary>
        /// Builds the name followed by one comma per parameter gap. Three inputs give "Name(,,)",
        /// while zero or one gives "Name()". The target must be a function.
        /// </summary>
        public static string GetSignature(this ServiceStudio.Model.Interfaces.IExecuteActionTarget udf)
        {
            udf.IsFunction.MustBeTrue();
            return udf.AsAbstractObject.DisplayName + "(" + (udf.InputParameters.IsEmptyOrSingle() ? string.Empty : new string(',', udf.InputParameters.Count() - 1)) + ")";
        }

        /// <summary>
        /// Same shape as the action overload, taking parameters from the scope entry. Two
        /// parameters give "Name(,)".
        /// </summary>
        public static string GetSignature(this ServiceStudio.Scope.ScopeEntry function)
        {
            function.IsFunction.MustBeTrue();

            IEnumerable<IParameterScopeEntry> parameters = function.FunctionScopeEntry.Parameters;
            return function.Name + "(" + (parameters.IsEmptyOrSingle() ? string.Empty : new string(',', parameters.Count() - 1)) + ")";
        }

        /// <summary>
        /// Clones each input parameter of from into to. The destination is cast to IImportTarget,
        /// so a provider that does not implement it throws InvalidCastException.
        /// </summary>
        public static void CopyParametersTo(this IInputParametersProvider from, IInputParametersProvider to)
        {
            foreach (IInputParameter param in from.Parameters)
            {
                ObjectCloner.CloneObject(param.AsAbstractObject, (IImportTarget)to);
            }
        }
        
        /// <summary>
        /// Creates an object of kind for the property on referer. When both the new object and the
        /// property's current value provide input parameters, the old parameters are copied over,
        /// except for a CustomEventHandler referer.
        /// </summary>
        public static AbstractObject CreateNewObjectToSetInProperty(this AbstractObject referer, PropertyDescriptor prop, AbstractObjectKind kind, IPresenter targetPresenter)
        {
            AbstractObject result = kind.CreateInstanceFromReferer(referer, targetPresenter);
            if (result != null)
            {
                if (result is IInputParametersProvider newParametersProvider &&
                    prop.GetValue(referer) is IInputParametersProvider sourceParametersProvider && !(referer is CustomEventHandler))
                {
                    sourceParametersProvider.CopyParametersTo(newParametersProvider);
                }
                // A default-named object for a by-name property takes the name previously held by
                // that property, if one was recorded.
                if (prop is IReferedByNamePropertyDescriptor referedByNameProperty && result.HasDefaultName())
                {
                    PreviousValue previousValue = referedByNameProperty.GetPreviousValue((IObjectWithPropertiesReferedByName)referer);
                    if (previousValue != null)
                    {
                        string previousName = previousValue.PreviousName;
                        ((IObjectWithWritableName)result).SetName(previousName);
                    }
                }
            }

            // Telemetry is sent even when creation returned null. The property and object paths
            // are then logged as null, and the null-conditional calls avoid failing on a missing
            // property.
            Runtime.Instance.LogToTelemetry("CreateObject_ForProperty", new Dictionary<string, string>() {
                {
                    "eventName", "CreateObject_ForProperty"
                },
                {
                    "propertyName", prop?.Name
                },
                {
                    "propertyType", prop?.GetType().Name
                },
                {
                    "sourceObject", referer != null ? ObjectFullPath(referer, false, true) : null
                },
                {
                    "newObject", result != null ? ObjectFullPath(result, false, true) : null
                }
            });

            return result;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public static string ToCommandDescription(this string str)
        {
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                str = str.Substring(1, str.Length - 2);
            }
            if (str.EndsWith("..."))
            {
                str = str.RightCut(3);
            }
            return str;
        }

        /// <summary>
        /// Direct import needs both that the target accepts the kind and that AllowImportOf agrees.
        /// </summary>
        public static bool CanImportKindWithoutConversion(this IImportTarget target, AbstractObjectKind sourceKind, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            return target.AcceptsKind(sourceKind) && AllowImportOf(target.Object, sourceKind, sourceAdditionalData);
        }

        /// <summary>
        /// For targets outside reference elements, a custom object descriptor in the source data
        /// must allow placement in the target. Whether the source is the import root comes only
        /// from whether "IsRootOfImport" data is present. The target kind's own rule is always
        /// applied last.
        /// </summary>
        public static bool AllowImportOf(AbstractObject target, AbstractObjectKind sourceKind, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            if (target is not IReferenceElement)
            {
                CustomObjectAdditionalData customObjectData = (CustomObjectAdditionalData)sourceAdditionalData.Invoke("CustomObject");
                if (customObjectData != null)
                {
                    CustomObjectDescriptor customObjectDescriptor = customObjectData.CustomObjectDescriptor;
                    if (customObjectDescriptor is not null)
                    {
                        bool isRootObject = sourceAdditionalData.Invoke("IsRootOfImport") != null;
                        if (!customObjectDescriptor.IsAllowedIn(target, isRootObject))
                        {
                            return false;
                        }
                    }
                }

            }

            return target.AbstractObjectKind.AllowImportOf( target, sourceKind, sourceAdditionalData );
        }
        
        /// <summary>
        /// conversionToUse is null unless a conversion is chosen, and it can be non-null even when
        /// the result is false.
        /// </summary>
        public static bool CanImportKind(this IImportTarget target, AbstractObjectKind sourceKind, Func<string, IImportAdditionalData> sourceAdditionalData, out IKindConversion conversionToUse)
        {
            // A reference model folder can only go into a Reference, and never through a
            // conversion.
            if (sourceKind is ReferenceModelFolder.Kind)
            {
                conversionToUse = null;
                return target is Reference;
            }

            if (sourceKind is ModelFolder.Kind)
            {
                // A model folder carrying folder data may land in a folder only if the folder's
                // name equals the display name of the source's eSpace tree folder. Any mismatch
                // rejects the import outright, without trying conversions.
                if (AbstractModelFolderAdditionalData.Get(sourceAdditionalData) is { } sourceImportAdditionalData)
                {
                    if (target is IFolder targetFolder)
                    {
                        if (targetFolder.Name != BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(sourceImportAdditionalData.ESpaceTreeFolder))
                        {
                            conversionToUse = null;
                            return false;
                        }
                    }
                }
            }

            if (target.CanImportKindWithoutConversion(sourceKind, sourceAdditionalData))
            {
                conversionToUse = null;
				return true;
            }

			// Only the first allowed conversion is considered. It is accepted if its perceived
			// target kind is allowed in the target's runtime kind.
			conversionToUse = KindConversion.GetAllowedConversions(target, sourceKind, sourceAdditionalData).FirstOrDefault();

			return conversionToUse != null && conversionToUse.PerceivedTargetKind.IsAllowedInRuntimeKind(target.Object);

        }

        /// <summary>
        /// False when the argument's parameter has no description. Otherwise it uses the
        /// description check below.
        /// </summary>
        public static bool ValidateDescriptionAssertWebReference(this Argument arg)
        {
            return arg.Parameter is IObjectWithDescription description ? description.ValidateDescriptionAssertWebReference() : false;
        }
        public static bool ValidateDescriptionAssertWebService(this Argument arg)
        {
            return arg.Parameter is IObjectWithDescription description ? description.ValidateDescriptionAssertWebService() : false;
        }

        /// <summary>
        /// True only when the full description contains the exact "#assert NameExists WebReference"
        /// text. A null description gives false.
        /// </summary>
        public static bool ValidateDescriptionAssertWebReference(this IObjectWithDescription description)
        {
            return (description.CompleteDescription == null || !description.CompleteDescription.Contains("#assert NameExists WebReference")) ? false : true;
        }
        /// <summary>
        /// Same check as the web reference version, for the "#assert NameExists WebService" text.
        /// </summary>
        public static bool ValidateDescriptionAssertWebService(this IObjectWithDescription description)
        {
            return (description.CompleteDescription == null || !description.CompleteDescription.Contains("#assert NameExists WebService")) ? false : true;
        }

    }
}
