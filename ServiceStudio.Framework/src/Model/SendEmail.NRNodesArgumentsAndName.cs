using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using GoldParser;

using BridaNia.MetaModel;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;

using BridaNia.Internal.Db;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using BridaNia.Model.Concurrency;
using BridaNia.Internal;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
        [GeneratorKillSwitch(Flags=GenerationFlags.XamlCode)]
        public sealed partial class SendEmail : IInputParametersConsumer
	    {
            private bool refreshingName; // set while the name is being refreshed
            public override void LoadPropertyAttributes (IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes (loader);

                _storeContent = loader.GetBoolean(StoreContentPropertyMetadata);

                _emailScreen = loader.LoadReference<EmailScreen> (this, EmailScreenPropertyMetadata);
                _previousEmailScreenValue = loader.GetPreviousValue(PreviousEmailScreenValuePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
                
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FromPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetFrom(loader.GetString(FromPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ToPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetTo(loader.GetString(ToPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(CCPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetCC(loader.GetString(CCPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(BCCPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetBCC(loader.GetString(BCCPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(AttachmentsPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetAttachments(loader.GetString(AttachmentsPropertyMetadata)));
                }

            }
            
            [GeneratedCodeNeedsOutputPathSet]
	        public override void SavePropertyAttributes (IXmlSerializer saver)
	        {
                base.SavePropertyAttributes(saver);

                if (saver.IsDocSaver) {
                    saver.AddAttribute (NamePropertyMetadata, Name);
                }
                if (saver.ShouldSave (this, StoreContentPropertyMetadata)) {
                    saver.AddAttribute (StoreContentPropertyMetadata, _storeContent);
                }
                
                if (saver.ShouldSave (this, EmailScreenPropertyMetadata)) {
                    saver.SaveReference (this, EmailScreenPropertyMetadata, PreviousEmailScreenValuePropertyMetadata, _emailScreen);
                }
                if (saver.ShouldSave (this, PreviousEmailScreenValuePropertyMetadata) && _previousEmailScreenValue != null && _emailScreen == null) {
                    saver.AddAttribute (PreviousEmailScreenValuePropertyMetadata, _previousEmailScreenValue);
                }
                
                if (saver.ShouldSave (this, CustomNamePropertyMetadata)) {
                    saver.AddAttribute (CustomNamePropertyMetadata, _customName);
                }
                
                if (saver.ShouldSave (this, CustomNameIsSuffixPropertyMetadata)) {
                    saver.AddAttribute (CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
                }
                
                if (!saver.SaveExpressionOrSQLExpressionAsElement (FromPropertyMetadata)) {
                    if (saver.ShouldSave (this, FromPropertyMetadata)) {
                        saver.AddAttribute (FromPropertyMetadata, _from);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement (ToPropertyMetadata)) {
                    if (saver.ShouldSave (this, ToPropertyMetadata)) {
                        saver.AddAttribute (ToPropertyMetadata, _to);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement (CCPropertyMetadata)) {
                    if (saver.ShouldSave (this, CCPropertyMetadata)) {
                        saver.AddAttribute (CCPropertyMetadata, _cc);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement (BCCPropertyMetadata)) {
                    if (saver.ShouldSave (this, BCCPropertyMetadata)) {
                        saver.AddAttribute (BCCPropertyMetadata, _bcc);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement (AttachmentsPropertyMetadata)) {
                    if (saver.ShouldSave (this, AttachmentsPropertyMetadata)) {
                        saver.AddAttribute (AttachmentsPropertyMetadata, _attachments);
                    }
                }
                
            }
            protected override void InnerLoadChildren (IXmlDeserializer loader)
            {
                base.InnerLoadChildren (loader);
                
                if (loader.LoadExpressionOrSQLExpressionAsElement (FromPropertyMetadata)) {
                    loader.LoadChildren(this, FromPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement (ToPropertyMetadata)) {
                    loader.LoadChildren(this, ToPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement (CCPropertyMetadata)) {
                    loader.LoadChildren(this, CCPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement (BCCPropertyMetadata)) {
                    loader.LoadChildren(this, BCCPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement (AttachmentsPropertyMetadata)) {
                    loader.LoadChildren(this, AttachmentsPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(ArgumentsCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Arguments);
                }
                if (loader.ShouldLoad(AttachmentsTypeConversionCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.AttachmentsTypeConversion);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }

            }

            [GeneratedCodeNeedsOutputPathSet]
	        public override void SaveChildren (IXmlSerializer saver)
	        {
                base.SaveChildren (saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement (FromPropertyMetadata)) {
                    if (saver.ShouldSave (this, FromPropertyMetadata)) {
                        saver.SaveChild(FromPropertyMetadata, FromPropertyDescriptor.CollectionIndex, From);
                    }
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement (ToPropertyMetadata)) {
                    if (saver.ShouldSave (this, ToPropertyMetadata)) {
                        saver.SaveChild(ToPropertyMetadata, ToPropertyDescriptor.CollectionIndex, To);
                    }
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement (CCPropertyMetadata)) {
                    if (saver.ShouldSave (this, CCPropertyMetadata)) {
                        saver.SaveChild(CCPropertyMetadata, CCPropertyDescriptor.CollectionIndex, CC);
                    }
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement (BCCPropertyMetadata)) {
                    if (saver.ShouldSave (this, BCCPropertyMetadata)) {
                        saver.SaveChild(BCCPropertyMetadata, BCCPropertyDescriptor.CollectionIndex, BCC);
                    }
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement (AttachmentsPropertyMetadata)) {
                    if (saver.ShouldSave (this, AttachmentsPropertyMetadata)) {
                        saver.SaveChild(AttachmentsPropertyMetadata, AttachmentsPropertyDescriptor.CollectionIndex, Attachments);
                    }
                }

                if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }
                if (saver.ShouldSave(this, AttachmentsTypeConversionCollectionMetadata)) {
                    saver.SaveChild(this, AttachmentsTypeConversionCollectionMetadata, AttachmentsTypeConversion);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }

            }

            public override void ReplaceReferences (AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences (previousObject, newObject);
                if (_emailScreen != null && ReferenceEquals(previousObject, _emailScreen)) {
                    var newValue = newObject as EmailScreen;
                    SetEmailScreen (newValue, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences (AbstractObject previousObject)
            {
                base.CleanupReferences (previousObject);
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_emailScreen != null && ReferenceEquals(previousObject, _emailScreen)) {
                    _emailScreen = null;
                }
            }

            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var referedObject in base.ReferedObjects) {
                        yield return referedObject;
                    }
                    if (_emailScreen != null) {
                        yield return (AbstractObject)_emailScreen;
                    }
                }
            }

            #region Implementing Arguments

            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                return null;
            }
            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
            }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
                get { return this.Arguments.Cast<IArgument<IInputParameter>>(); }
            }

            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
                get { return this.EmailScreen; }
            }

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor {
                get { return EmailScreenPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue {
                get { return this.PreviousEmailScreenValue; }
            }

            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                return new Argument(this);
            }

            IInputParametersProvider IInputParametersConsumer.ParametersProvider {
                get { return this.EmailScreen; }
            }

            #endregion

            #region IObjectWithPropertiesReferedByName

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
                bool handled = true;
                var nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var objName = renamedObj.AsAbstractObject.Name;

                if (this.PreviousEmailScreenValue != null && StringUtils.EqualsIgnoreCase(objName, this.PreviousEmailScreenValue.PreviousName)) {
                    var parametersProvider = renamedObj as EmailScreen;
                    if (parametersProvider == null) {
                        handled = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, this.PreviousEmailScreenValue.PreviousNameUsedInReference) 
                            && EmailScreenPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(EmailScreenPropertyDescriptor, renamedObj)) {
                        this.EmailScreen = parametersProvider;
                        this.PreviousEmailScreenValue = null;
                    }
                    else {
                        handled = false;
                    }
                }

                return handled;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    if (this.PreviousEmailScreenValue != null) {
                        yield return this.PreviousEmailScreenValue.PreviousName;
                    }
                }
            }

            #endregion IObjectWithPropertiesReferedByName

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata,bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(FromPropertyMetadata)) {
                    OnPropertyUpdate(FromPropertyMetadata);
                }
                if (wasSet(ToPropertyMetadata)) {
                    OnPropertyUpdate(ToPropertyMetadata);
                }
                if (wasSet(CCPropertyMetadata)) {
                    OnPropertyUpdate(CCPropertyMetadata);
                }
                if (wasSet(BCCPropertyMetadata)) {
                    OnPropertyUpdate(BCCPropertyMetadata);
                }
                if (wasSet(StoreContentPropertyMetadata)) {
                    OnPropertyUpdate(StoreContentPropertyMetadata);
                }
                if (wasSet(EmailScreenPropertyMetadata)) {
                    OnPropertyUpdate(EmailScreenPropertyMetadata);
                }
                if (wasSet(PreviousEmailScreenValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousEmailScreenValuePropertyMetadata);
                }
                if (wasSet(AttachmentsPropertyMetadata)) {
                    OnPropertyUpdate(AttachmentsPropertyMetadata);
                }
                if (wasSet(CustomNamePropertyMetadata)) {
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                if (wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
            }
            
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreign = (SendEmail) Match.ForeignObject;
                
                if (Match.SkipProperty(PreviousEmailScreenValuePropertyMetadata)) {
                    skippedProperties.Add(PreviousEmailScreenValuePropertyMetadata);
                } else {
                    SetPreviousEmailScreenValue (foreign.PreviousEmailScreenValue, SetReason.Merge);
                }

                if (Match.SkipProperty(NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                } else {
                    SetName (foreign.Name, SetReason.Merge);
                }

                if (Match.SkipProperty(StoreContentPropertyMetadata)) {
                    skippedProperties.Add(StoreContentPropertyMetadata);
                } else {
                    SetStoreContent (foreign.StoreContent, SetReason.Merge);
                }

                if (Match.SkipProperty(EmailScreenPropertyMetadata)) {
                    skippedProperties.Add(EmailScreenPropertyMetadata);
                } else {
                    var foreignEmailScreen = foreign.EmailScreen;
                    var newEmailScreen = foreignEmailScreen == null ? null : (EmailScreen)MatchTree.ForeignToLocal(foreignEmailScreen);
                    if (newEmailScreen != null && newEmailScreen.IsZombie) {
                        newEmailScreen = null; // Should not be referencable
                    }

                    if (newEmailScreen == null && foreignEmailScreen != null) {
                        IReferedByName foreignReferedByName = foreignEmailScreen;
                        PreviousEmailScreenValue = new PreviousValue(this, foreignReferedByName);
                    }

                    SetEmailScreen (newEmailScreen, SetReason.Merge);
                }

                if (Match.SkipProperty(CustomNamePropertyMetadata)) {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                } else {
                    SetCustomName (foreign.CustomName, SetReason.Merge);
                }

                if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata)) {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                } else {
                    SetCustomNameIsSuffix (foreign.CustomNameIsSuffix, SetReason.Merge);
                }
                
            }

            internal override void MergeExpressionsAndSQLExpressions (HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var foreign = (SendEmail) Match.ForeignObject;
                
                if (Match.SkipProperty(FromPropertyMetadata, foreign?.From)) {
                    skippedProperties.Add(FromPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression (this, FromPropertyDescriptor, foreign.From, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.From != null) {
                        From.Match = foreign.From.Match;
                        From.Match.LocalObject = From;
                    }
                }
                if (Match.SkipProperty(ToPropertyMetadata, foreign?.To)) {
                    skippedProperties.Add(ToPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression (this, ToPropertyDescriptor, foreign.To, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.To != null) {
                        To.Match = foreign.To.Match;
                        To.Match.LocalObject = To;
                    }
                }
                if (Match.SkipProperty(CCPropertyMetadata, foreign?.CC)) {
                    skippedProperties.Add(CCPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression (this, CCPropertyDescriptor, foreign.CC, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.CC != null) {
                        CC.Match = foreign.CC.Match;
                        CC.Match.LocalObject = CC;
                    }
                }
                if (Match.SkipProperty(BCCPropertyMetadata, foreign?.BCC)) {
                    skippedProperties.Add(BCCPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression (this, BCCPropertyDescriptor, foreign.BCC, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.BCC != null) {
                        BCC.Match = foreign.BCC.Match;
                        BCC.Match.LocalObject = BCC;
                    }
                }
                if (Match.SkipProperty(AttachmentsPropertyMetadata, foreign?.Attachments)) {
                    skippedProperties.Add(AttachmentsPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression (this, AttachmentsPropertyDescriptor, foreign.Attachments, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.Attachments != null) {
                        Attachments.Match = foreign.Attachments.Match;
                        Attachments.Match.LocalObject = Attachments;
                    }
                }

            }

            internal override void ApplyToTextResources (VisitTextResource action)
            {
                base.ApplyToTextResources (action);

                if (From != null && this.AbstractObjectKind.HasTranslationResources (this, TextResourceType.Property, "From", From)) { From.ApplyToTextResources (action); }
                if (To != null && this.AbstractObjectKind.HasTranslationResources (this, TextResourceType.Property, "To", To)) { To.ApplyToTextResources (action); }
                if (CC != null && this.AbstractObjectKind.HasTranslationResources (this, TextResourceType.Property, "CC", CC)) { CC.ApplyToTextResources (action); }
                if (BCC != null && this.AbstractObjectKind.HasTranslationResources (this, TextResourceType.Property, "BCC", BCC)) { BCC.ApplyToTextResources (action); }
                if (Attachments != null && this.AbstractObjectKind.HasTranslationResources (this, TextResourceType.Property, "Attachments", Attachments)) { Attachments.ApplyToTextResources (action); }
            }

            #region Scoping
            public sealed override ScopeEntry AsScopeEntry (ScopeEntry parent, AbstractObject context) {
                return new SendEmailScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new SendEmailScopeCache(this);
            }

            #endregion Scoping

            #region CustomName support

            internal override void OnAfterLoad () {
                base.OnAfterLoad();
                _name = this.CalculateName();
            }

            internal void RefreshName() {
                this.RefreshName(CustomName, CustomNameIsSuffix);
            }

            private void RefreshName(string customName, bool customNameIsSuffix) {
                if (settingName || refreshingName) {
                    return;
                }
                refreshingName = true;
                try {
                    if (customNameIsSuffix) {
                        this.SetName(this.GetNamePrefix() + customName);
                    } else {
                        this.SetName(customName);
                    }
                } finally {
                    refreshingName = false;
                }
            }

            private string CalculateName() {
                if (!this.CustomNameIsSuffix) {
                    return this.CustomName;
                }
                return this.GetNamePrefix() + this.CustomName;
            }

            private bool TryCalculateNameWhileLoading () {
                if (settingName || refreshingName || !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
                    return false;
                }
                _name = this.CalculateName();
                return _name != null;
            }

            private void RefreshNameCacheProperties() {
                if (settingName || settingNameCacheProperties) {
                    return;
                }
                settingName = true;
                try {
                    string prefix = this.GetNamePrefix();
                    if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix)) {
                        this.CustomNameIsSuffix = true;
                        this.CustomName = _name.Substring(prefix.Length);
                    } else {
                        this.CustomNameIsSuffix = false;
                        this.CustomName = _name;
                        if (this.EmailScreen != null && !StringUtils.IsEmpty(this.CustomName) && IsDefaultName(this.CustomName)) {
                            this.SetName(this.EmailScreen.GetBaseNameForCalculatedName(this));
                        }
                    }   
                } finally {
                    settingName = false;
                }
            }

            string ServiceStudio.Model.Interfaces.IObjectWithCalculatedName.NamePrefix { get { return GetNamePrefix(); } }
            private string GetNamePrefix() {
                return GetNamePrefix(this.EmailScreen, this.PreviousEmailScreenValue, AbstractObjectKind);
            }

            private static string GetNamePrefix(Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
                string name;
                if (nameProvider == null) {
                    name = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
                } else {
                    name = nameProvider.GetBaseNameForCalculatedName(kind);
                }
                if (!StringUtils.IsEmpty(name)) {
                    name = StringUtils.FixName(name, kind.HasExtendedName, kind.NameLimit).Trim();
                }
                return name;
            }

            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject) {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);

                if (ReferenceEquals(referedObject, this.EmailScreen)) {
                    this.RefreshName();
                }
            }
            #endregion
        }
    }
}
