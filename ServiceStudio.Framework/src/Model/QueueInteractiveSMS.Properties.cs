/*
 * Keeps Name in step with two cache properties, CustomName and CustomNameIsSuffix. Name is either
 * the custom part alone or a prefix followed by it. The prefix comes from the referenced
 * InteractiveSMS or, while that is unbound, from the previous value's name. RefreshName writes
 * Name from the cache properties, and RefreshNameCacheProperties does the reverse. Three flags
 * stop these two and SetName from recursing into each other. InnerRefreshState drives both
 * directions from the properties that changed, then resynchronizes arguments when InteractiveSMS
 * changed. On import or merge it also tries to rebind an unresolved InteractiveSMS from
 * PreviousInteractiveSMSValue, or else registers it as a named reference with the owning eSpace.
 */
using System;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;


namespace ServiceStudio.Model
{
    #region Namespace: Nodes

    public static partial class Nodes
    {
        #region Class: QueueInteractiveSMS

        partial class QueueInteractiveSMS
        {
            /// <summary>
            /// Set by InnerRefreshState while RefreshName runs because a cache property changed, so
            /// the resulting Name change does not split Name back into the cache properties.
            /// </summary>
            private bool settingNameCacheProperties;
            /// <summary>
            /// Set while the cache properties are written from Name, so RefreshName does not write
            /// Name again from half-updated values.
            /// </summary>
            private bool settingName;
            private bool refreshingName; // set while the name is being refreshed
            #region Protected methods

            /// <summary>
            /// After load, the backing field is recomputed straight from the cache properties
            /// rather than through SetName.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();

                _name = CalculateName();
            }

            internal void RefreshName()
            {
                RefreshName(CustomName, CustomNameIsSuffix);
            }

            /// <summary>
            /// Does nothing while either flag is set, which breaks the SetName → refresh →
            /// RefreshName loop. Example: prefix "Send", customName "Reminder" and suffix true give
            /// SetName("SendReminder"); with suffix false it is just "Reminder". A null prefix
            /// concatenates as empty.
            /// </summary>
            private void RefreshName(string customName, bool customNameIsSuffix)
            {
                if (!settingName && !refreshingName)
                {
                    refreshingName = true;
                    try
                    {
                        if (customNameIsSuffix)
                        {
                            SetName(GetNamePrefix() + customName);
                        }
                        else
                        {
                            SetName(customName);
                        }
                    }
                    finally
                    {
                        refreshingName = false;
                    }
                }
            }

            /// <summary>
            /// The same composition as RefreshName, but it only returns the value and sets nothing.
            /// </summary>
            private string CalculateName()
            {
                if (!CustomNameIsSuffix)
                {
                    return CustomName;
                }
                return GetNamePrefix() + CustomName;
            }

            /// <summary>
            /// Writes _name only during eSpace loading with the feature flag on and no name update
            /// in progress. It returns false in every other case, and also when the computed name
            /// is null.
            /// </summary>
            private bool TryCalculateNameWhileLoading()
            {
                if (settingName || refreshingName 
                || !OwnerESpace.IsLoading
                || !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) return false;
                _name = CalculateName();
                return _name != null;
            }

