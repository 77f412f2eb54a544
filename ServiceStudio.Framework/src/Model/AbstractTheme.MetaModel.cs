/*
 * Keeps a theme's references to other model objects consistent when those objects are replaced,
 * removed, renamed or merged. ReplaceReferences and CleanupReferences both walk the same set of
 * reference fields: base theme, seven web-block slots, three images and the folder. ReferedObjects
 * reports every non-null one of these fields. Rebind and UnboundReferencesNames work on the
 * Previous*Value records for every slot except the folder, pairing each stored name with a later
 * rename. CallEventsForMergedProperties raises one property-update event per property that a merge
 * reports as set.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model;

public abstract partial class AbstractTheme
    : AbstractObject,
      BridaNia.Model.UI.IThemeSignature,
      ServiceStudio.PluginAPI.Model.UI.ITheme,
      ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName {

    /// <summary>
    /// Calls the base class first, then checks each reference slot on its own. There is no else
    /// chain, so if header and footer both hold the same block, both are redirected. Each match
    /// goes through its Set method with SetReason.ReferenceReplaced rather than a raw field write.
    /// The new object is cast with "as", so a new object of the wrong type becomes null and the
    /// setter receives null instead of an exception being thrown.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
        base.ReplaceReferences(previousObject, newObject);
        // The non-null guard matters when previousObject is null. Without it, null == null would
        // be true for every empty slot, and newObject would be attached to all of them.
        if (_baseTheme != null && previousObject == _baseTheme) {
            AbstractTheme typedNewObject = newObject as AbstractTheme;
            SetBaseTheme(typedNewObject, SetReason.ReferenceReplaced);
        }
        // The web-block slots are typed as IServerWebBlock, not AbstractObject. The comparison
        // therefore goes through AsAbstractObject, which makes it the same reference-identity test
        // used for the base theme and the images.
        if (_normalPageLayout != null && previousObject == _normalPageLayout.AsAbstractObject) {
            // If newObject does not implement IServerWebBlock, typedNewObject is null and the
            // normal page layout setter is passed null.
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetNormalPageLayout(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_infoBalloonPageLayout != null && previousObject == _infoBalloonPageLayout.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetInfoBalloonPageLayout(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_popupEditorPageLayout != null && previousObject == _popupEditorPageLayout.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetPopupEditorPageLayout(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_emailLayout != null && previousObject == _emailLayout.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetEmailLayout(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_headerWebBlock != null && previousObject == _headerWebBlock.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetHeaderWebBlock(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_menuWebBlock != null && previousObject == _menuWebBlock.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetMenuWebBlock(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_footerWebBlock != null && previousObject == _footerWebBlock.AsAbstractObject) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedNewObject = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
            SetFooterWebBlock(typedNewObject, SetReason.ReferenceReplaced);
        }
        // The image and folder slots hold AbstractObject subclasses directly, so they are compared
        // without AsAbstractObject.
        if (_trueImage != null && previousObject == _trueImage) {
            AbstractImage typedNewObject = newObject as AbstractImage;
            SetTrueImage(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_falseImage != null && previousObject == _falseImage) {
            AbstractImage typedNewObject = newObject as AbstractImage;
            SetFalseImage(typedNewObject, SetReason.ReferenceReplaced);
        }
        if (_infoBalloonImage != null && previousObject == _infoBalloonImage) {
            AbstractImage typedNewObject = newObject as AbstractImage;
            SetInfoBalloonImage(typedNewObject, SetReason.ReferenceReplaced);
        }
        // The folder is handled like any other slot here, even though Rebind and
        // UnboundReferencesNames do not check it.
        if (_folder != null && previousObject == _folder) {
            AbstractModelFolder typedNewObject = newObject as AbstractModelFolder;
            SetFolder(typedNewObject, SetReason.ReferenceReplaced);
        }
    }

    /// <summary>
    /// Clears every slot that points at previousObject. Unlike ReplaceReferences, it writes the
    /// fields directly and does not call the Set methods, so no SetReason is passed. The null
    /// guards keep a null previousObject from matching empty slots. The code expects the owning
    /// OwnerESpace to have TrackChanges off while this runs.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject) {
        base.CleanupReferences(previousObject);
        // This check comes after the base call and before any field of this class is cleared.
        // Calling the method while TrackChanges is true breaks that expectation.
        DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
        if (_baseTheme != null && previousObject == _baseTheme) {
            _baseTheme = null;
        }
        if (_normalPageLayout != null && previousObject == _normalPageLayout.AsAbstractObject) {
            _normalPageLayout = null;
        }
        if (_infoBalloonPageLayout != null && previousObject == _infoBalloonPageLayout.AsAbstractObject) {
            _infoBalloonPageLayout = null;
        }
        if (_popupEditorPageLayout != null && previousObject == _popupEditorPageLayout.AsAbstractObject) {
            _popupEditorPageLayout = null;
        }
        if (_emailLayout != null && previousObject == _emailLayout.AsAbstractObject) {
            _emailLayout = null;
        }
        if (_headerWebBlock != null && previousObject == _headerWebBlock.AsAbstractObject) {
            _headerWebBlock = null;
        }
        if (_menuWebBlock != null && previousObject == _menuWebBlock.AsAbstractObject) {
            _menuWebBlock = null;
        }
        if (_footerWebBlock != null && previousObject == _footerWebBlock.AsAbstractObject) {
            _footerWebBlock = null;
        }
        if (_trueImage != null && previousObject == _trueImage) {
            _trueImage = null;
        }
        if (_falseImage != null && previousObject == _falseImage) {
            _falseImage = null;
        }
        if (_infoBalloonImage != null && previousObject == _infoBalloonImage) {
            _infoBalloonImage = null;
        }
        if (_folder != null && previousObject == _folder) {
            _folder = null;
        }
    }

    /// <summary>
    /// A lazy iterator: base-class references come first, then each non-null slot in declaration
    /// order. Web blocks are yielded through AsAbstractObject. Nothing removes duplicates, so a
    /// block used as both menu and footer is yielded twice. A theme with every slot empty yields
    /// only the base-class items.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects {
        get {
            foreach (AbstractObject item in base.ReferedObjects) {
                yield return item;
            }
            if (_baseTheme != null) {
                yield return _baseTheme;
            }
            if (_normalPageLayout != null) {
                yield return _normalPageLayout.AsAbstractObject;
            }
            if (_infoBalloonPageLayout != null) {
                yield return _infoBalloonPageLayout.AsAbstractObject;
            }
            if (_popupEditorPageLayout != null) {
                yield return _popupEditorPageLayout.AsAbstractObject;
            }
            if (_emailLayout != null) {
                yield return _emailLayout.AsAbstractObject;
            }
            if (_headerWebBlock != null) {
                yield return _headerWebBlock.AsAbstractObject;
            }
            if (_menuWebBlock != null) {
                yield return _menuWebBlock.AsAbstractObject;
            }
            if (_footerWebBlock != null) {
                yield return _footerWebBlock.AsAbstractObject;
            }
            if (_trueImage != null) {
                yield return _trueImage;
            }
            if (_falseImage != null) {
                yield return _falseImage;
            }
            if (_infoBalloonImage != null) {
                yield return _infoBalloonImage;
            }
            if (_folder != null) {
                yield return _folder;
            }
        }
    }

    /// <summary>
    /// The explicit interface member forwards to the protected virtual Rebind, so a subclass
    /// override is also what interface callers reach.
    /// </summary>
    bool Interfaces.IObjectWithPropertiesReferedByName.Rebind(Interfaces.IReferedByName renamedObj) {
        return Rebind(renamedObj);
    }

    /// <summary>
    /// Tries to reattach pending references after renamedObj has been renamed. A slot is considered
    /// only if it has a Previous*Value record whose PreviousName equals the object's current Name,
    /// ignoring case. To succeed, the object must also have the slot's type, the name this theme
    /// uses for it must equal PreviousNameUsedInReference, and both the descriptor's IsValid and
    /// IsValidValueForPropertyRebind must pass. A success assigns the property and clears the
    /// record; a failure sets ok to false and keeps the record. The method returns true when
    /// nothing failed, including when no slot matched at all.
    /// </summary>
    protected virtual bool Rebind(Interfaces.IReferedByName renamedObj) {
        bool ok = true;
        // Two names are involved: name is the name this theme uses in its reference to the object,
        // and newName is the object's own Name. The first is checked against
        // PreviousNameUsedInReference, the second against PreviousName.
        string name = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
        string newName = renamedObj.AsAbstractObject.Name;
        // Example: PreviousBaseThemeValue.PreviousName is "Main" and renamedObj is a theme now
        // named "main". The names match ignoring case, so the rebind checks run. If renamedObj
        // were an image, typedRenamedObj would be null and ok would become false.
        if ((PreviousBaseThemeValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousBaseThemeValue.PreviousName)) {
            AbstractTheme typedRenamedObj = renamedObj as AbstractTheme;
            if (typedRenamedObj == null) {
                // On a type mismatch the record is kept, so the name stays in
                // UnboundReferencesNames and a later rename can still match it.
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousBaseThemeValue.PreviousNameUsedInReference) && BaseThemePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(BaseThemePropertyDescriptor, renamedObj)) {
                // Assigns through the BaseTheme property rather than the _baseTheme field.
                // Clearing PreviousBaseThemeValue afterwards removes its name from
                // UnboundReferencesNames.
                BaseTheme = typedRenamedObj;
                PreviousBaseThemeValue = null;
            } else {
                // This branch is reached when the type fits but the name used in the reference
                // differs or a validity check rejects the object. The record stays pending in that
                // case too.
                ok = false;
            }
        }
        // Every remaining slot repeats the same pattern as an independent if. A single renamed
        // block can therefore fill several layout slots in one call, and one slot failing does not
        // stop the later slots from being tried.
        if ((PreviousNormalPageLayoutValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousNormalPageLayoutValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousNormalPageLayoutValue.PreviousNameUsedInReference) && NormalPageLayoutPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(NormalPageLayoutPropertyDescriptor, renamedObj)) {
                NormalPageLayout = typedRenamedObj;
                PreviousNormalPageLayoutValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousInfoBalloonPageLayoutValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousInfoBalloonPageLayoutValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousInfoBalloonPageLayoutValue.PreviousNameUsedInReference) && InfoBalloonPageLayoutPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(InfoBalloonPageLayoutPropertyDescriptor, renamedObj)) {
                InfoBalloonPageLayout = typedRenamedObj;
                PreviousInfoBalloonPageLayoutValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousPopupEditorPageLayoutValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousPopupEditorPageLayoutValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousPopupEditorPageLayoutValue.PreviousNameUsedInReference) && PopupEditorPageLayoutPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(PopupEditorPageLayoutPropertyDescriptor, renamedObj)) {
                PopupEditorPageLayout = typedRenamedObj;
                PreviousPopupEditorPageLayoutValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousEmailLayoutValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousEmailLayoutValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousEmailLayoutValue.PreviousNameUsedInReference) && EmailLayoutPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(EmailLayoutPropertyDescriptor, renamedObj)) {
                EmailLayout = typedRenamedObj;
                PreviousEmailLayoutValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousHeaderWebBlockValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousHeaderWebBlockValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousHeaderWebBlockValue.PreviousNameUsedInReference) && HeaderWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(HeaderWebBlockPropertyDescriptor, renamedObj)) {
                HeaderWebBlock = typedRenamedObj;
                PreviousHeaderWebBlockValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousMenuWebBlockValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousMenuWebBlockValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousMenuWebBlockValue.PreviousNameUsedInReference) && MenuWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(MenuWebBlockPropertyDescriptor, renamedObj)) {
                MenuWebBlock = typedRenamedObj;
                PreviousMenuWebBlockValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousFooterWebBlockValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousFooterWebBlockValue.PreviousName)) {
            ServiceStudio.Model.Interfaces.IServerWebBlock typedRenamedObj = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousFooterWebBlockValue.PreviousNameUsedInReference) && FooterWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(FooterWebBlockPropertyDescriptor, renamedObj)) {
                FooterWebBlock = typedRenamedObj;
                PreviousFooterWebBlockValue = null;
            } else {
                ok = false;
            }
        }
        // The three image slots require renamedObj to be an AbstractImage. A web block or theme
        // with a matching name makes ok false for these slots.
        if ((PreviousTrueImageValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousTrueImageValue.PreviousName)) {
            AbstractImage typedRenamedObj = renamedObj as AbstractImage;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousTrueImageValue.PreviousNameUsedInReference) && TrueImagePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TrueImagePropertyDescriptor, renamedObj)) {
                TrueImage = typedRenamedObj;
                PreviousTrueImageValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousFalseImageValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousFalseImageValue.PreviousName)) {
            AbstractImage typedRenamedObj = renamedObj as AbstractImage;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousFalseImageValue.PreviousNameUsedInReference) && FalseImagePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(FalseImagePropertyDescriptor, renamedObj)) {
                FalseImage = typedRenamedObj;
                PreviousFalseImageValue = null;
            } else {
                ok = false;
            }
        }
        if ((PreviousInfoBalloonImageValue != null) && StringUtils.EqualsIgnoreCase(newName, PreviousInfoBalloonImageValue.PreviousName)) {
            AbstractImage typedRenamedObj = renamedObj as AbstractImage;
            if (typedRenamedObj == null) {
                ok = false;
            } else if (StringUtils.EqualsIgnoreCase(name, PreviousInfoBalloonImageValue.PreviousNameUsedInReference) && InfoBalloonImagePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(InfoBalloonImagePropertyDescriptor, renamedObj)) {
                InfoBalloonImage = typedRenamedObj;
                PreviousInfoBalloonImageValue = null;
            } else {
                ok = false;
            }
        }
        // A false result means at least one slot had a matching name but could not be rebound. The
        // slots that did succeed stay rebound; their changes are not undone.
        return ok;
    }

    /// <summary>
    /// Forwards to the protected virtual property, so subclasses that add slots can extend the list
    /// that interface callers see.
    /// </summary>
    IEnumerable<string> Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
        get {
            return UnboundReferencesNames;
        }
    }

    /// <summary>
    /// Yields the PreviousName of each slot whose Previous*Value record is still pending, in the
    /// same order Rebind checks them. Duplicate names are not removed. The folder is not checked.
    /// Once Rebind succeeds for a slot, its name drops out of this list.
    /// </summary>
    protected virtual IEnumerable<string> UnboundReferencesNames {
        get {
            if (PreviousBaseThemeValue != null) {
                yield return PreviousBaseThemeValue.PreviousName;
            }
            if (PreviousNormalPageLayoutValue != null) {
                yield return PreviousNormalPageLayoutValue.PreviousName;
            }
            if (PreviousInfoBalloonPageLayoutValue != null) {
                yield return PreviousInfoBalloonPageLayoutValue.PreviousName;
            }
            if (PreviousPopupEditorPageLayoutValue != null) {
                yield return PreviousPopupEditorPageLayoutValue.PreviousName;
            }
            if (PreviousEmailLayoutValue != null) {
                yield return PreviousEmailLayoutValue.PreviousName;
            }
            if (PreviousHeaderWebBlockValue != null) {
                yield return PreviousHeaderWebBlockValue.PreviousName;
            }
            if (PreviousMenuWebBlockValue != null) {
                yield return PreviousMenuWebBlockValue.PreviousName;
            }
            if (PreviousFooterWebBlockValue != null) {
                yield return PreviousFooterWebBlockValue.PreviousName;
            }
            if (PreviousTrueImageValue != null) {
                yield return PreviousTrueImageValue.PreviousName;
            }
            if (PreviousFalseImageValue != null) {
                yield return PreviousFalseImageValue.PreviousName;
            }
            if (PreviousInfoBalloonImageValue != null) {
                yield return PreviousInfoBalloonImageValue.PreviousName;
            }
        }
    }

    /// <summary>
    /// After a merge, the wasSet predicate decides which properties get an OnPropertyUpdate call.
    /// The base class is handled first, then this class's properties in a fixed order. The list
    /// covers plain values such as name, mobile flag and grid settings, each reference slot, and
    /// each Previous*Value record. Listeners are therefore told when a reference becomes pending or
    /// stops being pending.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(NamePropertyMetadata)) {
            OnPropertyUpdate(NamePropertyMetadata);
        }
        if (wasSet(DescriptionPropertyMetadata)) {
            OnPropertyUpdate(DescriptionPropertyMetadata);
        }
        if (wasSet(MobilePropertyMetadata)) {
            OnPropertyUpdate(MobilePropertyMetadata);
        }
        // Each reference slot is checked together with its Previous*Value record, but
        // independently. A merge that sets only the record still raises an event for the record
        // alone.
        if (wasSet(BaseThemePropertyMetadata)) {
            OnPropertyUpdate(BaseThemePropertyMetadata);
        }
        if (wasSet(PreviousBaseThemeValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousBaseThemeValuePropertyMetadata);
        }
        // The grid settings are reported one by one. Nothing here checks that columns, widths and
        // gutter values agree with each other or recomputes them.
        if (wasSet(UseGridPropertyMetadata)) {
            OnPropertyUpdate(UseGridPropertyMetadata);
        }
        if (wasSet(GridColumnsPropertyMetadata)) {
            OnPropertyUpdate(GridColumnsPropertyMetadata);
        }
        if (wasSet(ColumnWidthPropertyMetadata)) {
            OnPropertyUpdate(ColumnWidthPropertyMetadata);
        }
        if (wasSet(GutterWidthPropertyMetadata)) {
            OnPropertyUpdate(GutterWidthPropertyMetadata);
        }
        if (wasSet(GridWidthPropertyMetadata)) {
            OnPropertyUpdate(GridWidthPropertyMetadata);
        }
        if (wasSet(GutterPercentagePropertyMetadata)) {
            OnPropertyUpdate(GutterPercentagePropertyMetadata);
        }
        if (wasSet(MinWidthPropertyMetadata)) {
            OnPropertyUpdate(MinWidthPropertyMetadata);
        }
        if (wasSet(MaxWidthPropertyMetadata)) {
            OnPropertyUpdate(MaxWidthPropertyMetadata);
        }
        if (wasSet(NormalPageLayoutPropertyMetadata)) {
            OnPropertyUpdate(NormalPageLayoutPropertyMetadata);
        }
        if (wasSet(PreviousNormalPageLayoutValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousNormalPageLayoutValuePropertyMetadata);
        }
        if (wasSet(InfoBalloonPageLayoutPropertyMetadata)) {
            OnPropertyUpdate(InfoBalloonPageLayoutPropertyMetadata);
        }
        if (wasSet(PreviousInfoBalloonPageLayoutValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousInfoBalloonPageLayoutValuePropertyMetadata);
        }
        if (wasSet(PopupEditorPageLayoutPropertyMetadata)) {
            OnPropertyUpdate(PopupEditorPageLayoutPropertyMetadata);
        }
        if (wasSet(PreviousPopupEditorPageLayoutValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousPopupEditorPageLayoutValuePropertyMetadata);
        }
        if (wasSet(EmailLayoutPropertyMetadata)) {
            OnPropertyUpdate(EmailLayoutPropertyMetadata);
        }
        if (wasSet(PreviousEmailLayoutValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousEmailLayoutValuePropertyMetadata);
        }
        if (wasSet(HeaderWebBlockPropertyMetadata)) {
            OnPropertyUpdate(HeaderWebBlockPropertyMetadata);
        }
        if (wasSet(PreviousHeaderWebBlockValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousHeaderWebBlockValuePropertyMetadata);
        }
        if (wasSet(MenuWebBlockPropertyMetadata)) {
            OnPropertyUpdate(MenuWebBlockPropertyMetadata);
        }
        if (wasSet(PreviousMenuWebBlockValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousMenuWebBlockValuePropertyMetadata);
        }
        if (wasSet(FooterWebBlockPropertyMetadata)) {
            OnPropertyUpdate(FooterWebBlockPropertyMetadata);
        }
        if (wasSet(PreviousFooterWebBlockValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousFooterWebBlockValuePropertyMetadata);
        }
        if (wasSet(TrueImagePropertyMetadata)) {
            OnPropertyUpdate(TrueImagePropertyMetadata);
        }
        if (wasSet(PreviousTrueImageValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousTrueImageValuePropertyMetadata);
        }
        if (wasSet(FalseImagePropertyMetadata)) {
            OnPropertyUpdate(FalseImagePropertyMetadata);
        }
        if (wasSet(PreviousFalseImageValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousFalseImageValuePropertyMetadata);
        }
        if (wasSet(InfoBalloonImagePropertyMetadata)) {
            OnPropertyUpdate(InfoBalloonImagePropertyMetadata);
        }
        if (wasSet(PreviousInfoBalloonImageValuePropertyMetadata)) {
            OnPropertyUpdate(PreviousInfoBalloonImageValuePropertyMetadata);
        }
        // The folder is the last event and has no matching Previous*Value record, consistent with
        // Rebind and UnboundReferencesNames.
        if (wasSet(FolderPropertyMetadata)) {
            OnPropertyUpdate(FolderPropertyMetadata);
        }
    }
}
