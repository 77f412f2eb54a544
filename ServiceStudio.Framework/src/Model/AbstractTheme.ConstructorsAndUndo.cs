/*
 * Builds themes, fills in grid settings left at zero, and moves a theme's state through three
 * channels: a binary undo stream, attribute loading, and XML saving. All of them work on the same
 * backing fields. Most references (base theme, page layouts, web blocks, images) come with a
 * matching previous-value field. The undo constructor reads the fields in the same order that
 * Serialize writes them, after the base class has handled its own part. A property added here must
 * go at the matching position in the undo constructor, Serialize, LoadPropertyAttributes and
 * SavePropertyAttributes.
 */
using System;
using CoreObjectModel = global::BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using StudioModel = global::BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractTheme : AbstractObject,
        BridaNia.Model.UI.IThemeSignature,
        BridaNia.Model.UI.Web.IWebThemeSignature,
        PluginAPI.Model.UI.ITheme,
        IDraggableType,
        Interfaces.ITheme
    {
        /// <summary>
        /// Treats a zero or default value as unset and replaces it with the matching default value
        /// property. A value the caller has already set to something else is kept. For example,
        /// GridColumns of 0 becomes GridColumnsDefaultValue, while 12 stays 12. Because of this, a
        /// theme built through these constructors cannot keep zero in these fields. GridWidth,
        /// MinWidth and MaxWidth are not touched here.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // The check uses the enum's default value (its zero member), so setting UseGrid
            // explicitly to that member before this runs is indistinguishable from leaving it
            // unset.
            if (UseGrid == default(CoreObjectModel.Enumerations.GridType))
                UseGrid = UseGridDefaultValue;
            if (GridColumns == 0)
                GridColumns = GridColumnsDefaultValue;
            if (ColumnWidth == 0)
                ColumnWidth = ColumnWidthDefaultValue;
            if (GutterWidth == 0)
                GutterWidth = GutterWidthDefaultValue;
            if (GutterPercentage == 0)
                GutterPercentage = GutterPercentageDefaultValue;
        }
        #region Constructors

        /// <summary>
        /// Names the new theme under the object's write lock and applies the grid defaults. The
        /// finally block releases the lock even if SetName or a property setter throws, so a failed
        /// construction does not leave the lock held.
        /// </summary>
        protected AbstractTheme(AbstractObject parent, string name)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                // The name is set before the defaults are filled. Both steps run inside the same
                // lock, so the name and defaults are written together under one lock.
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction sets no name and does not run InitializeDefaultValues. The fields
        /// keep their type defaults unless something else assigns them.
        /// </summary>
        protected AbstractTheme(ObjectKey key)
            : base(key) { }

        /// <summary>
        /// Same as the parent-and-name constructor, but it also hands an existing key to the base.
        /// The object can therefore be created with a known identity while still getting a name and
        /// grid defaults under the write lock.
        /// </summary>
        protected internal AbstractTheme(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region Undo

        /// <summary>
        /// Rebuilds a theme from the undo stream by reading directly into the backing fields, which
        /// bypasses the property setters and InitializeDefaultValues. The reads must stay in
        /// exactly the same sequence as the writes in Serialize. Moving or inserting one read
        /// shifts every later field onto the wrong data.
        /// </summary>
        protected AbstractTheme(IUndoDeserializer reader)
            : base(reader)
        {
            // Name and description come first, matching the first two writes in Serialize.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _mobile);
            reader.Read(out _baseTheme);
            // Each reference is followed by its previous-value field. The same pairing is repeated
            // for every layout, web block and image below.
            reader.Read(out _previousBaseThemeValue);
            reader.Read(out _useGrid);
            reader.Read(out _gridColumns);
            reader.Read(out _columnWidth);
            reader.Read(out _gutterWidth);
            reader.Read(out _gridWidth);
            reader.Read(out _gutterPercentage);
            // MinWidth and MaxWidth are nullable integers, unlike the grid integers read before
            // them.
            reader.Read(out _minWidth);
            reader.Read(out _maxWidth);
            reader.Read(out _normalPageLayout);
            reader.Read(out _previousNormalPageLayoutValue);
            reader.Read(out _infoBalloonPageLayout);
            reader.Read(out _previousInfoBalloonPageLayoutValue);
            reader.Read(out _popupEditorPageLayout);
            reader.Read(out _previousPopupEditorPageLayoutValue);
            reader.Read(out _emailLayout);
            reader.Read(out _previousEmailLayoutValue);
            reader.Read(out _headerWebBlock);
            reader.Read(out _previousHeaderWebBlockValue);
            reader.Read(out _menuWebBlock);
            reader.Read(out _previousMenuWebBlockValue);
            reader.Read(out _footerWebBlock);
            reader.Read(out _previousFooterWebBlockValue);
            reader.Read(out _trueImage);
            reader.Read(out _previousTrueImageValue);
            reader.Read(out _falseImage);
            reader.Read(out _previousFalseImageValue);
            reader.Read(out _infoBalloonImage);
            reader.Read(out _previousInfoBalloonImageValue);
            // The folder is read last and has no previous-value companion, matching the final
            // write in Serialize.
            reader.Read(out _folder);
        }


        /// <summary>
        /// Writes the theme to the binary undo stream after the base class writes its own part.
        /// Each field is written only when the writer's ShouldSerialize accepts that property's
        /// metadata. The order of the blocks is the order the undo constructor reads them back.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(MobilePropertyMetadata))
                writer.Write(_mobile);
            // The cast to ISSSerializable makes the compiler pick the writer overload for
            // serializable objects rather than another overload. The same cast is applied to every
            // reference field below.
            if (writer.ShouldSerialize(BaseThemePropertyMetadata))
                writer.Write((ISSSerializable)_baseTheme);
            if (writer.ShouldSerialize(PreviousBaseThemeValuePropertyMetadata))
                writer.Write(_previousBaseThemeValue);
            // Casting to Enum selects the writer's Enum overload for the grid type.
            if (writer.ShouldSerialize(UseGridPropertyMetadata))
                writer.Write((Enum)_useGrid);
            if (writer.ShouldSerialize(GridColumnsPropertyMetadata))
                writer.Write(_gridColumns);
            if (writer.ShouldSerialize(ColumnWidthPropertyMetadata))
                writer.Write(_columnWidth);
            if (writer.ShouldSerialize(GutterWidthPropertyMetadata))
                writer.Write(_gutterWidth);
            // GridWidth is written here even though InitializeDefaultValues never sets it. It
            // still keeps its position in the sequence.
            if (writer.ShouldSerialize(GridWidthPropertyMetadata))
                writer.Write(_gridWidth);
            if (writer.ShouldSerialize(GutterPercentagePropertyMetadata))
                writer.Write(_gutterPercentage);
            if (writer.ShouldSerialize(MinWidthPropertyMetadata))
                writer.Write(_minWidth);
            if (writer.ShouldSerialize(MaxWidthPropertyMetadata))
                writer.Write(_maxWidth);
            if (writer.ShouldSerialize(NormalPageLayoutPropertyMetadata))
                writer.Write((ISSSerializable)_normalPageLayout);
            if (writer.ShouldSerialize(PreviousNormalPageLayoutValuePropertyMetadata))
                writer.Write(_previousNormalPageLayoutValue);
            if (writer.ShouldSerialize(InfoBalloonPageLayoutPropertyMetadata))
                writer.Write((ISSSerializable)_infoBalloonPageLayout);
            if (writer.ShouldSerialize(PreviousInfoBalloonPageLayoutValuePropertyMetadata))
                writer.Write(_previousInfoBalloonPageLayoutValue);
            if (writer.ShouldSerialize(PopupEditorPageLayoutPropertyMetadata))
                writer.Write((ISSSerializable)_popupEditorPageLayout);
            if (writer.ShouldSerialize(PreviousPopupEditorPageLayoutValuePropertyMetadata))
                writer.Write(_previousPopupEditorPageLayoutValue);
            if (writer.ShouldSerialize(EmailLayoutPropertyMetadata))
                writer.Write((ISSSerializable)_emailLayout);
            if (writer.ShouldSerialize(PreviousEmailLayoutValuePropertyMetadata))
                writer.Write(_previousEmailLayoutValue);
            if (writer.ShouldSerialize(HeaderWebBlockPropertyMetadata))
                writer.Write((ISSSerializable)_headerWebBlock);
            if (writer.ShouldSerialize(PreviousHeaderWebBlockValuePropertyMetadata))
                writer.Write(_previousHeaderWebBlockValue);
            if (writer.ShouldSerialize(MenuWebBlockPropertyMetadata))
                writer.Write((ISSSerializable)_menuWebBlock);
            if (writer.ShouldSerialize(PreviousMenuWebBlockValuePropertyMetadata))
                writer.Write(_previousMenuWebBlockValue);
            if (writer.ShouldSerialize(FooterWebBlockPropertyMetadata))
                writer.Write((ISSSerializable)_footerWebBlock);
            if (writer.ShouldSerialize(PreviousFooterWebBlockValuePropertyMetadata))
                writer.Write(_previousFooterWebBlockValue);
            if (writer.ShouldSerialize(TrueImagePropertyMetadata))
                writer.Write((ISSSerializable)_trueImage);
            if (writer.ShouldSerialize(PreviousTrueImageValuePropertyMetadata))
                writer.Write(_previousTrueImageValue);
            if (writer.ShouldSerialize(FalseImagePropertyMetadata))
                writer.Write((ISSSerializable)_falseImage);
            if (writer.ShouldSerialize(PreviousFalseImageValuePropertyMetadata))
                writer.Write(_previousFalseImageValue);
            if (writer.ShouldSerialize(InfoBalloonImagePropertyMetadata))
                writer.Write((ISSSerializable)_infoBalloonImage);
            if (writer.ShouldSerialize(PreviousInfoBalloonImageValuePropertyMetadata))
                writer.Write(_previousInfoBalloonImageValue);
            // The folder has no previous-value write, matching the single read at the end of the
            // undo constructor.
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write((ISSSerializable)_folder);
        }

        #endregion

        /// <summary>
        /// Fills the fields from stored attributes after the base class has loaded its own.
        /// Assignments go straight to the backing fields, so property setters and
        /// InitializeDefaultValues do not run. A stored zero for GridColumns therefore stays zero
        /// here. Each reference is resolved through LoadReference with this theme as the owning
        /// object, and each is followed by its previous value.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _mobile = loader.GetBoolean(MobilePropertyMetadata);
            // The base theme is loaded as an AbstractTheme, so it is resolved with the same type
            // as this object.
            _baseTheme = loader.LoadReference<AbstractTheme>(this, BaseThemePropertyMetadata);
            _previousBaseThemeValue = loader.GetPreviousValue(PreviousBaseThemeValuePropertyMetadata);
            _useGrid = loader.GetEnum<CoreObjectModel.Enumerations.GridType>(UseGridPropertyMetadata);
            _gridColumns = loader.GetInteger(GridColumnsPropertyMetadata);
            _columnWidth = loader.GetInteger(ColumnWidthPropertyMetadata);
            _gutterWidth = loader.GetInteger(GutterWidthPropertyMetadata);
            _gridWidth = loader.GetInteger(GridWidthPropertyMetadata);
            _gutterPercentage = loader.GetInteger(GutterPercentagePropertyMetadata);
            // MinWidth and MaxWidth use the nullable reader, unlike the plain integer grid fields
            // above.
            _minWidth = loader.GetNullableInteger(MinWidthPropertyMetadata);
            _maxWidth = loader.GetNullableInteger(MaxWidthPropertyMetadata);
            // The page layouts and web blocks are loaded through the IServerWebBlock interface.
            // SavePropertyAttributes converts them back with AsAbstractObject when writing.
            _normalPageLayout = loader.LoadReference<IServerWebBlock>(this, NormalPageLayoutPropertyMetadata);
            _previousNormalPageLayoutValue = loader.GetPreviousValue(PreviousNormalPageLayoutValuePropertyMetadata);
            _infoBalloonPageLayout = loader.LoadReference<IServerWebBlock>(this, InfoBalloonPageLayoutPropertyMetadata);
            _previousInfoBalloonPageLayoutValue = loader.GetPreviousValue(PreviousInfoBalloonPageLayoutValuePropertyMetadata);
            _popupEditorPageLayout = loader.LoadReference<IServerWebBlock>(this, PopupEditorPageLayoutPropertyMetadata);
            _previousPopupEditorPageLayoutValue = loader.GetPreviousValue(PreviousPopupEditorPageLayoutValuePropertyMetadata);
            _emailLayout = loader.LoadReference<IServerWebBlock>(this, EmailLayoutPropertyMetadata);
            _previousEmailLayoutValue = loader.GetPreviousValue(PreviousEmailLayoutValuePropertyMetadata);
            _headerWebBlock = loader.LoadReference<IServerWebBlock>(this, HeaderWebBlockPropertyMetadata);
            _previousHeaderWebBlockValue = loader.GetPreviousValue(PreviousHeaderWebBlockValuePropertyMetadata);
            _menuWebBlock = loader.LoadReference<IServerWebBlock>(this, MenuWebBlockPropertyMetadata);
            _previousMenuWebBlockValue = loader.GetPreviousValue(PreviousMenuWebBlockValuePropertyMetadata);
            _footerWebBlock = loader.LoadReference<IServerWebBlock>(this, FooterWebBlockPropertyMetadata);
            _previousFooterWebBlockValue = loader.GetPreviousValue(PreviousFooterWebBlockValuePropertyMetadata);
            _trueImage = loader.LoadReference<AbstractImage>(this, TrueImagePropertyMetadata);
            _previousTrueImageValue = loader.GetPreviousValue(PreviousTrueImageValuePropertyMetadata);
            _falseImage = loader.LoadReference<AbstractImage>(this, FalseImagePropertyMetadata);
            _previousFalseImageValue = loader.GetPreviousValue(PreviousFalseImageValuePropertyMetadata);
            _infoBalloonImage = loader.LoadReference<AbstractImage>(this, InfoBalloonImagePropertyMetadata);
            _previousInfoBalloonImageValue = loader.GetPreviousValue(PreviousInfoBalloonImageValuePropertyMetadata);
            // The folder is loaded without a previous value, the same as in the undo path.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Writes the theme as XML attributes after the base class, skipping any property the
        /// saver's ShouldSave rejects for this object. Every reference is saved through
        /// SaveReference together with its previous-value metadata. The previous value is then
        /// written as its own attribute only when the reference itself is null.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            // A signature serializer gets GetOriginalNameOrName() instead of the current _name.
            // Other savers write _name as it stands.
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer? this.GetOriginalNameOrName() : _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, MobilePropertyMetadata))
                saver.AddAttribute(MobilePropertyMetadata, _mobile);
            if (saver.ShouldSave(this, BaseThemePropertyMetadata))
                saver.SaveReference(this, BaseThemePropertyMetadata, PreviousBaseThemeValuePropertyMetadata, _baseTheme);
            // The previous value is emitted only when it exists and the base theme is null. For
            // example, if _baseTheme is null and _previousBaseThemeValue holds a value, the
            // attribute is written. Once _baseTheme is set, the attribute is skipped, even if a
            // previous value is still held. Every layout, web block and image pair below follows
            // this same rule.
            if (saver.ShouldSave(this, PreviousBaseThemeValuePropertyMetadata) &&
                _previousBaseThemeValue != null &&
                _baseTheme == null)
                saver.AddAttribute(PreviousBaseThemeValuePropertyMetadata, _previousBaseThemeValue);
            // The Enum cast selects the saver's Enum overload, mirroring the cast in Serialize.
            if (saver.ShouldSave(this, UseGridPropertyMetadata))
                saver.AddAttribute(UseGridPropertyMetadata, (Enum)_useGrid);
            if (saver.ShouldSave(this, GridColumnsPropertyMetadata))
                saver.AddAttribute(GridColumnsPropertyMetadata, _gridColumns);
            if (saver.ShouldSave(this, ColumnWidthPropertyMetadata))
                saver.AddAttribute(ColumnWidthPropertyMetadata, _columnWidth);
            if (saver.ShouldSave(this, GutterWidthPropertyMetadata))
                saver.AddAttribute(GutterWidthPropertyMetadata, _gutterWidth);
            if (saver.ShouldSave(this, GridWidthPropertyMetadata))
                saver.AddAttribute(GridWidthPropertyMetadata, _gridWidth);
            if (saver.ShouldSave(this, GutterPercentagePropertyMetadata))
                saver.AddAttribute(GutterPercentagePropertyMetadata, _gutterPercentage);
            // MinWidth and MaxWidth are passed as nullable integers, so their attribute writes use
            // whatever overload handles int?.
            if (saver.ShouldSave(this, MinWidthPropertyMetadata))
                saver.AddAttribute(MinWidthPropertyMetadata, _minWidth);
            if (saver.ShouldSave(this, MaxWidthPropertyMetadata))
                saver.AddAttribute(MaxWidthPropertyMetadata, _maxWidth);
            // Web block fields are typed as IServerWebBlock, so AsAbstractObject converts them for
            // SaveReference. The null-conditional operator passes null when no layout is assigned,
            // instead of throwing.
            if (saver.ShouldSave(this, NormalPageLayoutPropertyMetadata))
                saver.SaveReference(this, NormalPageLayoutPropertyMetadata, PreviousNormalPageLayoutValuePropertyMetadata, _normalPageLayout?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousNormalPageLayoutValuePropertyMetadata) &&
                _previousNormalPageLayoutValue != null &&
                _normalPageLayout == null)
                saver.AddAttribute(PreviousNormalPageLayoutValuePropertyMetadata, _previousNormalPageLayoutValue);
            if (saver.ShouldSave(this, InfoBalloonPageLayoutPropertyMetadata))
                saver.SaveReference(this, InfoBalloonPageLayoutPropertyMetadata, PreviousInfoBalloonPageLayoutValuePropertyMetadata, _infoBalloonPageLayout?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousInfoBalloonPageLayoutValuePropertyMetadata) &&
                _previousInfoBalloonPageLayoutValue != null &&
                _infoBalloonPageLayout == null)
                saver.AddAttribute(PreviousInfoBalloonPageLayoutValuePropertyMetadata, _previousInfoBalloonPageLayoutValue);
            if (saver.ShouldSave(this, PopupEditorPageLayoutPropertyMetadata))
                saver.SaveReference(this, PopupEditorPageLayoutPropertyMetadata, PreviousPopupEditorPageLayoutValuePropertyMetadata, _popupEditorPageLayout?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousPopupEditorPageLayoutValuePropertyMetadata) &&
                _previousPopupEditorPageLayoutValue != null &&
                _popupEditorPageLayout == null)
                saver.AddAttribute(PreviousPopupEditorPageLayoutValuePropertyMetadata, _previousPopupEditorPageLayoutValue);
            if (saver.ShouldSave(this, EmailLayoutPropertyMetadata))
                saver.SaveReference(this, EmailLayoutPropertyMetadata, PreviousEmailLayoutValuePropertyMetadata, _emailLayout?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousEmailLayoutValuePropertyMetadata) &&
                _previousEmailLayoutValue != null &&
                _emailLayout == null)
                saver.AddAttribute(PreviousEmailLayoutValuePropertyMetadata, _previousEmailLayoutValue);
            if (saver.ShouldSave(this, HeaderWebBlockPropertyMetadata))
                saver.SaveReference(this, HeaderWebBlockPropertyMetadata, PreviousHeaderWebBlockValuePropertyMetadata, _headerWebBlock?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousHeaderWebBlockValuePropertyMetadata) &&
                _previousHeaderWebBlockValue != null &&
                _headerWebBlock == null)
                saver.AddAttribute(PreviousHeaderWebBlockValuePropertyMetadata, _previousHeaderWebBlockValue);
            if (saver.ShouldSave(this, MenuWebBlockPropertyMetadata))
                saver.SaveReference(this, MenuWebBlockPropertyMetadata, PreviousMenuWebBlockValuePropertyMetadata, _menuWebBlock?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousMenuWebBlockValuePropertyMetadata) &&
                _previousMenuWebBlockValue != null &&
                _menuWebBlock == null)
                saver.AddAttribute(PreviousMenuWebBlockValuePropertyMetadata, _previousMenuWebBlockValue);
            if (saver.ShouldSave(this, FooterWebBlockPropertyMetadata))
                saver.SaveReference(this, FooterWebBlockPropertyMetadata, PreviousFooterWebBlockValuePropertyMetadata, _footerWebBlock?.AsAbstractObject);
            if (saver.ShouldSave(this, PreviousFooterWebBlockValuePropertyMetadata) &&
                _previousFooterWebBlockValue != null &&
                _footerWebBlock == null)
                saver.AddAttribute(PreviousFooterWebBlockValuePropertyMetadata, _previousFooterWebBlockValue);
            // Image references are already AbstractImage objects, so they are passed directly
            // without AsAbstractObject.
            if (saver.ShouldSave(this, TrueImagePropertyMetadata))
                saver.SaveReference(this, TrueImagePropertyMetadata, PreviousTrueImageValuePropertyMetadata, _trueImage);
            if (saver.ShouldSave(this, PreviousTrueImageValuePropertyMetadata) &&
                _previousTrueImageValue != null &&
                _trueImage == null)
                saver.AddAttribute(PreviousTrueImageValuePropertyMetadata, _previousTrueImageValue);
            if (saver.ShouldSave(this, FalseImagePropertyMetadata))
                saver.SaveReference(this, FalseImagePropertyMetadata, PreviousFalseImageValuePropertyMetadata, _falseImage);
            if (saver.ShouldSave(this, PreviousFalseImageValuePropertyMetadata) &&
                _previousFalseImageValue != null &&
                _falseImage == null)
                saver.AddAttribute(PreviousFalseImageValuePropertyMetadata, _previousFalseImageValue);
            if (saver.ShouldSave(this, InfoBalloonImagePropertyMetadata))
                saver.SaveReference(this, InfoBalloonImagePropertyMetadata, PreviousInfoBalloonImageValuePropertyMetadata, _infoBalloonImage);
            if (saver.ShouldSave(this, PreviousInfoBalloonImageValuePropertyMetadata) &&
                _previousInfoBalloonImageValue != null &&
                _infoBalloonImage == null)
                saver.AddAttribute(PreviousInfoBalloonImageValuePropertyMetadata, _previousInfoBalloonImageValue);
            // The folder is saved with null as the previous-value metadata, because it has no
            // previous-value field.
            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
        }
    }
}
