/*
 * Four Run overloads take synchronous or asynchronous actions, with or without a result, and each
 * returns a Task.
 */
using System;
using System.Threading.Tasks;

namespace ServiceStudio.PluginAPI.Debugger
{
    public interface ISingleTaskRunner
    {
        Task Run(Action action);

        Task Run(Func<Task> action);

        Task<T> Run<T>(Func<T> action);

        Task<T> Run<T>(Func<Task<T>> action);
    }
}
