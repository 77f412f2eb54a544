using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport
    {
        private partial class CaptionUpdater
        {
            /// <summary>
            /// Stores a reference to the aggregator presenter
            /// </summary>
            private readonly AggregatorPresenter presenter;

            /// <summary>
            /// Not read by the method shown.
            /// </summary>
            private string iconName;

            /// <summary>
            /// Initializes the parameters of the class.
            /// </summary>
            /// <param name="presenter">The aggregator presenter.</param>
            public CaptionUpdater(AggregatorPresenter presenter)
            {
                this.presenter = presenter;
            }

            /// <summary>
            /// Returns the icon that corresponds to the current state.
            /// </summary>
            /// <returns>The icon</returns>
            private Icon ResolveIcon(bool? isSelected = null)
            {
                // The PTA icon only shows when the module is published from a PTA and PTA
                // versioning is enabled; this check comes before the selection state.
                if (this.presenter.contextState.IsUsingPTA && PresenterExtensions.IsPTAVersioningEnabled(this.presenter))
                {
                    return ModelExtensions.ToIcon("PTA");
                }

                // When isSelected is null, or this presenter is the selected top-level one, the
                // result is an empty icon.
                if (isSelected != null && this.presenter.GetAggregatorWindow().SelectedTopLevelPresenter != this.presenter)
                {
                    return isSelected.Value ? ModelExtensions.ToIcon("PTASelected") : ModelExtensions.ToIcon("PTAActive");
                }

                return Icon.Empty;
            }
        }
    }
}
