/*
 * Exposes a preferences component through the IPreferencesView contract without holding any state
 * of its own. Every event accessor and the RefreshDefaultInfo call cast the Component supplied by
 * the ViewAdapter base to IPreferencesViewModule and forward to it, so handlers attached here live
 * on that component and are raised by it. The adapter can be built around a PreferencesView
 * control or around a module with an optional view name, and the name the base keeps is what
 * IWebView.ViewName later reports.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// Adapts the module type IPreferencesViewModuleReact for callers that only know
	/// IPreferencesView; it adds no settings, validation or buffering of its own.
	/// </summary>
	internal class PreferencesViewAdapter: ViewAdapter<IPreferencesViewModuleReact>, IPreferencesView
	{
		/// <summary>
		/// Wraps an existing PreferencesView control and passes it straight to the base, which
		/// supplies the Component that every member below casts.
		/// </summary>
		public PreferencesViewAdapter(PreferencesView view): base(view)
		{}
		
		/// <summary>
		/// Used when a module is given without a control; the optional viewName, null by default,
		/// is handed to the base together with the module, and IWebView.ViewName reads it back from
		/// there.
		/// </summary>
		public PreferencesViewAdapter(IPreferencesViewModuleReact module, string? viewName = null): base(module, viewName)
		{}
		
		/// <summary>
		/// Returns the adapter itself, so View.View is the same object and subscriptions made
		/// through either reach the same component.
		/// </summary>
		public IPreferencesView View
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Each event here follows one pattern: add and remove cast Component to
		/// IPreferencesViewModule and attach or detach the handler on it, so an unsubscribe only
		/// takes effect when it passes the same delegate that was added, and a Component that does
		/// not implement that interface makes the cast throw InvalidCastException.
		/// </summary>
		public event PreferencesViewShortTimeoutChangedEventHandler? ShortTimeoutChanged
		{
			add
			{
				((IPreferencesViewModule)Component).ShortTimeoutChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ShortTimeoutChanged -= value;
			}
		}
		
		public event PreferencesViewLongTimeoutChangedEventHandler? LongTimeoutChanged
		{
			add
			{
				((IPreferencesViewModule)Component).LongTimeoutChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).LongTimeoutChanged -= value;
			}
		}
		
		public event PreferencesViewAutoConnectToLastServerToggledEventHandler? AutoConnectToLastServerToggled
		{
			add
			{
				((IPreferencesViewModule)Component).AutoConnectToLastServerToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).AutoConnectToLastServerToggled -= value;
			}
		}
		
		public event PreferencesViewUseShortRequestConnectionToggledEventHandler? UseShortRequestConnectionToggled
		{
			add
			{
				((IPreferencesViewModule)Component).UseShortRequestConnectionToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).UseShortRequestConnectionToggled -= value;
			}
		}
		
		public event PreferencesViewUseProxyAuthenticationToggledEventHandler? UseProxyAuthenticationToggled
		{
			add
			{
				((IPreferencesViewModule)Component).UseProxyAuthenticationToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).UseProxyAuthenticationToggled -= value;
			}
		}
		
		public event PreferencesViewUsernameChangedEventHandler? UsernameChanged
		{
			add
			{
				((IPreferencesViewModule)Component).UsernameChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).UsernameChanged -= value;
			}
		}
		
		public event PreferencesViewPasswordChangedEventHandler? PasswordChanged
		{
			add
			{
				((IPreferencesViewModule)Component).PasswordChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).PasswordChanged -= value;
			}
		}
		
		public event PreferencesViewRowsLimitChangedEventHandler? RowsLimitChanged
		{
			add
			{
				((IPreferencesViewModule)Component).RowsLimitChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).RowsLimitChanged -= value;
			}
		}
		
		public event PreferencesViewAutoRefreshToggledEventHandler? AutoRefreshToggled
		{
			add
			{
				((IPreferencesViewModule)Component).AutoRefreshToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).AutoRefreshToggled -= value;
			}
		}
		
		public event PreferencesViewUserIsSubscribedToCSATToggledEventHandler? UserIsSubscribedToCSATToggled
		{
			add
			{
				((IPreferencesViewModule)Component).UserIsSubscribedToCSATToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).UserIsSubscribedToCSATToggled -= value;
			}
		}

		public event PreferencesViewAcceptShareSubmitFeedbackToggledEventHandler? AcceptShareSubmitFeedbackToggled
		{
			add
			{
				((IPreferencesViewModule)Component).AcceptShareSubmitFeedbackToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).AcceptShareSubmitFeedbackToggled -= value;
			}
		}

		public event PreferencesViewForgeNotificationsToggledEventHandler? ForgeNotificationsToggled
		{
			add
			{
				((IPreferencesViewModule)Component).ForgeNotificationsToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ForgeNotificationsToggled -= value;
			}
		}
		
		public event PreferencesViewAutoUpdateToggledEventHandler? AutoUpdateToggled
		{
			add
			{
				((IPreferencesViewModule)Component).AutoUpdateToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).AutoUpdateToggled -= value;
			}
		}
		
		public event PreferencesViewShowAllApplicationsToggledEventHandler? ShowAllApplicationsToggled
		{
			add
			{
				((IPreferencesViewModule)Component).ShowAllApplicationsToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ShowAllApplicationsToggled -= value;
			}
		}
		
		public event PreferencesViewShowAIFlowAssistantToggledEventHandler? ShowAIFlowAssistantToggled
		{
			add
			{
				((IPreferencesViewModule)Component).ShowAIFlowAssistantToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ShowAIFlowAssistantToggled -= value;
			}
		}
		
		public event PreferencesViewShowDataManipulationAssistantToggledEventHandler? ShowDataManipulationAssistantToggled
		{
			add
			{
				((IPreferencesViewModule)Component).ShowDataManipulationAssistantToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ShowDataManipulationAssistantToggled -= value;
			}
		}
		
		public event PreferencesViewNotificationSoundEnabledToggledEventHandler? NotificationSoundEnabledToggled
		{
			add
			{
				((IPreferencesViewModule)Component).NotificationSoundEnabledToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).NotificationSoundEnabledToggled -= value;
			}
		}
		
		public event PreferencesViewToastNotificationEnabledToggledEventHandler? ToastNotificationEnabledToggled
		{
			add
			{
				((IPreferencesViewModule)Component).ToastNotificationEnabledToggled += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ToastNotificationEnabledToggled -= value;
			}
		}
		
		/// <summary>
		/// Apply, Cancel and Restore clicks reach subscribers only through the component's events;
		/// the adapter does not read or store any of the preference values that the events above
		/// report.
		/// </summary>
		public event PreferencesViewApplyButtonClickedEventHandler? ApplyButtonClicked
		{
			add
			{
				((IPreferencesViewModule)Component).ApplyButtonClicked += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).ApplyButtonClicked -= value;
			}
		}

		public event PreferencesViewCancelButtonClickedEventHandler? CancelButtonClicked
		{
			add
			{
				((IPreferencesViewModule)Component).CancelButtonClicked += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).CancelButtonClicked -= value;
			}
		}
		
		public event PreferencesViewRestoreButtonClickedEventHandler? RestoreButtonClicked
		{
			add
			{
				((IPreferencesViewModule)Component).RestoreButtonClicked += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).RestoreButtonClicked -= value;
			}
		}
		
		public event PreferencesViewRequestedThemeChangedEventHandler? RequestedThemeChanged
		{
			add
			{
				((IPreferencesViewModule)Component).RequestedThemeChanged += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).RequestedThemeChanged -= value;
			}
		}
		
		public event PreferencesViewGetInitialPreferencesInfoEventHandler? GetInitialPreferencesInfo
		{
			add
			{
				((IPreferencesViewModule)Component).GetInitialPreferencesInfo += value;
			}
			remove
			{
				((IPreferencesViewModule)Component).GetInitialPreferencesInfo -= value;
			}
		}
		
		/// <summary>
		/// Forwards the request to the component with no arguments; what is refreshed is decided by
		/// the component, not here.
		/// </summary>
		public void RefreshDefaultInfo()
		{
			((IPreferencesViewModule)Component).RefreshDefaultInfo();
		}
		
		/// <summary>
		/// Explicit IWebView implementation, reachable only through an IWebView reference; the
		/// null-forgiving operator silences the nullable warning but returns whatever the base
		/// holds, so a null name given to the module constructor comes back as null if the base
		/// keeps it unchanged.
		/// </summary>
		string IWebView.ViewName
		{
			get
			{
				return ViewName!;
			}
		}
	}
}
