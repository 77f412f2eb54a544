/*
 * Contract for an editor taking part in merging a property of a model object: it reports whether
 * merge, undo and preview are supported and whether it is read-only, checks whether a merge is
 * allowed or can be applied, and supplies a label, icon and parent pair.
 */
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

[DoNotObfuscate]
internal interface IPropertyMergeEditor
{
	bool SupportsMerge { get; }

	bool CanMerge(AbstractObject pzx, PropertyDescriptor pzy, MergeContext pzz);

	bool IsMergeAllowed(AbstractObject qmt, PropertyDescriptor qmu, MergeContext qmv);

	EditorType EditorType { get; }

	string GetMergeLabel(AbstractObject qdm, PropertyDescriptor qdn, MergeContext qdo);

	Icon GetIcon(AbstractObject qpo, PropertyDescriptor qpp);

	AbstractEditorPresenter CreateEditorPresenter(AbstractPresenter qod, MergeContext qoe, AbstractObject qof,
		PropertyDescriptor qog, TextSelection qoh,
		bool qoi);

	/// <summary>
	/// The last object is optional and defaults to null, so callers may omit it.
	/// </summary>
	bool ApplyMerge(AbstractPresenter qnr, MergeContext qns, AbstractObject qnt,
		PropertyDescriptor qnu, TextSelection qnv, AbstractObject qnw = null);

	BridaNia.RuntimeCommon.Pair<AbstractObject, PropertyDescriptor> GetParent(AbstractObject qou, PropertyDescriptor qov, MergeContext qow);

	bool CanApplyMerge(AbstractObject qpg, PropertyDescriptor qph, MergeContext qpi);

	bool SupportsUndo { get; }

	bool SupportsPreview { get; }

	bool IsReadOnly { get; }
}
