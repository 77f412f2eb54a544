/*
 * Adds to a verification message the model feature it is about, and uses that feature in equality,
 * hashing and the text form. Equality first uses the base comparison. If that matches an object
 * whose exact type is VerifyMessage, the result is equal; otherwise the feature must match too.
 */
using System;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Verify
{
	public sealed class ModelFeatureVerifyMessage : VerifyMessage
	{
		private ModelFeature feature;


		public ModelFeatureVerifyMessage() { }


		public ModelFeatureVerifyMessage(AbstractObject obj, ModelFeature feature, string[] propertyNames, VerifyMessageId messageId, params string[] messageParameters)
			: base(obj, propertyNames, messageId, messageParameters)
		{
			this.feature = feature;
		}


		public ModelFeature Feature
		{
			get
			{
				return feature;
			}
		}

		#region Overrides
		public override bool Equals(object obj)
		{
			// A plain VerifyMessage that the base comparison accepts counts as equal, and the
			// features are not compared.
			if (!base.Equals(obj))
				return false;
			else if (obj.GetType() == typeof(VerifyMessage))
				return true;

			// Other types, including other VerifyMessage subclasses, become null here and compare
			// unequal.
			ModelFeatureVerifyMessage msg = obj as ModelFeatureVerifyMessage;
			return msg != null &&
				base.Equals(msg) &&
				msg.feature == feature;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ feature.GetHashCode();
		}

		public override string ToString()
		{
			return "{0}, Feature: {1}".F(base.ToString(), feature);
		}

		/// <summary>
		/// Reading the tag name always throws InvalidOperationException.
		/// </summary>
		public override string TagName
		{
			get { throw new InvalidOperationException(); }
		}
		#endregion

		#region Operators
		public static bool operator ==(ModelFeatureVerifyMessage msg1, ModelFeatureVerifyMessage msg2)
		{
			// The object casts compare references and keep this operator from calling itself; two
			// nulls are equal, and a null left side against a non-null right is unequal.
			if ((object)msg1 == (object)msg2)
				return true;

			return (object)msg1 != null && msg1.Equals(msg2);
		}

		public static bool operator !=(ModelFeatureVerifyMessage msg1, ModelFeatureVerifyMessage msg2)
		{
			return !(msg1 == msg2);
		}
		#endregion
	}
}
