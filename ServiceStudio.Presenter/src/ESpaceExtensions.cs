/*
 * Picks, from an ESpace's descendants, the web screens whose CreatedBy value is set, and the
 * entities that have at least one referer for which IsInside(IsCustomOrModified) holds. Both
 * filters rely on the private IsCustomOrModified check.
 */
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

internal static class ESpaceExtensions {

    public static IEnumerable<IWebScreen> GetWebScreens(this ESpace p_eSpace) {
        return p_eSpace.GetAllChildrenOfType<IWebScreen>().Where(oScreen => IsCustomOrModified(oScreen));
    }

    public static IEnumerable<AbstractEntity> GetEntities(this ESpace p_eSpace) {
        return p_eSpace.GetAllChildrenOfType<AbstractEntity>().Where(
            oEntity => oEntity.Referers.Any(oRef => oRef.IsInside(IsCustomOrModified)));
    }

    /// <summary>
    /// True only when the object tracks changes and its CreatedBy is neither null nor empty; an
    /// object without change tracking gives false.
    /// </summary>
    private static bool IsCustomOrModified(IObject p_object) {
        if (p_object is IObjectWithChangeTracking objectWithChangeTracking && !objectWithChangeTracking.CreatedBy.IsNullOrEmpty()) {
            return true;
        }

        return false;
    }
}
