/*
 * Holds an advanced query's SQL after it has been split into elements, plus two extra values:
 * whether the select uses a wildcard, and how many leading elements make up the select output. The
 * nested Kind creates instances when models are loaded or merged, and the scope classes add
 * nothing beyond their base behaviour. Validate derives IsSelect, the column count and the output
 * elements, then passes them to static checks. These checks cover adjacent parameters, column
 * count, whole-entity enumerations, output mapping and writes to read-only entities.
 * ChangeElements records undo operations through the static getter and setter delegates before it
 * mutates the two extra fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Commands;

namespace ServiceStudio.SQLExpressions {
    public sealed partial class ParsedSQLExpression : AbstractSQLExpression {
        /// <summary>
        /// Set when the select output uses a wildcard; a wildcard turns off the column-count check
        /// and raises its own warning during validation.
        /// </summary>
        internal bool hasStar;
        /// <summary>
        /// Number of leading SQLElements that form the select output; OutputStructure yields
        /// exactly this many, so 0 means no output elements.
        /// </summary>
        internal int fromElement;
		#region Kind

		/// <summary>
		/// Metadata and factory for this expression type; it declares no properties, runtime
		/// properties or children, so all persisted state goes through the overrides on the outer
		/// class.
		/// </summary>
		public sealed class Kind : AbstractSQLExpressionKind<Kind> {
			public override string TagName
			{
				get
				{
					return "ParsedSQLExpression";
				}
			}

			public override string DisplayName
			{
				get
				{
					return "ParsedSQLExpression";
				}
			}

			public override bool ExcludeFromAutoDoc
			{
				get
				{
					return true;
				}
			} 

			/// <summary>
			/// Both factory paths use the private key constructor, leaving the fields at their
			/// defaults until attributes are loaded or a merge fills them.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new ParsedSQLExpression(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new ParsedSQLExpression(key);
			}

			public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ParsedSQL; } }
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); } }
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
			public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>(); } }
		}

		public sealed override AbstractSQLExpressionKind AbstractSQLExpressionKind { get { return Kind.Instance; } }

		public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }


		#endregion

		private ParsedSQLExpression(ObjectKey key) : base(key) { }

		/// <summary>
		/// Reads hasStar before fromElement, matching the order in which Serialize writes them
		/// after the base data.
		/// </summary>
		private void ExtraDeserialize(IUndoDeserializer reader) {
			reader.Read(out hasStar);
			reader.Read(out this.fromElement);
		}

		public ParsedSQLExpression(IUndoDeserializer reader) : base(reader) {
			ExtraDeserialize(reader);
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new ParsedSQLExpressionScopeEntry(parent, context, this);
		}

		#region ParsedSQLExpressionScopeCache

		private class ParsedSQLExpressionScopeCache : AbstractSQLExpression.AbstractSQLExpressionScopeCache {
			private ParsedSQLExpression Owner { get { return (ParsedSQLExpression)owner; } }

			public ParsedSQLExpressionScopeCache(ParsedSQLExpression owner) : base(owner) { }

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new ParsedSQLExpressionScopeCache(this);
		}

		#endregion

		#region ParsedSQLExpressionScopeEntry

		private class ParsedSQLExpressionScopeEntry : AbstractSQLExpression.AbstractSQLExpressionScopeEntry {
			private ParsedSQLExpression Owner { get { return (ParsedSQLExpression)OwnerObject; } }

			public ParsedSQLExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ParsedSQLExpression owner) : base(parent, context, owner) { }
		}

		#endregion

        /// <summary>
        /// Starts with the default field values, so hasStar is false and fromElement is 0, which
        /// leaves OutputStructure empty.
        /// </summary>
        internal ParsedSQLExpression(AbstractObject parent, SQLExpressionPropertyDescriptor associatedProperty)
            : base(parent, associatedProperty) {
        }

		internal ParsedSQLExpression(AbstractObject parent, SQLExpressionPropertyDescriptor associatedProperty, IList<SQLExpressionElement> elements,
			bool hasStar, int fromElement) : base(parent, associatedProperty) {
			// SetElements runs before the two fields are assigned; this constructor records no
			// undo operations, unlike ChangeElements.
			SetElements(elements, true);
			this.fromElement = fromElement;
			this.hasStar = hasStar;
		}


		#region ISerializable

		/// <summary>
		/// The base data comes first and the field order is fixed, because the deserializing
		/// constructor reads the stream back in the same sequence.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
            writer.Write(this.hasStar);
            writer.Write(this.fromElement);
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			hasStar = loader.GetBoolean(ExpressionProperties.HasStar);
			fromElement = loader.GetInteger(ExpressionProperties.FromElement);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			saver.AddAttribute(ExpressionProperties.HasStar, hasStar);
			saver.AddAttribute(ExpressionProperties.FromElement, fromElement);
		}

		#endregion

		/// <summary>
		/// Passes plain values rather than the instance to InnerValidate, so the static checks
		/// depend only on the parsed elements and the owning query.
		/// </summary>
		internal override void Validate(Action<VerifyMessage> addMessage) {
			base.Validate(addMessage);
            InnerValidate(addMessage, this.OwnerQuery, this.AssociatedProperty.AsPropertyDescriptor,
						  this.SQLElements, this.IsSelect, this.HasExpandInline, this.HasStar,
						  ParsedSQLExpression.SelectColumnCount(this.OutputStructure), this.OutputStructure);
		}
        /// <summary>
        /// A statement counts as a select when it has output elements or a wildcard; for example,
        /// an UPDATE parsed with fromElement 0 and no star is not a select.
        /// </summary>
        internal bool IsSelect {
            get { return (!this.OutputStructure.IsEmpty() || this.HasStar); }
        }

		/// <summary>
		/// Estimates the number of selected columns by starting at 1 and adding one per top-level
		/// comma found in text elements, plus each entity's attribute count minus one. Example: the
		/// text "SELECT a, b, c" gives 3, and an entity with 4 attributes alone in the output gives
		/// 1 + 3 = 4. Reference and unbound elements add nothing. The result is 1 whenever the
		/// parenthesis and CASE nesting does not end at zero.
		/// </summary>
		internal static int SelectColumnCount(IEnumerable<SQLExpressionElement> output) {
			int acc = 1;
			int ignoreAddressing = 0;

			foreach (SQLExpressionElement elem in output) {
				// Entity attributes are added only when the element is not inside parentheses or a
				// CASE, since an entity there does not expand to its columns in the output.
				if (elem is EntityElement) {
					AbstractEntity entity = (AbstractEntity)elem.GetObjectReference();
					if (entity != null && !entity.EntityAttributes.IsEmpty() && ignoreAddressing <= 0)
						acc += (entity.EntityAttributes.Count() - 1);
				} else if (!(elem is ReferenceElement || elem is UnboundElement)) {
					string textLess = elem.Text.TrimStart();
					// A text element that begins with a line comment is skipped completely, along
					// with any commas it holds.
					if (!textLess.StartsWith("--")) {
						int beginComment;
						int endComment;

						while ((beginComment = textLess.IndexOf("/*")) != -1 && (endComment = textLess.IndexOf("*/", beginComment)) != -1) {
							textLess = textLess.Remove(beginComment, (endComment + 2 - beginComment));
						}

						// Closers are subtracted before commas are counted, so in "END, x" the
						// comma after a closing END is counted at the outer level.
						ignoreAddressing -= textLess.CountOccurrencesIgnoringCase("end");
						ignoreAddressing -= textLess.Count(chr => chr == ')');
						if (ignoreAddressing <= 0)
							acc += textLess.Count(chr => chr == ',');
						// Openers are added after commas are counted, so a comma in the same text
						// before "(" still counts at the current level.
						ignoreAddressing += textLess.Count(chr => chr == '(');

						if (textLess.ContainsIgnoreCase("case"))
							ignoreAddressing++;
					}
				}
			}

			// A nonzero nesting balance means the count is not reliable, so the fallback of 1 is
			// returned.
			return ignoreAddressing != 0 ? 1 : acc;
		}

		/// <summary>
		/// True when any output element is a parameter with ExpandInline set; its inlined text is
		/// not known at validation time.
		/// </summary>
		private bool HasExpandInline {
			get {
				foreach (SQLExpressionElement elem in this.OutputStructure) {
					if (elem is ParameterElement) {
						AdvancedQueryParameter parameter = (AdvancedQueryParameter)elem.GetObjectReference();
						if (parameter != null && parameter.ExpandInline)
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Created lazily by InitRegExps; SQLSpanRegex has no getter, so every method that uses it
		/// calls InitRegExps first.
		/// </summary>
		private static Regex SQLCommentsRegex;
		private static Regex SQLSpanRegex;

		public static Regex GetSQLCommentRegex() {
			InitRegExps();
			return SQLCommentsRegex;
		}

		/// <summary>
		/// The comment regex matches newlines, block comments, line comments and quoted string
		/// literals (with '' escapes), so a replace removes text that cannot contain keywords. The
		/// span regex matches the statement openers insert into, delete from, delete, update and
		/// truncate table, ignoring case.
		/// </summary>
		private static void InitRegExps() {
			if (SQLCommentsRegex == null) {
				SQLCommentsRegex = new Regex(
					@"\n|(/\*.*?\*/)|(--.*?$)|('([^']|'')*')",
					RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline
				);

				SQLSpanRegex = new Regex(
					@"\s*(insert\s+into|delete\s+from|delete|update|truncate\s+table)\s*",
					RegexOptions.Compiled | RegexOptions.IgnoreCase
				);
			}
		}

        //Region to host methods related to the validation of entreprise entities in Advanced Queries

        private static void ValidateReadOnlyEntity(Action<VerifyMessage> addMessage, PropertyDescriptor descriptor, AdvancedQuery query) {
	        // Reports read-only entities used as the target of a modifying statement. When the
	        // feature flag is off, the messages of FaultyValidateReadOnlyEntity are used.
	        // NewValidateReadOnlyEntity also runs, and a telemetry event naming the query is
	        // logged when the two message counts differ.
	        InitRegExps();
	        List<VerifyMessage> messageList = new();
	        if (FeaturesProvider.Values.AdvQueryReadonlyValidationFix) {
		        messageList = NewValidateReadOnlyEntity(descriptor, query);
            } else {
	            messageList = FaultyValidateReadOnlyEntity(descriptor, query);
	            List<VerifyMessage> newImplementationMessages = NewValidateReadOnlyEntity(descriptor, query);
	            if (messageList.Count != newImplementationMessages.Count) {
		            Runtime.Instance.LogToTelemetry(nameof(ValidateReadOnlyEntity), new Dictionary<string, string>{ {"query", query.SQL.DisplayName} });
	            }
            }
            foreach (VerifyMessage message in messageList) {
	            addMessage(message);
            }
        }

        /// <summary>
        /// Looks only at the single most recent non-blank element before each entity element. That
        /// element must be text or unbound and must match a modifying keyword once comments and
        /// literals become spaces. previousStatement is not reset at entity elements, so the entity
        /// itself can be that prefix for a later one.
        /// </summary>
        private static List<VerifyMessage> FaultyValidateReadOnlyEntity(PropertyDescriptor descriptor, AdvancedQuery query) {
	        List<VerifyMessage> messages = new List<VerifyMessage>();
	        SQLExpressionElement previousStatement = null;
	        foreach (SQLExpressionElement statement in query.SQL.SQLElements) {
		        if (statement is EntityElement entityStatement) {
			        AbstractEntity entity = entityStatement.GetObjectReference() as AbstractEntity;
			        if (entity != null && !entity.ExposeCreateAndChangeActions) {
				        if (previousStatement != null && (previousStatement is TextElement || previousStatement is UnboundElement)) {
					        // replace new lines with space for validation purpose only
					        // so that we can validate strings like ...*/\nUPDATE
					        string normalized = SQLCommentsRegex.Replace(previousStatement.Text, " ");
					        if (SQLSpanRegex.IsMatch(normalized))
						        messages.Add(new TextualVerifyMessage(query, descriptor, AbstractSQLExpression.GetStartPosition(query.SQL.SQLElements, statement), statement.Text.Length,
							        VerifyMessageId.SQL_InvalidUpdateReadOnly, entityStatement.GetObjectReference().Name));
				        }
			        }
		        }

		        // Elements that are empty once comments, literals and newlines are removed never
		        // become the prefix, so "UPDATE" followed by a comment-only text still applies to
		        // the next entity.
		        if (!string.IsNullOrEmpty(SQLCommentsRegex.Replace(statement.Text, string.Empty).Trim()))
			        previousStatement = statement;
	        }

	        return messages;
        }

        /// <summary>
        /// Gathers every non-blank element since the previous entity element and flags the entity
        /// if any text or unbound element among them contains a modifying keyword. Example: "UPDATE
        /// ", "{Param}", " SET x=1 " followed by a read-only entity is flagged, because the UPDATE
        /// text is still in the list.
        /// </summary>
        private static List<VerifyMessage> NewValidateReadOnlyEntity(PropertyDescriptor descriptor, AdvancedQuery query) {
	        List<VerifyMessage> messages = new List<VerifyMessage>();
	        List<SQLExpressionElement> previousStatement = new List<SQLExpressionElement>();
	        foreach (SQLExpressionElement statement in query.SQL.SQLElements) {
		        if (statement is EntityElement entityStatement) {
			        AbstractEntity entity = entityStatement.GetObjectReference() as AbstractEntity;
			        if (entity != null && !entity.ExposeCreateAndChangeActions) {
				        IEnumerable<SQLExpressionElement> statementPrefix = previousStatement.Where(statementPrefix => statementPrefix is TextElement or UnboundElement);
				        if (!statementPrefix.IsEmpty()) {
					        if (statementPrefix.Any(statement => SQLSpanRegex.IsMatch(SQLCommentsRegex.Replace(statement.Text, " "))))
						        messages.Add(new TextualVerifyMessage(query, descriptor, AbstractSQLExpression.GetStartPosition(query.SQL.SQLElements, statement), statement.Text.Length,
							        VerifyMessageId.SQL_InvalidUpdateReadOnly, entityStatement.GetObjectReference().Name));
				        }
			        }
			        // Resets the window at every entity element, read-only or not, so a keyword
			        // before one entity never applies to a later one.
			        previousStatement.Clear();
		        }
		        if (!SQLCommentsRegex.Replace(statement.Text, string.Empty).Trim().IsNullOrEmpty())
			        previousStatement.Add(statement);
	        }
	        return messages;
        }
       
        //End of region to host methods related to the validation of entreprise entities in Advanced Queries

        private static void InnerValidate(Action<VerifyMessage> addMessage, AdvancedQuery query, PropertyDescriptor descriptor,
										  IEnumerable<SQLExpressionElement> elements, bool isSelect, bool hasExpandInline, bool hasStar,
										  int selectColumnCount, IEnumerable<SQLExpressionElement> outputStructure) {
            // Flags a parameter that comes directly after another parameter with nothing between
            // them; the flag is reset after a report, so in a run of four parameters only the
            // second and fourth are reported. Debug mode suppresses the message.
            if (!Collections.IsEmpty(query.QueryParameters)) {
				bool checkIfAdjacentParameters = false;
				foreach (SQLExpressionElement element in elements) {
					if (element is ParameterElement) {
						if (checkIfAdjacentParameters && !Runtime.Instance.DebugMode) {
							addMessage(new TextualVerifyMessage(query, descriptor, AbstractSQLExpression.GetStartPosition(elements, element), element.Text.Length, VerifyMessageId.InvalidSQL_NoSpaces, new String[] { query.Name }));
							checkIfAdjacentParameters = false;
						}
						else
							checkIfAdjacentParameters = true;
					}
					else
						checkIfAdjacentParameters = false;
				}
            }

			// ExpandInline output takes priority over the column-count check, and a wildcard turns
			// that check off.
			if (isSelect) {
				if (hasExpandInline)
					addMessage(new VerifyMessage(query, descriptor, VerifyMessageId.SQL_ExpandInlineNotValidated, query.Name));
				else if (selectColumnCount != query.AttributeCount && !hasStar)
					addMessage(new VerifyMessage(query, descriptor, VerifyMessageId.SQL_ColumnsMismatch, query.Name));

				if (hasStar)
					addMessage(new VerifyMessage(query, descriptor, VerifyMessageId.SQL_WildcardNotValidated, query.Name));

				// Groups consecutive attribute elements of the same entity, allowing only "," text
				// between them, so that CheckAttributesList can detect a group that lists every
				// attribute of its entity.
				IList<AttributeElement> currentAttributesList = new List<AttributeElement>();

				foreach (SQLExpressionElement elem in outputStructure) {
					if (elem is AttributeElement) {
						AttributeElement atrElem = (AttributeElement)elem;
						if (!currentAttributesList.IsEmpty()) {
							AttributeElement lastAttributeElement = currentAttributesList.Last();
							// A parent with no reference name, or a different entity from the
							// previous attribute, closes the current group and starts a new one.
							if (atrElem.Parent.ReferenceName == null || lastAttributeElement.Parent.GetObjectReference() != atrElem.Parent.GetObjectReference()) {
								CheckAttributesList(addMessage, descriptor, currentAttributesList, query);
								currentAttributesList = new List<AttributeElement>();
							}
						}
						currentAttributesList.Add(atrElem);
					}
					else {
						if (elem.Text.Trim() != ",") {
							CheckAttributesList(addMessage, descriptor, currentAttributesList, query);

							currentAttributesList = new List<AttributeElement>();
						}
					}
				}
				CheckAttributesList(addMessage, descriptor, currentAttributesList, query);

				// Mapping is checked only when the column count matches, so that reference
				// positions can be paired with the query's output records.
				if (!Collections.IsEmpty(query.OutputStructure) && selectColumnCount == query.AttributeCount) {
					int outputCount = 0;
					SQLExpressionElement[] output =
						(from elem in outputStructure where elem is ReferenceElement || elem is UnboundElement select elem).ToArray();

					if (!output.IsEmpty()) {
						foreach (AdvancedQueryRecord obj in query.OutputStructure) {
							if (outputCount >= output.Length)
								break;
							// Each entity element must match the entity record at the same
							// position. For any other reference element, the cursor skips ahead by
							// the record's attribute count, or by 0 when the record is null.
							EntityElement entityElement = output[outputCount] as EntityElement;
							if (entityElement != null) {
								if (entityElement.GetObjectReference() != obj.Record && obj.Record is AbstractEntity) {
									addMessage(new VerifyMessage(query, descriptor, VerifyMessageId.SQL_WrongMapping, query.Name));
									break;
								}
								outputCount++;
							}
							else
								outputCount += obj.Record?.GetAttributes().Count() ?? 0;
						}
					}
				}
			}

			ValidateReadOnlyEntity(addMessage, descriptor, query);
		}

		/// <summary>
		/// Emits SQL_Enumeration when the group has as many attributes as its entity and each one
		/// belongs to that entity, meaning the list could be written more simply as the whole
		/// entity.
		/// </summary>
		private static void CheckAttributesList(Action<VerifyMessage> addMessage, PropertyDescriptor descriptor, IList<AttributeElement> attributeElements, AdvancedQuery query) {
			if (!attributeElements.IsEmpty()) {
				AttributeElement lastAttributeElement = attributeElements.Last();
				if (lastAttributeElement != null) {
					bool allElements;
				AbstractEntity entity = (AbstractEntity)lastAttributeElement.Parent.GetObjectReference();
				if (entity != null && attributeElements.Count() == entity.EntityAttributes.Count()) {
					allElements = true;
				attributeElements.Apply(atr => allElements &= entity.EntityAttributes.Any(entityAttribute => entityAttribute == atr.GetObjectReference()));
						if (allElements) {
							addMessage(new VerifyMessage(query, descriptor, VerifyMessageId.SQL_Enumeration,
							                             entity.Name, entity.Name, query.Name));
						} 
					}
				}
			}
		}

        /// <summary>
        /// Each CreateChangeField call runs before its assignment so the undo operation captures
        /// the old value, and OnPropertyObjectUpdate fires once at most, however many parts
        /// changed.
        /// </summary>
        internal void ChangeElements(IList<SQLExpressionElement> elements, bool hasStar, int fromElement) {
            bool changes = ChangeElements(elements);

            if (hasStar != this.hasStar) {
                Operations.CreateChangeField<ParsedSQLExpression, bool>(this, SQLHasStarGetter, SQLHasStarSetter);
                this.hasStar = hasStar;
                changes = true;
            }
            if (fromElement != this.fromElement) {
                Operations.CreateChangeField<ParsedSQLExpression, int>(this, SQLFromGetter, SQLFromSetter);
                this.fromElement = fromElement;
                changes = true;
            }

            if (changes) OnPropertyObjectUpdate(this);
        }


		/// <summary>
		/// Clones the other expression's elements and maps their foreign references into this model
		/// through mapper, then applies them with the other expression's flags through the undoable
		/// ChangeElements.
		/// </summary>
		protected override void MergeWith(AbstractSQLExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper) {
		ParsedSQLExpression pce = (ParsedSQLExpression)other;
		IList<SQLExpressionElement> clonedElements = new List<SQLExpressionElement>();
		foreach (SQLExpressionElement elem in pce.SQLElements) {
		SQLExpressionElement clonedElem = elem.CreateClone(foreignObject => mapper(this, foreignObject));
				clonedElements.Add(clonedElem);
			}

			ChangeElements(clonedElements, pce.hasStar, pce.fromElement);
		}

        public bool HasStar {
            get { return hasStar; }
        }

		/// <summary>
		/// Lazily yields the first fromElement items of SQLElements; fewer are yielded if the list
		/// is shorter.
		/// </summary>
		internal IEnumerable<SQLExpressionElement> OutputStructure {
			get {
				int count = 0;
				foreach(var elem in this.SQLElements) {
					if (count >= this.fromElement)
						break;
					yield return elem;
					count++;
				}
			}
		}

		/// <summary>
		/// Field accessors passed to Operations.CreateChangeField so undo and redo can read and
		/// restore hasStar and fromElement.
		/// </summary>
		public static readonly Func<ParsedSQLExpression, bool> SQLHasStarGetter =
	delegate(ParsedSQLExpression sql

	)
		{ return sql.hasStar; };
		public static readonly Action<ParsedSQLExpression, bool> SQLHasStarSetter =
			delegate(ParsedSQLExpression sql, bool value

			) { sql.hasStar = value;};
		public static readonly Func<ParsedSQLExpression, int> SQLFromGetter =
			delegate(ParsedSQLExpression sql

			) { return sql.fromElement; };
		public static readonly Action<ParsedSQLExpression, int> SQLFromSetter =
			delegate(ParsedSQLExpression sql, int value

			) { sql.fromElement = value ;};

         
    }
}
