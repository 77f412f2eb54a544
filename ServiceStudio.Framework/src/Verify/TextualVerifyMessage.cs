using System;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions.Visitors;
using System.Xml.Serialization;

namespace ServiceStudio.Verify
{
	/// <summary>
	/// A verify message that points at a span of a property's text, given by a start offset and a
	/// length.
	/// </summary>
	public sealed class TextualVerifyMessage : VerifyMessage
	{
		private int startPosition; //Position where some text(not to mistake with constant) starts.
		private int length; //Length of the text (not to mistake with constant) starts.



		#region Constructors
		/// <summary>
		/// Default constructor required for XML deserialization.
		/// </summary>
		public TextualVerifyMessage()
		{
		}

		/// <summary>
		/// Creates a message specific for textual expressions.
		/// <param name="startPosition">Offset in the property' text</param>
		/// <param name="length">Length of the value inspected (not constant)</param>
		/// </summary>
        public TextualVerifyMessage(AbstractExpression expr, int startPosition, int length, VerifyMessageId messageId, params string[] messageParameters) :
			this(expr.GetParent(), expr.AssociatedProperty.AsPropertyDescriptor, startPosition, length, messageId, messageParameters)
		{
		}


		/// <param name="startPosition">Offset in the property' text</param>
		/// <param name="length">Length of the value inspected (not constant)</param>
		public TextualVerifyMessage(AbstractObject obj, PropertyDescriptor property, int startPosition, int length, VerifyMessageId messageId, params string[] messageParameters)
			: base(obj, property, messageId, messageParameters)
		{
			this.startPosition = startPosition;
			this.length = length;
		}

        /// <param name="startElem">Element Identifier to validate in the expression</param>
        /// <param name="length">Length of the value inspected (not constant)</param>
        public TextualVerifyMessage(AbstractExpression expr, ElementIdentifier startElem, int length, VerifyMessageId messageId, params string[] messageParameters)
            : base(expr.GetParent(), expr.AssociatedProperty.AsPropertyDescriptor, messageId, messageParameters)
        {
            // Regenerates the expression text so the element's character offset can be read from
            // the recorded positions.
            GenerateTextVisitor genTextVisitor = new GenerateTextVisitor(expr.Scope, false, false, false);
            expr.RootExpressionElement.Accept(genTextVisitor);

            // Only the first position of the element is kept; the caller supplies the length.
            this.startPosition = genTextVisitor.ElementsPositions.GetElementPositions(startElem).First;
            this.length = length;
        }
		#endregion


		#region Properties
		public int StartPosition
		{
			get
			{
				return startPosition;
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
		}
		#endregion

		#region Overrides
		public override bool Equals(object obj)
		{
			// Against a plain VerifyMessage the span is ignored and base equality decides.
			if (!base.Equals(obj))
				return false;
			else if (obj.GetType() == typeof(VerifyMessage))
				return true;

			TextualVerifyMessage msg = obj as TextualVerifyMessage;
			return msg != null &&
				base.Equals(msg) &&
				msg.startPosition == startPosition &&
				msg.length == length;
		}

		public override int GetHashCode()
		{
			// XOR of the parts; equal spans in swapped fields, such as start 3 length 5 versus
			// start 5 length 3, give the same hash, which Equals then separates.
			return base.GetHashCode() ^ startPosition.GetHashCode() ^ length.GetHashCode();
		}

		public override string ToString()
		{
			return "{0}, StartPosition: {1}, Length: {2}".F(base.ToString(), startPosition, length);
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			// Must read the same attribute names that SavePropertyAttributes writes, or the span
			// comes back wrong after reload.
			startPosition = loader.GetInteger(FrameworkConstants.Properties.VerifyMessageStartPosition);
			length = loader.GetInteger(FrameworkConstants.Properties.VerifyMessageLength);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageStartPosition, startPosition);
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageLength, length);
		}

		/// <summary>
		/// VerifyCache.LoadChildren compares the element tag with this name to choose which message
		/// type to build, so both must change together.
		/// </summary>
		public override string TagName => nameof(TextualVerifyMessage);
		#endregion

		#region Operators
		public static bool operator ==(TextualVerifyMessage msg1, TextualVerifyMessage msg2)
		{
			// Reference check first, so two nulls compare equal without calling Equals on null.
			if ((object)msg1 == (object)msg2)
				return true;

			return (object)msg1 != null && msg1.Equals(msg2);
		}

		public static bool operator !=(TextualVerifyMessage msg1, TextualVerifyMessage msg2)
		{
			return !(msg1 == msg2);
		}
		#endregion
	}
}
