/*
 * Exposes whether the EULA was read, with an event raised when that changes.
 */
using System;

namespace ServiceStudio.Presenter.Eula
{
    public interface IEulaPresenter
    {
        event Action IsEulaReadChanged;

        bool IsEulaRead { get; }
    }
}
