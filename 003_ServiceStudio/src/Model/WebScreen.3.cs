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
			/// <summary>
			/// Version numbers of this node type, kept as constants so they can be compiled into
			/// other code; the values carry no behaviour in this file.
			/// </summary>
			public const int MAJORVERSION = 36;
			public const int MINORVERSION = 55;
			public const int BUILD = 95;
			public const int REVISION = 65352;

			private LocId? _moduleId;

			private string _description;

			private byte[] _image;

			private BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance _httpSecurity = BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.None;

			private BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance _integratedAuthentication = BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited;

			private int? _cache;

			private bool _isFrequentDestination = false;

			private bool _public = false;

			private BridaNia.Model.Implementation.Enumerations.TransactionAttribute _transactionAttribute = BridaNia.Model.Implementation.Enumerations.TransactionAttribute.None;

			private string _conformanceLevel;

			private ISSCollection<Permission> _permissions;

			private ISSSequence<ExtendedProperty> _screenExtendedProperties;

			private AbstractExpression _title;

			public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance? HTTPSecurityDefaultValue
			{
				// Web screens inherit HTTP security by default, while Mobile and NA default to
				// None; any other platform has no default and returns null.
				get => ExecutionPlatform switch
				{
					ExecutionPlatform.Mobile => BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.None, 
					ExecutionPlatform.Web => BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.Inherited, 
					ExecutionPlatform.NA => BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.None, 
					_ => null, 
				};
			}

			public BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance? IntegratedAuthenticationDefaultValue
			{
				// Same split as HTTPSecurityDefaultValue: Web inherits, and Mobile and NA default
				// to False.
				get => ExecutionPlatform switch
				{
					ExecutionPlatform.Mobile => BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.False, 
					ExecutionPlatform.Web => BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited, 
					ExecutionPlatform.NA => BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.False, 
					_ => null, 
				};
			}

			#region Properties

			#region Description
			public string Description
			{
				get
				{
					// Loaded on first read. With no loader, the field keeps its initial value, and
					// it is still marked as loaded, so no later read tries again.
					if (!_descriptionIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_description = loader.GetString(DescriptionPropertyMetadata);
						_descriptionIsLoaded = true;
					}
					return _description;
				}
			}

			private void OnDescriptionChanged(ACancellationToken? cancel)
			{
				IDescriptionAware.RaiseDependentNodesDescriptionChanged(this, cancel);
			}
			#endregion

			#region Image
			public byte[] Image
			{
				get
				{
					// The loaded array is handed out as it is, so a caller that writes into it
					// changes the stored image.
					if (!_imageIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_image = loader.GetBlob(ImagePropertyMetadata);
						_imageIsLoaded = true;
					}
					return _image;
				}
			}

			private void OnImageChanged() { }
			#endregion

			#region HTTPSecurity
			public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance HTTPSecurity
			{
				get
				{
					if (!_httpSecurityIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_httpSecurity = loader.GetHTTPSecurityWithCertificatesAndInheritance(HTTPSecurityPropertyMetadata);
						_httpSecurityIsLoaded = true;
					}
					return _httpSecurity;
				}
				set
				{
					// ChangeProperty receives the field and not the getter, so a set before any
					// read compares against the field's initial value and not the stored one.
					ChangeProperty(HTTPSecurityPropertyMetadata, _httpSecurity, value, val => _httpSecurity = val);
				}
			}

			private void OnHTTPSecurityChanged() { }
			#endregion

			#region IntegratedAuthentication
			public BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IntegratedAuthentication
			{
				get
				{
					if (!_integratedAuthenticationIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_integratedAuthentication = loader.GetBooleanWithInheritance(IntegratedAuthenticationPropertyMetadata);
						_integratedAuthenticationIsLoaded = true;
					}
					return _integratedAuthentication;
				}
				set
				{
					ChangeProperty(IntegratedAuthenticationPropertyMetadata, _integratedAuthentication, value, val => _integratedAuthentication = val);
				}
			}

			private void OnIntegratedAuthenticationChanged() { }
			#endregion

			#region Cache
			/// <summary>
			/// Null means no cache value was given.
			/// </summary>
			public int? Cache
			{
				get
				{
					if (!_cacheIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_cache = loader.GetInteger(CachePropertyMetadata);
						_cacheIsLoaded = true;
					}
					return _cache;
				}
				set
				{
					ChangeProperty(CachePropertyMetadata, _cache, value, val => _cache = val);
				}
			}

			private void OnCacheChanged() { }
			#endregion

			#region IsFrequentDestination
			public bool IsFrequentDestination
			{
				get
				{
					if (!_isFrequentDestinationIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_isFrequentDestination = loader.GetBoolean(IsFrequentDestinationPropertyMetadata);
						_isFrequentDestinationIsLoaded = true;
					}
					return _isFrequentDestination;
				}
				set
				{
					ChangeProperty(IsFrequentDestinationPropertyMetadata, _isFrequentDestination, value, val => _isFrequentDestination = val);
				}
			}

			private void OnIsFrequentDestinationChanged() { }
			#endregion

			#region Public
			public bool Public
			{
				get
				{
					if (!_publicIsLoaded)
					{
						var loader = Loader;
						if (loader != null)
							_public = loader.GetBoolean(PublicPropertyMetadata);
						_publicIsLoaded = true;
					}
					return _public;
				}
				set
				{
					ChangeProperty(PublicPropertyMetadata, _public, value, val => _public = val);
				}
			}

			private void OnPublicChanged() { }
			#endregion

			#region Permissions
			public ISSCollection<Permission> Permissions
			{
				get
				{
					if (!_permissionsIsLoaded)
					{
						var loader = Loader;
						// The boolean stored under the same metadata tells whether the collection
						// has saved content; when it is false the loader is skipped and an empty
						// collection is built.
						if (loader != null && loader.GetBoolean(PermissionsPropertyMetadata))
						{
							System.Diagnostics.Trace.TraceInformation("[ModelBackend] Loading collection '{0}.{1}'", Name, PermissionsPropertyMetadata);
							var watcher = Activities.UIWatcher;
							if (watcher != null)
							{
								var msg = Localization.ModelLoad(Name, PermissionsPropertyMetadata);
								watcher.ReportActivity(msg);
							}
							// LoadCollection fills the collection through this node, probably
							// through the Add methods below; the loaded flag is set only after it
							// returns.
							loader.LoadCollection(this);
						}
						_permissionsIsLoaded = true;
					}
					if (_permissions is null)
					{
						// Created empty when nothing was loaded, so callers never get null and can
						// add to it without checking first.
						_permissions = new SSTypedCollection<Permission, WebScreen>((WebScreen)this, PermissionsCollectionMetadata);
					}
					return _permissions;
				}
				private set
				{
					_permissions = value;
				}
			}

			private void AddPermissions(Permission child, ArrayList<ACancellationToken> cancel)
			{
				// The flag is true only while loading a template; the shown code passes it on and
				// does not act on it here.
				ChangeCollection(PermissionsPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, true, () =>
				{
					// Goes through the getter first, so the stored collection is loaded before the
					// child is added and loaded entries are not lost when the collection is
					// replaced.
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
			public ISSSequence<ExtendedProperty> ScreenExtendedProperties
			{
				get
				{
					if (!_screenExtendedPropertiesIsLoaded)
					{
						var loader = Loader;
						if (loader != null && loader.GetBoolean(ScreenExtendedPropertiesPropertyMetadata))
						{
							System.Diagnostics.Trace.TraceInformation("[ModelBackend] Loading collection '{0}.{1}'", Name, ScreenExtendedPropertiesPropertyMetadata);
							var watcher = Activities.UIWatcher;
							if (watcher != null)
							{
								var msg = Localization.ModelLoad(Name, ScreenExtendedPropertiesPropertyMetadata);
								watcher.ReportActivity(msg);
							}
							loader.LoadCollection(this);
						}
						_screenExtendedPropertiesIsLoaded = true;
					}
					if (_screenExtendedProperties is null)
					{
						_screenExtendedProperties = new SSTypedSequence<ExtendedProperty, WebScreen>((WebScreen)this, ScreenExtendedPropertiesCollectionMetadata);
					}
					return _screenExtendedProperties;
				}
				private set
				{
					_screenExtendedProperties = value;
				}
			}

			private void AddScreenExtendedProperties(ExtendedProperty child, ArrayList<ACancellationToken> cancel)
			{
				ChangeCollection(ScreenExtendedPropertiesPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, true, () =>
				{
					ScreenExtendedProperties = Collections.Initialize(ScreenExtendedProperties, this, ScreenExtendedPropertiesCollectionMetadata);
					// Marked as loaded here only when the feature flag is on; when it is off, a
					// later read of ScreenExtendedProperties may still load from the loader.
					if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
						_screenExtendedPropertiesIsLoaded = true;
					ScreenExtendedProperties.Add(child).AndCheckResult();
				});
			}

			/// <summary>
			/// Removal works by index, so indexInParent must still match the child's place in the
			/// sequence when the change runs.
			/// </summary>
			private void RemoveAtScreenExtendedProperties(ExtendedProperty child, int indexInParent, ArrayList<ACancellationToken> cancel)
			{
				ChangeCollection(ScreenExtendedPropertiesPropertyMetadata, child, cancel, IsDuringLoad && BridaNia.Model.Loader.IsTemplate, false, () =>
				{
					// RemoveAt throws if indexInParent is outside the sequence; nothing here
					// checks that the element at that index is the child.
					ScreenExtendedProperties.RemoveAt(indexInParent);
				});
			}
			#endregion

			#region Title
			public AbstractExpression Title
			{
				get
				{
					if (!_titleIsLoaded)
					{
						var loader = Loader;
						if (loader != null && loader.GetBoolean(TitlePropertyMetadata))
						{
							System.Diagnostics.Trace.TraceInformation("[ModelBackend] Loading property '{0}.{1}'", Name, TitlePropertyMetadata);
							var watcher = Activities.UIWatcher;
							if (watcher != null)
							{
								var msg = Localization.ModelLoad(Name, nameof(Title));
								watcher.ReportActivity(msg);
							}
							// Loading goes through SetTitle, and so through ChangeProperty, so the
							// text is turned into an expression in the same way as a user edit.
							SetTitle(loader.GetString(TitlePropertyMetadata));
						}
						_titleIsLoaded = true;
					}
					return _title;
				}
			}

			/// <summary>
			/// A plain string is wrapped with this node's LocId and converted with keepLocalizable
			/// false; the overload that takes a LocalizableString keeps it localizable.
			/// </summary>
			public void SetTitle(string value) => SetTitle(LocalizableString.Create(LocId, value), false);
			public void SetTitle(LocalizableString value) => SetTitle(value, true);
			private void SetTitle(LocalizableString value, bool keepLocalizable)
			{
				// A null value, or a conversion that does not give an AbstractExpression, clears
				// the title to null.
				var converted = value?.Convert(keepLocalizable) as AbstractExpression;
				ChangeProperty(TitlePropertyMetadata, _title, converted, val => _title = val);
			}

			private void OnTitleChanged() { }
			#endregion

			#endregion

			#region Children handling
			#region Errors

			/// <summary>
			/// Forwards to the base class so these names resolve privately in this partial class.
			/// </summary>
			private void AddErrors(AbstractErrorBase child, ArrayList<ACancellationToken> cancel) => base.AddErrors(child, cancel);

			private void RemoveErrors(AbstractErrorBase child, ArrayList<ACancellationToken> cancel) => base.RemoveErrors(child, cancel);

			#endregion
			#endregion
		}
	}
}
