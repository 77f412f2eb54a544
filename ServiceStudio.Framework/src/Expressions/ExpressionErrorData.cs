/*
 * Holds one expression error: the message id, the start position and length of the affected span
 * of text, and the message parameters. It can round-trip through the binary undo form, or through
 * XML as three attributes plus one element per parameter, and it turns into a TextualVerifyMessage
 * for an owning expression. Equality covers all four fields, with the parameters compared in
 * order, while the hash uses only the first three, which stays consistent with equality.
 */
using System;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions
{
	public sealed class ExpressionErrorData
	{
		private int startPosition;
		private int length;
		private VerifyMessageId messageId;
		private string[] messageParameters;

		/// <summary>
		/// This leaves every field at its default, so messageParameters is null until LoadElements
		/// sets it.
		/// </summary>
		public ExpressionErrorData() { }

		public ExpressionErrorData(VerifyMessageId messageId, int startPosition, int length, params string[] messageParameters)
		{
			this.messageId = messageId;
			this.startPosition = startPosition;
			this.length = length;
			this.messageParameters = messageParameters;
		}

		///<summary>
		/// Gets the Message Id from this Error Data.
		///</summary>
		public VerifyMessageId MessageId { get { return messageId; } }
		///<summary>
		/// Gets the start position in the text from where the Error Data that generated this Error occured.
		///</summary>
		public int StartPosition { get { return startPosition; } }
		///<summary>
		/// Gets the length of the Error Data that generated this Error.
		///</summary>
		public int Length { get { return length; } }
		///<summary>
		/// Gets an array with the parameters of the message. Can be used to construct the error message.
		///</summary>
		public string[] MessageParameters { get { return messageParameters; } }

		public ExpressionErrorData(IUndoDeserializer reader)
		{
			// The fields are read in the order Serialize writes them: position, length, id text,
			// parameter count, then each parameter.
			reader.Read(out startPosition);
			reader.Read(out length);
			string id;
			reader.Read(out id);
			// The message id travels as its IdInResourceBaseName text and is parsed back here.
			messageId = VerifyMessageId.Parse(id);
			int parametersCount;
			reader.Read(out parametersCount);
			// A count of zero, or a negative count, gives the shared empty array instead of a new
			// one.
			if(parametersCount > 0)
			{
				messageParameters = new string[parametersCount];
				for(int i = 0; i < parametersCount; i++)
				{
					reader.Read(out messageParameters[i]);
				}
			} else
			{
				messageParameters = EmptyArray<string>.Instance;
			}
		}

		public void Serialize(IBinarySerializer writer)
		{
			writer.Write(startPosition);
			writer.Write(length);
			writer.Write(((MessageId)messageId).IdInResourceBaseName);
			// The count is written before the parameters so that the reader knows how many strings
			// follow.
			writer.Write(messageParameters.Length);
			messageParameters.Apply(param => writer.Write(param));
		}

		public TextualVerifyMessage GetVerifyMessage(AbstractExpression ownerExpression)
		{
			return new TextualVerifyMessage(ownerExpression, startPosition, length, messageId, messageParameters);
		}

		#region Loading/Saving

		/// <summary>
		/// Only the id and the span are loaded here; the parameters come separately from
		/// LoadElements.
		/// </summary>
		public void LoadAttributes(IObjectAttributeReader loader)
		{
			startPosition = loader.GetInteger(FrameworkConstants.Properties.VerifyMessageStartPosition);
			length = loader.GetInteger(FrameworkConstants.Properties.VerifyMessageLength);
			this.messageId = VerifyMessageId.Parse(loader.GetString(FrameworkConstants.Properties.VerifyMessageId));
		}

		public void LoadElements(IXmlDeserializer loader)
		{
			messageParameters = loader.GetElementValues(FrameworkConstants.Properties.VerifyMessageParameter);
		}

		public void SaveAttributes(IXmlSerializer saver)
		{
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageStartPosition, startPosition);
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageLength, length);
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageId, ((MessageId)messageId).IdInResourceBaseName);
		}

		public void SaveElements(IXmlSerializer saver)
		{
			// Each parameter becomes its own element, in array order, which LoadElements reads
			// back as an array.
			messageParameters.Apply(param => saver.AddElement(FrameworkConstants.Properties.VerifyMessageParameter, param));
		}

		#endregion

		#region Equality

		public override bool Equals(object obj)
		{
			var other = obj as ExpressionErrorData;
			return other != null && messageId == other.MessageId && startPosition == other.startPosition && length == other.length && messageParameters.SequenceEqual(other.messageParameters);
		}

		public override int GetHashCode()
		{
			// Parameters are left out of the hash, so errors that differ only in their parameters
			// share a hash code but are not equal.
			return ObjectUtils.GetHashCodeBasedOnParts(messageId, startPosition, length);
		}

		public static bool operator ==(ExpressionErrorData obj1, ExpressionErrorData obj2)
		{
			if(ReferenceEquals(obj1, obj2)) return true;
			if(obj1 is null || obj2 is null) return false;
			return obj1.messageId == obj2.MessageId && obj1.startPosition == obj2.startPosition && obj1.length == obj2.length && obj1.messageParameters.SequenceEqual(obj2.messageParameters);
		}

		public static bool operator !=(ExpressionErrorData obj1, ExpressionErrorData obj2)
		{
			// Two nulls are not different, and exactly one null is.
			if(obj1 is null) return obj2 is not null;
			if(obj2 is null) return true;
			return obj1.messageId != obj2.MessageId || obj1.startPosition != obj2.startPosition || obj1.length != obj2.length || !obj1.messageParameters.SequenceEqual(obj2.messageParameters);
		}

		#endregion
	}
}
