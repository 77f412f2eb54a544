/*
 * Two designer widgets are defined here: a placeholder, and the argument widget that fills a
 * placeholder on a block instance. A placeholder works out whether it or an enclosing object is
 * ajax-refreshed by walking up its parent chain. When that flag is set during a refresh, the
 * placeholder invalidates the flag on every placeholder of each web block that owns a referring
 * argument. Preview-generation increases also flow from a placeholder to its referring arguments.
 * An argument holds its placeholder reference, registers itself as a referer, and records an undo
 * change on each set. When the reference is cleared by replacement, it keeps a previous value so
 * its name survives.
 */
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class Placeholder : ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
		{
			/// <summary>
			/// Refresh cascade: run the base refresh first, then, if the ajax-refreshed metadata
			/// was set, reach every placeholder of each block that owns a referring argument. An
			/// argument's Parameter flag is read inside other placeholders' calculations, so a
			/// change here can alter their results.
			/// </summary>
			internal override void RefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<ServiceStudio.Model.PropertyMetadata,bool> wasSet, System.Func<string,ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				bool flag0 = wasSet(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
				if (flag0)
				{
					// Only PlaceholderArgument referers count; other referer types are ignored.
					foreach (ServiceStudio.Model.WebWidgets.PlaceholderArgument placeholderArgument in ReferersOfType<ServiceStudio.Model.WebWidgets.PlaceholderArgument>())
					{
						// Arguments whose Owner is not an IWebBlock are skipped, so no
						// invalidation happens for them.
						ServiceStudio.Model.Interfaces.IWebBlock cast = (placeholderArgument.Owner as ServiceStudio.Model.Interfaces.IWebBlock);
						if (cast != null)
						{
							cast.Placeholders.Cast<ServiceStudio.Model.WebWidgets.Placeholder>().Apply(p =>
							{
								p.InvalidateThisOrAncestorIsAjaxRefreshed();
							});
						}
					}
				}
			}

			/// <summary>
			/// Checks this placeholder first, then each parent in turn. It returns true as soon as
			/// a node is an IAjaxRefreshTarget reporting IsAjaxRefreshed, or is a placeholder
			/// argument whose Parameter reports ThisOrAncestorIsAjaxRefreshed. It stops with false
			/// at a null parent or on reaching Owner. For example, in the chain placeholder →
			/// container → argument → Owner, the checks are placeholder, container, argument, and
			/// Owner itself is never tested.
			/// </summary>
			private bool CalculateThisOrAncestorIsAjaxRefreshed()
			{
				AbstractObject cur = this;
				while (cur != null)
				{
					ServiceStudio.Model.Interfaces.IAjaxRefreshTarget ajaxRefreshTarget = (cur as ServiceStudio.Model.Interfaces.IAjaxRefreshTarget);
					if (ajaxRefreshTarget != null && ajaxRefreshTarget.IsAjaxRefreshed())
					{
						return true;
					}
					ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget placeholderArgumentWidget = (cur as ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget);
					// An argument with no Parameter gives no answer, and the walk continues
					// upward.
					if (placeholderArgumentWidget != null && placeholderArgumentWidget.Parameter != null && placeholderArgumentWidget.Parameter.ThisOrAncestorIsAjaxRefreshed)
					{
						return true;
					}
					cur = cur.GetParent();
					// The comparison runs after moving up, so Owner is left out of the checks.
					if (ReferenceEquals(cur, Owner))
					{
						break;
					}
				}
				return false;
			}

			public override bool ShowPermanentHighlight => true;
			/// <summary>
			/// Returns the base result unchanged. Only when the base reports an increase is the
			/// same change type passed to every referring placeholder argument, so their previews
			/// are regenerated too.
			/// </summary>
			public override bool InnerIncreasePreviewGeneration(ServiceStudio.Model.ContentObjectChangeType changeType)
			{
				bool result = base.InnerIncreasePreviewGeneration(changeType);
				if (result)
				{
					ReferersOfType<ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget>().Apply(delegate(ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget placeholderArgument)
					{
						placeholderArgument.IncreasePreviewGeneration(changeType);
					});
				}
				return result;
			}

			public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return this.InnerGetBasicExtendedPropertiesPredefinedValues();
			}

			/// <summary>
			/// Custom plugin widgets are created with this placeholder as their container; the
			/// third argument is passed as null.
			/// </summary>
			ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
			{
				return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
			}

			WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
			{
				return ServiceStudio.UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
			}

			/// <summary>
			/// An index outside 0..Count-1 returns null instead of throwing. For example, with 2
			/// children, index 2 or -1 yields null.
			/// </summary>
			ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
			{
				if (index < 0 || index >= ChildWidgets.Count)
				{
					return null;
				}
				return ChildWidgets[index];
			}

			/// <summary>
			/// Every placeholder reports the same shared kind instance.
			/// </summary>
			ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind => ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.Placeholder.Kind>.Instance;
			System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets => ChildWidgets.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>();
		}
		
		public sealed partial class PlaceholderArgument : ServiceStudio.Model.AbstractServerWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget, ServiceStudio.Model.Interfaces.IObjectThatCanBeUnused
		{
			/// <summary>
			/// Lazily built layout helper; GridLayout creates it and InvalidateGridLayout drops it.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <summary>
			/// Referenced placeholder; this argument is registered as a referer of whatever value
			/// it holds.
			/// </summary>
			private Interfaces.IServerPlaceholderWidget _placeholder;
			/// <summary>
			/// Set only when the placeholder reference was cleared by replacement, so Name can
			/// still show the old name.
			/// </summary>
			private PreviousValue _previousPlaceholderValue;
			/// <summary>
			/// Cached property list, built on the first read of Properties.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			#region BridaNia.Model.UI.IWidget Members implementation

			/// <summary>
			/// The sequence reads Metadata through a delegate each time instead of copying it when
			/// created.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, c => c);
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
			{
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
			}

			#endregion

			#region BridaNia.Model.UI.IWidgetSignature Members implementation

			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources 
			{
				get
				{
					// A null TextResources or a null Resources list yields an empty sequence,
					// never null.
					var resources = TextResources?.Resources;
					return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion

			#region BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget Members implementation

			BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget.Widgets => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>(() => ChildWidgets, c => c);

			T BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
			{
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name);
			}

			#endregion

			#region BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature Members implementation

			/// <summary>
			/// A null Placeholder passes through the cast as null.
			/// </summary>
			BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature.Placeholder => (BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature)Placeholder;

			System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();

			#endregion

			#region Abstract methods / properties implementation

			public sealed override ServiceStudio.Model.AbstractServerWebWidgetKind AbstractServerWebWidgetKind => ServiceStudio.Model.AbstractServerWebWidgetKind<ServiceStudio.Model.WebWidgets.PlaceholderArgument.Kind>.Instance;
			#endregion

			#region Properties

			/// <summary>
			/// Setting the same reference does nothing. Otherwise all steps run under the write
			/// lock, and the finally block releases it even if a step throws.
			/// </summary>
			private void SetPlaceholder(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget value, ServiceStudio.Model.SetReason reason)
			{
				if (_placeholder != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Model.Interfaces.IServerPlaceholderWidget previousValue = _placeholder;
						// The undo record is created before the field changes, so undo can restore
						// the old reference.
						ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.WebWidgets.PlaceholderArgument, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>(this, _placeholderGetter, _placeholderSetter, ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor.PropertyCSharpType);
						_placeholder = value;
						if (_placeholder != null)
						{
							// The new target gains this referer before the old one loses it.
							_placeholder.AsAbstractObject.AddReferer(this);
						}
						if (previousValue != null)
						{
							previousValue.AsAbstractObject.RemoveReferer(this);
						}
						// Clearing with any reason other than ReferenceReplaced, or on a zombie,
						// leaves PreviousPlaceholderValue as it was. Any non-null value clears it.
						if (value == null)
						{
							if(reason == ServiceStudio.Model.SetReason.ReferenceReplaced && !IsZombie)
							{
								// The old placeholder is kept only through its IReferedByName
								// view, which is enough for PreviousValue to give the earlier
								// name.
								ServiceStudio.Model.Interfaces.IReferedByName previousName = previousValue;
								PreviousPlaceholderValue = new ServiceStudio.Model.PreviousValue(this, previousName);
							}
						}
						else
						{
							PreviousPlaceholderValue = null;
						}
						OnPropertyUpdate(ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Follows the same undo-then-assign-then-notify pattern as SetPlaceholder, without
			/// referer bookkeeping.
			/// </summary>
			private void SetPreviousPlaceholderValue(ServiceStudio.Model.PreviousValue value, ServiceStudio.Model.SetReason reason)
			{
				if (_previousPlaceholderValue != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.WebWidgets.PlaceholderArgument, ServiceStudio.Model.PreviousValue>(this, _previousPlaceholderValueGetter, _previousPlaceholderValueSetter, ServiceStudio.Model.WebWidgets.PlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor.PropertyCSharpType);
						_previousPlaceholderValue = value;
						OnPropertyUpdate(ServiceStudio.Model.WebWidgets.PlaceholderArgument.PreviousPlaceholderValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public ServiceStudio.Model.Interfaces.IServerPlaceholderWidget Placeholder
			{
				get
				{
					return _placeholder;
				}
				set
				{
					// The public setter always passes PropertyChanged, so clearing through it
					// never records a previous value.
					SetPlaceholder(value, ServiceStudio.Model.SetReason.PropertyChanged);
				}
			}

			public ServiceStudio.Model.PreviousValue PreviousPlaceholderValue
			{
				get
				{
					return _previousPlaceholderValue;
				}
				private set
				{
					SetPreviousPlaceholderValue(value, ServiceStudio.Model.SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// Users can delete the argument only while IsUnused holds.
			/// </summary>
			public override bool CanBeUserDeleted => IsUnused;

			/// <summary>
			/// Name priority: the name the live placeholder gives for this referer, then the saved
			/// previous name, then the base name.
			/// </summary>
			public sealed override string Name
			{
				get
				{
					if(Placeholder != null)
					{
						return Placeholder.AsAbstractObject.GetNameUsedInReference(this);
					}
					else if(PreviousPlaceholderValue != null)
					{
						return PreviousPlaceholderValue.PreviousNameUsedInReference;
					}
					else
					{
						return base.Name;
					}
				}
			}

			/// <summary>
			/// The parent is expected to be an AbstractWebBlockInstance; a null parent gives null.
			/// </summary>
			public ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance Parent => (ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance)GetParent();

			#endregion

			#region Other methods / procedures / functions / operators / events
			
			/// <summary>
			/// The action receives the owning block instance together with this argument.
			/// </summary>
			public sealed override void Execute(ServiceStudio.Model.ParentDependentAction action)
			{
				action.Execute(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
			{
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <summary>
			/// Only a Placeholder change is declared to affect the display name.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
			{
				get
				{
					yield return PlaceholderPropertyDescriptor;
				}
			}

			public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					// The list is built once as the base properties followed by Placeholder and
					// PreviousPlaceholderValue, then reused on later reads.
					return properties ?? (properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{PlaceholderPropertyDescriptor, PreviousPlaceholderValuePropertyDescriptor}).ToArray());
				}
			}

			/// <summary>
			/// The two own descriptors are matched by name before falling back to the base lookup.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if(name == ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor.Name)
				{
					return ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor;
				}
				if(name == ServiceStudio.Model.WebWidgets.PlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor.Name)
				{
					return ServiceStudio.Model.WebWidgets.PlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);

				// Validation reports a message when Placeholder is not set.
				ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor.ValidateMandatory(this, addMessage);
			}
			
			/// <summary>
			/// It is null the first time and the first request creates it.
			/// </summary>
			public AbstractGridLayoutHelper GridLayout
			{
				get 
				{
					if (gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}

			/// <summary>
			/// The next GridLayout read builds a new helper for the current state.
			/// </summary>
			public void InvalidateGridLayout()
			{
				gridLayout = null;
			}

			#endregion
		}
	}
}
