/*
 * Shows a string property of a model object as executed SQL in a web view. The constructor wires
 * the view's key and info events and then loads it. The view pulls the text through
 * GetExecutedSQLViewInfo, and InnerRefreshView asks it to pull again only when the object's
 * ViewGeneration differs from the one seen at the last refresh.
 */
using System;
using System.Data;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;

internal class ExecutedSqlPresenter<MetaObjectType, LocalPropertyDescriptor> : AbstractEditorPresenter, ExecutedSqlPresenter2 where MetaObjectType : AbstractObject where LocalPropertyDescriptor : PropertyDescriptor<MetaObjectType, string>
{
	private readonly IExecutedSQLView _view;

	private readonly MetaObjectType _metaObject;

	private readonly LocalPropertyDescriptor _propertyDescriptor;

	/// <summary>
	/// -1 marks that no refresh has run yet, so the first refresh always updates the view.
	/// </summary>
	private long _executedSQLViewGeneration = -1L;

	public override AbstractObject ObjectInEdition => _metaObject;

	public override PropertyDescriptor PropertyInEdition => _propertyDescriptor;

	public override int HelpId => 30194;

	/// <summary>
	/// The view offers no text selection: the getter yields null and the setter drops the value.
	/// </summary>
	public override TextSelection TextSelection
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	/// <summary>
	/// Handlers are attached before Load, so a request raised while loading finds them.
	/// </summary>
	public ExecutedSqlPresenter(string name, IPresenter parentPresenter, MetaObjectType metaObject, LocalPropertyDescriptor propertyDescriptor, IExecutedSQLView view)
		: base(name, parentPresenter, MergeContext.None, view)
	{
		_view = view;
		_metaObject = metaObject;
		_propertyDescriptor = propertyDescriptor;
		((IView)view).KeyPressed += new Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool>(OnKeyPressed);
		((IExecutedSQLViewModule)_view).GetExecutedSQLInfo += GetExecutedSQLViewInfo;
		((IWebView)view).Load();
	}

	private ExecutedSQLInfo GetExecutedSQLViewInfo()
	{
		// Read on every call, so the view always gets the property's current text.
		string value = _propertyDescriptor.GetValue(_metaObject);
		string sql = value;
		return new ExecutedSQLInfo
		{
			sql = sql
		};
	}

	protected override void InnerRefreshView()
	{
		base.InnerRefreshView();
		// With 5 stored, a generation of 5 skips the update and 6 triggers it; the -1 check still
		// updates when the object's own generation is -1.
		if (_metaObject.ViewGeneration != _executedSQLViewGeneration || _executedSQLViewGeneration == -1)
		{
			((IExecutedSQLViewModule)_view).UpdateExecutedSQLInfo();
		}
		_executedSQLViewGeneration = _metaObject.ViewGeneration;
	}
}
