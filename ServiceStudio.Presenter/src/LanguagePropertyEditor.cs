/*
 * Edits code-like property values in a language editor shown in a non-modal dialog. There are two
 * entry points: OpenLanguageEditorDialog, which is called directly with a name, locale and
 * language, and CreateEditor, which the property-editor machinery uses. Both create a dialog
 * window view and wrap it in a dialog presenter that holds a language editor presenter. Both then
 * attach footer handlers and refresh the footer, which yields a Close button and, when the inner
 * editor reports a nonzero HelpId, a Help button. CanMerge limits the editor to a fixed set of
 * syntax property types, and GetPropertiesAndDefaultsToAlsoEdit decides which element/property
 * pairs the editor receives.
 */
using ServiceStudio.View;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using System;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;

internal sealed partial class LanguagePropertyEditor : EditorPresenterBase<LanguagePropertyEditor>
{
    /// <summary>
    /// Layout sizes passed to ConfigureLayout; only OpenLanguageEditorDialog applies them.
    /// </summary>
    const int DefaultWidth = 400;
    const int DefaultMinHeight = 400;
    const int DefaultMinWidth = 200;
    const int DefaultMaxWidth = 400;
    /// <summary>
    /// Footer action ids; OnFooterActionTriggered matches the clicked id against these constants,
    /// so the ids in GetFooterActions must stay equal to them.
    /// </summary>
    const string RestCodeHelpId = "help";
    const string CloseBtnId = "close";
    const string CloseBtnLabel = "Close";

    public override bool IsModal { get { return false; } }
    public override EditorType EditorKind { get { return EditorType.StandaloneModeless; } }

