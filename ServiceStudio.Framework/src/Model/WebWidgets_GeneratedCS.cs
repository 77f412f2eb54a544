/*
 * Defines two web widget classes: an input field (Input) and a file-name input (InputFilename).
 * Input writes its own properties to XML, as attributes or as child elements, and reads the
 * child-element form back. It merges them from a matched foreign Input and exposes a lazily built,
 * shared list of property descriptors. It also keeps its Type consistent with Height and with the
 * data type of the bound Variable, and bumps preview generations when rendering-relevant values
 * change. InputFilename only adapts its inherited properties to the plugin interfaces, converting
 * enums and routing setters through the model's own setter methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using InputType = BridaNia.Model.Implementation.Enumerations.InputType;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class Input : AbstractInput, IInput, PluginAPI.Model.UI.Legacy.IInput
		{
            /// <summary>
            /// Shared by every Input instance; filled on the first read of
            /// SpecificPropertyCollection and then reused unchanged.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the three descriptors Input gets from above: the OnChange and
            /// ExtendedProperties child wrappers and Name; built once inside the lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The inherited descriptors followed by the specific ones, then reordered by
            /// CustomizePropertiesOrder; every caller receives this same list instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
			#region Save / Load
            
            /// <summary>
            /// Base attributes go first. Scalars are written only when ShouldSave agrees. NullValue
            /// and Prompt are written here only when the saver does not want them as elements;
            /// SaveChildren handles the element case, so each value ends up in exactly one form.
            /// </summary>
            public override void SavePropertyAttributes (IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if( saver.ShouldSave(this, MaxLengthPropertyMetadata) ) saver.AddAttribute(MaxLengthPropertyMetadata, (int?)this.MaxLength);
				if( saver.ShouldSave(this, HeightPropertyMetadata) ) saver.AddAttribute(HeightPropertyMetadata, (int?)this.Height);
				if( saver.ShouldSave(this, TypePropertyMetadata) ) saver.AddAttribute(TypePropertyMetadata, (System.Enum)this.Type);
				// The attribute form writes the backing field _nullValue, not the NullValue
				// property.
				if( !saver.SaveExpressionOrSQLExpressionAsElement(NullValuePropertyMetadata) ) { if( saver.ShouldSave(this, NullValuePropertyMetadata) ) saver.AddAttribute(NullValuePropertyMetadata, _nullValue); }
				if( !saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata) ) { if( saver.ShouldSave(this, PromptPropertyMetadata) ) saver.AddAttribute(PromptPropertyMetadata, _prompt); }
			}
			
			/// <summary>
			/// Reads back the element form that SaveChildren writes: a NullValue or Prompt child is
			/// loaded into the collection slot of its descriptor only when the loader expects
			/// element form.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if( loader.LoadExpressionOrSQLExpressionAsElement(NullValuePropertyMetadata) ) loader.LoadChildren(this, NullValuePropertyDescriptor.CollectionIndex);
				if( loader.LoadExpressionOrSQLExpressionAsElement(PromptPropertyMetadata) ) loader.LoadChildren(this, PromptPropertyDescriptor.CollectionIndex);
			}
			
			/// <summary>
			/// Applies the opposite test to SavePropertyAttributes: an expression is saved as a
			/// child element only when element form is chosen and ShouldSave also agrees.
			/// </summary>
			public override void SaveChildren (IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if( saver.SaveExpressionOrSQLExpressionAsElement(NullValuePropertyMetadata) &&  saver.ShouldSave(this, NullValuePropertyMetadata) ) saver.SaveChild( NullValuePropertyMetadata, NullValuePropertyDescriptor.CollectionIndex, this.NullValue);
				if( saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata) &&  saver.ShouldSave(this, PromptPropertyMetadata) ) saver.SaveChild( PromptPropertyMetadata, PromptPropertyDescriptor.CollectionIndex, this.Prompt);
			}
			#endregion
			#region Visitors
			
			/// <summary>
			/// Double dispatch, so the visitor runs its Input-specific Visit overload.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public override sealed void Accept(WidgetVisitor visitor)
			{
				visitor.Visit(this);
			}
			
			/// <summary>
			/// Hands the Input-typed OnEnter result back to the base traversal code.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion
			#region Custom Properties 
			
			[System.Diagnostics.DebuggerNonUserCode]
			public override string HtmlTag
			{
				get
				{
					// A Height above 1 turns the field into a multi-line textarea; for example,
					// Height 3 gives "textarea", while a null Height or a Height of 1 keeps the
					// base tag.
					return (this.Height == null || this.Height.Value <= 1) ? base.HtmlTag : "textarea";
				}
			}
			#endregion /Custom Properties
			#region Merge
			
			/// <summary>
			/// After a merge, raises OnPropertyUpdate for each of this class's five properties that
			/// wasSet reports as changed; the base call covers the inherited ones.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if( wasSet(NullValuePropertyMetadata) ) OnPropertyUpdate(NullValuePropertyMetadata);
				if( wasSet(MaxLengthPropertyMetadata) ) OnPropertyUpdate(MaxLengthPropertyMetadata);
				if( wasSet(HeightPropertyMetadata) ) OnPropertyUpdate(HeightPropertyMetadata);
				if( wasSet(TypePropertyMetadata) ) OnPropertyUpdate(TypePropertyMetadata);
				if( wasSet(PromptPropertyMetadata) ) OnPropertyUpdate(PromptPropertyMetadata);
			}
			
			internal override void MergeRegularProperties (System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The cast requires Match.ForeignObject to be an Input; otherwise it throws
				// InvalidCastException.
				var foreignObject = (ServiceStudio.Model.WebWidgets.Input) this.Match.ForeignObject;
				/*Merge MaxLength*/
				if( MergeExtensions.SkipProperty(this.Match, MaxLengthPropertyMetadata) )
					skippedProperties.Add(MaxLengthPropertyMetadata);
				else
					SetMaxLength((int?)foreignObject.MaxLength, SetReason.Merge);
				/*Merge Height*/
				if( MergeExtensions.SkipProperty(this.Match, HeightPropertyMetadata) )
					skippedProperties.Add(HeightPropertyMetadata);
				else
					SetHeight((int?)foreignObject.Height, SetReason.Merge);
				/*Merge Type*/
				if( MergeExtensions.SkipProperty(this.Match, TypePropertyMetadata) )
					skippedProperties.Add(TypePropertyMetadata);
				else
					SetType(foreignObject.Type, SetReason.Merge);
			}
			
			/// <summary>
			/// NullValue and Prompt are expressions, so they are not assigned directly.
			/// SkipProperty also receives the foreign expression. When they are copied, references
			/// inside them are remapped from the foreign tree to the local tree through
			/// MatchTree.ForeignToLocal.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var foreignObject = (ServiceStudio.Model.WebWidgets.Input) this.Match.ForeignObject;
				/*Merge NullValue*/
				if( MergeExtensions.SkipProperty(this.Match, NullValuePropertyMetadata, foreignObject?.NullValue) )
					skippedProperties.Add(NullValuePropertyMetadata);
				else
				{
					AbstractExpression.SetExpression(this, NullValuePropertyDescriptor, foreignObject.NullValue, (obj) => MatchTree.ForeignToLocal(obj));
					if( foreignObject.NullValue != null )
					{
						// The new local expression takes over the foreign expression's Match, and
						// that match is pointed back at the local copy, which keeps the pair
						// linked. This is skipped when the foreign expression is null, since there
						// is no match to carry over.
						NullValue.Match = foreignObject.NullValue.Match;
						NullValue.Match.LocalObject = NullValue;
					}
				}
				/*Merge Prompt*/
				if( MergeExtensions.SkipProperty(this.Match, PromptPropertyMetadata, foreignObject?.Prompt) )
					skippedProperties.Add(PromptPropertyMetadata);
				else
				{
					AbstractExpression.SetExpression(this, PromptPropertyDescriptor, foreignObject.Prompt, (obj) => MatchTree.ForeignToLocal(obj));
					if( foreignObject.Prompt != null )
					{
						Prompt.Match = foreignObject.Prompt.Match;
						Prompt.Match.LocalObject = Prompt;
					}
				}
			}
			#endregion Merge
			#region Internationalization

			internal override void ApplyToTextResources (VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				// Recurses into an expression only when it exists and HasTranslationResources
				// reports translatable text for it under the property name given here.
				if(NullValue != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "NullValue", NullValue)) NullValue.ApplyToTextResources(action);
				if(Prompt != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Prompt", Prompt)) Prompt.ApplyToTextResources(action);
			}
			#endregion
			#region Rename

			protected sealed override bool InnerExcludeFromScope (AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// An Input without a name never enters scope, whatever the context or the property
				// being edited.
				return this.Name.IsEmpty();
			}
			
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new InputScopeEntry(parent, context, this);
			}
			
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new InputScopeCache(this);
			}
			#endregion
			#region Preview

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// A Height change can switch HtmlTag between the base tag and "textarea". For
				// Height or Prompt changes, both this widget's preview and those of widgets
				// referring to it are regenerated.
				if( wasSet(HeightPropertyMetadata) || wasSet(PromptPropertyMetadata) )
				{
					this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
					this.IncreaseReferersPreviewGeneration();
				}
			}
			#endregion
			#region Specific Property Collection

			/// <summary>
			/// Fourteen descriptors in a fixed order, mixing descriptors declared on base classes
			/// with Input's own; PropertyCollection appends them after the inherited ones.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if(specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
						specificProperties.Add(AbstractInput.VariablePropertyDescriptor);
						specificProperties.Add(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor);
						specificProperties.Add(AbstractInput.MandatoryPropertyDescriptor);
						specificProperties.Add(NullValuePropertyDescriptor);
						specificProperties.Add(MaxLengthPropertyDescriptor);
						specificProperties.Add(AbstractInput.WidthPropertyDescriptor);
						specificProperties.Add(HeightPropertyDescriptor);
						specificProperties.Add(AbstractInput.MarginLeftPropertyDescriptor);
						specificProperties.Add(AbstractInput.MarginTopPropertyDescriptor);
						specificProperties.Add(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor);
						specificProperties.Add(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor);
						specificProperties.Add(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor);
						specificProperties.Add(TypePropertyDescriptor);
						specificProperties.Add(PromptPropertyDescriptor);
					}
					return specificProperties;
				}
			}
			#endregion
			#region Properties

			protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on typeof(Input) serialises the lazy construction of the shared
					// static lists. SpecificPropertyCollection is also first read inside it when
					// reached from here.
					lock(typeof(Input))
					{
						if(inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
							inheritedProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnChange, "OnChange"));
							inheritedProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"));
							inheritedProperties.Add(AbstractInput.NamePropertyDescriptor);
						}
						if(propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// Reorders the combined list once; later calls get the already ordered
							// cached list.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			
			/// <summary>
			/// Style comes from the base class AbstractTopLevelWidgetWithParentEditRecord.
			/// </summary>
			public override PropertyDescriptor GetStyleProperty ()
			{
				return AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
			}
			
			public override PropertyDescriptor GetMaxLengthPropertyDescriptor ()
			{
				return MaxLengthPropertyDescriptor;
			}
			
			/// <summary>
			/// Exposes MaxLength through the base class's accessor methods, which the plugin setter
			/// below also uses.
			/// </summary>
			public override int? GetMaxLength ()
			{
				return MaxLength;
			}
			
			public override void SetMaxLength (int? value)
			{
				MaxLength = value;
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S1871:Two branches in a conditional structure should not have exactly the same implementation", Justification = "Generated code")]
			internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
			{
				// A property that the base reports as read-only stays read-only.
				if( base.PropertyIsReadOnly(prop) )
					return true;
				// Type is locked while Height is above 1; for example, Height 2 makes Type
				// read-only. This matches RefreshState, which forces Type to Text in that case.
				if (prop == TypePropertyDescriptor)
					if (Height != null && Height.Value > 1)
						return true;
				return false;
			}
			#endregion
			#region Raw Properties Sync

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S1871:Two branches in a conditional structure should not have exactly the same implementation", Justification = "Generated code")]
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				// When Height has just been set above 1, Type is reset to Text; for example,
				// moving Height from 1 to 4 with Type Number leaves Type as Text.
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if(wasSet(HeightPropertyMetadata))
					if (Height != null && Height.Value > 1)
						Type = InputType.Text;
			}
			#endregion
			#region Preview / Errors
			
			/// <summary>
			/// Returns the base result unchanged. When the base reports an increase and the owner
			/// is a WebBlock, the eSpace is also told that the block changed, with an empty set
			/// passed as the second argument.
			/// </summary>
			public override bool InnerIncreasePreviewGeneration (ContentObjectChangeType changeType)
			{
				if(base.InnerIncreasePreviewGeneration(changeType))
				{
					var block = this.Owner as ServiceStudio.Model.Nodes.WebBlock;
					if (block != null)
						this.OwnerESpace.OnTopLevelReferenceableElementChanged(block, new System.Collections.Generic.HashSet<ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement>());
					return true;
				}
				return false;
			}
			#endregion
			#region Html Tag

			public override string GetHtmlAttributeValue(string attribute)
			{
				// Delegates attribute lookup to WidgetExtensions.
				return WidgetExtensions.GetHtmlAttributeValue(this, attribute);
			}
			#endregion
			#region Plugin
			
			/// <summary>
			/// The plugin passes a bool, but Mandatory is an expression, so the bool is turned into
			/// expression text through the BooleanValueToString lookup.
			/// </summary>
			void PluginAPI.Model.UI.Legacy.IInput.SetMandatory (bool mandatory)
			{
				this.SetMandatory(BridaNia.Model.Implementation.Expressions.ExpressionConstants.BooleanValueToString[mandatory]);
			}
			
			/// <summary>
			/// Converts between the plugin's InputType and the model's InputType in both directions
			/// through the AsPlugInInputType and AsInputType extensions.
			/// </summary>
			PluginAPI.Model.UI.Legacy.InputType PluginAPI.Model.UI.Legacy.IInput.Type
			{
				get { return this.Type.AsPlugInInputType(); }
				set { this.Type = value.AsInputType(); }
			}
			
			/// <summary>
			/// The plugin setter goes through SetMaxLength instead of assigning the property
			/// directly.
			/// </summary>
			int? PluginAPI.Model.UI.Legacy.IInput.MaxLength
			{
				get { return MaxLength; }
				set { SetMaxLength(value); }
			}
			
			string PluginAPI.Model.UI.Legacy.IInput.Style
			{
				get { return Style; }
				set { Style = value; }
			}
			
			/// <summary>
			/// Read-only for plugins; they change mandatory-ness through SetMandatory.
			/// </summary>
			PluginAPI.Model.IExpression PluginAPI.Model.UI.Legacy.IInput.IsMandatory
			{
				get { return Mandatory; }
			}
			
			PluginAPI.Model.IExpression PluginAPI.Model.UI.Legacy.IInput.NullValue
			{
				get { return NullValue; }
			}
			
			PluginAPI.Model.IExpression PluginAPI.Model.UI.Legacy.IInput.Variable {
				get { return Variable; }
			}
			#endregion
            #region SetInputType Logic
            
			/* In case the input is a expression, we can't check the types statically, so we will leave the Default type (text)
             * In case the left hand side variable is of type Decimal or Currency, we need to use number type so the mobile devices use the number keyboard
             * In case the left hand side variable is of type Date, we need to use date type so the front-end uses a calendar widget */
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "S1066:Collapsible \"if\" statements should be merged", Justification = "Readability")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S2589:Boolean expressions should not be gratuitous", Justification = "Generated code")]
            public override void OnPropertyChanged(BridaNia.Model.IProperty changedProperty)
            {
                // The base runs first. Type is chosen from the Variable's data type only for a
                // valid ParsedExpression on a single-line input (Height absent or below 2, the
                // same threshold as the "> 1" checks elsewhere). For example, a Date variable with
                // a null Height sets Type to Date, while the same variable with Height 3 leaves
                // Type unchanged.
                base.OnPropertyChanged(changedProperty);
                if (changedProperty == VariablePropertyDescriptor)
                {
                    if (Variable is ParsedExpression && ((ParsedExpression)Variable).IsValid && (!Height.HasValue || Height.Value < 2))
                    {
                        switch (((ParsedExpression)Variable).Type?.UnderlyingType)
                        {
                            case TypeKind.Decimal:
                            case TypeKind.Currency:
                                Type = InputType.Number;
                                break;
                            case TypeKind.Date:
                                Type = InputType.Date;
                                break;
                            // A null underlying type, such as one from an expression without a
                            // resolved type, falls through to the same handling as any other type.
                            case null:
                            default:
                                // Keeps an existing TextArea_ObsoleteInputType instead of
                                // overwriting it with Text.
                                if (Type != InputType.TextArea_ObsoleteInputType)
                                    Type = InputType.Text;
                                break;
                        }
                    }
				}
            }
            #endregion
		}

		public sealed partial class InputFilename : AbstractTopLevelWidgetWithParentEditRecord, IInputFilenameWidget, IInputFilenameWidgetSignature
		{
			#region PluginAPI
			/// <summary>
			/// Each read builds a new sequence wrapper over the live Metadata collection, read
			/// through the lambda.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata {get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);}}
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }
			/// <summary>
			/// Returns an empty sequence instead of null when the widget has no text resources.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
			/// <summary>
			/// Converts the API culture enum to a CultureInfo before storing the translation.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
			/// <summary>
			/// These enum casts convert by underlying numeric value, so the API and implementation
			/// enums must keep matching numeric values.
			/// </summary>
			BridaNia.Model.Enumerations.EffectiveMarginLeftType IInputFilenameWidget.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; } set {this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value;} }
			BridaNia.Model.Enumerations.EffectiveWidthType IInputFilenameWidget.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; } set {this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value;} }
			BridaNia.Model.IExpression IInputFilenameWidget.Enabled { get { return this.Enabled; } }
			void IInputFilenameWidget.SetEnabled(string value) { this.SetEnabled(value); }
			string IInputFilenameWidget.MarginLeft { get { return this.MarginLeft; } set {this.MarginLeft = value;} }
			string IInputFilenameWidget.MarginTop { get { return this.MarginTop; } set {this.MarginTop = value;} }
			/// <summary>
			/// The Name setter goes through SetName rather than a direct assignment.
			/// </summary>
			string IInputFilenameWidget.Name { get { return this.Name; } set { this.SetName(value); } }
			/// <summary>
			/// The API calls it StyleClasses; the model stores it in Style.
			/// </summary>
			string IInputFilenameWidget.StyleClasses { get { return this.Style; } set {this.Style = value;} }
			/// <summary>
			/// The getter exposes ParentEditRecord as a plain IObject. The setter accepts only
			/// values that TryCast can turn into an IValidationWidget, using "ValidationParent" as
			/// the property name.
			/// </summary>
			BridaNia.Model.IObject IInputFilenameWidget.ValidationParent { get { return (BridaNia.Model.IObject)this.ParentEditRecord; } set {this.ParentEditRecord = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<ServiceStudio.Model.Interfaces.IValidationWidget>(this, value, "ValidationParent");} }
			BridaNia.Model.IExpression IInputFilenameWidget.Visible { get { return this.Visible; } }
			void IInputFilenameWidget.SetVisible(string value) { this.SetVisible(value); }
			string IInputFilenameWidget.Width { get { return this.Width; } set {this.Width = value;} }

			/// <summary>
			/// Like Metadata, each read builds a fresh wrapper over the live ExtendedProperties
			/// collection.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IInputFilenameWidget.ExtendedProperties { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c);}}
			/// <summary>
			/// Creates the extended property with this widget as its parent.
			/// </summary>
			BridaNia.Model.IExtendedProperty IInputFilenameWidget.CreateExtendedProperty() { return new ExtendedProperty(this); }

			/// <summary>
			/// The signature interface offers read-only views of the same values, using the same
			/// enum casts as above.
			/// </summary>
			BridaNia.Model.Enumerations.EffectiveMarginLeftType IInputFilenameWidgetSignature.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; } }
			BridaNia.Model.Enumerations.EffectiveWidthType IInputFilenameWidgetSignature.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; } }
			string IInputFilenameWidgetSignature.MarginLeft { get { return this.MarginLeft; } }
			string IInputFilenameWidgetSignature.MarginTop { get { return this.MarginTop; } }
			string IInputFilenameWidgetSignature.StyleClasses { get { return this.Style; } }
			BridaNia.Model.IExpression IInputFilenameWidgetSignature.Visible { get { return this.Visible; } }
			string IInputFilenameWidgetSignature.Width { get { return this.Width; } }
			#endregion
		}
	}
}
