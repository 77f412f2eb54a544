/*
 * Maps a requested element type to the metadata of the collections on an email screen that may
 * hold elements of that type, so a caller can learn which collections to search for, say,
 * variables or widgets. The generic method runs a chain of exact type tests, and the first test
 * that matches yields a fixed list of collection metadata taken from static members of this class
 * and its base node classes. Because it is an iterator, it does no work until the result is
 * enumerated, and each new enumeration runs the tests again. A type that matches no test is passed
 * to a check on the shared abstract object type, and this method yields nothing for it.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using SkiaSharp;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        [XmlExtendedType("EmailScreen")]
        public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.UI.IEmail
        {
            /// <summary>
            /// Returns a lazy sequence, so neither the type tests nor the call in the final branch
            /// run until a caller starts enumerating. The tests compare exact Type objects with ==.
            /// A class derived from a listed type, or an interface not named here, does not match
            /// its base entry and falls to the final branch. For example, asking with Type set to
            /// IWidget yields only the widgets collection, while a subclass of AbstractWidget that
            /// isn't named here yields nothing from this method.
            /// </summary>
            public IEnumerable<CollectionMetadata> ModelCollectionsThatMayContain<Type>()
            {
                // Branches are tested from top to bottom and at most one runs, so each call yields
                // a single branch's list, and no metadata appears twice within a branch. The order
                // of the yields differs between branches (compare the variable branch with the
                // metadata branch), so a caller that relies on position should not assume one
                // order across types.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    // Style sheets are looked for only in the style sheet collection declared on
                    // the web content base. The WebStyleSheet branch further down yields this same
                    // single entry.
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables may be found in three places: local variables from the content
                    // node base, this screen's own input parameters, and the widgets collection.
                    // Asking with AbstractVariable therefore yields three entries, with local
                    // variables first.
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // From here through the client-side event and custom widget branches, most
                    // widget-related and property-related types map to the widgets collection
                    // alone. A new type held only in widgets would take a branch of this same
                    // one-line shape.
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // The parameter-like types (this interface, IInputParameter, IParameter and
                    // AbstractInputParameter) yield the screen's input parameters first and then
                    // the widgets collection, giving two entries each.
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // This is the widest branch, with six entries, and the only one that yields
                    // the metadata collection from the content node base. Its order is metadata,
                    // style sheets, links, local variables, input parameters, widgets.
                    yield return NRNodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change-tracked objects may be in four collections. Links and metadata are
                    // not among them, unlike the intermediate-object branch above.
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // This branch has five entries, and it yields the widgets collection before
                    // input parameters. That is the reverse of the order used by the
                    // change-tracking and default-value branches.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // The branches for properties referred by name, writable names,
                    // referred-by-name and watchable types share one set in one order: local
                    // variables, widgets, input parameters.
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Referenceable elements leave out local variables but include style sheets,
                    // giving three entries: style sheets, widgets, input parameters.
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // This yields the same three entries in the same order as the
                    // AbstractVariable, default-value and type-property branches: local variables,
                    // input parameters, widgets.
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Navigation))
                {
                    // Navigation links are looked for only in the links collection inherited from
                    // the base node. This branch and the two style sheet branches are the only
                    // ones that leave out the widgets collection.
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return NRNodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else
                {
                    // Reached for any type not named above; the call receives the unmatched Type
                    // and runs only once enumeration begins. If it returns, the sequence ends with
                    // no elements, so an unlisted type gives an empty result rather than a default
                    // collection.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }

}
