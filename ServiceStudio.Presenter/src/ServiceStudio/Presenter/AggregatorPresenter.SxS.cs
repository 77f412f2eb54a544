using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using System;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport
    {
        /// <summary>
        /// Holds the publish settings of this aggregator: selected areas and branch, owner application and the
        /// PTA entry points.
        /// </summary>
        private class ContextState : IPublishInfoProvider, IDisposable
        {
            /// <summary>
            /// This specific Aggregator Presenter.
            /// </summary>
            private readonly AggregatorPresenter presenter;

            /// <summary>
            /// The PTA entry points specific to this aggregator.
            /// </summary>
            private readonly PTAEntryPointsList entryPoints;

            /// <summary>
            /// The area that will be published.
            /// </summary>
            private string publishArea;

            /// <summary>
            /// The selected area.
            /// </summary>
            private string selectedArea;

            /// <summary>
            /// The selected branch.
            /// </summary>
            private string selectedBranch;

            /// <summary>
            /// When this pertains to a PTA, this variable tells what the selected application name is (Owner
            /// application Name)
            /// </summary>
            private string ownerApplicationName;

            /// <summary>
            /// When this pertains to a PTA, this variable tells what the selected application Key is (Owner
            /// application Key)
            /// </summary>
            private ObjectKey ownerApplicationKey;

            /// <summary>
            /// Tells whether the selected e-space is published from a PTA or not.
            /// </summary>
            private bool usingPta;

            /// <summary>
            /// In the publish page of the manual merge wizard, if the destination e-space contains new entry points,
            /// we display a message notifying the user that those entry points will have their APIs overridden. This
            /// option controls whether we want to automatically select the override checkbox or not.
            /// </summary>
            private bool autoSelectOverride;

            /// <summary>
            /// The selected personal area.
            /// </summary>
            public string PersonalArea { get; }

            /// <summary>
            /// Owned by this state and disposed with it.
            /// </summary>
            public PTAEntryPointsList EntryPoints => entryPoints;

            /// <summary>
            /// Constructs a new instance of this class.
            /// </summary>
            /// <param name="presenter">The Aggregator Presenter associated with this state.</param>
            public ContextState(AggregatorPresenter presenter)
            {
                this.presenter = presenter;
                // The entry point list uses the presenter's server communications, so that field
                // must be set before this state is built.
                this.entryPoints = new PTAEntryPointsList(presenter.serverCommunications);
            }

            /// <summary>
            /// The selected area. It updates with the next publish or merge once changed.
            /// </summary>
            public string SelectedArea
            {
                get => this.selectedArea;
                set => this.selectedArea = value;
            }

            /// <summary>
            /// The selected branch. It updates with the next publish or merge once changed.
            /// </summary>
            public string SelectedBranch
            {
                get => this.selectedBranch;
                set => this.selectedBranch = value;
            }

            /// <summary>
            /// The selected area that will be published.
            /// </summary>
            public string SelectedPublishArea => this.publishArea;

            /// <summary>
            /// Sets the current area being used on the Publish Editor
            /// </summary>
            /// <param name="area">The selected area</param>
            public void SetCurrentPublishArea(string area)
            {
                // Kept apart from SelectedArea; setting one never changes the other.
                this.publishArea = area;
            }

            /// <summary>
            /// When this pertains to a PTA, this variable tells what the selected application name is (Owner
            /// application Name)
            /// </summary>
            public string OwnerApplicationName
            {
                get => this.ownerApplicationName;
                set
                {
                    // The view is refreshed only when the name actually changes, so setting the
                    // same value again does not trigger a redraw.
                    if (value != this.ownerApplicationName)
                    {
                        this.ownerApplicationName = value;
                        this.presenter.refreshController.RefreshView2(null);
                    }
                }
            }

            /// <summary>
            /// When this pertains to a PTA, this variable tells what the selected application Key is (Owner
            /// application Key)
            /// </summary>
            public ObjectKey OwnerApplicationKey
            {
                get => this.ownerApplicationKey;
                set {
                    // The key is also copied into the presenter's telemetry parameters; a null key
                    // stores a null value there.
                    this.ownerApplicationKey = value;
                    presenter.telemetryParameters[TelemetryConstants.Parameters.PtaOwnerApplicationKey] =
                        value?.ToString();
                }
            }

            /// <summary>
            /// Allows determining if this module is being used by a PTA for publish.
            /// </summary>
            public bool IsUsingPTA
            {
                get => this.usingPta;
                set => this.usingPta = value;
            }

            /// <summary>
            /// In the publish page of the manual merge wizard, if the destination e-space contains new entry points,
            /// we display a message notifying the user that those entry points will have their APIs overridden. This
            /// option controls whether we want to automatically select the override checkbox or not.
            /// </summary>
            public bool AutomaticSelectOverrideInMerge
            {
                get => this.autoSelectOverride;
                set => this.autoSelectOverride = value;
            }

            /// <summary>
            /// @see <see cref="IDisposable"/>
            /// </summary>
            public void Dispose()
            {
                this.entryPoints.Dispose();
            }
        }
    }
}
