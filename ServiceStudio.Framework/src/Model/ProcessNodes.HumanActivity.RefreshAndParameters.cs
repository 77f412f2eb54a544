/*
 * Adjusts a human activity node in a process after refresh and import, and exposes its activity
 * outputs as input parameters. After an import, RefreshState marks the owning process public when
 * the activity is public. It also deletes the arguments when the import left the activity screen
 * empty. The remaining members shape the properties editor by hiding, ordering and locking
 * properties, and they record model feature usages.
 */
namespace ServiceStudio.Model;
using WeakReferences;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Serialization;
using DragDrop;
using Commands;
using System.Linq;
using CopyPaste;
using Import;
using Image = Model.Image;
using Expressions;
using Verify;
using Exceptions;
using String=System.String;
using GoldParser;
using PropertyDescriptors;
using Properties;
using static Variables;
using Signatures;
using BridaNia.RuntimeCommon;
using EnterpriseModelAPI = Model.API;
using ModelFactory = Model.API.ModelFactory;
using ServiceStudio.Model.API.V1;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.API;
using ServiceStudio.Framework.ModelFeatures.Extensions;

public static partial class ProcessNodes
{
    public sealed partial class HumanActivity
	{
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func< /* Tag name*/ string, IImportAdditionalData > additionalDataGetter)
		{
			// The base refresh runs first. The two import-only steps below act only on properties
			// that the wasSet callback reports as set by the import.
			base.RefreshState(reason, wasSet, additionalDataGetter);
			
			// An imported public activity makes its parent process public. The cast requires the
			// parent to be a Flows.Process, otherwise it throws. A non-public activity never
			// resets the process back to private.
			if (reason == RefreshReason.ImportedObject && wasSet(PublicPropertyMetadata) && Public)
			{
				((ServiceStudio.Model.Flows.Process) Parent).Public = true;
			}
			// When the import set the activity screen to none, every existing argument is deleted.
			if (reason == RefreshReason.ImportedObject && wasSet(ActivityScreenPropertyMetadata) && ActivityScreen == null && Arguments != null)
			{
				var arguments = Arguments.ToArray(); // Copy the enumerable to avoid changing the collection while iterating
				foreach(var argument in arguments)
				{
					argument.Delete();
				}
			}
		}

		public void RefreshImplicitEventInput()
		{
			// Returns null when no output is event-generated. SingleOrDefault throws if more than
			// one is.
			var eventGeneratedInput = ActivityOutputParameters.SingleOrDefault(input => input.IsEventGenerated);

			// The existing event output, or null, is handed over with a factory that creates one
			// and a callback that retypes a variable. The factory marks the new output as
			// EventOutput and moves it to index 0, so it comes first among the outputs.
			ServiceStudio.Model.Interfaces.EventConsumerExtensions.SynchronizeEventVariable(this, eventGeneratedInput, name => {
				var activityInput = ActivityOutput.CreateActivityOutput(this, (LocalKeyValue)365UL, name);
				activityInput.ActivityInput = BridaNia.Model.Implementation.Enumerations.ActivityInputType.EventOutput;
				activityInput.MoveToNewAbsoluteIndex(0);

				return activityInput;
			}, (variable, type) => ((ActivityOutput)variable).Type = type);
		}

		private AbstractType GetClosedByType(AbstractObject context)
		{
			// The context argument is ignored. The result is always the UserId constant type
			// resolved in the owning eSpace.
			return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.UserId, OwnerESpace);
		}

		private bool ExcludeSkippedFromScope(AbstractObject context)
		{
			// Returns the inverse of Skippable, so only a non-skippable activity gives true.
			return !Skippable;
		}

		public override bool GetSkippable()
		{
			return Skippable;
		}

		#region IInputParametersOwner implementation

			public IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> Parameters 
			{ 
				// Return-value entries are filtered out, so only the other activity outputs appear
				// as input parameters.
				get { return ActivityOutputParameters.Where(ip => ip.ActivityInput != BridaNia.Model.Implementation.Enumerations.ActivityInputType.ReturnValue)
					                                 .Cast<ServiceStudio.Model.Interfaces.IInputParameter>(); }
			}

			public bool MayAddNewParameter
			{
				get
				{
					if (IsReadOnly)
						return false;
					// The import check gets a tag-name lookup that always returns null, so no
					// additional import data is supplied.
					return AbstractObjectKind.AllowImportOf(this, AbstractActivityOutputKind<ActivityOutput.Kind>.Instance, tagName=>null);
				}
			}

			public ServiceStudio.Model.Interfaces.IInputParameter AddNewParameter(string name, AbstractType type)
			{
				if (!MayAddNewParameter)
					throw new InvalidOperationException("Cannot add input parameters because the object is readonly");
				// The type is assigned with "as", so any type that is not an
				// AbstractConstantDBType leaves the new output with a null Type.
				return new ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
			}

			public AbstractObjectKind ParametersKind =>
				AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;
			#endregion

        public override PropertyDescriptor DefaultProperty
        {
            get
            {
                // eSpaces on the new runtime get no default property.
                if (OwnerESpace.IsNewRuntime)
                    return null;
                return base.DefaultProperty;
            }
        }
		
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // The Public property is placed right after Label in the editor.
            properties.MoveAfter(PublicPropertyDescriptor, LabelPropertyDescriptor);
        }

        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            if (prop == ActivityScreenPropertyDescriptor)
            {
                // The activity screen property is hidden only in mobile eSpaces.
                if(OwnerESpace.IsMobileEspace)
                    return false;
            }
            return base.PropertyIsUserVisible(prop);
        }
		
        internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            if(OwnerESpace.IsReactiveEspace && ActivityScreen != null)
            {
                // The reactive destination feature is counted only when a screen is set.
                addUsage(ModelFeatures.ModelFeatures.HumanActivitiesReactiveDestination, ActivityScreenPropertyDescriptor);
            }
            this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
           
            base.AddModelFeaturesUsages(addUsage);
		}

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // A property is read-only if either the strong-dependency rule or the base class says
            // so.
            return prop.IsReadOnlyInPropertiesWithStrongDependencies(this) ||
                   base.PropertyIsReadOnly(prop);
        }
	}
}
