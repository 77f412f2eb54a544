/*
 * Declares the contract for the debugger start tab. It has events for the error message, start
 * state, tab info, a documentation link, the start button and the open-in-browser checkbox. Its
 * commands refresh or clear those items. Two select-item submodules are exposed for the entry
 * module and the target.
 */
namespace ServiceStudio.View
{
    public interface IDebuggerStartTabViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDebuggerStartTabView View { get; }

        /// <summary>
        /// GetErrorMessage pairs with RefreshErrorMessage and ClearErrorMessage below.
        /// </summary>
        event DebuggerStartTabViewGetErrorMessageEventHandler GetErrorMessage;
        event DebuggerStartTabViewDebuggerDocLinkClickedEventHandler DebuggerDocLinkClicked;
        event DebuggerStartTabViewStartDebuggerClickedEventHandler StartDebuggerClicked;
        /// <summary>
        /// GetIsStartDebuggerDisabled pairs with RefreshIsStartDebuggerDisabled, and
        /// GetDebuggerStartTabInfo pairs with RefreshDebuggerStartTabInfo.
        /// </summary>
        event DebuggerStartTabViewGetIsStartDebuggerDisabledEventHandler GetIsStartDebuggerDisabled;
        event DebuggerStartTabViewGetDebuggerStartTabInfoEventHandler GetDebuggerStartTabInfo;
        event DebuggerStartTabViewOpenInBrowserCheckedChangedEventHandler OpenInBrowserCheckedChanged;
        
        /// <summary>
        /// The checkbox state is a settable property, and OpenInBrowserCheckedChanged is its change
        /// event.
        /// </summary>
        bool OpenInBrowserChecked { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void SetEspaceTypeIsNewRuntime(bool isNewRuntime);
        void RefreshErrorMessage();
        void ClearErrorMessage();
        void RefreshIsStartDebuggerDisabled();
        void RefreshDebuggerStartTabInfo();
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        ISelectItemViewModule SelectEntryModuleView { get; }
        ISelectItemViewModule SelectTargetView { get; }
    }
}
