/*
 * Declares the contract for an expression editor. It has events for tab changes, description,
 * status, operator buttons and dimensions, a like-button visibility flag, and refresh commands for
 * description and status. It also holds a language input submodule and a scope tree submodule.
 */
namespace ServiceStudio.View
{
    public interface IExpressionEditorViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IExpressionEditorView View { get; }

        event ExpressionEditorViewTabChangedEventHandler TabChanged;
        event ExpressionEditorViewGetDescriptionEventHandler GetDescription;
        event ExpressionEditorViewGetStatusEventHandler GetStatus;
        event ExpressionEditorViewOperatorButtonClickEventHandler OperatorButtonClick;
        /// <summary>
        /// Dimensions are queried by GetDimensions and reported back by
        /// ExpressionEditorDimensionsChanged.
        /// </summary>
        event ExpressionEditorViewGetDimensionsEventHandler GetDimensions;
        event ExpressionEditorViewExpressionEditorDimensionsChangedEventHandler ExpressionEditorDimensionsChanged;

        /// <summary>
        /// Only visibility of the like button is settable.
        /// </summary>
        bool LikeButtonVisible { get; set; }
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshDescription();
        void RefreshStatus();
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        ILanguageInputViewModule LanguageInput { get; }
        ITreeViewModule ScopeTree { get; }
    }
}
