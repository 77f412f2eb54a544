/*
 * Delegate signatures for presenters: a grid cell icon click with position and token, a property
 * change request that returns a bool outcome, an editor change notice, and a menu-items provider
 * for an interaction type.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.Presenter;

public delegate void CellIconClickedHandler<T>(string iconId, DataGridItem<T> row, string columnKey, double x, double y, double token);

public delegate bool ChangePropertyRequestedHandler(AbstractObject obj, PropertyDescriptor prop, object value);

public delegate void CurrentEditorChanged(bool isReadOnly, bool isSingle, string currentPropertyName);

public delegate IEnumerable<InteractionItem> GetMenuItemsHandler(InteractionType interaction);
