/*
 * Two property descriptors edit which eSpace provides user management for an eSpace: one holds
 * that eSpace's ObjectKey, the other its name. The name descriptor's value is a Pair of name and
 * key, and setting it writes the name to itself and the key through
 * ESpace.UserProviderESpaceKeyPropertyDescriptor. Null means the current eSpace. A Pair with both
 * parts null means "refresh": it opens the login dialog and refreshes the view instead of storing
 * anything. The choices come from the communications provider, so they need a logged-in session.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common.WeakReferences;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using System;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// ObjectKey of the eSpace that provides user management for this eSpace
    /// </summary>
    public sealed class UserProviderESpaceKeyPropertyDescriptor : PropertyDescriptor<ESpace, ObjectKey>
    {
        /// <summary>
        /// Handlers are wrapped with Weak() on both add and remove, so unsubscribing passes the
        /// same kind of wrapper that subscribing stored.
        /// </summary>
        public event Action<ESpace> ValueChanged
        {
            add { valueChanged += value.Weak(); }
            remove { valueChanged -= value.Weak(); }
        }
        private event Action<ESpace> valueChanged;

        public UserProviderESpaceKeyPropertyDescriptor(PropertyDescriptorInfo info, Func<ESpace, PropertyMetadata> metadataGetter, Func<ESpace, ObjectKey> propertyGetter, Action<ESpace, ObjectKey> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool CanConvertToModel(ESpace eSpace, object propValue)
        {
            // Null is accepted so that the key can be cleared when the name descriptor switches
            // back to the current eSpace.
            return propValue == null || base.CanConvertToModel(eSpace, propValue);
        }

        protected override CommandResult SetValue(ESpace eSpace, ObjectKey propValue)
        {
            var ret = base.SetValue(eSpace, propValue);
            // The event is copied to a local before the null check, so an unsubscribe between the
            // check and the call cannot leave a null delegate. Listeners are called after the base
            // set, whatever it returned.
            var onValueChanged = valueChanged;
            if (onValueChanged != null)
                onValueChanged(eSpace);
            return ret;
        }
    }


    /// <summary>
    /// Name of the eSpace provides User Management for this eSpace
    /// </summary>
    public sealed class UserProviderESpaceNamePropertyDescriptor : PropertyDescriptor<ESpace, string>
    {
        public UserProviderESpaceNamePropertyDescriptor(PropertyDescriptorInfo info, Func<ESpace, PropertyMetadata> metadataGetter, Func<ESpace, string> propertyGetter, Action<ESpace, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool CanConvertToModel(ESpace eSpace, object propValue)
        {
            // Only null or the Pair shape built by GetValue and the predefined values can be
            // converted.
            return propValue == null || propValue is Pair<string, ObjectKey>;
        }

        protected override CommandResult SetValue(ESpace eSpace, object propValue)
        {
            // Null clears both the stored name and the key, which is the "(Current eSpace)"
            // choice.
            if (propValue == null)
            {
                // Becomes None
                SetValue(eSpace, null);
                ESpace.UserProviderESpaceKeyPropertyDescriptor.SetValue(eSpace, null);
                return null;
            }
            Pair<string, ObjectKey> value = (Pair<string, ObjectKey>)propValue;
            // Both parts null is the sentinel built by the logged-out "(Refresh ...)" entry, so
            // nothing is stored.
            if (value.First == null && value.Second == null)
            {
                // This is the "Refresh" option, so refresh and notify the UI
                Runtime.Instance.GetAggregator(eSpace).ShowLoginDialog();
                eSpace.ForceViewRefresh();
                return null;
            }
            // The name is written here and the key through the key descriptor, keeping the two
            // values paired.
            SetValue(eSpace, value.First);
            ESpace.UserProviderESpaceKeyPropertyDescriptor.SetValue(eSpace, value.Second);
            return null;
        }

        protected override string InnerGetStringRepresentation(ESpace obj, string propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return propValue ?? "(Current eSpace)";
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            var eSpace = (ESpace)obj;
            // The passed value is ignored: the name is read straight from the eSpace, and a null
            // name displays as "(Current eSpace)".
            return InnerGetStringRepresentation(eSpace, eSpace.UserProviderESpaceName, null, forPredefinedValue, withExtraInfo);
        }

        public override object GetValue(IObject obj)
        {
            var eSpace = (ESpace)obj;
            // With no key the value is null. For example, key K with name "Users" gives
            // Pair("Users", K).
            return eSpace.UserProviderESpaceKey == null ? null : new Pair<string, ObjectKey>(eSpace.UserProviderESpaceName, eSpace.UserProviderESpaceKey);
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ESpace obj)
        {
            return true;
        }

        protected override System.Collections.Generic.IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ESpace eSpace, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // Library eSpaces are not offered the current-eSpace option.
            if (!eSpace.IsLibraryEspace)
                yield return new PredefinedValue("(Current eSpace)");

            var commProvider = eSpace.GetCommunicationsProvider();
            if (commProvider.IsLoggedIn)
            {
                var userProviderPairs = Enumerable.Empty<Pair<string, ObjectKey>>();
                // If the lookup throws, the exception is logged and the list stays empty, so no
                // provider entries are yielded.
                try
                {
                    userProviderPairs = commProvider.GetUserProviders(eSpace.Key);
                }
                catch (Exception ex)
                {
                    eSpace.GetGeneralLogger().LogException(ex);
                }

                foreach (var userProviderPair in userProviderPairs)
                {
                    yield return new PredefinedValue(userProviderPair.First, Icon.Empty, userProviderPair);
                }
            }
            else
                yield return new PredefinedValue("(Refresh User Provider eSpaces list...)", Icon.Empty, Pair.Create<string, ObjectKey>(null, null));
        }
    }
}
