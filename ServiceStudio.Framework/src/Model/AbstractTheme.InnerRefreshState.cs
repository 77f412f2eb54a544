/*
 * Re-links a theme's references to other model objects after the theme is imported or merged, and
 * clears derived themes' verification caches when this theme's Mobile property changes. The
 * refresh method handles eleven reference properties one at a time: base theme, four page layouts,
 * three web blocks and three images. For each, the stored "previous value" is matched against the
 * current target, or used to look the target up again. A lookup that finds nothing is recorded as
 * a named reference with the owning espace. After all eleven are handled, each descriptor, plus
 * Folder's, is coerced. Property descriptor lists are built lazily into static fields shared by
 * every instance, with the combined list built under a lock on the type.
 */
using Newtonsoft.Json;
using BridaNia.MetaModel;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractTheme : AbstractObject, IThemeSignature, IWebThemeSignature, ITheme, IObjectWithPropertiesReferedByName, IObjectWithWebStyleSheet, IObjectWithInvisibleWebStyleSheet, IObjectWithThemeValues, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder
    #region Properties & Methods
    {
        /// <summary>
        /// Built once, on the first read of SpecificPropertyCollection, and reused by every
        /// instance. No lock is taken in that getter itself, so the check and the assignment are
        /// only serialised when the getter is reached through PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created empty inside the PropertyCollection lock. Its entries come first in the combined
        /// list, ahead of the specific descriptors.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined descriptor list, cached after the first PropertyCollection call. The same list
        /// object is returned to every caller on every instance, so any change made to it is seen
        /// everywhere.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The base invalidation runs first, whatever the property. The extra step fires only when
        /// the changed metadata is the Mobile metadata instance itself, because ReferenceEquals
        /// compares identity, not value. It finds each AbstractTheme that refers to this object and
        /// has this object as its BaseTheme. Each of those gets its self-verify cache invalidated,
        /// so its next check is not answered from results computed under the old Mobile value.
        /// Themes that refer to this one in any other way are left alone.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (ReferenceEquals(metadata, MobilePropertyMetadata))
            {
                // The Where filter keeps only referers whose BaseTheme is this exact instance. A
                // theme that merely mentions this one elsewhere is not invalidated.
                ReferersOfType<AbstractTheme>().Where(e => ReferenceEquals(e.BaseTheme, this)).Apply(o => o.InvalidateSelfVerifyCache());
            }

        }

        /// <summary>
        /// The base refresh runs first. Everything after it applies only when reason is
        /// ImportedObject or MergedObject; every other reason does nothing here. The eleven blocks
        /// share one pattern. Take BaseTheme = X with a non-null PreviousBaseThemeValue P. If X
        /// passes IsValid, P is cleared. Otherwise the descriptor resolves P again. A non-null
        /// result replaces X and P is cleared. A null result leaves the property null, keeps P, and
        /// registers P as a named reference on OwnerESpace.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        // Each property's block re-tests the reason on its own. Blocks can be removed or reordered
        // without affecting the others, and one property failing to resolve does not stop the
        // rest.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                // Nothing happens unless a previous value was kept, so properties set without one
                // are left as imported. Zombie objects are skipped entirely; for them even the
                // stale previous value stays.
                if ( (!(PreviousBaseThemeValue == null ) && !(IsZombie ) ) )
                {
                    // With a current target present, validity is checked before any lookup. A
                    // target that is still acceptable is kept rather than replaced by a fresh
                    // lookup.
                    if ( (!(BaseTheme == null ) ) )
                    {
                        if ( (BaseThemePropertyDescriptor.IsValid(this, BaseTheme) ) )
                        {
                            // The current target is accepted, so the previous value is no longer
                            // needed. Clearing it also stops later import or merge refreshes from
                            // entering this block again.
                            PreviousBaseThemeValue = null;

                        }
                        else
                        {
                            // The current target is rejected, so the lookup by previous value
                            // decides the outcome. The property may become null here even though
                            // it was non-null on entry.
                            BaseTheme = BaseThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousBaseThemeValue);
                            if ( (BaseTheme == null ) )
                            {
                                // The previous value is kept rather than cleared. The next import
                                // or merge refresh therefore passes the outer condition and tries
                                // the lookup again. Registering with OwnerESpace records the
                                // unresolved name against this theme.
                                OwnerESpace.RegisterNamedReference(this, PreviousBaseThemeValue);

                            }
                            else
                            {
                                // The lookup found a target, so the fallback name is discarded and
                                // the block will not run again for this property.
                                PreviousBaseThemeValue = null;

                            }
                        }
                    }
                    else
                    {
                        // With no current target there is nothing to validate, so the previous
                        // value is the only way to restore the link. The outcome then branches
                        // exactly as for a rejected target.
                        BaseTheme = BaseThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousBaseThemeValue);
                        if ( (BaseTheme == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousBaseThemeValue);

                        }
                        else
                        {
                            PreviousBaseThemeValue = null;

                        }
                    }
                }
            }
        }
        // NormalPageLayout goes through the same keep-or-resolve sequence as BaseTheme, using its
        // own descriptor and previous value field.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousNormalPageLayoutValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(NormalPageLayout == null ) ) )
                    {
                        if ( (NormalPageLayoutPropertyDescriptor.IsValid(this, NormalPageLayout) ) )
                        {
                            PreviousNormalPageLayoutValue = null;

                        }
                        else
                        {
                            // A rejected layout is replaced by whatever the previous value
                            // resolves to, which may be null.
                            NormalPageLayout = NormalPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousNormalPageLayoutValue);
                            if ( (NormalPageLayout == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousNormalPageLayoutValue);

                            }
                            else
                            {
                                PreviousNormalPageLayoutValue = null;

                            }
                        }
                    }
                    else
                    {
                        NormalPageLayout = NormalPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousNormalPageLayoutValue);
                        if ( (NormalPageLayout == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousNormalPageLayoutValue);

                        }
                        else
                        {
                            PreviousNormalPageLayoutValue = null;

                        }
                    }
                }
            }
        }
        // InfoBalloonPageLayout block. It is independent of the NormalPageLayout result above,
        // even though both are page layouts.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousInfoBalloonPageLayoutValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(InfoBalloonPageLayout == null ) ) )
                    {
                        if ( (InfoBalloonPageLayoutPropertyDescriptor.IsValid(this, InfoBalloonPageLayout) ) )
                        {
                            PreviousInfoBalloonPageLayoutValue = null;

                        }
                        else
                        {
                            InfoBalloonPageLayout = InfoBalloonPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousInfoBalloonPageLayoutValue);
                            if ( (InfoBalloonPageLayout == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousInfoBalloonPageLayoutValue);

                            }
                            else
                            {
                                PreviousInfoBalloonPageLayoutValue = null;

                            }
                        }
                    }
                    else
                    {
                        InfoBalloonPageLayout = InfoBalloonPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousInfoBalloonPageLayoutValue);
                        if ( (InfoBalloonPageLayout == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousInfoBalloonPageLayoutValue);

                        }
                        else
                        {
                            PreviousInfoBalloonPageLayoutValue = null;

                        }
                    }
                }
            }
        }
        // PopupEditorPageLayout block. It follows the same validate, resolve, then
        // register-or-clear order.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousPopupEditorPageLayoutValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(PopupEditorPageLayout == null ) ) )
                    {
                        if ( (PopupEditorPageLayoutPropertyDescriptor.IsValid(this, PopupEditorPageLayout) ) )
                        {
                            PreviousPopupEditorPageLayoutValue = null;

                        }
                        else
                        {
                            PopupEditorPageLayout = PopupEditorPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousPopupEditorPageLayoutValue);
                            if ( (PopupEditorPageLayout == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousPopupEditorPageLayoutValue);

                            }
                            else
                            {
                                PreviousPopupEditorPageLayoutValue = null;

                            }
                        }
                    }
                    else
                    {
                        PopupEditorPageLayout = PopupEditorPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousPopupEditorPageLayoutValue);
                        if ( (PopupEditorPageLayout == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousPopupEditorPageLayoutValue);

                        }
                        else
                        {
                            PreviousPopupEditorPageLayoutValue = null;

                        }
                    }
                }
            }
        }
        // EmailLayout block. An unresolved email layout leaves the property null until a later
        // import or merge refresh resolves it.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousEmailLayoutValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(EmailLayout == null ) ) )
                    {
                        if ( (EmailLayoutPropertyDescriptor.IsValid(this, EmailLayout) ) )
                        {
                            PreviousEmailLayoutValue = null;

                        }
                        else
                        {
                            EmailLayout = EmailLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailLayoutValue);
                            if ( (EmailLayout == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousEmailLayoutValue);

                            }
                            else
                            {
                                PreviousEmailLayoutValue = null;

                            }
                        }
                    }
                    else
                    {
                        EmailLayout = EmailLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailLayoutValue);
                        if ( (EmailLayout == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousEmailLayoutValue);

                        }
                        else
                        {
                            PreviousEmailLayoutValue = null;

                        }
                    }
                }
            }
        }
        // Header, menu and footer web blocks are handled one after another, each with its own
        // previous value field and descriptor.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousHeaderWebBlockValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(HeaderWebBlock == null ) ) )
                    {
                        if ( (HeaderWebBlockPropertyDescriptor.IsValid(this, HeaderWebBlock) ) )
                        {
                            PreviousHeaderWebBlockValue = null;

                        }
                        else
                        {
                            HeaderWebBlock = HeaderWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousHeaderWebBlockValue);
                            if ( (HeaderWebBlock == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousHeaderWebBlockValue);

                            }
                            else
                            {
                                PreviousHeaderWebBlockValue = null;

                            }
                        }
                    }
                    else
                    {
                        HeaderWebBlock = HeaderWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousHeaderWebBlockValue);
                        if ( (HeaderWebBlock == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousHeaderWebBlockValue);

                        }
                        else
                        {
                            PreviousHeaderWebBlockValue = null;

                        }
                    }
                }
            }
        }
        // MenuWebBlock block. It is unaffected by whether the header block resolved.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousMenuWebBlockValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(MenuWebBlock == null ) ) )
                    {
                        if ( (MenuWebBlockPropertyDescriptor.IsValid(this, MenuWebBlock) ) )
                        {
                            PreviousMenuWebBlockValue = null;

                        }
                        else
                        {
                            MenuWebBlock = MenuWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousMenuWebBlockValue);
                            if ( (MenuWebBlock == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousMenuWebBlockValue);

                            }
                            else
                            {
                                PreviousMenuWebBlockValue = null;

                            }
                        }
                    }
                    else
                    {
                        MenuWebBlock = MenuWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousMenuWebBlockValue);
                        if ( (MenuWebBlock == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousMenuWebBlockValue);

                        }
                        else
                        {
                            PreviousMenuWebBlockValue = null;

                        }
                    }
                }
            }
        }
        // FooterWebBlock block, the last of the three web block references.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousFooterWebBlockValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(FooterWebBlock == null ) ) )
                    {
                        if ( (FooterWebBlockPropertyDescriptor.IsValid(this, FooterWebBlock) ) )
                        {
                            PreviousFooterWebBlockValue = null;

                        }
                        else
                        {
                            FooterWebBlock = FooterWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousFooterWebBlockValue);
                            if ( (FooterWebBlock == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousFooterWebBlockValue);

                            }
                            else
                            {
                                PreviousFooterWebBlockValue = null;

                            }
                        }
                    }
                    else
                    {
                        FooterWebBlock = FooterWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousFooterWebBlockValue);
                        if ( (FooterWebBlock == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousFooterWebBlockValue);

                        }
                        else
                        {
                            PreviousFooterWebBlockValue = null;

                        }
                    }
                }
            }
        }
        // TrueImage and FalseImage are resolved separately, so one can end up linked while the
        // other stays a registered named reference.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousTrueImageValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(TrueImage == null ) ) )
                    {
                        if ( (TrueImagePropertyDescriptor.IsValid(this, TrueImage) ) )
                        {
                            PreviousTrueImageValue = null;

                        }
                        else
                        {
                            TrueImage = TrueImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousTrueImageValue);
                            if ( (TrueImage == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTrueImageValue);

                            }
                            else
                            {
                                PreviousTrueImageValue = null;

                            }
                        }
                    }
                    else
                    {
                        TrueImage = TrueImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousTrueImageValue);
                        if ( (TrueImage == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousTrueImageValue);

                        }
                        else
                        {
                            PreviousTrueImageValue = null;

                        }
                    }
                }
            }
        }
        // FalseImage block. It uses the same previous-value lookup as TrueImage, through its own
        // descriptor.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousFalseImageValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(FalseImage == null ) ) )
                    {
                        if ( (FalseImagePropertyDescriptor.IsValid(this, FalseImage) ) )
                        {
                            PreviousFalseImageValue = null;

                        }
                        else
                        {
                            FalseImage = FalseImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousFalseImageValue);
                            if ( (FalseImage == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousFalseImageValue);

                            }
                            else
                            {
                                PreviousFalseImageValue = null;

                            }
                        }
                    }
                    else
                    {
                        FalseImage = FalseImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousFalseImageValue);
                        if ( (FalseImage == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousFalseImageValue);

                        }
                        else
                        {
                            PreviousFalseImageValue = null;

                        }
                    }
                }
            }
        }
        // InfoBalloonImage block, the last reference resolved before coercion starts.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                if ( (!(PreviousInfoBalloonImageValue == null ) && !(IsZombie ) ) )
                {
                    if ( (!(InfoBalloonImage == null ) ) )
                    {
                        if ( (InfoBalloonImagePropertyDescriptor.IsValid(this, InfoBalloonImage) ) )
                        {
                            PreviousInfoBalloonImageValue = null;

                        }
                        else
                        {
                            InfoBalloonImage = InfoBalloonImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousInfoBalloonImageValue);
                            if ( (InfoBalloonImage == null ) )
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousInfoBalloonImageValue);

                            }
                            else
                            {
                                PreviousInfoBalloonImageValue = null;

                            }
                        }
                    }
                    else
                    {
                        InfoBalloonImage = InfoBalloonImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousInfoBalloonImageValue);
                        if ( (InfoBalloonImage == null ) )
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousInfoBalloonImageValue);

                        }
                        else
                        {
                            PreviousInfoBalloonImageValue = null;

                        }
                    }
                }
            }
        }

        // Coercion runs only after every resolution block above, so each descriptor works on the
        // values just assigned or cleared. Unlike those blocks, it does not check IsZombie or
        // whether a previous value exists.
        if( (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) )
        {
            {
                BaseThemePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                NormalPageLayoutPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                InfoBalloonPageLayoutPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                PopupEditorPageLayoutPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                EmailLayoutPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                HeaderWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                MenuWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                FooterWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                TrueImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                FalseImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                InfoBalloonImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                // Folder is coerced even though it has no resolution block in this method, making
                // twelve coercion calls against eleven resolved properties.
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);      
            }
        }
    }

    #region Themes Properties
    /// <summary>
    /// Always false, so a theme's name is treated as required through this interface.
    /// </summary>
    bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        
    /// <summary>
    /// Exposes the class's own name descriptor through the interface, so generic renaming code
    /// edits the same property the theme lists first in SpecificPropertyCollection.
    /// </summary>
    PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
    #endregion

    /// <summary>
    /// Hands interface consumers the same folder metadata instance the theme uses, so identity
    /// comparisons against FolderPropertyMetadata match.
    /// </summary>
    IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

    /// <summary>
    /// The folder acts as the parent in the custom view. When the theme has no folder this returns
    /// null.
    /// </summary>
    public override AbstractObject CustomViewParent
    {
        get { return Folder; }
    }

    /// <summary>
    /// The folder's display name is prefixed with a single backslash separator. For example, Folder
    /// "Styles" and a base name of "Main" give "Styles\Main". Only the direct folder's DisplayName
    /// is added. Without a folder, the base result is returned unchanged.
    /// </summary>
    public override string GetDisplayNameUsedInReference(AbstractObject referer)
    {
        if (Folder != null)
        {
            // The "\\" literal is one backslash character in the resulting string.
            return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
        }
        else
        {
            return base.GetDisplayNameUsedInReference(referer);
        }
    }

    #region IObjectWithDescription
    /// <summary>
    /// Returns the theme's own description metadata, so interface-based description editing targets
    /// the Description property.
    /// </summary>
    PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
    /// <summary>
    /// The complete description is exactly Description, with nothing appended from the folder or
    /// base theme.
    /// </summary>
    String IObjectWithDescription.CompleteDescription
    {
        get { return Description; }
    }
    #endregion
    #endregion

    #region Specific Properties

    /// <summary>
    /// Lists the twenty-three descriptors specific to themes. They run from name, description and
    /// Mobile, through the grid settings, layouts, web blocks and images, to Folder. This order is
    /// the starting point before PropertyCollection applies CustomizePropertiesOrder.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            // The null check makes construction happen only once per process. Later calls return
            // the cached static list even if descriptor instances change.
            if (specificProperties == null)
            {
                specificProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,			
                            MobilePropertyDescriptor,
                            BaseThemePropertyDescriptor,
                            UseGridPropertyDescriptor, 
                            GridColumnsPropertyDescriptor, 
                            ColumnWidthPropertyDescriptor, 
                            GutterWidthPropertyDescriptor,
                            GridWidthPropertyDescriptor,
                            GutterPercentagePropertyDescriptor,
                            MinWidthPropertyDescriptor,
                            MaxWidthPropertyDescriptor,
                            NormalPageLayoutPropertyDescriptor, 
                            InfoBalloonPageLayoutPropertyDescriptor,
                            PopupEditorPageLayoutPropertyDescriptor,
                            EmailLayoutPropertyDescriptor, 
                            HeaderWebBlockPropertyDescriptor, 
                            MenuWebBlockPropertyDescriptor, 
                            FooterWebBlockPropertyDescriptor, 
                            TrueImagePropertyDescriptor, 
                            FalseImagePropertyDescriptor, 
                            InfoBalloonImagePropertyDescriptor, 
                            FolderPropertyDescriptor
                        };
            }

            return specificProperties;
        }
    }

    /// <summary>
    /// True only when the theme the given flow reports as in use is this object. The comparison
    /// uses ==, not a lookup by name.
    /// </summary>
    private bool DoesFlowUseThisTheme(Flows.WebFlow f)
    {
        return f.GetThemeBeingUsed() == this;
    }

    /// <summary>
    /// Builds the combined list once and returns the cached list afterwards. The lock is on the
    /// AbstractTheme type object, so the first build happens on one thread at a time across all
    /// instances and subclasses. Every later call still waits for the lock, even though the list is
    /// already built.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            lock (typeof(AbstractTheme))
            {
                // Created empty if absent, so the AddRange below always has a list to read.
                if (inheritedProperties == null)
                {
                    inheritedProperties = new List<IPropertyDescriptor>();
                }
                if (propertyCollection == null)
                {
                    propertyCollection = new List<IPropertyDescriptor>();
                    // Inherited entries go in before the specific ones, so specific descriptors
                    // follow them in the list handed to CustomizePropertiesOrder.
                    propertyCollection.AddRange(inheritedProperties);

                    // This call reaches SpecificPropertyCollection while the type lock is held,
                    // which serialises that getter's own lazy build.
                    propertyCollection.AddRange(SpecificPropertyCollection);

                    // Runs once, at build time, before the list is cached. Calls after the first
                    // return whatever order results here.
                    CustomizePropertiesOrder(propertyCollection);
                }

                return propertyCollection;
            }
        }
    }

    #endregion

    #region Serialization and Model Import/Export

    /// <summary>
    /// Scope cache for themes. AddEntries adds only what the base cache adds, so a theme
    /// contributes no scope entries of its own here.
    /// </summary>
    protected class AbstractThemeScopeCache : AbstractObjectScopeCache
    {
        
        /// <summary>
        /// Casts the base class's owner field back to AbstractTheme for use inside this cache.
        /// </summary>
        private AbstractTheme Owner
        {
            get { return (AbstractTheme)owner; }
        }

        /// <summary>
        /// Passes the theme straight to the base cache constructor. No extra state is set up here.
        /// </summary>
        public AbstractThemeScopeCache(AbstractTheme owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Calls the base method only, so the entries match those of a plain AbstractObject cache.
        /// </summary>
        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }

    /// <summary>
    /// Scope entry for a theme. It adds no behaviour to the base entry beyond a typed Owner
    /// accessor.
    /// </summary>
    protected class AbstractThemeScopeEntry : AbstractObjectScopeEntry
    {
        /// <summary>
        /// Casts the base entry's OwnerObject back to AbstractTheme.
        /// </summary>
        private AbstractTheme Owner { get { return (AbstractTheme)OwnerObject; } }

        /// <summary>
        /// Forwards the parent entry, the context object and the theme to the base entry
        /// constructor unchanged.
        /// </summary>
        public AbstractThemeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTheme owner)
            : base(parent, context, owner)
        {
        }

    }

    #endregion
}
}
