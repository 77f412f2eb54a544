/*
 * Exposes a tree editor presenter. The generic variant hides that property with a typed
 * ITreeEditorPresenter<ObjectType> limited to class command targets.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithTreeEditorPresenter : IPresenter
    {
        ITreeEditorPresenter TreePresenter { get; }
    }

	public interface IPresenterWithTreeEditorPresenter<ObjectType> : IPresenterWithTreeEditorPresenter where ObjectType : class, ICommandTarget
	{
		new ITreeEditorPresenter<ObjectType> TreePresenter { get; }
	}
}
