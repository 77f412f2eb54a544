/*
 * Adds a string Width property to table cells and tells callers which of a cell's child
 * collections to search for a given model type. Width is stored in _width and identified by
 * WidthPropertyMetadata, which undo serialization and XML attribute loading and saving both use
 * after the base class has handled its own fields. Two generic iterators compare the type argument
 * with a fixed list of types by exact equality and yield collection metadata; when nothing matches
 * they end with CheckIfTypeIsInTypesForESpaceElementSelector. The Direct variant covers fewer
 * types and sometimes fewer collections per type. Constructors that take a parent run OnAfterInit
 * under the cell's write lock, and Accept hands the cell to a visitor.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class TableCell : AbstractCellWithColumnAndRowSpan, ITableCell
        {
            /// <summary>
            /// Reads the _width backing field directly, without going through the Width property
            /// accessor that WidthPropertyDescriptor uses. The lambda is static and captures
            /// nothing, so one delegate instance serves every cell.
            /// </summary>
            private static readonly Func<WebWidgets.TableCell, string> _widthGetter = obj => obj._width;
            /// <summary>
            /// Writes the _width backing field directly, so any logic in the Width setter does not
            /// run through this delegate. The setter passed to WidthPropertyDescriptor below does
            /// go through that logic.
            /// </summary>
            private static readonly Action<WebWidgets.TableCell, string> _widthSetter = (obj, val) => obj._width = val;
            /// <summary>
            /// One metadata instance identifies Width everywhere in this file. Serialize passes it
            /// to ShouldSerialize, LoadPropertyAttributes passes it to GetString,
            /// SavePropertyAttributes passes it to ShouldSave and AddAttribute, and the
            /// descriptor's metadata lambda returns it. The arguments are positional and are read
            /// by the PropertyMetadata constructor, so reordering them changes which setting each
            /// one controls; the fourth argument is string.Empty.
            /// </summary>
            public static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata(
                "Width",
                "Width",
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null);
            /// <summary>
            /// Describes Width as a String-typed property. Its metadata lambda ignores the cell and
            /// returns the shared WidthPropertyMetadata. Its getter and setter go through the Width
            /// property, not through the raw field delegates above. The obj =&gt; null lambda
            /// returns null for every cell, and the booleans in PropertyDescriptorInfo are
            /// positional, so their order matters.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<WebWidgets.TableCell> WidthPropertyDescriptor =
                new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<WebWidgets.TableCell>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.String,
                        "Width",
                        "Width",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        true,
                        false,
                        obj => null,
                        null),
                    (WebWidgets.TableCell o) => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val);

            /// <summary>
            /// The debugger steps over this iterator. As an iterator, its body does not run when
            /// the method is called; the type checks and the final fallback call happen only on the
            /// first MoveNext of the returned sequence.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch compares the type argument with one type by exact equality, so a
                // subclass or implementer of a listed type does not match unless it is listed
                // itself. The first matching branch yields its collections and yield break ends
                // the sequence, so at most one branch contributes.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Argument, CustomEventHandler, CustomProperty and several later types appear only
                // in this method, not in the Direct variant. For each of them this method names
                // the child widgets collection alone, while the Direct variant names nothing.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // ExtendedProperty yields ExtendedProperties first and ChildWidgets second, and
                // callers enumerate them in that order. The Direct variant yields only
                // ExtendedProperties for this type, so the ChildWidgets entry is the only
                // difference between the two.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }


                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject is the only type in this method that yields three
                // collections: Metadata from AbstractNonReferenceWidget, then ExtendedProperties,
                // then ChildWidgets. The Direct variant yields the first two and leaves out
                // ChildWidgets.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IIntermediateObjectWithCommands yields only ChildWidgets and is absent from the
                // Direct variant. Because matching is by exact type, asking for it never returns
                // the three collections listed for IIntermediateObject.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // ChildWidgets comes before ExtendedProperties here, the reverse of the
                // ExtendedProperty branch. IObjectWithMetadata and IReferenceableElement below use
                // the same widgets-first order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // ReferenceParameterArgument and the two WebWidgetEvents types that follow are
                // also listed only in this method, each answered with the child widgets collection
                // alone.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Interfaces and widget classes share one list. Because matching is exact,
                // IAbstractTable and the table classes that follow are separate entries, and each
                // must be listed to be found.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Widget classes are listed one by one. A class not named here, for example a new
                // subclass of AbstractSubmitWidget, yields nothing even though its base
                // AbstractSubmitWidget has a branch.
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only when the type argument matched no branch; the sequence then ends
                // empty after this call. A new type that a cell can hold needs its own branch
                // above, or it always lands here.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Uses the same exact-type scheme as GetCollectionsThatMayHaveChildrenOfType, with
            /// fewer types and sometimes fewer collections per type. Every type listed here is also
            /// listed in that method, and its collections here are a subset of the ones there. For
            /// example, ExtendedProperty gives only ExtendedProperties here, but ExtendedProperties
            /// plus ChildWidgets there.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Widget types, whether named by class or by interface, map to ChildWidgets in
                // both methods, so the direct and indirect answers agree for them.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Only the cell's ExtendedProperties collection, without the ChildWidgets entry
                // the other method adds for this type.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Yields Metadata and then ExtendedProperties, without the ChildWidgets entry the
                // other method appends. A caller moving between the two methods for
                // IIntermediateObject sees the first two entries in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                // Two collections in both methods, as with IObjectWithMetadata and
                // IReferenceableElement below; only these three types and IIntermediateObject
                // yield more than one collection here.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Fallback for unlisted types, the same as in the other method; for them the
                // sequence yields nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists the cell's four child collections in a fixed order. TextResources appears only
            /// here: neither type lookup above ever yields it. A search driven by type therefore
            /// never visits it, while a walk over ChildCollections does.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Passes the row on as an IParent&lt;TableCell&gt;. The as cast gives null when the
            /// row does not implement that interface, and the chained constructor then reads
            /// AsAbstractObject from null and throws a NullReferenceException.
            /// </summary>
            public TableCell(WebWidgets.TableRow parent, string name) :
                this(parent as IParent<WebWidgets.TableCell>, name)
            {
            }

            /// <summary>
            /// The base part is built from the parent's AbstractObject view and the name;
            /// OnAfterInit then runs while this cell holds its write lock.
            /// </summary>
            public TableCell(IParent<WebWidgets.TableCell> parent, string name) : base(parent.AsAbstractObject, name)
            {
                // The lock is taken before the try, so the finally releases it only after it has
                // been acquired. If OnAfterInit throws, the lock is still released and the
                // exception propagates out of the constructor.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor runs neither OnAfterInit nor the write lock. Being
            /// private, it can be called only from within TableCell.
            /// </summary>
            private TableCell(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same steps as the public parent-and-name constructor, except that the caller
            /// supplies the object key and it goes to the base constructor with the parent and
            /// name.
            /// </summary>
            [ModelAPIConstructor]
            internal TableCell(IParent<WebWidgets.TableCell> parent, BridaNia.ObjectKeys.ObjectKey key, string name) :
                base(parent.AsAbstractObject, key, name)
            {
                // Same lock-then-try pattern as the public constructor, so neither parent-based
                // constructor runs OnAfterInit without the write lock.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores a cell from undo data. The base reads its own fields first and _width is
            /// read immediately after. The read must stay directly after base(reader) so it lines
            /// up with Serialize, which writes the width right after base.Serialize.
            /// </summary>
            public TableCell(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _width);
            }

            /// <summary>
            /// Base fields are written first, then the width, but only when the writer reports
            /// WidthPropertyMetadata as one to serialize. When ShouldSerialize returns false,
            /// nothing for Width is written.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
            }

            /// <summary>
            /// Base attributes load first. _width is then replaced by whatever the loader returns
            /// for WidthPropertyMetadata, so any value set earlier, for example by OnAfterInit, is
            /// overwritten; the string cast passes a null result through unchanged.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _width = (string)loader.GetString(WidthPropertyMetadata);
            }

            /// <summary>
            /// Base attributes are saved first. The width is then added as an attribute keyed by
            /// WidthPropertyMetadata, only when saver.ShouldSave agrees for this cell; otherwise no
            /// Width attribute is emitted.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
            }

            /// <summary>
            /// Double dispatch: since this is typed as TableCell here, overload resolution picks
            /// the most specific Visit overload on WidgetVisitor that accepts a TableCell. A
            /// visitor therefore receives the cell through that overload rather than through a more
            /// general one.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
        }
    }
}
