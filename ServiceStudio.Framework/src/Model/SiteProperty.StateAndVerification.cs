/*
 * Tracks how a site property uses model features, resets read-only site properties when they are
 * imported, emits its verification messages, chooses which properties users see, and names the
 * property in references. The multitenant setting counts as in effect when it is Yes, or when it
 * is Inherited and the owning module is multitenant. That rule drives feature-usage recording, the
 * visibility check and EffectiveIsMultitenant. Adding or removing a referer clears the self-verify
 * cache, so the unused-element warning from InnerVerify is computed again.
 */
using System;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using C5;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation.Keys;

namespace ServiceStudio.Model

{
  partial class Variables
  {
/// <summary>
/// Site Property
/// </summary>
    public sealed partial class SiteProperty : AbstractGlobalVariable, BridaNia.Model.Data.ISiteProperty, IWatchable
    {
      // The longest default value (in characters) a site property may have.
      private const int DefaultValueMaxLength = 2000;

      /// <summary>
      /// Delegates to the three-argument constructor with false as the third argument.
      /// </summary>
      public SiteProperty(ESpace parent, string name) : this(parent, name, false)
      {
      }

      internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
      {
        base.AddModelFeaturesUsages(addUsage);

        // Because && binds tighter than ||, this reads as Yes, or (Inherited and owner module
        // multitenant); an explicit No never records a usage.
        if (IsMultitenant == BooleanWithInheritance.Yes || IsMultitenant == BooleanWithInheritance.Inherited && OwnerESpace.IsMultitenant)
        {
          addUsage(ModelFeatures.ModelFeatures.MultiTenant, IsMultitenantPropertyDescriptor);
        }
      }

      protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
      {
        base.InnerAddModelFeaturesUsages(addUsage);

        // The secret flag counts as a feature usage only when its current value would be written
        // to the saved model file.
        if (BaseXmlSerializer.ValueIsSavedInOml(_isSecret))
        {
          addUsage(ModelFeatures.ModelFeatures.SitePropertiesSupportsSecretsO11, IsSecretPropertyDescriptor);
        }
      }

      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        // An imported read-only site property stops being read-only and leaves scope until the
        // next refresh, and this happens before the base refresh runs.
        if (reason == RefreshReason.ImportedObject && IsReadOnlySiteProperty)
        {
          IsReadOnlySiteProperty = false;
          RemoveFromScopeUntilNextRefreshState();
        }

        base.RefreshState(reason, wasSet, additionalDataGetter);
      }

      internal override void InnerVerify(Action<VerifyMessage> addMessage)
      {
        // A read-only site property yields no messages at all, including those from the base
        // verification.
        if (!IsReadOnly)
        {
          base.InnerVerify(addMessage);

          // This result depends on the current referers, which is why
          // InvalidateDependentsOnRefererAddedOrRemoved clears the self-verify cache.
          if (!HasReferers)
          {
            addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, AbstractObjectKind.GetDisplayName(this), DisplayName, Parent.AbstractObjectKind.DisplayName, Parent.DisplayName));
          }

          // Only an explicit Yes is reported here; an Inherited value in an isolated module raises
          // no message.
          if (OwnerESpace.IsInIsolated && IsMultitenant == BooleanWithInheritance.Yes)
          {
            addMessage(new VerifyMessage(this, IsMultitenantPropertyDescriptor, VerifyMessageId.IsolatedModuleCannotUseMultitenant, IsMultitenantPropertyDescriptor.DisplayName, IsMultitenantPropertyDescriptor.GetStringRepresentation(this, IsMultitenant, false)));
          }

          // Example: a 2001-character default value raises SitePropertyDefaultValueTooLarge, while
          // 2000 characters passes; a missing default value skips the check.
          var defaultValueText = DefaultValue?.GetText();
          if (defaultValueText != null && defaultValueText.Length > DefaultValueMaxLength)
          {
            addMessage(new VerifyMessage(this, DefaultValuePropertyDescriptor, VerifyMessageId.SitePropertyDefaultValueTooLarge, Name, DefaultValueMaxLength.ToString()));

          }
        }
      }

      internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
      {
        // The checks run in order: library modules always hide the flag, then server support shows
        // it, and otherwise it stays visible only while multitenancy is already in effect for this
        // property.
        if (prop == IsMultitenantPropertyDescriptor)
        {
          if (OwnerESpace.IsLibraryEspace)
          {
            return false;
          }
          else if (ModelFeatures.ModelFeatures.MultiTenant.CanBeUsedInServer(OwnerESpace))
          {
            return true;
          }
          else if (IsMultitenant == BooleanWithInheritance.Yes || IsMultitenant == BooleanWithInheritance.Inherited && OwnerESpace.IsMultitenant)
          {
            return true;
          }
          return false;
        }
        else if (prop == IsSecretPropertyDescriptor)
        {
          return ModelFeatures.ModelFeatures.SitePropertiesSupportsSecretsO11.CanBeUsedInServer(OwnerESpace);
        }
        else
        {
          return base.PropertyIsUserVisible(prop);
        }
      }

      internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
      {
        // The default value is hidden in the properties panel whenever the property is secret; all
        // other properties follow the base rule.
        return
          (prop != AbstractGlobalVariable.DefaultValuePropertyDescriptor || !IsSecret)
          && base.PropertyIsVisibleInProperties(prop);
      }

      protected override void InvalidateDependentsOnRefererAddedOrRemoved()
      {
        base.InvalidateDependentsOnRefererAddedOrRemoved();
        // The referer count decides whether the UnusedElement message appears, so the cached
        // self-verification must be recomputed.
        InvalidateSelfVerifyCache();
      }

      /// <summary>
      /// Example: Inherited in a multitenant module gives true, while an explicit No gives false
      /// whatever the module setting.
      /// </summary>
      public bool EffectiveIsMultitenant => IsMultitenant == BooleanWithInheritance.Inherited ? OwnerESpace.IsMultitenant : IsMultitenant == BooleanWithInheritance.Yes;

      public override string GetNameUsedInReference(AbstractObject referer)
      {
        // The referer is ignored; a property named Timeout is always referenced as "Site.Timeout".
        return string.Concat("Site.", Name);
      }

      /// <summary>
      /// Watch windows show the same "Site."-prefixed name used in expressions.
      /// </summary>
      string IWatchable.Name => GetNameUsedInReference(null);

      public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
      {
        // Site properties are never offered in screen or client-side contexts, in addition to
        // whatever the base class excludes.
        return ModelExtensions.IsInsideScreenOrClientSideContext(context) || base.ExcludeFromScope(context, propertyInEdition);
      }
    }
  }
}
