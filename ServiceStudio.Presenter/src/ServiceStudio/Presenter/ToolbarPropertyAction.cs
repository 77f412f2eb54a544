/*
 * Holds one toolbar action's settings as a mutable IPropertyAction: tooltip text, icon, three
 * hover and add-or-expand flags, and a callback that takes a PresenterContext. Each property reads
 * and writes its own backing field without checks, so any value, null included, is stored as
 * given, and nothing here invokes the callback.
 */
using System;
using System.Collections.Concurrent;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.Presenter;

namespace ServiceStudio.Presenter
{
	internal sealed class ToolbarPropertyAction : ServiceStudio.View.IPropertyAction
	{
		private string toolTip;
		private ServiceStudio.Model.Icon icon;
		private bool showIconOnlyOnHover;
		private bool isAddOrExpandAction;
		private bool showAddOrExpandActionOnHover;
		/// <summary>
		/// Null until assigned, since the class declares no constructor that sets it.
		/// </summary>
		private System.Action<ServiceStudio.Presenter.PresenterContext> action;
		public string ToolTip
		{
			get
			{
				return toolTip;
			}
			set
			{
				toolTip = value;
			}
		}

		public ServiceStudio.Model.Icon Icon
		{
			get
			{
				return icon;
			}
			set
			{
				icon = value;
			}
		}

		public bool ShowIconOnlyOnHover
		{
			get
			{
				return showIconOnlyOnHover;
			}
			set
			{
				showIconOnlyOnHover = value;
			}
		}

		public bool IsAddOrExpandAction
		{
			get
			{
				return isAddOrExpandAction;
			}
			set
			{
				isAddOrExpandAction = value;
			}
		}

		public bool ShowAddOrExpandActionOnHover
		{
			get
			{
				return showAddOrExpandActionOnHover;
			}
			set
			{
				showAddOrExpandActionOnHover = value;
			}
		}

		public System.Action<ServiceStudio.Presenter.PresenterContext> Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}
	}
}
