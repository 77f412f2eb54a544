/*
 * Keeps a web block instance in step with its source block and the rest of the model, and exposes
 * its variables, placeholder arguments and design modes through widget interfaces. Model refresh
 * and deletion both resynchronize the arguments inside OnBlockInstanceSourceBlockChanged, and
 * RefreshState also bumps placeholder preview generations when the design mode was set. Changes to
 * the name, to deletion and to argument children invalidate cached verification on dependent
 * objects: AjaxRefresh nodes, sibling variables and block instances that depend on inputs.
 * Verification adds a check for wrongly iterated variables to the inherited checks.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using System.ComponentModel;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Exceptions;
using System.Diagnostics;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Verify;
using ServiceStudio.Model.CrossRuntime;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        public abstract partial class AbstractWebBlockInstance : ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IWidgetWithVariables, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode {
            /// <summary>
            /// Static and shared by every instance of every subclass; filled lazily under the type
            /// lock in PropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Built once and then returned as the same list for all instances, so anything that
            /// changes it affects every block instance.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // The type lock makes the check-and-build sequence atomic, so two threads
                    // cannot both build the list or see it half filled.
                    lock (typeof(AbstractWebBlockInstance)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                        }

                        if (propertyCollection == null) {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors are added before the specific ones, and
                            // CustomizePropertiesOrder then reorders the combined list in place.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // Renaming the instance invalidates the cached verification of each AjaxRefresh
                // that targets it, so a refresh referring to the old name is checked again.
                if (metadata == NamePropertyMetadata) { // Name of web block instance changed
                    ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            public IPlaceholderArgumentWidget GetCorrespondingPlaceholderArgument(IPlaceholderWidget widget) {
                // Throws if the placeholder is not server-side; the cast on the next line relies
                // on that check.
                widget.MustBe<IServerPlaceholderWidget>("This method can only be called with server-side placeholders!");
                return (IPlaceholderArgumentWidget)ArgumentUtils.GetCorrespondingArgument(this, (IServerPlaceholderWidget)widget);
            }

            public IEnumerable<IPlaceholderArgumentWidget> GetPlaceholderArguments() {
                return PlaceholderArguments.Cast<IPlaceholderArgumentWidget>();
            }

            IWebBlock IWebBlockInstanceWidget.SourceWebBlock => SourceWebBlock;

            DesignMode IWebBlockInstanceWidget.GetDesignMode() => this.DesignMode;

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // A newly set source block resynchronizes the arguments inside
                // OnBlockInstanceSourceBlockChanged.
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    this.OnBlockInstanceSourceBlockChanged(() => this.SynchronizeArguments());
                }
                if (wasSet(DesignModePropertyMetadata)) {
                    // A design mode change bumps each placeholder argument's preview generation
                    // with change type Self, so its preview is rebuilt.
                    PlaceholderArguments.Apply(p => p.IncreasePreviewGeneration(ContentObjectChangeType.Self));
                }
            }

            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                // Arguments are resynchronized inside the same callback that RefreshState uses for
                // a changed source block.
                this.OnBlockInstanceSourceBlockChanged(() => this.SynchronizeArguments());

                // Reference parameter arguments can bind variables that other widgets read, so
                // every other widget with variables under the same owner has the verify cache of
                // its parsed-expression variables cleared.
                if (!ReferenceParameterArguments.IsEmpty()) {
                    foreach (var variables in Owner.AsAbstractObject
                        .GetAllChildrenOfType<IWidgetWithVariables>()
                        .Where(w => w != this)
                        .Select(w => ((IWidgetWithVariables)w).GetVariables())) {
                        variables
                            .Where(v => v is ParsedExpression)
                            .Apply(v => v.InvalidateSelfVerifyCache());
                    }
                }
            }

            IEnumerable<AbstractExpression> IWidgetWithVariables.GetVariables() {
                var result = new List<AbstractExpression>();
                // Returns one Variable per reference parameter argument, in collection order; with
                // none the list is empty rather than null.
                foreach (ReferenceParameterArgument referenceParameter in ReferenceParameterArguments) {
                    result.Add(referenceParameter.Variable);
                }
                return result;
            }
            public void SetPlaceholderArgumentsOrder(IEnumerable<IPlaceholderArgumentWidget> order) {
                // Each element must also be an IArgument of IServerPlaceholderWidget, otherwise
                // Cast throws while the sequence is enumerated.
                SetPlaceholderArgumentsOrder(order.Cast<IArgument<IServerPlaceholderWidget>>());
            }

            public void SetPlaceholderArgumentsOrder(IEnumerable<IArgument<IServerPlaceholderWidget>> order) {
                // SetOrderTo casts each entry to PlaceholderArgument, so every entry must be one
                // of this instance's placeholder arguments.
                PlaceholderArguments.SetOrderTo(order, arg => (PlaceholderArgument)arg);
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);

                ServiceStudio.Verify.Extensions.InputIteratedWrongVariable.VerifyWidgetIteratedWrongVariable(this, addMessage);
            }

            private bool ExcludeValidFromScope(AbstractObject context) {
                // True when there is no source block, or when the source block has no validation
                // behavior.
                return SourceWebBlock == null || !SourceWebBlock.HasValidationBehavior;
            }

            public override bool ValidateSizeProperty(PropertyDescriptors.PropertyDescriptor property) {
                // A property the user cannot see always fails size validation before the base
                // rules run.
                if (!PropertyIsUserVisible(property)) { return false; }
                return base.ValidateSizeProperty(property);
            }

            /// <summary>
            /// Only these two modes can be chosen; hidden placeholders are represented by a null
            /// mode in TooltipForMode, not by an entry here.
            /// </summary>
            IEnumerable<DesignMode> IWidgetWithDesignMode.ModesAllowed {
                get {
                    yield return DesignMode.ShowAll;
                    yield return DesignMode.ShowTrueOrPreview;
                }
            }
            string IWidgetWithDesignMode.TooltipForMode(DesignMode? mode) {
                // A null mode means placeholders are hidden. Only ShowAll and ShowTrueOrPreview are valid
                // otherwise, matching ModesAllowed; any other value throws.
                if (!mode.HasValue) {
                    return "hide placeholders";
                } 
                switch (mode) {
                    case DesignMode.ShowAll: return "Show all placeholders";
                    case DesignMode.ShowTrueOrPreview: return "Show visible placeholders";
                    default: throw new InvalidOperationException("Unknown or invalid design mode: " + mode);
                }
            }

            protected override void OnAfterChildUpdated(AbstractObject child) {
                base.OnAfterChildUpdated(child);

                // Only changes to children of the Arguments collection count, and nothing is
                // invalidated while the eSpace is upgrading.
                if (child.CollectionMetadata == ArgumentsCollectionMetadata && !OwnerESpace.IsUpgrading) {
                    // A new empty HashSet of visited blocks is passed on each call, so every
                    // change starts a fresh traversal of nested block instances.
                    ServiceStudio.Model.CrossRuntime.WebBlockInstance.InvalidateSelfAndChildWebBlockInstancesDependentOnInputs((IWebBlockInstanceWidget)this, ((Argument)child).ToEnumerable(), new HashSet<IWebBlock>());
                }
            }

            public IEnumerable<IArgumentWithoutParameter> InputArguments {
                get { return Arguments.Cast<IArgumentWithoutParameter>(); }
            }

            public void SynchronizeArguments() {
               // Inputs are synchronized first, then reference parameters, then server
               // placeholders.
               this.SynchronizeArguments<IInputParameter>();
               this.SynchronizeArguments<IReferenceParameter>();
               this.SynchronizeArguments<IServerPlaceholderWidget>();
            }

            PropertyDescriptors.PropertyDescriptor IWebBlockInstanceWidget.SourceWebBlockPropertyDescriptor => SourceWebBlockPropertyDescriptor;
        }
    }
}
