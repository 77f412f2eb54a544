/*
 * Adds locale refresh and custom telemetry parameters to the data grid presenter for
 * TranslationEntry rows.
 */
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.TranslationsEditor;

public interface ITranslationsEditorDataGridPresenter:IDataGridEditorPresenter<TranslationEntry> {
    void RefreshLocale();

    TelemetryParameters GetCustomTelemetryData();
}
