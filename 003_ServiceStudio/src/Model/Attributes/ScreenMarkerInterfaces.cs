// Marker interfaces that the base list of NRNodes.WebScreen (Model/Screen.cs) names and that are
// declared nowhere else; no code in this project reads them for members or tests for them.
namespace ServiceStudio.Model
{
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
