using BridaNia.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ScreenDataElementType = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.PluginAPI.Model;

/// <summary>
/// Tree node for screen data: it has a root, a parent and children, plus field traits.
/// </summary>
public interface IScreenDataElement : IDraggableType
{
	string Name { get; }
	string FullName { get; }
	IType Type { get; }
	IKey ObjectKey { get; }
	/// <summary>
	/// Length and Decimals are null when the type has none.
	/// </summary>
	int? Length { get; }
	int? Decimals { get; }
	bool IsMandatory { get; }
	bool IsAutoNumber { get; }
	string Label { get; }

	/// <summary>
	/// singleRecord picks between the current-record form and the whole-list form.
	/// </summary>
	string GetExpressionText(IModelObject context, bool singleRecord = true);

	bool ReturnsSingleChild();

	/// <summary>
	/// Root and FullName together decide equality, as noted on Equals.
	/// </summary>
	IModelObject Root { get; }
	IEnumerable<IScreenDataElement> Children { get; }
	IScreenDataElement Parent { get; }

	/// <summary>
	/// Allows us to know if an element of a static data source is appropriate to display in the 'data-items' property of a specific widget that has a data source and multiplicity type param
	/// Note: to be used only in widget descriptors that explicitly support this (e.g. generic list)
	/// </summary>
	/// <returns>If appropriate to display, returns true</returns>
	bool IsAppropriateToBeDisplayed();

	/// <summary>Checks if this screen data source belongs to a certain source type</summary>
	/// <typeparam name="T">The type to check</typeparam>
	/// <returns>True if it does, false if it doesn't</returns>
	bool IsOfType<T>();

	/// <summary>
	/// Two screen data element are the same when the root is the same and the full name as well
	/// </summary>
	/// <param name="obj">The object to compare to</param>
	/// <returns>True if they are the same, false otherwise</returns>
	bool Equals(IModelObject? obj);

	/// <summary>Appends a field to this data item type</summary>
	/// <param name="field">The field to append to the type</param>
	/// <returns>The screen data element that is related with the added destination data item</returns>
	IScreenDataElement Append(IStructureField field);

	/// <summary>
	/// Gives every field below this element in declared order.
	/// </summary>
	IEnumerable<IScreenDataElement> GetAllFieldsInOrder();

	/// <summary>
	/// If the screen data element is of type <see cref="ScreenDataElementType.Parameter"/> it returns null, otherwise, it returns the same data element.
	/// </summary>
	/// <returns><see cref="IScreenDataElement"/></returns>
	IScreenDataElement GetEffectiveFieldToDrop();
}
