// Marker interfaces that base lists name and that are declared nowhere else (most of them in the base list of
// NRNodes.WebScreen, Model/Screen.cs; the others say where); no code in this project reads them for members or
// tests for them.
namespace ServiceStudio.Model
{
    public interface IReferenceObjectReferredInLightweightExpressions { } // ReferenceImage.cs
    public interface ICustomObjectWithEventHandlersAndTextResources { } // NRWebWidgets.ReferenceCustomWidget.cs
    public interface IWidgetWithExtendedChildren<T> { } // NRWebWidgets.ReferenceText.cs
    public interface ISSChildrenProvider<T> { } // AbstractDataTable.Generated.cs
    public interface IElementContainer { }
    public interface IOutlinedObject { }
    public interface IActivityListWithPropertyAffinity { }
    public interface IScreenElement { }
    public interface ISatisfyDependency { }
    public interface ISingleActionExecutorSource { }
    public interface ISinglePreRunnerExecutorSource { }
    public interface ISingleRunnerExecutorSource { }
    public interface IEventHandlersProvider { }
    public interface ISingleUserInputs { }
    public interface ISingleLocalVariableProvider { }
    public interface ISingleExceptionHandler { }
    public interface IBPECreator { }
    public interface IPermissionTarget { }
    public interface IOutlinedContainer { }
    public interface IButtonContainer { }
    public interface INodeWithOverridableLabel { }
    public interface IWebScreenOrBlock { }
    public interface IInputParametersContainer { }
    public interface IObjectWithConnectionRelativePath { }
    public interface IWidgetsParent { }
    public interface IMobileWindowOrScreen { }
    public interface IRenderInFlyout { }
    public interface IRefactorableName { }
    public interface ITitleExpressionProvider { }
    public interface IDynamicTitlesTarget { }
    public interface IVariablesTarget { }
    public interface ITableSelectTarget { }
    public interface ILogicWithAttachments { }
    public interface IExpressionTarget { }
    public interface ILocaleVariableProvider { }

    // Marker interfaces that the base list of Nodes.Comment (Model/Comment.NodeComment.cs) names and that are declared nowhere else.
    public interface ICommentNodeInternal { }
    public interface IObjectWithChangeTrackingInternal { }
    public interface IObjectWithIdentifierInternal { }

    // Marker interface that the base list of Nodes.DataSet (Model/DataSet.cs, Model/Nodes.DataSet.cs) names.
    public interface IDataSetInternal { }
}

namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceParameterArgument { } // ReferenceParameterArgument.cs
    public interface IActionWithProxy { } // ReferenceServiceAPIMethod.cs
    public interface IObjectWithCustomScopeParent { } // NRWebWidgets.WebBlockInstanceAndTopLevelWidgetScopes.cs
    public interface IGlobalClientAction { } // AbstractClientActionFlow.AbstractSystemClientAction.cs; tested with "is" in NRNodes.Email.cs and NameClashHandler.cs, like IGlobalServerAction
    public interface ICustomEventHandler { } // CustomEventHandler.cs
    public interface IExecuteScriptActionConsumerBehavior : IInputParametersConsumerSupportingGenericTypes { } // ExecuteScriptAction.cs: a script action call is the consumer whose generic outputs follow its arguments (ScriptActionCallback.cs, ScopeUtils)
    public interface ISiblingCreationSource { } // GenericInputParameter.KindCopyableProperties.cs (parameter type of GetCopyablePropertiesOf, never read)
    public interface IRecordListToExcelTarget { } // RecordListToExcel.GetCollectionsMetadataForType.cs (typeof test)
    public interface ISMSPropertiesReferer { } // SMSPattern.cs
}

namespace ServiceStudio.Model.SuppressErrors
{
    public interface ISingleErrorSuppressorsContainer { }
    public interface IAstErrorSuppressorsContainer { }
    public interface INodeWithErrorSuppressors { }
    public interface ISingleErrorSuppressorProvider { }
    public interface IModelStateErrorSuppressor { }
}

namespace ServiceStudio.Model.UndoMapping
{
    public interface ITrackableObject { }
}
