/*
 * Decides whether the edit data feature is offered at three levels: the environment, a single
 * entity, and a single attribute. The environment check needs two feature flags, a logged-in
 * server connection and a server property that the environment sets to "true".
 * IsEntityOnEditDataMode joins the environment check with the entity check for the first entity
 * used by a ViewEntityData dataset. The format constants are fixed date and time patterns.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ServerCommunications;
using System.Linq;

namespace ServiceStudio.EditData
{
	public class DataSetEditDataUtils
	{
		public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		public const string DateFormat = "yyyy-MM-dd";
		public const string TimeFormat = "HH:mm:ss";

		// Wrapper needed to AutoReplace IsLoggedIn call
		// Will be removed when FF gets removed
		public static bool IsEditDataAvailable(IBaseTopLevelPresenter topLevelPresenter)
		{
			var isEditDataGAFeatureOn = FeaturesProvider.Values.PGE_EditData_GA;
			var isDataSetEditorNewSelectionBehaviorFeatureOn = FeaturesProvider.Values.DataSetEditorNewSelectionBehavior;
			// Comparing with true turns a missing presenter or provider (a null) into false.
			var isLoggedInToEnvironment = topLevelPresenter?.ServerCommunicationsProvider?.IsLoggedIn == true;
			var DoesEnvironmentSupportEditData = DataSetEditDataUtils.DoesEnvironmentSupportEditData(topLevelPresenter);

			return InnerIsEditDataAvailable(isEditDataGAFeatureOn, isDataSetEditorNewSelectionBehaviorFeatureOn, isLoggedInToEnvironment, DoesEnvironmentSupportEditData);
		}

		protected static bool InnerIsEditDataAvailable(bool isEditDataGAFeatureOn, bool isDataSetEditorNewSelectionBehaviorFeatureOn, bool isLoggedInToEnvironment, bool doesEnvironmentSupportEditData)
		{
			// All four conditions must be true; any one false hides the feature.
			return (isDataSetEditorNewSelectionBehaviorFeatureOn)
				&& isEditDataGAFeatureOn
				&& isLoggedInToEnvironment
				&& doesEnvironmentSupportEditData;
		}

		public static bool IsEditDataAvailableForEntity(AbstractEntity entity)
		{
			// A null entity is never editable.
			if (entity == null) return false;

			var isClientEntity = entity.IsClientEntity;
			var isReferenceEntity = entity is ReferenceEntity;
			var isUsingStaticEntities = entity.IsStaticEntity;
			// A synthetic entity is excluded only when its parent is a Process; other synthetic
			// entities pass this test.
			var isSyntheticEntity = (entity is SyntheticEntity && entity.GetParent() is Model.Flows.Process);
			var hasIdentifier = entity.GetIdentifier() != null;
			// Multitenancy excludes an entity only when it is Yes or Inherited and the tenant
			// identifier is also shown.
			var isMultitenant = (entity.IsMultitenant == BooleanWithInheritance.Yes || entity.IsMultitenant == BooleanWithInheritance.Inherited) && entity.ShowTenantIdentifier;

			// An entity is editable only if it has an identifier and is not client, reference,
			// static, multitenant as defined above, or a synthetic entity under a Process.
			return !isClientEntity && !isReferenceEntity && !isUsingStaticEntities && hasIdentifier && !isMultitenant && !isSyntheticEntity;
		}

		public static bool IsEntityOnEditDataMode(IBaseTopLevelPresenter topLevelPresenter, AbstractDataSet dataSet)
		{
			if (dataSet is ViewEntityDataDataSet && IsEditDataAvailable(topLevelPresenter))
			{
				// Only the first entity used in the query decides; a dataset with no entities
				// gives false.
				var firstUsedEntity = dataSet.EntitiesUsedInQuery.FirstOrDefault();
				if (firstUsedEntity != null)
				{
					return IsEditDataAvailableForEntity(firstUsedEntity);
				}
			}
			return false;
		}

		public static readonly string EditDataV4ServerPropertyKey = "EditDataV4";

		public static bool DoesEnvironmentSupportEditData(IBaseTopLevelPresenter topLevelPresenter)
		{
			// The property value is compared case-insensitively with "true"; a null anywhere along
			// the chain, or a missing key, yields false.
			return topLevelPresenter?.ServerCommunicationsProvider?.ServerProperties?
				.GetValueOrDefault(EditDataV4ServerPropertyKey)?.EqualsIgnoreCase("true") ?? false;
		}

		public static bool IsEditDataAvailableForEntityAttribute(AbstractEntityAttribute attribute)
		{
			// Auto-number attributes are excluded from editing; any other AutoNumber value counts
			// as not editable either, since only No passes.
			return attribute.IsAutoNumber == AutoNumber.No;
		}
	}
}
