using System;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithMapping
    {
        /// <summary>
        /// Maps a source tree node into a target node, considering the source's presenter and the target presenter
        /// </summary>
        /// <param name="sourceNode">Tree node considered a source.</param>
        /// <param name="targetPresenter">Presenter considered the target.</param>
        /// <param name="objectMapper">In case the nodes have underlying objects that require mapping, the called function is the one that should provide the mapping, returning <value>null</value> if the mapping fails.</param>
        ICommandTarget Map(ICommandTarget sourceNode, IPresenterWithMapping targetPresenter, Func<AbstractObject, AbstractObject> objectMapper);
    }
}