            /// <summary>
            /// The inverse of CalculateName: it splits _name into prefix and custom part. Example:
            /// with prefix "Send", "SendReminder" gives suffix true and CustomName "Reminder",
            /// while "Other" gives suffix false and CustomName "Other".
            /// </summary>
            private void RefreshNameCacheProperties()
            {
                if (!settingName && !settingNameCacheProperties)
                {
                    settingName = true;
                    try
                    {
                        string prefix = GetNamePrefix();

                        if (!prefix.IsEmpty() && !_name.IsEmpty() && _name.StartsWith(prefix))
                        {
                            CustomNameIsSuffix = true;
                            CustomName = _name.Substring(prefix.Length);
                        }
                        else
                        {
                            CustomNameIsSuffix = false;
                            CustomName = _name;

                            // When the whole name became the custom part and IsDefaultName accepts
                            // it, Name is replaced by the base name that InteractiveSMS derives
                            // for this node.
                            if (InteractiveSMS != null && !CustomName.IsEmpty() && IsDefaultName(CustomName))
                            {
                                SetName(((AbstractObject)InteractiveSMS).GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally
                    {
                        settingName = false;
                    }
                }
            }

            string IObjectWithCalculatedName.NamePrefix
            {
                get
                {
                    return GetNamePrefix();
                }
            }

            private string GetNamePrefix()
            {
                return GetNamePrefix(InteractiveSMS, PreviousInteractiveSMSValue, AbstractObjectKind);
            }

            /// <summary>
            /// The prefix comes from the bound object when there is one. Otherwise it comes from
            /// the previous value's PreviousNameUsedInReference, or is null when no previous value
            /// exists. A non-empty prefix is adjusted by FixName with the kind's extended-name flag
            /// and name limit, then trimmed. Null or empty values are returned unchanged.
            /// </summary>
            private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
            {
                string prefix;
                if (nameProvider == null)
                {
                    prefix = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
                }
                else
                {
                    prefix = nameProvider.GetBaseNameForCalculatedName(kind);
                }

                if (!prefix.IsEmpty())
                {
                    prefix = prefix.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
                }

                return prefix;
            }

            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                // Only a rename of the currently referenced InteractiveSMS affects the prefix, so
                // only that case rebuilds Name.
                if (referedObject == InteractiveSMS)
                {
                    RefreshName();
                }
            }

            #endregion

            /// <summary>
            /// Order matters here. Name handling runs first, then the base refresh, then argument
            /// synchronization against the new InteractiveSMS, then rebinding from the previous
            /// value on import or merge.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject)
                {
                    RefreshName();
                }

                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    // The earlier flag value is restored afterwards rather than cleared, so nested
                    // refreshes keep an outer setting.
                    bool old = settingNameCacheProperties;
                    settingNameCacheProperties = true;
                    RefreshName();
                    settingNameCacheProperties = old;
                }

                if (wasSet(InteractiveSMSPropertyMetadata))
                {
                    if (InteractiveSMS != null)
                    {
                        // A custom part that is empty or a default name is treated as not chosen
                        // by the user, so Name is reset to the new reference's base name. Any
                        // other custom part is kept and only the prefix is recomputed.
                        if (!CustomNameIsSuffix && (CustomName.IsEmpty() || IsDefaultName(CustomName)))
                        {
                            SetName(((AbstractObject)InteractiveSMS).GetBaseNameForCalculatedName(this)); // the Name will be caculated here
                        }
                        else
                        {
                            RefreshName(); // RefreshName will check if the Name should be changed
                        }
                    }
                    else if (!settingName)
                    {
                        settingName = true;
                        try
                        {
                            CustomNameIsSuffix = false;
                            CustomName = Name; // the Name that is in the model is not changed
                        }
                        finally { settingName = false; }
                    }
                }

                if (wasSet(NamePropertyMetadata))
                {
                    RefreshNameCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if(wasSet(InteractiveSMSPropertyMetadata))
                {
                    ArgumentUtils.SynchronizeArguments(this);
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // If the bound value is valid, the pending previous value is dropped.
                    // Otherwise a value is looked up from the previous value. If that lookup
                    // succeeds, the previous value is cleared; if it fails, the eSpace records a
                    // named reference so the node can be rebound later.
                    if (PreviousInteractiveSMSValue != null && !IsZombie)
                    {
                        if (InteractiveSMS  != null)
                        {
                            if (InteractiveSMSPropertyDescriptor.IsValid(this, InteractiveSMS))
                            {
                                PreviousInteractiveSMSValue = null;
                            }
                            else
                            {
                                InteractiveSMS = InteractiveSMSPropertyDescriptor.GetValueByPreviousValue(this, PreviousInteractiveSMSValue);
                                if (InteractiveSMS == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousInteractiveSMSValue);
                                }
                                else
                                {
                                    PreviousInteractiveSMSValue = null;
                                }
                            }
                        }
                        else
                        {
                            InteractiveSMS = InteractiveSMSPropertyDescriptor.GetValueByPreviousValue(this, PreviousInteractiveSMSValue);
                            if (InteractiveSMS == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousInteractiveSMSValue);
                            }
                            else
                            {
                                PreviousInteractiveSMSValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // After import or merge, the reference is coerced by its descriptor, which
                    // keeps the previous value.
                    InteractiveSMSPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithWritableName Members

            bool IObjectWithWritableName.NameIsOptional
            {
                // Name is required for this node.
                get { return false; }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get { return NamePropertyDescriptor; }
            }

            #endregion
        }

        #endregion Class: QueueInteractiveSMS
    }

    #endregion Namespace: Nodes
}
