/*
 * Contract for editing one property of a set of objects within an editor presenter, plus a call
 * that takes an action to run deferred.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

internal interface IPropertyEditPresenter
{
	bool TryEditProperty(AbstractEditorWithSelectionPresenter pyi, System.Collections.Generic.IEnumerable<AbstractObject> pyj,
		Pair<AbstractObject, PropertyDescriptor> pyk, TextSelection pyl,
		bool pym);

	void ExecuteDeferred(Action pyc);
}
