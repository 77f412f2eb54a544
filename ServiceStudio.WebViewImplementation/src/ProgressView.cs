/*
 * Holds the progress dialog's settings and the adapter that presents a progress component as
 * IProgressView. The adapter forwards the Cancel and GetProgressInfo events, the IsCancelVisible
 * and IsCancelEnabled flags and UpdateProgressInfo to Component cast as IProgressViewModule,
 * keeping no state itself.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// Each override returns a constant, so every progress dialog gets the same settings; changing
	/// one here changes all of them.
	/// </summary>
	internal class ProgressViewDialogConfiguration: DialogConfiguration
	{
		public override int Width
		{
			get
			{
				return 510;
			}
		}
		
		public override bool ShowClose
		{
			get
			{
				return false;
			}
		}
		
		public override bool ShowDelayed
		{
			get
			{
				return true;
			}
		}
		
		public override bool InheritsCursor
		{
			get
			{
				return false;
			}
		}
		
		public override bool IsTemporary
		{
			get
			{
				return true;
			}
		}
		
		public override bool AutoHideWhenChildModalDialogsShown
		{
			get
			{
				return true;
			}
		}
		
		public override bool PausesParentViewExecution
		{
			get
			{
				return false;
			}
		}
		
		public override bool FlushPendingOperations
		{
			get
			{
				return true;
			}
		}
	}
	
	internal class ProgressViewAdapter: ViewAdapter<IProgressViewModuleReact>, IProgressView
	{
		public ProgressViewAdapter(ProgressView view): base(view)
		{}
		
		public ProgressViewAdapter(IProgressViewModuleReact module, string? viewName = null): base(module, viewName)
		{}
		
		public IProgressView View
		{
			get
			{
				return this;
			}
		}
		
		public event ProgressViewCancelEventHandler? Cancel
		{
			add
			{
				((IProgressViewModule)Component).Cancel += value;
			}
			remove
			{
				((IProgressViewModule)Component).Cancel -= value;
			}
		}
		
		public event ProgressViewGetProgressInfoEventHandler? GetProgressInfo
		{
			add
			{
				((IProgressViewModule)Component).GetProgressInfo += value;
			}
			remove
			{
				((IProgressViewModule)Component).GetProgressInfo -= value;
			}
		}
		
		/// <summary>
		/// Get and set go straight to the component, so a value set here is what the component's
		/// IsCancelVisible returns; the same holds for IsCancelEnabled below.
		/// </summary>
		public bool IsCancelVisible
		{
			get
			{
				return ((IProgressViewModule)Component).IsCancelVisible;
			}
			set
			{
				((IProgressViewModule)Component).IsCancelVisible = value;
			}
		}
		
		public bool IsCancelEnabled
		{
			get
			{
				return ((IProgressViewModule)Component).IsCancelEnabled;
			}
			set
			{
				((IProgressViewModule)Component).IsCancelEnabled = value;
			}
		}
		
		/// <summary>
		/// Forwards to the component's UpdateProgressInfo, which, when the component is a
		/// ProgressViewModule, asks the script side to run updateProgressInfo.
		/// </summary>
		public void UpdateProgressInfo()
		{
			((IProgressViewModule)Component).UpdateProgressInfo();
		}
		
		string IWebView.ViewName
		{
			get
			{
				return ViewName!;
			}
		}
	}
}
