/*
 * Gathers find results into a public list: the search passes each hit to AddItem, then reports the
 * end once through NotifyFindCompleted, which sets IsCompleted.
 */
#nullable disable
using System;
using ServiceStudio.Presenter.Commands;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Presenter
{
	[DoNotObfuscateType]
	sealed class FindResultsCollector : ServiceStudio.Presenter.IFindResultsHolder
	{
		public bool IsCompleted
		{
			get { return isCompleted; }
			set { isCompleted = value; }
		}

		void IFindResultsHolder.NotifyFindCompleted()
		{
			// Completion must be reported only once; a second call trips this debug check.
			DebugExtensions.MustBeFalse(this.IsCompleted);
			this.IsCompleted = true;
			return;
		}

		void IFindResultsHolder.NotifyFindStopped()
		{
			// Stopping is unsupported here: SupportsCancel returns false, and any stop
			// notification throws.
			throw new InvalidOperationException();
		}

		void IFindResultsHolder.AddItem(ServiceStudio.Presenter.Commands.FindResult result)
		{
			this.Results.Add(result);
			return;
		}

		bool IFindResultsHolder.SupportsCancel
		{
			get { return false; }
		}

		bool IFindResultsHolder.HasResults
		{
			// True once at least one result has been added.
			get { return this.Results.Any(); }
		}

		bool isCompleted;
		public readonly List<ServiceStudio.Presenter.Commands.FindResult> Results = new List<ServiceStudio.Presenter.Commands.FindResult>();
	}
}
