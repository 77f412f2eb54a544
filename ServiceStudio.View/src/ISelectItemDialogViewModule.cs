/*
 * Exposes the select item dialog view, a description event and the nested select item module.
 */
namespace ServiceStudio.View;

public interface ISelectItemDialogViewModule
{
    ISelectItemDialogView View { get; }

    event SelectItemDialogViewGetDescriptionEventHandler GetDescription;

    ISelectItemViewModule SelectItemView { get; }
}
