using System;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors {

		/// <summary>
		/// This class is just an extension with a verification of the BooleanPropertyDescriptor
		/// When a action in a client page is set to be a Function there must be one and only one output.
		/// This descriptor has a different setValue from the usual BooleanPropertyDescriptor that does this verification
		/// </summary>
		public class ActionIsFunctionPropertyDescriptor<ObjectType> : BooleanPropertyDescriptor<ObjectType>
				where ObjectType : AbstractObject, IAction, IParent<GenericOutputParameter> {
				public ActionIsFunctionPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType,PropertyMetadata> metadataGetter, Func<ObjectType,bool> propertyGetter, Action<ObjectType,bool> propertySetter): base(info, metadataGetter, propertyGetter, propertySetter) {}

				protected override CommandResult SetValue(ObjectType obj, bool value) {

						//Verification is only test when the value is true
						if(value) {
								// The aggregator is fetched only when the value is true, because
								// it is only needed to show the prompts below.
								IBaseAggregatorPresenter aggregator = Runtime.Instance.GetAggregator(obj.OwnerESpace);

								// A function needs exactly one output. With none, the user is
								// offered a default one to create.
								if (obj.OutputParameters.IsEmpty()) {//There is no outputs.
										ShowMessageResult result = Runtime.Instance.ShowMessage(aggregator, ModelMessageId.UDFOutputRequiredWhenSetting);

										switch (result) {
												case ShowMessageResult.Yes:
														// The constructor adds the new output to obj itself,
														// so the output count becomes one before the base
														// SetValue runs.
														new GenericOutputParameter(obj, null);//Add default output
														break;
												default:
													// Any answer other than Yes leaves the action
													// unchanged and returns a null result.
													return null;
										}
								} else if(!obj.OutputParameters.IsSingle()) { //More than one output.
										// There is no automatic fix for several outputs, so the
										// change is refused after the message.
										Runtime.Instance.ShowMessage(aggregator, ModelMessageId.UDFOneOutputOnlyWhenSetting);
										return null;
								}
						}

						//Returns to normal way if value == false or there is one and only one output
						return base.SetValue(obj, value);
				}
		}
}
