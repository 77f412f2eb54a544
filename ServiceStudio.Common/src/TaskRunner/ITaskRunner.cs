using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Common.TaskRunner {
	public interface ITaskRunner {
		Task Run(Action action, CancellationToken token = default);

		Task<TResult> Run<TResult>(Func<TResult> func, CancellationToken token = default);

		Task Run(Func<Task> func, CancellationToken token = default);

		Task<TResult> Run<TResult>(Func<Task<TResult>> func, CancellationToken token = default);

		// Note: these don't need to run in a different thread since they are delayed
		Task Delay(TimeSpan delay, CancellationToken token = default);
	}
}
