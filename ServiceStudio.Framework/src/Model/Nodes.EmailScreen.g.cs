using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;

using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web;

using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using BridaNia.FrameworkExtensions;
using PluginAPI = ServiceStudio.PluginAPI;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.UI.IEmail, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IInputParametersProvider
        {

            #region Children Collections

            public static System.Collections.Generic.IEnumerable<CollectionMetadata> GetMetadataOfRelevantCollectionTypeForField<Type>()
            {
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public static System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionMetadataForTranslationsExport()
            {
                yield return TextResourcesCollectionMetadata;

                yield return InputParametersCollectionMetadata;

                yield return ExtendedPropertiesCollectionMetadata;

                yield return PreparationCollectionMetadata;

                yield return StyleSheetCollectionMetadata;

                yield return WidgetsCollectionMetadata;

                yield return LocalVariablesCollectionMetadata;

                yield return MetadataCollectionMetadata;

                yield return LinksCollectionMetadata;

                yield return SubjectCollectionMetadata;

            }
            #endregion

        }
    }
}
