/*
 * Declares a single event that carries the footer input's new string value.
 */
using System;

namespace ServiceStudio.Presenter
{
    public interface ITestInputsDataGridPresenter
    {
        event Action<String> DataGridFooterInputValueChanged;
    }
}
