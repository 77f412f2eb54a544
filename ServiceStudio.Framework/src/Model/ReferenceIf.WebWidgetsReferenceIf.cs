/*
 * Defines the part of the If widget in the reference model that holds its design mode and exposes
 * it, with its true and false branches, through the If widget signature. DesignMode writes go
 * through SetDesignMode. When the value differs, it records a field change through
 * Operations.CreateChangeField and raises the property update under the write lock; an unchanged
 * value does nothing. The property list appends the DesignMode descriptor to the base list once
 * per instance, and name lookup checks DesignMode before falling back to the base.
 */
#pragma warning disable 108,109

using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using System.ComponentModel;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using System.Diagnostics;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;
using System.Linq;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		
		public sealed partial class ReferenceIf: AbstractReferenceTopLevelWidget, IWidgetSignature, IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature, IIf {
			/// <summary>
			/// Backing field; change it only through SetDesignMode so the change is recorded and
			/// the update is raised.
			/// </summary>
			private DesignMode _designMode;
			/// <summary>
			/// Cached per instance on first read of Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			
			IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
				CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}

			void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id,behavior);
			}

			/// <summary>
			/// Casts between the two DesignMode enums by underlying numeric value, so their members
			/// must keep matching values.
			/// </summary>
			BridaNia.Model.Enumerations.DesignMode IIfWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
			/// <summary>
			/// Direct casts: a non-null branch that does not implement IIfBranchWidgetSignature
			/// throws InvalidCastException, and a null branch comes back as null.
			/// </summary>
			IIfBranchWidgetSignature IIfWidgetSignature.TrueBranch => (IIfBranchWidgetSignature)TrueBranch;
			IIfBranchWidgetSignature IIfWidgetSignature.FalseBranch => (IIfBranchWidgetSignature)FalseBranch;

			public sealed override WebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind {
				get {
					return ReferenceIf.Kind.Instance;
				}
			}
			
			#region DesignMode
			
			/// <summary>
			/// Compares before locking, so setting the current value takes no lock, records nothing
			/// and raises no event. Otherwise, inside the write lock, the change is recorded before
			/// the field is overwritten, and the update is raised after.
			/// </summary>
			private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason) {
				if (_designMode != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
						_designMode = value;
						OnPropertyUpdate(DesignModePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}


			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode {
				get {
					return _designMode;
				}
				// The public setter always passes SetReason.PropertyChanged.
				set {
					SetDesignMode(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region Visitors
			
			#region Visitor Accept methods


			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				visitor.Visit(this);
			}

			#endregion
			
			#region Visitor OnEnter/OnExit
			
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
			
			#endregion
			
			#endregion
			
			#region Property Accessors

			#region GetPropertyByName

			/// <summary>
			/// Built once from base.Properties with DesignMode appended last and stored as an
			/// array; changes to the base list after that are not reflected.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if (properties == null){
						properties = base.Properties.Concat(new PropertyDescriptor[]{DesignModePropertyDescriptor}).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// Checks for an exact, case-sensitive match on the DesignMode name before deferring to
			/// the base lookup.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if (name == DesignModePropertyDescriptor.Name){
					return DesignModePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			#endregion

			#endregion

		}
	}
}
