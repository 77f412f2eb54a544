using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ServiceStudio.SQLExpressions
{
	#region Sequence Classes

	#region AbstractSQLExpressionLCSAtomSequence Class

	/// <summary>
	/// Enumerates the LCSAtoms of a list of SQL expression elements, so that they can be compared
	/// to calculate the minimum set of modifications needed to transform one Expression into another.
	/// </summary>
	class AbstractSQLExpressionLCSAtomSequence : ILCSAtomSequence
	{
		/// <summary>
		/// Only read while enumerating, so later changes to the list show up in atoms produced
		/// afterwards.
		/// </summary>
		private IList<SQLExpressionElement> sqlElements;

		public AbstractSQLExpressionLCSAtomSequence(IList<SQLExpressionElement> sqlElements)
		{
			this.sqlElements = sqlElements;
		}

		public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
		{
			// An empty list produces no atoms, so comparing it against another sequence treats
			// every atom of the other side as inserted.
			if (sqlElements.IsEmpty())
				yield break;

			foreach (SQLExpressionElement element in sqlElements)
			{
				// Let's split the elements in alpha-numeric and non-alpha-numeric, so that we can verify if the document was modified
				// for example from "a > b" to "a>b", we just need to compare two items on each side of the equation, instead of split it in 5 parts
				if (element is TextElement)
					foreach (var atom in element.Text.AsLCSAtomEnumerable(detailLevel))
					{
						yield return atom;
					}
				// Prettify function can breakup column "column" into "table.column", and inspite of this difference should be ignored, it should
				// be always considered a match to reduce conflicts detection
				else if (element is EntityElement && ((EntityElement)element).HasStar)
					yield return new LCSAtom(element.Text.Left(element.Text.Length - 2), (AbstractObject)element.AsLCSAtom.Value);
				else
					yield return element.AsLCSAtom;
			}
		}
	}

	#endregion

	#endregion

	public class SQLElementIdentifier : IObjectIdentifier
	{
		private AbstractObjectIdentifier ownerId;
		private ElementIdentifier elementIdentifier;

		public Guid OwnerESpaceInstanceId
		{
			get { return ownerId.OwnerESpaceInstanceId; }
		}

		IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
		{
			// Unlike the Try variants, this resolves the owner as AbstractSQLExpression and does
			// not check for a missing owner.
			return ObjectLookup.GetObject<AbstractSQLExpression>(ownerId).GetElement(elementIdentifier);
		}

		IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
		{
			// A missing owner yields null instead of an element.
			ParsedSQLExpression owner = ObjectLookup.TryGetObject<ParsedSQLExpression>(ownerId);
			return owner != null ? owner.GetElement(elementIdentifier) : null;
		}

		IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
		{
			// Only consults owners already loaded, so an unloaded expression yields null even if
			// it exists.
			ParsedSQLExpression owner = ObjectLookup.TryGetObjectIfLoaded<ParsedSQLExpression>(ownerId);
			return owner != null ? owner.GetElement(elementIdentifier) : null;
		}

		/// <summary>
		/// Reads the owner id first and the element identifier second, the same order Serialize
		/// writes them; changing either side breaks undo data.
		/// </summary>
		internal SQLElementIdentifier(IUndoDeserializer reader)
		{
			reader.Read(out ownerId);
			elementIdentifier.Read(reader);
		}

		public SQLElementIdentifier(AbstractSQLExpression owner)
		{
			this.ownerId = owner.Id;
			// A new identifier always starts at element 0 of the owner expression; other elements
			// are reached through the elements' own identifiers.
			this.elementIdentifier = new ElementIdentifier(0);
		}

		public void Serialize(ServiceStudio.Serialization.IBinarySerializer serializer)
		{
			serializer.Write(ownerId);
			elementIdentifier.Serialize(serializer);
		}

		public void Save(BridaNia.MetaModel.IPropertyMetadata keyProperty, ServiceStudio.Serialization.IXmlSerializer saver)
		{
			// These identifiers can't be saved to XML; they only travel through binary and undo
			// serialization.
			throw new NotSupportedException();
		}

		public override string ToString()
		{
			return elementIdentifier.ToString();
		}

		internal ElementIdentifier ElementIdentifier
		{
			get { return elementIdentifier; }
		}

		/// <summary>
		/// Two identifiers are equal only when both the owner expression and the element match, so
		/// the same element position in different expressions stays distinct.
		/// </summary>
		public override bool Equals(object obj)
		{
			SQLElementIdentifier other = obj as SQLElementIdentifier;
			return other != null && ownerId.Equals(other.ownerId) && elementIdentifier.Equals(other.elementIdentifier);
		}

		public override int GetHashCode()
		{
			return ownerId.GetHashCode() ^ elementIdentifier.GetHashCode();
		}
	}
}