    public static void OpenLanguageEditorDialog(string name, IPresenter presenter, string caption, string locale, LanguageType languageType = LanguageType.JavaScript, bool isExpression = true)
    {
        string titletoShow = StringResources.LookupString(249230) + caption;
        IBaseAggregatorPresenter aggregator = presenter.Aggregator;

        (IDialogWindowView dialogWindow, IDialogView dialogSimpleTestView, ILanguageEditorView langEditorView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ILanguageEditorView>((ITopLevelView)aggregator.GetView(), caption);
        dialogSimpleTestView.ConfigureLayout(DefaultWidth, DefaultMinHeight, DefaultMinWidth, DefaultMaxWidth, false);

        var (jsEditorWindow, jsEditor) = PresenterFactory.Current.CreateDialogEditorWindow<ILanguageEditorPresenter>(titletoShow, aggregator, dialogWindow,
            x => PresenterFactory.Current.CreateLanguageEditorWithTypePresenter(name, x, langEditorView, caption, locale, languageType));

        // The lambda is evaluated each time the footer is built, so HelpId is read then, not now.
        // It must be attached before RefreshFooter below.
        dialogSimpleTestView.GetFooterActions += () => GetFooterActions(jsEditor.HelpId != 0).ToArray();
        dialogSimpleTestView.FooterActionTriggered += footerActionId =>
        {
            OnFooterActionTriggered(footerActionId, jsEditorWindow, jsEditor);
        };
        dialogSimpleTestView.RefreshFooter();

        // Shown only after every footer handler is attached and the footer has been refreshed.
        jsEditorWindow.DisplayModal(false);
    }

    /// <summary>
    /// Rejects a null property and any syntax type outside
    /// GetAllowedPropertyTypesForJavascriptEditor. A read-only property is rejected only when its
    /// value is null; for example, a read-only Javascript property that holds a value still returns
    /// true.
    /// </summary>
    public override bool CanMerge(AbstractObject element, PropertyDescriptor property, MergeContext context)
    {
        return property switch
        {
            null => false,
            _ when !property.PropertyTypeForSyntax.IsOneOf(GetAllowedPropertyTypesForJavascriptEditor().ToArray()) => false,
            _ when property.IsReadOnly(element) && property.GetValue(element) == null => false,
            _ => true
        };
    }

    /// <summary>
    /// Window caption for the element and property in edition: the element's name and the
    /// property's; with several elements selected, the property's name alone.
    /// </summary>
    private static string BuildChangingEditorTitle(AbstractObject element, PropertyDescriptor property, bool isMultipleSelection)
    {
        string propertyName = property.GetDisplayName(element);
        return isMultipleSelection ? propertyName : element.DisplayName + " " + propertyName;
    }

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter aggregatorPresenter, MergeContext context, AbstractObject element, PropertyDescriptor property, PresenterContext presContext, AbstractObject parentElement = null)
    {
        // The extended title goes to the inner editor presenter, while the plain title goes to the
        // dialog presenter.
        string TitleExt = title + StringResources.LookupString(249238);
        IAggregatorPresenter aggregator = aggregatorPresenter.Aggregator;

        var allSelectedProperties = GetPropertiesAndDefaultsToAlsoEdit(element, property).ToArray();
        // More than one pair only happens for a Javascript property whose element has a parent
        // that is neither ESpace nor Script.
        var isMultipleSelection = allSelectedProperties.Count() > 1;
        // The iterator always yields at least one pair, so the initial caption can use the first
        // pair's element and property.
        var firstSelectedProperty = allSelectedProperties.FirstOrDefault();

        (IDialogWindowView dialogWindow, IDialogView dialogView, ILanguageEditorView langEditorView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ILanguageEditorView>((ITopLevelView)aggregator.GetView(), BuildChangingEditorTitle(firstSelectedProperty.First, firstSelectedProperty.Second, isMultipleSelection));

        var (dialogPresenter, langEditorPresenter) = PresenterFactory.Current.CreateDialogEditorWindow<ILanguageEditorPresenter>(title, aggregator, dialogWindow,
            x => PresenterFactory.Current.CreateLanguageEditorPresenter(TitleExt, x, langEditorView, allSelectedProperties, EditorKind != EditorType.StandaloneModal));

        var actionTriggeredHandler = (DialogViewFooterActionTriggeredEventHandler)((action) =>
        {
            OnFooterActionTriggered(action, dialogPresenter, langEditorPresenter);
        });

        // Keeps the window caption in step when the editor switches to another pair. It reuses the
        // multiple-selection flag captured above, so a multi-pair editor keeps showing only the
        // property name.
        var propertyInEdtiionValueChangedHandler = (Action<AbstractObject, PropertyDescriptor>)((changedElement, changedProperty) =>
        {
            string windowCaption = BuildChangingEditorTitle(changedElement, changedProperty, isMultipleSelection);
            dialogWindow.Caption = windowCaption;
        });

        var buildFooterActionHandler = (DialogViewGetFooterActionsEventHandler)(() =>
        {
            return GetFooterActions((langEditorPresenter.HelpId != 0)).ToArray();
        });

        langEditorPresenter.PropertyInEditionChanged += propertyInEdtiionValueChangedHandler;
        dialogView.GetFooterActions += buildFooterActionHandler;
        dialogView.FooterActionTriggered += actionTriggeredHandler;
        // Refreshing after attaching the handlers makes the first footer build call
        // buildFooterActionHandler.
        dialogView.RefreshFooter();

        return new Pair<AbstractEditorPresenter, IEditorView>(dialogPresenter.AsEditorPresenter(), langEditorView);
    }

    /// <summary>
    /// Example: a non-Javascript property, or a parentless element, or one under an ESpace or
    /// Script, yields only (element, property). Otherwise it yields the element with its
    /// DefaultProperty instead of the given property, and in an eSpace that is not on the new
    /// runtime it also yields the eSpace's JavaScript object with its DefaultProperty, giving two
    /// pairs.
    /// </summary>
    private IEnumerable<Pair<AbstractObject, PropertyDescriptor>> GetPropertiesAndDefaultsToAlsoEdit(AbstractObject element, PropertyDescriptor property)
    {
        if (property.PropertyTypeForSyntax != PropertyType.Javascript || element.GetParent() == null || element.GetParent() is ESpace || element.GetParent() is Script)
        {
            yield return new Pair<AbstractObject, PropertyDescriptor>(element, property);
            yield break;
        }

        yield return new Pair<AbstractObject, PropertyDescriptor>(element, element.DefaultProperty);

        if (element.OwnerESpace.IsNewRuntime)
        {
            yield break;
        }

        JavaScript jsObj = element.OwnerESpace.JavaScript;
        yield return new Pair<AbstractObject, PropertyDescriptor>(jsObj, jsObj.DefaultProperty);
    }

    private static IEnumerable<PropertyType> GetAllowedPropertyTypesForJavascriptEditor()
    {
        yield return PropertyType.HtmlTemplateContent;
        yield return PropertyType.RestMethodURL;
        yield return PropertyType.RestCustomResponse;
        yield return PropertyType.XmlObjectXPath;
        yield return PropertyType.Javascript;
        yield return PropertyType.JsonObjectJSONPath;
    }

    /// <summary>
    /// Close is always first and right-aligned. Help is added, left-aligned and with no label, only
    /// when showHelpBtn is true.
    /// </summary>
    private static IEnumerable<DialogFooterAction> GetFooterActions(bool showHelpBtn)
    {
        yield return new DialogFooterAction
        {
            id = CloseBtnId,
            label = CloseBtnLabel,
            actionType = DialogFooterActionType.Button,
            alignment = DialogFooterActionAlignment.Right,
            isEnabled = true
        };

        if (showHelpBtn)
        {
            yield return new DialogFooterAction
            {
                id = RestCodeHelpId,
                actionType = DialogFooterActionType.Help,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            };
        }
    }

    /// <summary>
    /// Close closes the dialog presenter, Help asks the inner editor for its help, and any other id
    /// is ignored.
    /// </summary>
    private static void OnFooterActionTriggered(string selectedActionId, IDialogPresenter editorWindow, ILanguageEditorPresenter langEditorPresenter)
    {
        switch (selectedActionId)
        {
            case CloseBtnId:
                editorWindow.Close();
                break;
            case RestCodeHelpId:
                langEditorPresenter.AsPresenter().ShowHelpForPresenter();
                break;
            default:
                break;
        }
    }
}
