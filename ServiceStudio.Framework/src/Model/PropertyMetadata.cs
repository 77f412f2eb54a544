namespace ServiceStudio.Model
{
    using System;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    
    using ServiceStudio.Expressions;
    
    public sealed partial class PropertyMetadata : ServiceStudio.Model.Metadata, IPropertyMetadata {
        
        public readonly string Name;
        public readonly string DefaultValue;
        public readonly bool AffectsReferersValidation;
        public readonly bool AffectsRefererExpressionsTypes;
        public readonly bool AffectsScopeChildren;
        public readonly bool IncludeForDiff;
        /// <summary>
        /// The kind of object to create when the property is empty; null when none is created.
        /// </summary>
        public readonly Func<AbstractObject, AbstractObjectKind> KindToCreateForEmptyProperty;
        
        /// <summary>
        /// The base takes the inverse of affectsValidation as its skip flag. AffectsValidation
        /// undoes that, so passing true gives SkipValidation false.
        /// </summary>
        public PropertyMetadata(string name, string docName, bool docSummary, string defaultValue, bool affectsValidation, bool affectsReferersValidation, bool affectsRefererExpressionsTypes, bool affectsScopeChildren, bool isInfoOnly, bool affectsCompilationInterface, bool excludeFromSignature, bool includeInCompatibilitySignature, bool ignoreForDiff, bool ignoreForMerge, bool isUserState, bool ignoreForFP, bool includeForDiff, bool excludeFromAutoDoc, Func<AbstractObject, AbstractObjectKind> kindToCreateForEmptyProperty = null) : 
                base(docName, docSummary, isInfoOnly, isUserState, affectsCompilationInterface, excludeFromSignature, includeInCompatibilitySignature, ignoreForDiff, ignoreForMerge, ignoreForFP, excludeFromAutoDoc, (affectsValidation == false)) {
            this.Name = name;
            this.DefaultValue = defaultValue;
            this.AffectsReferersValidation = affectsReferersValidation;
            this.AffectsRefererExpressionsTypes = affectsRefererExpressionsTypes;
            this.AffectsScopeChildren = affectsScopeChildren;
            this.IncludeForDiff = includeForDiff;
            this.KindToCreateForEmptyProperty = kindToCreateForEmptyProperty;
        }
        
        /// <summary>
        /// Metadata for a property that only has a descriptor: it takes the descriptor's name and user-state flag,
        /// and otherwise the settings most properties use (affects validation, nothing else).
        /// </summary>
        public static PropertyMetadata CreateFromDescriptor(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor descriptor) {
            return new PropertyMetadata(descriptor.Name, descriptor.Name, false, string.Empty, true, false, false, false, false, false, false, false, false, false, descriptor.IsUserState, false, false, false, null);
        }
        
        /// <summary>
        /// Sets the property this metadata describes on obj the way the generated setters do: nothing happens when
        /// the value is unchanged; otherwise, under the object's write lock, the change is recorded for undo, the
        /// field is written through setter and the object is told that this property was updated.
        /// </summary>
        public void SetValue<T>(AbstractObject obj, T value, Action<T> setter, T currentValue) {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(currentValue, value)) {
                return;
            }
            obj.EnterWriteLock();
            try {
                // Undo and redo swap the value through the same setter; the field's value is tracked here as it
                // is only reachable through that setter.
                var fieldValue = currentValue;
                ServiceStudio.Undo.Operations.CreateChangeField<AbstractObject, T>(obj, o => fieldValue, (o, val) => { fieldValue = val; setter(val); });
                fieldValue = value;
                setter(value);
                obj.OnPropertyUpdate(this);
            } finally {
                obj.ExitWriteLock();
            }
        }
        
        public bool AffectsValidation {
            get {
                return (this.SkipValidation == false);
            }
        }
        
        /// <summary>
        /// Matching is by exact, case-sensitive name, so only a property named "Name" counts.
        /// </summary>
        public bool IsNameProperty {
            get {
                return (this.Name == "Name");
            }
        }
        
        public bool IsPublicProperty {
            get {
                return (this.Name == "Public");
            }
        }
        
        public override string ToString() {
            return this.Name;
        }
        
        /// <summary>
        /// These explicit implementations expose the class's own members through IPropertyMetadata,
        /// and the values match.
        /// </summary>
        string BridaNia.MetaModel.IPropertyMetadata.Name {
            get {
                return this.Name;
            }
        }
        
        bool BridaNia.MetaModel.IPropertyMetadata.ExcludeFromSignature {
            get {
                return this.ExcludeFromSignature;
            }
        }
        
        bool BridaNia.MetaModel.IPropertyMetadata.IncludeInCompatibilitySignature {
            get {
                return this.IncludeInCompatibilitySignature;
            }
        }
        
        bool BridaNia.MetaModel.IPropertyMetadata.IsUserState {
            get {
                return this.IsUserState;
            }
        }
    }
}
