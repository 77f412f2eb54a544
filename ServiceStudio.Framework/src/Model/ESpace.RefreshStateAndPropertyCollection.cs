/*
 * Keeps an eSpace's model state consistent after an import or merge, and supplies its property
 * descriptor lists. When the refresh reason is an import or a merge, InnerRefreshState clears
 * cached properties and creates any missing JavaScript, invisible style sheet, previous screen and
 * sentinel children. It then runs the base refresh, tries to restore five reference properties
 * from their saved previous values, and finally coerces those five values. Any previous value that
 * still cannot be resolved is registered with the owning eSpace as a named reference. The property
 * lists are built lazily into static fields, so every ESpace instance gets the same ordered list;
 * SpecificPropertyCollection feeds PropertyCollection, which builds the combined list under a lock
 * on the ESpace type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Microsoft.Win32;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Applications;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        BridaNia.Model.Applications.IModule,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities,
        System.IDisposable
    {
        // Descriptors declared by ESpace itself. The field is static, so the list is built once
        // and shared by every instance; SpecificPropertyCollection fills it on first read.
        private static List<IPropertyDescriptor> specificProperties;
        // Per-instance list of inherited descriptors. PropertyCollection creates it as an empty
        // list on first use, and nothing in this code adds to it.
        private List<IPropertyDescriptor> inheritedProperties;
        // Combined and reordered descriptor list returned by PropertyCollection. It is static, so
        // the first instance that reads the property fixes its contents for all later instances.
        private static List<IPropertyDescriptor> propertyCollection;
        #region Internal pipeline

        #region Refresh control

        // Extra refresh work for an eSpace. Every step specific to ESpace runs only for
        // ImportedObject or MergedObject reasons; for any other reason the method only calls the
        // base implementation. The order matters: caches are dropped and missing children are
        // created before the base pass, references are resolved after it, and coercion comes last
        // so it sees the resolved values.
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            // An imported or merged eSpace may carry stale cached values. Clearing them before any
            // child is created or reference is resolved keeps later reads from returning old data.
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                InvalidateAllCacheProperties();
            }

            // Older serialized eSpaces can lack some mandatory children. This block fills them in
            // before the base refresh runs. Three of the four checks also require the owner's
            // RuntimeKind to share at least one bit with the fixed mask; the sentinel check has no
            // such condition.
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                // Automatically generate the JavaScript object where it is missing.
                if (this.JavaScript == null && (123L & (long)OwnerESpace.RuntimeKind) != 0L)
                {
                    // The constructed object is not assigned here, so it can be reached only
                    // through what the constructor does with the eSpace passed to it. The null
                    // check above keeps a second one from being created when JavaScript already
                    // returns a value.
                    new JavaScript(this);
                }
                // To ensure import of eSpaces from old versions of Service Studio, automatically generate InvisibleWebStyleSheetObject
                // where it is missing.
                if (this.InvisibleStyleSheet == null && (123L & (long)OwnerESpace.RuntimeKind) != 0L)
                {
                    // Same pattern as the JavaScript child: created only when InvisibleStyleSheet
                    // is null and the runtime mask test passes, with the result discarded here.
                    new InvisibleWebStyleSheet(this);
                }

                // Handle EspacePreviousScreenObject not being part of older XOCs
                if (this.PreviousScreen == null && (123L & (long)OwnerESpace.RuntimeKind) != 0L)
                {
                    // Created with this eSpace as its argument, under the same null and runtime
                    // mask conditions as the two children above.
                    new PreviousScreen(this);
                }

                // Handle ESpaceSentinelObject not being part of older XOCs
                if (this.Sentinel == null)
                {
                    // Unlike the three children above, the sentinel is created for any runtime
                    // kind, whenever Sentinel is null after an import or merge.
                    new ESpaceSentinel(this);
                }
            }

            // Runs after the missing children exist and before deferred references are resolved,
            // so the resolution below works on the state left by the base pass.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // Handle delayed registration of current value on a POST refresh state pass
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                // Deferred resolution of the default theme. A non-null PreviousDefaultThemeValue
                // means an earlier value still has to be matched. Zombie eSpaces are skipped and
                // their previous value is left untouched. The same four-way pattern repeats for
                // the other four references below.
                if (this.PreviousDefaultThemeValue != null && !IsZombie)
                {
                    // Example: if DefaultTheme is set and IsValid accepts it, the saved value is
                    // no longer needed and is cleared. If it is set but invalid, or if it is null,
                    // the descriptor looks up a replacement from the saved value. A found
                    // replacement clears the saved value; no match leaves it in place and
                    // registers this eSpace as a named referrer on the owner.
                    if (this.DefaultTheme != null)
                    {
                        // A current value that passes validation wins over the saved one, so no
                        // lookup is made.
                        if (DefaultThemePropertyDescriptor.IsValid(this, this.DefaultTheme))
                        {
                            this.PreviousDefaultThemeValue = null;
                        }
                        else
                        {
                            // The invalid current value is overwritten with the lookup result,
                            // which may be null. The null case is handled just below.
                            this.DefaultTheme = DefaultThemePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultThemeValue);
                            if (this.DefaultTheme == null)
                            {
                                // No match was found. The saved value stays set and the owner
                                // keeps a named reference to it, so it can be tried again later.
                                // DefaultTheme may now be null.
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultThemeValue);
                            }
                            else
                            {
                                this.PreviousDefaultThemeValue = null;
                            }
                        }
                    }
                    else
                    {
                        // No current value at all, so the saved value is the only source. A null
                        // result leads to registering a named reference, and a match clears the
                        // saved value.
                        this.DefaultTheme = DefaultThemePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultThemeValue);
                        if (this.DefaultTheme == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultThemeValue);
                        }
                        else
                        {
                            this.PreviousDefaultThemeValue = null;
                        }
                    }
                }
                // Same deferred resolution as the default theme, applied to DefaultThemeNewRuntime
                // with its own descriptor and its own previous value field. The two theme
                // properties are resolved independently, so one can succeed while the other stays
                // registered as a named reference.
                if (this.PreviousDefaultThemeNewRuntimeValue != null && !IsZombie)
                {
                    if (this.DefaultThemeNewRuntime != null)
                    {
                        // Valid current value: the saved new-runtime theme value is discarded.
                        if (DefaultThemeNewRuntimePropertyDescriptor.IsValid(this, this.DefaultThemeNewRuntime))
                        {
                            this.PreviousDefaultThemeNewRuntimeValue = null;
                        }
                        else
                        {
                            // Invalid current value: it is replaced by the lookup from the saved
                            // value, which may yield null.
                            this.DefaultThemeNewRuntime = DefaultThemeNewRuntimePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultThemeNewRuntimeValue);
                            if (this.DefaultThemeNewRuntime == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultThemeNewRuntimeValue);
                            }
                            else
                            {
                                this.PreviousDefaultThemeNewRuntimeValue = null;
                            }
                        }
                    }
                    else
                    {
                        // No current value: resolve only from the saved value, registering a named
                        // reference when the lookup fails.
                        this.DefaultThemeNewRuntime = DefaultThemeNewRuntimePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultThemeNewRuntimeValue);
                        if (this.DefaultThemeNewRuntime == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultThemeNewRuntimeValue);
                        }
                        else
                        {
                            this.PreviousDefaultThemeNewRuntimeValue = null;
                        }
                    }
                }
                // Deferred resolution for DefaultScreen, using DefaultScreenPropertyDescriptor for
                // both the validity check and the lookup from PreviousDefaultScreenValue.
                if (this.PreviousDefaultScreenValue != null && !IsZombie)
                {
                    if (this.DefaultScreen != null)
                    {
                        // A valid current screen makes the saved value redundant, so it is
                        // cleared.
                        if (DefaultScreenPropertyDescriptor.IsValid(this, this.DefaultScreen))
                        {
                            this.PreviousDefaultScreenValue = null;
                        }
                        else
                        {
                            // The invalid current screen is replaced by the lookup result. On
                            // null, the saved value is kept and registered with the owner.
                            this.DefaultScreen = DefaultScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultScreenValue);
                            if (this.DefaultScreen == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultScreenValue);
                            }
                            else
                            {
                                this.PreviousDefaultScreenValue = null;
                            }
                        }
                    }
                    else
                    {
                        // No current screen: try the saved value. On failure the screen stays null
                        // and the saved value remains for a later pass.
                        this.DefaultScreen = DefaultScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDefaultScreenValue);
                        if (this.DefaultScreen == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousDefaultScreenValue);
                        }
                        else
                        {
                            this.PreviousDefaultScreenValue = null;
                        }
                    }
                }
                // Deferred resolution for SplashScreen, following exactly the pattern used for
                // DefaultScreen but with its own descriptor and previous value field.
                if (this.PreviousSplashScreenValue != null && !IsZombie)
                {
                    if (this.SplashScreen != null)
                    {
                        // A valid current splash screen clears the saved value without any lookup.
                        if (SplashScreenPropertyDescriptor.IsValid(this, this.SplashScreen))
                        {
                            this.PreviousSplashScreenValue = null;
                        }
                        else
                        {
                            // The invalid splash screen is replaced from the saved value. A null
                            // result keeps the saved value and registers a named reference.
                            this.SplashScreen = SplashScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSplashScreenValue);
                            if (this.SplashScreen == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousSplashScreenValue);
                            }
                            else
                            {
                                this.PreviousSplashScreenValue = null;
                            }
                        }
                    }
                    else
                    {
                        // No current splash screen: resolve from the saved value only.
                        this.SplashScreen = SplashScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSplashScreenValue);
                        if (this.SplashScreen == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousSplashScreenValue);
                        }
                        else
                        {
                            this.PreviousSplashScreenValue = null;
                        }
                    }
                }
                // Deferred resolution for GlobalErrorHandler, the last of the five references,
                // using GlobalErrorHandlerPropertyDescriptor.
                if (this.PreviousGlobalErrorHandlerValue != null && !IsZombie)
                {
                    if (this.GlobalErrorHandler != null)
                    {
                        // A valid current handler clears PreviousGlobalErrorHandlerValue.
                        if (GlobalErrorHandlerPropertyDescriptor.IsValid(this, this.GlobalErrorHandler))
                        {
                            this.PreviousGlobalErrorHandlerValue = null;
                        }
                        else
                        {
                            // The invalid handler is replaced by the lookup result. On null, the
                            // owner gets a named reference, so the saved value is not lost.
                            this.GlobalErrorHandler = GlobalErrorHandlerPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousGlobalErrorHandlerValue);
                            if (this.GlobalErrorHandler == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousGlobalErrorHandlerValue);
                            }
                            else
                            {
                                this.PreviousGlobalErrorHandlerValue = null;
                            }
                        }
                    }
                    else
                    {
                        // No current handler: look it up from the saved value. A successful match
                        // clears that saved value.
                        this.GlobalErrorHandler = GlobalErrorHandlerPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousGlobalErrorHandlerValue);
                        if (this.GlobalErrorHandler == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, this.PreviousGlobalErrorHandlerValue);
                        }
                        else
                        {
                            this.PreviousGlobalErrorHandlerValue = null;
                        }
                    }
                }
            }

            // Coerce value
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                // Runs for import and merge only, after every resolution attempt above, in the
                // same order as the resolution blocks. Each call is made on this eSpace even when
                // its reference is still unresolved or IsZombie is true.
                DefaultThemePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                DefaultThemeNewRuntimePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                DefaultScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                SplashScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                GlobalErrorHandlerPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion
        #endregion
#region IObjectWithWritableName

        #region IObjectWithWritableName interface
        // Returning false tells callers of the interface that an eSpace must always have a name.
        bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
        {
            get
            {
                return false;
            }
        }

        // Explicit interface member that exposes the class's own NamePropertyDescriptor, so
        // generic name-editing code can reach it through the interface.
        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }
        #endregion
#endregion
#region IObjectWithDescription

        #region IObjectWithDescription interface
        // Exposes the class's DescriptionPropertyMetadata through IObjectWithDescription.
        PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }

        // The complete description is simply the Description property, returned unchanged with
        // nothing appended.
        String ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription
        {
            get
            {
                return this.Description;
            }
        }
        #endregion
#endregion
        #region NameDependentChildren

        #region Object special methods
        // Visits the sentinel child first, when one exists, and then lets the base class visit its
        // own name-dependent children. A null Sentinel is skipped rather than passed to the
        // action.
        protected override void ForEachNameDependentChildren(System.Action<AbstractObject> action)
        {
            if (this.Sentinel != null) { action.Invoke(this.Sentinel); }
            base.ForEachNameDependentChildren(action);
        }

        #endregion
        #endregion
#region IObject

        #region Properties definition
        // Lazily built list of descriptors ESpace adds on top of its base. The getter itself takes
        // no lock; when reached through PropertyCollection it runs under that property's type-wide
        // lock.
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // The order of entries is the order in which the descriptors appear before
                    // CustomizePropertiesOrder runs. Scalar descriptors come first, and
                    // ChildrenWrapperPropertyDescriptor entries expose child collections, each
                    // keyed by a CollectionIndex value and a name string that matches it.
                    specificProperties = new List<IPropertyDescriptor>
                    { 
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        DBMSPropertyDescriptor,
                        IsUserProviderPropertyDescriptor,
                        UserProviderESpaceNamePropertyDescriptor,
                        UserProviderESpaceKeyPropertyDescriptor,
                        UsesLicensedCachePropertyDescriptor,
                        ImagePropertyDescriptor,
                        DefaultThemePropertyDescriptor,
                        DefaultThemeNewRuntimePropertyDescriptor,
                        JQueryVersionPropertyDescriptor,
                        DefaultScreenPropertyDescriptor,
                        SplashScreenPropertyDescriptor,
                        GlobalErrorHandlerPropertyDescriptor,
                        UseThemeErrorHandlerPropertyDescriptor,
                        DefaultTransitionPropertyDescriptor,
                        TimeoutPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.JavaScript, "JavaScript"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ScriptDependencies, "ScriptDependencies"),
                        MandatoryValidatorMsgPropertyDescriptor,
                        IntegerValidatorMsgPropertyDescriptor,
                        DecimalValidatorMsgPropertyDescriptor,
                        CurrencyValidatorMsgPropertyDescriptor,
                        DateValidatorMsgPropertyDescriptor,
                        TimeValidatorMsgPropertyDescriptor,
                        DateTimeValidatorMsgPropertyDescriptor,
                        TextValidatorMsgPropertyDescriptor,
                        PhoneNumberValidatorMsgPropertyDescriptor,
                        NumericPasswordValidatorMsgPropertyDescriptor,
                        EmailValidatorMsgPropertyDescriptor,
                        UpgradeCompleteMsgPropertyDescriptor,
                        UpgradeFailedMsgPropertyDescriptor,
                        UpgradeFailedOnResourcesMsgPropertyDescriptor,
                        UpgradeFailedOnDataModelMsgPropertyDescriptor,
                        UpgradeRequiredMsgPropertyDescriptor,
                        UpgradeRequiredDataLossMsgPropertyDescriptor,
                        DefaultSMSEncodingPropertyDescriptor,
                        DefaultSMSSlotPropertyDescriptor,
                        DefaultDeliveryReportPropertyDescriptor,
                        UseCookiesPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        WebScreenRenderingModePropertyDescriptor,
                        WebServicesNamespacePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.EspaceConfigurations, "EspaceConfigurations"),
                        IsInIsolatedPropertyDescriptor,
                        IsSUFreePropertyDescriptor,
                        CreatedByToolPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InvisibleStyleSheet, "InvisibleStyleSheet"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Processes, "Processes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebFlows, "WebFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.NRWebFlows, "NRWebFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SMSFlows, "SMSFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.UserActions, "UserActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ServiceAPIMethods, "ServiceAPIMethods"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ClientActionFlows, "ClientActionFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SystemActions, "SystemActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SystemClientActions, "SystemClientActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebServices, "WebServices"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebReferences, "WebReferences"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Entities, "Entities"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Structures, "Structures"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ClientVariables, "ClientVariables"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SessionVariables, "SessionVariables"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SiteProperties, "SiteProperties"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Timers, "Timers"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Roles, "Roles"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SystemRoles, "SystemRoles"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.UserExceptions, "UserExceptions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.RoleExceptions, "RoleExceptions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Images, "Images"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Locales, "Locales"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Resources, "Resources"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Scripts, "Scripts"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.References, "References"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.AnonymousStructures, "AnonymousStructures"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ListTypes, "ListTypes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.EntityDiagrams, "EntityDiagrams"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.UserScriptActions, "UserScriptActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.BuiltinScriptActions, "BuiltinScriptActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.MetaEntities, "MetaEntities"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Tutorials, "Tutorials"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TutorialBlocks, "TutorialBlocks"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ContextualTutorials, "ContextualTutorials"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Themes, "Themes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.NRThemes, "NRThemes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TestCases, "TestCases"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TestCaseFolders, "TestCaseFolders"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TestStubs, "TestStubs"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomClients, "CustomClients"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomServices, "CustomServices"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.PreviousScreen, "PreviousScreen"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Sentinel, "Sentinel"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Folders, "Folders"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.DatabaseViews, "DatabaseViews"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InitialMetadata, "InitialMetadata"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };

                }
                // Every later call returns the same static list instance, so code that modifies
                // the returned list changes it for all ESpace objects.
                return specificProperties;
            }
        }

        // Builds the full descriptor list from the inherited and specific lists, then lets
        // CustomizePropertiesOrder rearrange it.
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the ESpace type covers both the instance's inheritedProperties setup
                // and the one-time build of the static propertyCollection, so concurrent first
                // reads cannot both start building the shared list.
                lock (typeof(ESpace))
                {
                    // Each instance gets its own empty inherited list on first access. Nothing in
                    // this code ever adds entries to it.
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    // Built only once for the whole type. Example: the first instance to read the
                    // property adds its empty inheritedProperties plus all specific descriptors,
                    // then reorders the list; every later instance, whatever its own
                    // inheritedProperties holds, receives that same list.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(this.inheritedProperties);
                        propertyCollection.AddRange(this.SpecificPropertyCollection);
                        // The reordering is applied once to the shared list, so the order it
                        // produces is seen by every caller.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Returned while the lock is still held. Callers receive the shared static
                    // list itself, not a copy.
                    return propertyCollection;
                }
            }
        }
        #endregion
        #endregion
    }
}
