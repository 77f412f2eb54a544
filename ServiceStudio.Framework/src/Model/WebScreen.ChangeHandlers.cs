/*
 * Change handlers for a web screen's properties and child collections: edits to permissions and
 * screen extended properties each go through ChangeCollection with the property metadata, the
 * child, the cancel tokens, a flag that is true only while loading a template, and an
 * add-or-remove boolean, with the actual collection mutation passed in as a lambda. Title edits
 * convert a LocalizableString to an expression and store it through ChangeProperty, description
 * edits notify dependent nodes, and most other change hooks are empty.
 */
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebScreen : AbstractWebInteractiveContentNode, IWebScreen, INodeWithFlowInNameUsedInReference, ITopLevelReferenceableElement, IUserVisibleReferenceableElement, IObjectWithExtendedProperties, IScreenFlowNode, IObjectWithUnusedParametersWarning
		{
			public const int MAJORVERSION = 36;
			public const int MINORVERSION = 55;
			public const int BUILD = 95;
			public const int REVISION = 65352;

			private LocId? _moduleId;


			private BridaNia.Model.Implementation.Enumerations.TransactionAttribute _transactionAttribute = BridaNia.Model.Implementation.Enumerations.TransactionAttribute.None;

			private string _conformanceLevel;

			private ISSCollection<Permission> _permissions;

			private ISSSequence<ExtendedProperty> _screenExtendedProperties;

			private AbstractExpression _title;

			#region Properties

			#region Description

			/// <summary>
			/// Unlike the empty hooks below, a description change is pushed to every dependent
			/// node, with the same cancel token passed along.
			/// </summary>
			private void OnDescriptionChanged(ACancellationToken? cancel)
			{
				IDescriptionAware.RaiseDependentNodesDescriptionChanged(this, cancel);
			}
			#endregion

			#region Image

			private void OnImageChanged() { }
			#endregion

			#region HTTPSecurity

			private void OnHTTPSecurityChanged() { }
			#endregion

			#region IntegratedAuthentication

			private void OnIntegratedAuthenticationChanged() { }
			#endregion

			#region Cache

			private void OnCacheChanged() { }
			#endregion

			#region IsFrequentDestination

			private void OnIsFrequentDestinationChanged() { }
			#endregion

			#region Public

			private void OnPublicChanged() { }
			#endregion

			#region Permissions

			private void AddPermissions(Permission child, ArrayList<ACancellationToken> cancel)
			{
				// The lambda reassigns Permissions from Collections.Initialize before adding, so
				// the field, which starts unassigned, is prepared on every add. RemovePermissions
				// has no such step and works on the collection an earlier add set up.
				ChangeCollection(PermissionsPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, true, () =>
				{
					Permissions = Collections.Initialize(Permissions, this, PermissionsCollectionMetadata);
					Permissions.Add(child).AndCheckResult();
				});
			}

			private void RemovePermissions(Permission child, ArrayList<ACancellationToken> cancel)
			{
				ChangeCollection(PermissionsPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, false, () =>
				{
					Permissions.Remove(child).AndCheckResult();
				});
			}
			#endregion

			#region ScreenExtendedProperties

			private void AddScreenExtendedProperties(ExtendedProperty child, ArrayList<ACancellationToken> cancel)
			{
				ChangeCollection(ScreenExtendedPropertiesPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, true, () =>
				{
					ScreenExtendedProperties = Collections.Initialize(ScreenExtendedProperties, this, ScreenExtendedPropertiesCollectionMetadata);
					// The loaded flag is set here only when this feature switch is on, so a
					// collection filled by adds counts as loaded without a separate load.
					if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
						_screenExtendedPropertiesIsLoaded = true;
					ScreenExtendedProperties.Add(child).AndCheckResult();
				});
			}

			private void RemoveAtScreenExtendedProperties(ExtendedProperty child, int indexInParent, ArrayList<ACancellationToken> cancel)
			{
				// Removal uses indexInParent rather than the child's value, so the caller must
				// pass the child's current position; the child itself only goes to
				// ChangeCollection.
				ChangeCollection(ScreenExtendedPropertiesPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, false, () =>
				{
					ScreenExtendedProperties.RemoveAt(indexInParent);
				});
			}
			#endregion

			#region Title
			public void SetTitle(LocalizableString value) => SetTitle(value, true);
			/// <summary>
			/// The public overload always passes true for keepLocalizable. A null value, or a
			/// Convert result that is not an AbstractExpression, gives null through the "as" cast,
			/// so the title is set to null.
			/// </summary>
			private void SetTitle(LocalizableString value, bool keepLocalizable)
			{
				var converted = value?.Convert(keepLocalizable) as AbstractExpression;
				ChangeProperty(TitlePropertyMetadata, _title, converted, val => _title = val);
			}

			private void OnTitleChanged() { }
			#endregion

			#endregion

			#region Children handling
			#region Errors

			/// <summary>
			/// Errors need no screen-specific handling, so both add and remove delegate straight to
			/// the base class.
			/// </summary>
			private void AddErrors(AbstractErrorBase child, ArrayList<ACancellationToken> cancel) => base.AddErrors(child, cancel);

			private void RemoveErrors(AbstractErrorBase child, ArrayList<ACancellationToken> cancel) => base.RemoveErrors(child, cancel);

			#endregion
			#endregion
		}
	}
}
