/*
 * Declares a UI editor presenter that combines drag-drop automation and selection support with a
 * settable multi-device size.
 */
using ServiceStudio.Common;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
	public interface IUIEditorPresenter : IPresenterWithDragDropAutomationProvider, IEditorWithSelectionPresenter
	{
		MultiDeviceSize MultiDeviceSize { get; set; }
	}
}
