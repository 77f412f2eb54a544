/*
 * Lets a web flow be used through the BridaNia UI and mobile flow interfaces, and holds the flow's
 * theme reference. Most explicit interface members forward to the flow's own members. Screen and
 * email copies are made by ESpaceServicesImplementation, with this flow as the target. Setting the
 * theme records an undo step and keeps the themes' referer lists in step. When a theme reference
 * is replaced by null, the old name is kept as a PreviousValue registered with the owner eSpace.
 * Validation reports that lost name, and the property list and lookup add the Theme and
 * PreviousThemeValue descriptors.
 */
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
	
	public static partial class NRFlows {
		
		public sealed partial class WebFlow : Flows.AbstractScreenFlow, BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.Mobile.IMobileFlow, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebFlow {
			/// <summary>
			/// Change this only through SetTheme, which keeps the referer lists of the old and new
			/// theme in step with this field.
			/// </summary>
			private NewRuntime.AbstractTheme _theme;
			/// <summary>
			/// While non-null, this is registered with the owner eSpace as a named reference, so it
			/// must change only through SetPreviousThemeValue.
			/// </summary>
			private PreviousValue _previousThemeValue;
			/// <summary>
			/// Cache for Properties, filled on first read.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
			
			BridaNia.Model.UI.IOnExceptionActionSignature BridaNia.Model.UI.IUIFlowSignature.OnExceptionHandler {
				get { return this.FlowExceptionHandler; }
			}
            BridaNia.Model.UI.Mobile.IMobileThemeSignature BridaNia.Model.UI.Mobile.IMobileFlow.Theme {
                get { return Theme; }
                // The value passes through TryCast and then the public Theme setter, so the undo
                // step and referer updates still apply.
                set { Theme = this.TryCast<NewRuntime.AbstractTheme>(value, "Theme"); }
            }
            #region IUIFlowSignature Members

            string BridaNia.Model.UI.IUIFlowSignature.CreatedBy {
				get { return this.CreatedBy; }
			}
			string BridaNia.Model.UI.IUIFlowSignature.Description {
				get { return this.Description; }
			}
			string BridaNia.Model.UI.IUIFlowSignature.LastMergedBy {
				get { return this.LastMergedBy; }
			}
			System.DateTime BridaNia.Model.UI.IUIFlowSignature.LastMergedDate {
				get { return this.LastMergedDate; }
			}
			string BridaNia.Model.UI.IUIFlowSignature.LastModifiedBy {
				get { return this.LastModifiedBy; }
			}
			System.DateTime BridaNia.Model.UI.IUIFlowSignature.LastModifiedDate {
				get { return this.LastModifiedDate; }
			}
			string BridaNia.Model.IFlowSignature.Name {
				get { return this.Name; }
				// Renaming goes through SetName rather than writing the name directly.
				set { SetName(value); }
			}
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IUIFlowNodeSignature> BridaNia.Model.UI.IUIFlowSignature.Nodes {
				// OfType filters nodes, so nodes that lack the signature interface are left out
				// rather than raising an error.
				get { return Nodes.OfType<BridaNia.Model.UI.IUIFlowNodeSignature>(); }
			}

			#endregion

			#region IUIFlow Members

            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IUIFlowNode> BridaNia.Model.UI.IUIFlow.Nodes
            {
                get { return Nodes.OfType<BridaNia.Model.UI.IUIFlowNode>(); }
            }

            BridaNia.Model.UI.IScreen BridaNia.Model.UI.IUIFlow.CreateScreen(string name, BridaNia.Model.IKey key) {
				// The interface key is converted with AbstractObject.ToObjectKey, and the new node
				// is built with this flow as its owner.
				return new NRNodes.WebScreen(this, AbstractObject.ToObjectKey(key), name);
			}
			BridaNia.Model.UI.IBlock BridaNia.Model.UI.IUIFlow.CreateBlock(string name, BridaNia.Model.IKey key) {
				return new NRNodes.WebBlock(this, AbstractObject.ToObjectKey(key), name);
			}
			BridaNia.Model.UI.IEmail BridaNia.Model.UI.IUIFlow.CreateEmail(string name, BridaNia.Model.IKey key) {
				return new NRNodes.EmailScreen(this, AbstractObject.ToObjectKey(key), name);
			}
			BridaNia.Model.UI.IScreen BridaNia.Model.UI.IUIFlow.Instantiate(BridaNia.Model.UI.IScreen templateScreen, BridaNia.Model.IKey newScreenKey) {
				// The returned object is cast to IScreen, so a result of another type throws
				// InvalidCastException.
				return (BridaNia.Model.UI.IScreen)ESpaceServicesImplementation.InstantiateScreen(templateScreen, this, newScreenKey);
			}
			BridaNia.Model.UI.IEmail BridaNia.Model.UI.IUIFlow.Instantiate(BridaNia.Model.UI.IEmail templateEmail, BridaNia.Model.IKey newEmailKey) {
				return ESpaceServicesImplementation.InstantiateEmail(templateEmail, this, newEmailKey);
			}
			System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IScreen> BridaNia.Model.UI.IUIFlow.Instantiate(System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IScreen> templateScreens, System.Collections.Generic.IEnumerable<BridaNia.Model.IKey> newScreensKeys) {
				// Select is lazy, so each cast happens only when the caller enumerates the result.
				return ESpaceServicesImplementation.InstantiateScreens(templateScreens, this, newScreensKeys).Select(s => (BridaNia.Model.UI.IScreen)s);
			}
			System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IEmail> BridaNia.Model.UI.IUIFlow.Instantiate(System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IEmail> templateEmails, System.Collections.Generic.IEnumerable<BridaNia.Model.IKey> newEmailsKeys) {
				return ESpaceServicesImplementation.InstantiateEmails(templateEmails, this, newEmailsKeys).Select(s => s);
			}

			#endregion

            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.IMobileFlowNode> BridaNia.Model.UI.Mobile.IMobileFlow.Nodes { get { return Nodes.OfType<BridaNia.Model.UI.Mobile.IMobileFlowNode>(); } }

            /// <summary>
            /// Filters on the full IMobileFlowNode type, not the signature interface, so only nodes
            /// that implement IMobileFlowNode are listed.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature> BridaNia.Model.UI.Mobile.IMobileFlowSignature.Nodes { get { return Nodes.OfType<BridaNia.Model.UI.Mobile.IMobileFlowNode>(); } }

            #region IMobileFlow Members
            BridaNia.Model.UI.Mobile.IMobileScreen BridaNia.Model.UI.Mobile.IMobileFlow.CreateScreen(string name, BridaNia.Model.IKey key)
            {
                return new NRNodes.WebScreen(this, AbstractObject.ToObjectKey(key), name);
            }

            BridaNia.Model.UI.Mobile.IMobileBlock BridaNia.Model.UI.Mobile.IMobileFlow.CreateBlock(string name, BridaNia.Model.IKey key)
            {
                return new NRNodes.WebBlock(this, AbstractObject.ToObjectKey(key), name);
            }

            /// <summary>
            /// ModelFactory builds a node of type T owned by this flow. The method returns what
            /// AtDefaultPosition returns, not newNode itself.
            /// </summary>
            T BridaNia.Model.UI.Mobile.IMobileFlow.CreateNode<T>(string name, IKey key)
            {
                var newNode = ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
                return newNode.AtDefaultPosition();
            }

            BridaNia.Model.UI.Mobile.IMobileScreen BridaNia.Model.UI.Mobile.IMobileFlow.Instantiate(BridaNia.Model.UI.Mobile.IMobileScreen templateScreen, BridaNia.Model.IKey newScreenKey)
            {
                return (BridaNia.Model.UI.Mobile.IMobileScreen)ESpaceServicesImplementation.InstantiateScreen(templateScreen, this, newScreenKey);
            }
            
            #endregion
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.IMobileScreen> BridaNia.Model.UI.Mobile.IMobileFlow.Instantiate(System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.IMobileScreen> templateScreen, System.Collections.Generic.IEnumerable<BridaNia.Model.IKey> newScreensKeys) {
				return ESpaceServicesImplementation.InstantiateScreens(templateScreen, this, newScreensKeys).Select(s => (BridaNia.Model.UI.Mobile.IMobileScreen)s);
			}

			public sealed override Flows.AbstractScreenFlowKind AbstractScreenFlowKind {
				get { return Flows.AbstractScreenFlowKind<NRFlows.WebFlow.Kind>.Instance; }
			}

			private void SetTheme(NewRuntime.AbstractTheme value, SetReason reason) {
				// Assigning the same reference does nothing, so no undo step or update event is
				// produced.
				if (_theme != value) {
					EnterWriteLock();
					try {
						NewRuntime.AbstractTheme oldTheme = _theme;
						// The undo step is recorded before the field changes, so undo can restore
						// the old theme.
						ServiceStudio.Undo.Operations.CreateChangeField<NRFlows.WebFlow, NewRuntime.AbstractTheme>(this, _themeGetter, _themeSetter, ThemePropertyDescriptor.PropertyCSharpType);
						_theme = value;
						if (_theme != null) {
							// The new theme gains this referer before the old theme loses it.
							_theme.AddReferer(this);
						}
						if (oldTheme != null) {
							oldTheme.RemoveReferer(this);
						}
						if (value == null) {
							// A PreviousValue is kept only when the theme is cleared because its
							// reference was replaced and the flow is not a zombie. For example,
							// SetTheme(null, ReferenceReplaced) while theme T is set keeps T's
							// name. Clearing the theme through the Theme property uses
							// PropertyChanged and keeps nothing.
							if (reason == SetReason.ReferenceReplaced && !IsZombie) {
								ServiceStudio.Model.Interfaces.IReferedByName previousReference = oldTheme;
								PreviousThemeValue = new PreviousValue(this, previousReference);
							}
						} else {
							// Any non-null theme discards a kept previous name, so a
							// PreviousThemeValue exists only while Theme is null.
							PreviousThemeValue = null;
						}
						// Listeners are notified inside the lock, after the referers and the
						// previous value are settled.
						OnPropertyUpdate(ThemePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			private void SetPreviousThemeValue(PreviousValue value, SetReason reason) {
				if (_previousThemeValue != value) {
					EnterWriteLock();
					try {
						if (_previousThemeValue != null) {
							// The old value is unregistered from the owner eSpace before being
							// replaced, so no stale named reference remains.
							OwnerESpace.UnregisterNamedReference(this, _previousThemeValue);
						}
						ServiceStudio.Undo.Operations.CreateChangeField<NRFlows.WebFlow, PreviousValue>(this, _previousThemeValueGetter, _previousThemeValueSetter, PreviousThemeValuePropertyDescriptor.PropertyCSharpType);
						_previousThemeValue = value;
						if (_previousThemeValue != null) {
							// The new value is registered only when it is non-null, so clearing
							// just unregisters.
							OwnerESpace.RegisterNamedReference(this, _previousThemeValue);
						}
						OnPropertyUpdate(PreviousThemeValuePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public NewRuntime.AbstractTheme Theme {
				get { return _theme; }
				set { SetTheme(value, SetReason.PropertyChanged); }
			}

			public PreviousValue PreviousThemeValue {
				get { return _previousThemeValue; }
				// The private setter leaves SetTheme as the only caller in this code.
				private set { SetPreviousThemeValue(value, SetReason.PropertyChanged); }
			}

			public override bool SupportsFind {
				get { return true; }
			}

			public ESpace Parent {
				// The result of GetParent is cast through object to ESpace. A parent of another
				// type throws InvalidCastException.
				get { return (ESpace)(object)GetParent(); }
			}

			public sealed override void Execute(ParentDependentAction action) {
				// Passes the parent eSpace along with this flow, so the action can act on both.
				action.Execute<NRFlows.WebFlow>(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				// Double dispatch: the visitor's WebFlow overload is selected at compile time.
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties {
				get {
					// ToArray materializes the list once, so base.Properties is read only on the
					// first call and later calls return the same array.
					if (properties == null) {
						properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties, new PropertyDescriptor[] { ThemePropertyDescriptor, PreviousThemeValuePropertyDescriptor }).ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name) {
				// The two theme descriptors are matched before the base lookup, so these names
				// resolve here first.
				if (name == ThemePropertyDescriptor.Name) {
					return ThemePropertyDescriptor;
				}
				if (name == PreviousThemeValuePropertyDescriptor.Name) {
					return PreviousThemeValuePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				// A kept previous name means the theme was lost. The message is added only when
				// the Theme property is visible to the user.
				if (PreviousThemeValue != null && PropertyIsUserVisible(ThemePropertyDescriptor)) {
					// SetTheme clears the previous value whenever a theme is assigned, so Theme is
					// expected to be null here.
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Theme);
					// The message carries the property's display name and the name the lost
					// reference used.
					addMessage(new ServiceStudio.Verify.VerifyMessage(this, ThemePropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new string[] { ThemePropertyDescriptor.GetDisplayName(this), PreviousThemeValue.PreviousNameUsedInReference }));
				}
			}

        }
	}
}
