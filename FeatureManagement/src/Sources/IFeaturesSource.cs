/*
 * A provider input: Data holds the toggles after Load, and Save writes unless IsReadonly.
 */
using System.Threading.Tasks;

namespace FeatureManagement.Sources
{
    public interface IFeaturesSource
    {
        FeatureToggleSet Data { get; }
        Task Load();
        void Save(FeatureToggleSet values);
        bool IsReadonly { get; }
    }
}
