/*
 * Delegate that returns the object to use when one object is selected to replace another.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands
{
    public delegate AbstractObject GetReplacementFunc(AbstractObject objectSelectedAsReplacement, AbstractObject fromObject);
}
