/*
 * Presenter contract that adds a parameterless Closed event for subscribers.
 */
using System;
using ServiceStudio.Presenter;

internal interface IClosablePresenter : IPresenter, IBasePresenter
{
	event Action Closed;
}
