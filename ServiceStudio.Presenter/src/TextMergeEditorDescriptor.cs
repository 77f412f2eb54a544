/*
 * Decides when a property merge should use the text merge editor, and builds that editor.
 * ShouldUseTextMerge is the gate. It passes only in a merge context, for a non-null property that
 * is either text or a list or structure type property that can be edited as text. CreateEditor
 * unwraps wrapper descriptors, derives the language input mode from the property's syntax type,
 * and creates the double view through the parent merge presenter. CreateTextMergeEditor instead
 * builds an editor straight from a match and two LCS atom sections, without deriving a language
 * mode.
 */
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using MetaModel = BridaNia.MetaModel;
using System.Collections.Generic;

[DoNotObfuscate]
internal sealed class TextMergeEditorDescriptor : EditorPresenterBase<TextMergeEditorDescriptor>
{

    /// <summary>
    /// Uses the parent's double view for the two sections, mine and theirs, and passes the sections
    /// and their names to the presenter factory.
    /// </summary>
    public static ITextMergeEditorPresenter CreateTextMergeEditor(string id, IMergeEditorPresenter parentPresenter, Match match, string mineSectionName, IEnumerable<LCSAtom> mineSection, string theirsSectionName, IEnumerable<LCSAtom> theirsSection)
    {

        var view = parentPresenter.CreateDoubleView<ITextMergeEditorView>();

        return PresenterFactory.Current.CreateTextMergeEditorPresenter(id, parentPresenter, view, match, mineSectionName, mineSection, theirsSectionName, theirsSection);
    }


    public override EditorType EditorKind => EditorType.StandaloneModeless;

    /// <summary>
    /// The result is exactly the result of ShouldUseTextMerge.
    /// </summary>
    public override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {

        if (!ShouldUseTextMerge(obj, property, mergeContext))
        {
            return false;
        }

        return true;
    }

    public override string GetMergeLabel(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {

        // Precondition: this is called only in a merge context, which is asserted here.
        DebugExtensions.MustBeTrue(mergeContext.IsMerge());

        // Type properties that can be edited as text get their own label. Plain text properties
        // use the base label.
        if (IsTypePropertyEditableAsText(obj, property))
        {
            return StringResources.LookupString(3401);
        }

        return base.GetMergeLabel(obj, property, mergeContext);
    }

    internal static bool ShouldUseTextMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {

        // A null property, or any call outside a merge context, gives false.
        if (property == null)
        {
            return false;
        }

        if (mergeContext.IsMerge())
        {

            if (property.IsText)
            {
                return true;
            }

            return IsTypePropertyEditableAsText(obj, property);
        }

        return false;
    }

    /// <summary>
    /// All four checks must pass: the descriptor kind, the CLR type, not being a meta object, and
    /// not being a child of a custom client.
    /// </summary>
    private static bool IsTypePropertyEditableAsText(AbstractObject obj, PropertyDescriptor property)
    {

        if (!(property is ITypePropertyDescriptor) && !(property is ITypeRecordDefinitionPropertyDescriptor))
        {
            return false;
        }

        // IsAssignableFrom is true when the property's CLR type is ListType or AnonymousStructure,
        // or a base type or interface of either.
        if (!property.PropertyCSharpType.IsAssignableFrom(typeof(ListType)) && !property.PropertyCSharpType.IsAssignableFrom(typeof(AnonymousStructure)))
        {
            return false;
        }

        if (obj.IsMetaObject)
        {
            return false;
        }

        if (obj is ICustomObject customObject && CustomClient.IsCustomClientChild(customObject))
        {
            return false;
        }

        return true;
    }


    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string id, AbstractPresenter parentPresenter, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, PresenterContext currentContext, AbstractObject inlineEditorPseudoObj = null)
    {

        LanguageInputMode languageInputMode;
        AbstractObject wrappedObject;
        PropertyDescriptor wrappedProperty;

        // For a wrapper descriptor, the editor edits the wrapped object and property rather than
        // the wrapper.
        if (property is IWrapperPropertyDescriptor wrapper)
        {
            wrappedProperty = wrapper.WrappedProperty;
            wrappedObject = wrapper.WrappedObject;
        }
        else
        {
            wrappedProperty = property;
            wrappedObject = obj;
        }

        // The mode is read from the original property, not the unwrapped one.
        languageInputMode = GetLanuageInputModeFromPropertyType(property.PropertyTypeForSyntax);

        // This cast requires the parent to be a merge editor presenter; any other parent throws
        // InvalidCastException.
        var mergePresenter = (IMergeEditorPresenter)parentPresenter;

        var view = mergePresenter.CreateDoubleView<ITextMergeEditorView>();

        return new Pair<AbstractEditorPresenter, IEditorView>(
            (AbstractEditorPresenter)PresenterFactory.Current.CreateTextMergeEditorPresenter(id, mergePresenter, view, wrappedObject, wrappedProperty, languageInputMode),
            view);
    }

    /// <summary>
    /// Html maps to HTML, the three text types map to Text, and the two SQL types map to SQL. Any
    /// other property type falls back to Expression.
    /// </summary>
    private LanguageInputMode GetLanuageInputModeFromPropertyType(MetaModel.Enumerations.PropertyType type) => type switch
        {

        MetaModel.Enumerations.PropertyType.Html => LanguageInputMode.HTML,

        MetaModel.Enumerations.PropertyType.Text or
        MetaModel.Enumerations.PropertyType.LongText or
        MetaModel.Enumerations.PropertyType.TextExpression => LanguageInputMode.Text,

        MetaModel.Enumerations.PropertyType.SQL or
        MetaModel.Enumerations.PropertyType.AdvancedSQL => LanguageInputMode.SQL,

        _ => LanguageInputMode.Expression
    };

}
