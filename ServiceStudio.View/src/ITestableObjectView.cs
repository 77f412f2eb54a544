/*
 * Standalone editor view with selectable query-editor tabs, a create-test-case button, and a way
 * to show test output.
 */
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.View
{
    public interface ITestableObjectView : IStandaloneEditorView
    {
        event Action SelectedTabChanged;

        QueryEditorTab SelectedTab { get; set; }

        bool CreateTestCaseButtonIsVisible { set; }

        event Action CreateTestCaseButtonClick;

        void ShowTestOutput();
    }
}
