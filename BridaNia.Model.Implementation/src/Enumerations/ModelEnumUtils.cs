using System;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Enumerations 
{
    /// <summary>
    /// Gives display names and visible values for an enumeration type. The lookup is resolved once
    /// per closed generic type, in the static constructor.
    /// </summary>
    public static class ModelEnumUtils<TModelEnum>
    {
        #region Public Static Methods

        /// <summary>
        /// Returns the display name, or ToString() when no display-name function was found.
        /// </summary>
        public static string GetDisplayName(TModelEnum propValue)
        {
            // We have modified the persistent enum JQueryVersion, that did not have a DisplayName, but FormTemplate requires it
            // If this was a generic enum, we would have the Attribute approach the following check would not be necessary
            if (typeof(TModelEnum) == typeof(JQueryVersion))
                return RuntimeCommon.DisplayNames.DisplayName((JQueryVersion) (object) propValue);

            return _displayNameMethodDelegate != null ? _displayNameMethodDelegate(propValue) : propValue.ToString();
        }

        public static TModelEnum[] GetEnumValues()
        {
            if (_visibleValues == null)
            {
                // The result is cached per TModelEnum. The null check is not locked, so concurrent
                // first calls may each build the array, but they all produce the same values.
                _visibleValues = (TModelEnum[]) Enum.GetValues(typeof (TModelEnum));

                if (typeof (TModelEnum) == typeof (JoinType))
                    _visibleValues = _visibleValues.Where(s => !s.Equals(JoinType.None)).ToArray();
            }

            return _visibleValues;
        }
        #endregion
        #region Private Static Fields

        private static TModelEnum[] _visibleValues;

        /// <summary>
        /// Stays null for JQueryVersion, whose display name is handled in GetDisplayName.
        /// </summary>
        private static readonly Func<TModelEnum, string> _displayNameMethodDelegate;

        #endregion

        #region Constructors

        static ModelEnumUtils()
        {
            // We had to move JQueryVersion from persistence that did not have DisplayName.
            // We also did not want to change persistence metadata, so changed it on the backend
            if (typeof (TModelEnum) != typeof (JQueryVersion))
            {
                // Looks for a DisplayNames.DisplayName overload that takes exactly TModelEnum. If
                // there is none, it falls back to EnumWithDisplayNameMethod.
                var displayNameMethodInfo = typeof (DisplayNames).GetMethod("DisplayName", new[] {typeof (TModelEnum)});
                _displayNameMethodDelegate = displayNameMethodInfo == null ? EnumWithDisplayNameMethod.GetDisplayNameMethodDelegate<TModelEnum>() : displayNameMethodInfo.ToOneParameterStaticMethodFunc<TModelEnum, string>();
            }
        }
        #endregion
    }
}
