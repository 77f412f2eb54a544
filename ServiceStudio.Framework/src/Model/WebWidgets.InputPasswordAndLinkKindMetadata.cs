/*
 * Declares static metadata for two web widgets, InputPassword and Link: property descriptors with
 * their undo, refactor and editor settings, collection metadata, and iterator methods on each
 * widget's nested Kind. Those methods list the property pairs cloned with a widget, the
 * collections a Link owns and the runtime properties each widget exposes by name. The Kind
 * partials read the outer widget's static fields, so those fields must be initialised before any
 * of these iterators is enumerated. Each Kind method is declared with `new`, so a caller holding a
 * base-typed reference gets the base member, not these lists. Link also converts implicitly to its
 * instance data, and the scope entries of InlineExpression and Input each yield one runtime
 * property.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using IModelObjectWithName = ServiceStudio.PluginAPI.Model.IModelObjectWithName;
using IReferenceableModelObject = ServiceStudio.PluginAPI.Model.IReferenceableObject;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
		public sealed partial class InputPassword : AbstractInput, Interfaces.WebWidgetInterfaces.IInputPassword
		{
			#region properties

            /// <summary>
            /// Values carry no explicit numbers, so the declaration order fixes their underlying
            /// values.
            /// </summary>
            public enum PasswordTypeEnumValues
            {
                /// <summary>
                /// Being first, password has value 0 and is what default(PasswordTypeEnumValues)
                /// yields.
                /// </summary>
                password,
                oKCode
            }

			/// <summary>
			/// Its value provider is the inherited Variable descriptor, and it starts from an
			/// empty-string default that an override can be reset to, since CanResetOverride is
			/// set.
			/// </summary>
			public static readonly PropertyDescriptor PasswordTypePropertyDescriptor =
                new PropertyDescriptor(
                    ResourceBuilder.PropertyName_WebWidgetInputPasswordPasswordType,
                    null,
                    Properties.Resources.PropertyDescr_WebWidgetInputPasswordPasswordType
                )
                {
                    EnableRefactor = true,
                    EnableUndo = true,
					ReadOnly = false,
                    SkipConversion = false,
                    ValueProviderPropertyDescriptor = VariablePropertyDescriptor,
                    IsServerGenerated = true,
                    IsClientBehaviour = false,
                    RouteEventGeneration = false,
                    IsTopLevelWidget = false,
                    IsSetOnce = false,
                    IsParentEditRecord = false,
                    IsMandatory = false,
                    SkipFileCheck = false,
                    IncludeInDefaultLayouts = true,
                    IncludeInDefaultTemplates = true,
                    EditorTypeEditor = PropertyDescriptor.EditorTypeValues.OptionalBridania,
                    DefaultValue = "",
                    CanResetOverride = true,
                    InvalidParentMessage = Properties.Resources.PropertyInvalidParent_EditRecordWidget
                };

			public static readonly PropertyMetadata PasswordTypePropertyMetadata=new PropertyMetadata(PasswordTypePropertyDescriptor){GetFromFactory = false};
			
			#endregion
			#region Factory methods

            public sealed partial class Kind
            {
                /// <summary>
                /// Lazily yields fifteen descriptor/metadata pairs in a fixed order, starting with
                /// the base widget's custom style and ending with Enabled; nothing is read until
                /// enumeration.
                /// </summary>
                public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ClonePropertiesWithMetadata()
                {
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.NamePropertyDescriptor, AbstractInput.NamePropertyMetadata);
                    // Both the Effective width and margin from AbstractInput and the plain Width
                    // and MarginLeft further down are listed, so a clone carries both sets.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.EffectiveWidthPropertyDescriptor, AbstractInput.EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.EffectiveMarginLeftPropertyDescriptor, AbstractInput.EffectiveMarginLeftPropertyMetadata);
                    // Variable is yielded here because PasswordType, yielded later, names it as
                    // its value provider.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.VariablePropertyDescriptor, AbstractInput.VariablePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.MandatoryPropertyDescriptor, AbstractInput.MandatoryPropertyMetadata);
                    // PasswordType is the only pair in this list that InputPassword declares
                    // itself.
                    yield return Pair.Create(PasswordTypePropertyDescriptor, PasswordTypePropertyMetadata);
                    // MaxLength, Width, MarginLeft and MarginTop are unqualified, so they resolve
                    // through InputPassword's own or inherited members.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxLengthPropertyDescriptor, MaxLengthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                    yield return Pair.Create(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                    yield return Pair.Create(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                }
			}
			
			public sealed partial class Kind
			{
				/// <summary>
				/// Each triplet gives a runtime property name, a flag and its data type name; here
				/// Id is the only one flagged true.
				/// </summary>
				public new IEnumerable<Triplet<string, bool, string>> GetSupportedProperties()
				{
                    // Valid and ValidationMessage come before Id, typed Boolean and Text.
                    yield return Triplet.Create("Valid", false, "Boolean");
                    yield return Triplet.Create("ValidationMessage", false, "Text");
                    yield return Triplet.Create("Id", true, "Text");
				}
			}
			
			 #endregion
		}

		public sealed partial class Link : AbstractSubmitWidget, Interfaces.WebWidgetInterfaces.ILink
		{
			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			partial void PropertiesInitialize(string title)
			{
				SetTitle(loader.GetString(TitlePropertyMetadata));
			}


            /// <summary>
            /// Lets a Link be passed where LinkInstanceData is expected without an explicit cast.
            /// </summary>
            public static implicit operator LinkInstanceData(Link widget)
            {
                // A null widget converts to null instead of throwing on the Data access below, so
                // `LinkInstanceData d = (Link)null;` gives d == null.
                if(widget == null) { return null; } 
                return widget.Data;
            }
			#region properties

			/// <summary>
			/// Uses the same settings as PasswordType: the Variable value provider, an empty
			/// default and the edit-record parent message.
			/// </summary>
			public static readonly PropertyDescriptor TitlePropertyDescriptor =
                new PropertyDescriptor(
                    ResourceBuilder.PropertyName_WebWidgetLinkTitle,
                    null,
                    Properties.Resources.PropertyDescr_WebWidgetLinkTitle
                )
                {
                    EnableRefactor = true,
                    EnableUndo = true,
					ReadOnly = false,
                    SkipConversion = false,
                    ValueProviderPropertyDescriptor = VariablePropertyDescriptor,
                    IsServerGenerated = true,
                    IsClientBehaviour = false,
                    RouteEventGeneration = false,
                    IsTopLevelWidget = false,
                    IsSetOnce = false,
                    IsParentEditRecord = false,
                    IsMandatory = false,
                    SkipFileCheck = false,
                    IncludeInDefaultLayouts = true,
                    IncludeInDefaultTemplates = true,
                    EditorTypeEditor = PropertyDescriptor.EditorTypeValues.OptionalBridania,
                    DefaultValue = "",
                    CanResetOverride = true,
                    InvalidParentMessage = Properties.Resources.PropertyInvalidParent_EditRecordWidget
                };
			
			#region CollectionProperties
			
			public sealed partial class Kind
			{
				/// <summary>
				/// Yields four collections: two taken from base widget classes and then the two
				/// Link declares below.
				/// </summary>
				public  new IEnumerable<CollectionMetadata> GetAllCollectionMetadata()
				{
				    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				    yield return ChildWidgetsCollectionMetadata;
				    yield return OnClickCollectionMetadata;
				}
			}
			public new static CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata()
			{
				Name = ResourceBuilder.PropertyName_WebWidgetLinkChildWidgets,
				ModelType = typeof(ServiceStudio.Model.WebWidgets),
				Description = Properties.Resources.Collection_WebWidgetLinkChildWidgets,
			    EnableUndo = true
			};
			/// <summary>
			/// Holds the click handlers as a collection with undo enabled, like the child widgets
			/// above.
			/// </summary>
			public static CollectionMetadata OnClickCollectionMetadata = new CollectionMetadata()
			{
				Name = ResourceBuilder.PropertyName_WebWidgetLinkOnClick,
				ModelType = typeof(ServiceStudio.Model.WebWidgets),
				Description = Properties.Resources.DescCollection_WebWidgetLinkOnClick,
			    EnableUndo = true
			};
			#endregion
			
			public sealed partial class Kind
			{
			    /// <summary>
			    /// Lazily yields eight pairs; unlike InputPassword's list it has no Variable,
			    /// Mandatory or sizing entries and ends with IsDefault from AbstractSubmitWidget.
			    /// </summary>
			    public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ClonePropertiesWithMetadata()
                {
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create(AbstractSubmitWidget.NamePropertyDescriptor, AbstractSubmitWidget.NamePropertyMetadata);
                    // Title is the only pair here that Link declares itself.
                    yield return Pair.Create(TitlePropertyDescriptor, TitlePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                    yield return Pair.Create(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                    yield return Pair.Create(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                    yield return Pair.Create(AbstractSubmitWidget.IsDefaultPropertyDescriptor, AbstractSubmitWidget.IsDefaultPropertyMetadata);
                }
			}
			
			public sealed partial class Kind
			{
				/// <summary>
				/// Link exposes one runtime property, where InputPassword exposes three.
				/// </summary>
				public new IEnumerable<Triplet<string, bool, string>> GetSupportedProperties()
				{
                    yield return Triplet.Create("Id", true, "Text");
				}
			}
			
			 #endregion
		}
		

        // Moved from InlineExpression.WidgetDeclarations.cs: AllEntries overrides of this design (RuntimeProperty(motionProperty:)); the built scope entries yield Id and TypedValue from GetRuntimeProperties.
        public sealed partial class InlineExpression
        {
                private partial class InlineExpressionScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
                    /// <summary>
                    /// Replaces the base entries with a single lazily created Id property;
                    /// `context` is the inherited scope context passed to every RuntimeProperty.
                    /// </summary>
                    public override IEnumerable<ScopeEntry> AllEntries {
                        get {
                            // A new RuntimeProperty is built on each enumeration, so two passes
                            // give distinct objects.
                            yield return new RuntimeProperty(this, context, "Id", motionProperty: true);
                        }
                    }

                }
        }

        public sealed partial class Input
        {
                private partial class InputScopeEntry : AbstractInput.AbstractInputScopeEntry {
                        /// <summary>
                        /// Yields only TypedValue, built lazily on each enumeration with the
                        /// inherited context and motionProperty set.
                        /// </summary>
                        public override IEnumerable<ScopeEntry> AllEntries {
                            get {
                                yield return new RuntimeProperty(this, context, "TypedValue", motionProperty: true);
                            }

                        }

                }
        }
    }
}
