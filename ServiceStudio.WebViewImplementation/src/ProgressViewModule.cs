/*
 * ProgressView is the control that creates a ProgressViewModule as its main module and forwards
 * events, both cancel flags and UpdateProgressInfo to it. The module declares the script path,
 * names, the cancel and getProgressInfo events and the flag values for the ViewModuleContainer
 * base. Calls come in through its Properties object, which raises Cancel or returns a ProgressInfo
 * from GetProgressInfo, while UpdateProgressInfo goes the other way through ExecutionEngine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	public class ProgressView: ExtendedReactView, IProgressViewModule
	{
		public IProgressView View
		{
			get
			{
				// Created on first read and reused afterwards.
				view ??= new ProgressViewAdapter(this);
				return view;
			}
		}
		
		private IProgressView? view;
	
		public ProgressView(): base(new ProgressViewModule())
		{}
	
		protected ProgressViewModule MainModule
		{
			get
			{
				return (ProgressViewModule)base.MainModule;
			}
		}
		
		public event ProgressViewCancelEventHandler? Cancel
		{
			add
			{
				MainModule.Cancel += value;
			}
			remove
			{
				MainModule.Cancel -= value;
			}
		}
		
		public event ProgressViewGetProgressInfoEventHandler? GetProgressInfo
		{
			add
			{
				MainModule.GetProgressInfo += value;
			}
			remove
			{
				MainModule.GetProgressInfo -= value;
			}
		}

		public bool IsCancelVisible
		{
			get
			{
				return MainModule.IsCancelVisible;
			}
			set
			{
				MainModule.IsCancelVisible = value;
			}
		}

		public bool IsCancelEnabled
		{
			get
			{
				return MainModule.IsCancelEnabled;
			}
			set
			{
				MainModule.IsCancelEnabled = value;
			}
		}

		public void UpdateProgressInfo()
		{
			MainModule.UpdateProgressInfo();
		}
	}
	
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IProgressViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IProgressViewModule
	{
	}

	public class ProgressViewModule: ViewModuleContainer, IProgressViewModuleReact, IProgressViewModule
	{
		public virtual IProgressView View
		{
			get
			{
				return GetViewAdapter("");
			}
		}
		
		[SuppressMessage("Microsoft.Design", "CA1024", Justification="Follow the same strategy used in the HTMLView module")]
		internal IProgressView GetViewAdapter(string? viewName)
		{
			// The first call fixes the adapter's name; View passes "", so once View is read every
			// later GetViewAdapter call gets that same adapter whatever name it passes.
			view ??= new ProgressViewAdapter(this, viewName);
			return view;
		}
	
		private IProgressView? view;
		
		public event ProgressViewCancelEventHandler? Cancel;
		public event ProgressViewGetProgressInfoEventHandler? GetProgressInfo;

		/// <summary>
		/// Both flags start false and are sent to the script as isCancelVisible and isCancelEnabled
		/// by PropertiesValues.
		/// </summary>
		public bool IsCancelVisible { get; set; }

		public bool IsCancelEnabled { get; set; }

		public void UpdateProgressInfo()
		{
			// Calls the script-side method updateProgressInfo through the base's ExecutionEngine;
			// nothing is returned here.
			ExecutionEngine.ExecuteMethod(this, "updateProgressInfo");
		}

		protected override string MainJsSource
		{
			get
			{
				return "/ServiceStudio.WebViewImplementation/Generated/Progress.view.js";
			}
		}
		
		protected override string NativeObjectName
		{
			get
			{
				return "Progress";
			}
		}
		
		protected override string ModuleName
		{
			get
			{
				return "Progress.view";
			}
		}
		
		protected override object CreateNativeObject()
		{
			return new Properties(this);
		}
		
		protected override string[] Events
		{
			get
			{
				// Each name matches a Properties method with its first letter lowercased, so
				// adding an event needs both entries.
				return new string[]{ "cancel", "getProgressInfo" };
			}
		}
		
		protected override KeyValuePair<string, object?>[] PropertiesValues
		{
			get
			{
				return new KeyValuePair<string, object?>[]{ new KeyValuePair<string, object?>("isCancelVisible", IsCancelVisible), new KeyValuePair<string, object?>("isCancelEnabled", IsCancelEnabled) };
			}
		}
		
		private class Properties: IProperties
		{
			protected ProgressViewModule Owner
			{
				get;
			}
		
			public Properties(ProgressViewModule owner)
			{
				Owner = owner;
			}
		
			public void Cancel()
			{
				Owner.Cancel?.Invoke();
			}
			
			public ProgressInfo GetProgressInfo()
			{
				// Returns the last subscriber's result when several are attached, as with any
				// multicast delegate, and default(ProgressInfo) when none are.
				return Owner.GetProgressInfo?.Invoke() ?? default;
			}
		}
	
		internal interface IProperties
		{
			void Cancel();
			ProgressInfo GetProgressInfo();
		}
	}
}
