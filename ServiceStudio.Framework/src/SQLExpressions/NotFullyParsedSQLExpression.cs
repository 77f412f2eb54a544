/*
 * Holds SQL text that the parser could not fully understand, stored as a list of elements together
 * with the offending token and its character position. CreateElements splits the text into
 * brace-enclosed entity or attribute references, @parameters and plain text, skipping matches
 * inside SQL comments. It resolves names case-insensitively against non-zombie entities and query
 * parameters. The error pair is written and read through undo serialization and XML attributes,
 * and ChangeTextAndError records an undo field change before replacing it. Validate turns the
 * stored error into one verify message that highlights the token.
 */
#pragma warning disable CS0169, CS1591, CS8981, SYSLIB0011, SYSLIB0044, SYSLIB0050

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.SQLExpressions {

	public sealed class NotFullyParsedSQLExpression: AbstractSQLExpression {
		/// <summary>
		/// First is the token text and Second is its character position in the expression text; the
		/// text-based constructor asserts the position is not negative.
		/// </summary>
		private Pair<string, int> error;

		/// <summary>
		/// Describes this type to the model: it declares no properties, runtime properties or child
		/// collections, and both the loader and merge paths build an instance from a key alone.
		/// </summary>
		public sealed class Kind : AbstractSQLExpressionKind<Kind> {

			public override string TagName { get => "NotFullyParsedSQLExpression"; }

			public override string DisplayName { get => "NotFullyParsedSQLExpression"; }

			public override bool ExcludeFromAutoDoc { get { return true; } }

			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new NotFullyParsedSQLExpression(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new NotFullyParsedSQLExpression(key);
			}

			public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.NotFullyParsedSQLExpression;

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); }
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}

			public override IEnumerable<CollectionMetadata> Children {
				get { return Enumerable.Empty<CollectionMetadata>(); }
			}
		}

		public sealed override AbstractSQLExpressionKind AbstractSQLExpressionKind { get { return AbstractSQLExpressionKind<Kind>.Instance; } }
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

		/// <summary>
		/// Handed to Operations.CreateChangeField so the undo machinery can read and later restore
		/// the error pair.
		/// </summary>
		private static readonly Func<NotFullyParsedSQLExpression, Pair<string, int>> SQLErrorGetter = sql => sql.error;
		private static readonly Action<NotFullyParsedSQLExpression, Pair<string, int>> SQLErrorSetter = (sql, value) => sql.error = value;

		/// <summary>
		/// Group 1 is the braced entity name, group 2 the optional suffix, group 3 the part after
		/// the dot and group 4 a bracketed name. For "{Order}.[Total]" the groups are "Order",
		/// ".[Total]", "[Total]" and "Total"; for "{Order}.*" group 2 is ".*".
		/// </summary>
		private static readonly Regex referedEntityRegex = new Regex(@"{(\w+)}(\.(\*|\w+|\[(\w+)\]))?", RegexOptions.Compiled | RegexOptions.Multiline);
		private static readonly Regex parameterRegex = new Regex(@"(\@\w+)", RegexOptions.Compiled | RegexOptions.Multiline);

		private NotFullyParsedSQLExpression(ObjectKey key) : base(key) { }

		/// <summary>
		/// Reads the token and then the position, the same order in which Serialize writes them
		/// after the base data.
		/// </summary>
		private void ExtraDeserialize(Undo.IUndoDeserializer reader) {
			reader.Read(out string text);
			reader.Read(out int position);
			this.error = Pair.Create(text, position);
		}

		public NotFullyParsedSQLExpression(Undo.IUndoDeserializer reader) : base(reader) {
			this.ExtraDeserialize(reader);
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent,  AbstractObject context) {
			return new NotFullyParsedSQLExpressionScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new NotFullyParsedSQLExpressionScopeCache(this);
		}

		internal NotFullyParsedSQLExpression(AbstractObject parent, SQLExpressionPropertyDescriptor associatedProperty) : base(parent, associatedProperty) {}

		internal NotFullyParsedSQLExpression(AbstractObject parent, SQLExpressionPropertyDescriptor associatedProperty, string text, string token, int startPosition) : base(parent, associatedProperty) {
			this.SetElements(this.CreateElements(text), true); 
			this.error = Pair.Create(token, startPosition);
			Debug.Assert(this.error.Second >= 0);
		}

		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			// The error pair is written only for undo; XML persistence goes through
			// SavePropertyAttributes instead.
			if (writer.ForUndo) {
				writer.Write(error.First);
				writer.Write(error.Second);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			// A missing token becomes an empty string, so Validate can take error.First.Length
			// after loading.
			this.error = Pair.Create(loader.GetString(ExpressionProperties.ErrorToken) ?? String.Empty, loader.GetInteger(ExpressionProperties.ErrorPosition));
		}

		 public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			saver.AddAttribute(ExpressionProperties.ErrorToken, error.First);
            saver.AddAttribute(ExpressionProperties.ErrorPosition, error.Second);
		}

		internal void ChangeTextAndError(String newValue, String token, int position) {
			this.ChangeTextAndError(this.CreateElements(newValue), token, position);
		}

		/// <summary>
		/// Folds the element change and the error change into a single update notification. The
		/// error is touched only when != reports a different pair, and CreateChangeField runs
		/// before the assignment so the getter still sees the old value.
		/// </summary>
		internal void ChangeTextAndError(IList<SQLExpressionElement> elements, String token, int position) {
			bool changed = this.ChangeElements(elements);
			var newError = Pair.Create(token, position);
			if (this.error != newError) {
				Operations.CreateChangeField(this, SQLErrorGetter, SQLErrorSetter);
				this.error = newError;
				changed = true;
			}
			if (changed) {
				OnPropertyObjectUpdate(this);
			}
		}


		/// <summary>
		/// Tries to identify any referenced parameters and creates the respective SQLElements.
		/// </summary>
		private void AddParametersAndText(IList<SQLExpressionElement> elements, string text, Func<Match, bool> isInsideComment)
		{
			// Walks the parameter matches and emits the text between them. For "a = @Id and b" the
			// result is TextElement "a = ", ParameterElement "Id", then TextElement " and b". The
			// parameter is the first non-zombie query parameter whose name matches ignoring case,
			// or null, and an element is added either way.
			MatchCollection parameterMatches = parameterRegex.Matches(text);

			int startPosition = 0;
			foreach (Match parameterMatch in parameterMatches)
			{
				// A skipped match does not move startPosition, so its text stays inside the next
				// TextElement.
				if (isInsideComment(parameterMatch))
				{
					continue;
				}
				string parameterName = parameterMatch.Value.TrimStart('@');
				
				AdvancedQueryParameter param = Parent.QueryParameters
					.Where(obj => !obj.IsZombie)
					.FirstOrDefault(param => param.Name.EqualsIgnoreCase(parameterName));

				// Avoids empty TextElements when a parameter starts the text or directly follows
				// another one.
				if (parameterMatch.Index - startPosition > 0)
				{
					elements.Add(new TextElement(text.Substring(startPosition, parameterMatch.Index - startPosition)));
				}
				elements.Add(new ParameterElement(parameterName, param));

				startPosition = parameterMatch.Index + parameterMatch.Length;
			}

			if (text.Length - startPosition > 0) {
				elements.Add(new TextElement(text.Substring(startPosition, text.Length - startPosition)));
			}
		}

		private IList<SQLExpressionElement> CreateElements(String text) {
			int i = 0;
			IList<SQLExpressionElement> elements = new List<SQLExpressionElement>();

			// Comment ranges are found once over the whole text and then shared by every
			// containment check.
			MatchCollection commentsMatches = ParsedSQLExpression.GetSQLCommentRegex().Matches(text);

			Func<Match, bool> isInsideComment = match =>
			{
				foreach (Match commentMatch in commentsMatches)
				{
					// Containment is strict. For a comment at index 10 with length 20, which ends
					// at 30, a match at 12 with length 5 counts as inside, but a match starting at
					// 10 does not.
					if (match.Index > commentMatch.Index &&
							match.Index + match.Length < commentMatch.Index + commentMatch.Length)
					{
						return true;
					}
				}
				return false;
			};
			
			// Text before each reference goes through parameter splitting first, so the elements
			// come out in text order, and i marks the end of the last reference.
			foreach (Match match in referedEntityRegex.Matches(text)) {
				if (isInsideComment(match))
				{
					continue;
				}
				this.AddParametersAndText(elements, text.Substring(i, match.Index - i), isInsideComment);
				
				string matchEntityName = match.Groups[1].Value;
				AbstractEntity matchEntity = AllEntities.Where(obj => !obj.IsZombie).FirstOrDefault(ent => ent.Name.EqualsIgnoreCase(matchEntityName));

				// A suffix other than ".*" yields an AttributeElement. "{Order}.Total" takes its
				// name "Total" from group 3 with the bracket flag false, while "{Order}.[Total]"
				// takes it from group 4 with the flag true. An empty suffix or ".*" yields an
				// EntityElement whose flag tells the two apart.
				if (!match.Groups[2].Value.IsEmpty() && match.Groups[2].Value != ".*") {
					AbstractEntityAttribute matchAttribute = null;
					string matchAttributeName = match.Groups[4].Value;
					if (matchAttributeName.IsEmpty())
						matchAttributeName = match.Groups[3].Value;
					if (matchEntity != null)
						matchAttribute = matchEntity.EntityAttributes.Where(obj => !obj.IsZombie).FirstOrDefault(attr => attr.Name.EqualsIgnoreCase(matchAttributeName));
					elements.Add(new AttributeElement(matchEntityName, matchEntity, matchAttributeName, matchAttribute, !match.Groups[4].Value.IsEmpty()));
				} else {
					elements.Add(new EntityElement(matchEntityName, matchEntity, match.Groups[2].Value == ".*"));
				}

				i = match.Index + match.Length;
			}

			// Handles the text after the last reference; text with no references at all goes
			// through here whole.
			this.AddParametersAndText(elements, text.Substring(i, text.Length - i), isInsideComment);
			return elements;
		}

		private IEnumerable<AbstractEntity> AllEntities {
			// Only user-visible, non-meta entities of the owning eSpace; callers apply the zombie
			// filter themselves.
			get { return OwnerESpace.GetAllChildrenOfType<AbstractEntity>().Where(ent => ent.IsUserVisible && !ent.IsMetaObject); }
		}

		protected override void MergeWith(AbstractSQLExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper) {
			// The cast requires other to be a NotFullyParsedSQLExpression. Each element is cloned
			// with its references remapped through mapper, and the result is applied via
			// ChangeTextAndError so an undo record and notification follow.
			var notFullyParsedOther = (NotFullyParsedSQLExpression) other;
			IList<SQLExpressionElement> elements = new List<SQLExpressionElement>();
			foreach (SQLExpressionElement element in notFullyParsedOther.SQLElements) {
				elements.Add(element.CreateClone(foreignObject => mapper(this, foreignObject)));
			}
			this.ChangeTextAndError(elements, notFullyParsedOther.error.First, notFullyParsedOther.error.Second);
		}

		internal override void Validate(Action<VerifyMessage> addMessage) {
			base.Validate(addMessage);
			
			var position = this.error.Second;
			// The error position and this length feed the verify message's highlight range. The
			// token is held in quotes (SQLParser.ParseSQL), which are not highlighted; an empty
			// token gives 0, and so does an error with no token text at all.
			var length = Math.Max(this.error.First.Length - 2, 0);

			// With nothing to highlight at the very end of the text, the range moves back one
			// character. For text of length 12, position 12 and an empty token, the highlight
			// becomes position 11 with length 1.
			if (length == 0 && position == this.GetText().Length) {
				length++;
				position--;
			}

			addMessage(new TextualVerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, position, length, VerifyMessageId.SQL_Unrecognized, error.First, OwnerQuery.Name));
		}

		/// <summary>
		/// Scope cache that contributes only the base expression's entries.
		/// </summary>
		private class NotFullyParsedSQLExpressionScopeCache : AbstractSQLExpressionScopeCache
		{
			private NotFullyParsedSQLExpression Owner => (NotFullyParsedSQLExpression)owner;

			public NotFullyParsedSQLExpressionScopeCache(NotFullyParsedSQLExpression owner) : base(owner)
			{
			}

			protected override void AddEntries()
			{
				base.AddEntries();
				// No additional things.
			}
		}

		/// <summary>
		/// Scope entry for this expression that adds nothing to the base entry.
		/// </summary>
		private class NotFullyParsedSQLExpressionScopeEntry : AbstractSQLExpressionScopeEntry
		{
			private NotFullyParsedSQLExpression Owner => (NotFullyParsedSQLExpression)OwnerObject;

			public NotFullyParsedSQLExpressionScopeEntry(ScopeEntry parent, AbstractObject context, NotFullyParsedSQLExpression owner) : base(parent, context, owner)
			{
			}
		}		
	}
}
