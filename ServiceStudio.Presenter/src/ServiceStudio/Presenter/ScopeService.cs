/*
 * Resolves the identifier under the editor caret to a Token and builds the display text for scope
 * tree entries. GetTokenAtOffset parses the identifier at the caret and narrows it to the dotted
 * word the caret is in. It then passes the normalized prefix to RequestLookup, which resolves it
 * according to the language. GetScopeTreeEntryText joins an entry's name to its named ancestors'
 * text, and AddScopeEntryName adds the parameter signature and a caret offset.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
	public class ScopeService : IScopeService
	{
		public Token RequestLookup(string normalizedIdentifier, AbstractObject objectInEdition, LanguageType languageType)
		{
			AbstractObject entryOwnerObject = objectInEdition;
			if (entryOwnerObject != null)
			{
				ScopeEntry entry;
				// Only the mobile actions case reaches the entry check below; Expression and any
				// unlisted language give no token.
				switch (languageType)
				{
					case LanguageType.MobileActionsLanguageType:
						entry = ScopeUtils.GetScopeEntryFromIdentifier(objectInEdition.Scope, normalizedIdentifier);
						break;
					case LanguageType.Expression:
						return null;
					case LanguageType.AdvancedSQLLanguageType:
					{
						if (objectInEdition is DataSet)
						{
							return null;
						}
						// An object in edition that is not a DataSet must be an AdvancedQuery
						// here, or the cast throws.
						AdvancedQuery advSQL = (AdvancedQuery) objectInEdition;

						// An '&' prefix marks a query parameter, which is looked up by its name
						// without the prefix.
						if (normalizedIdentifier.StartsWith("&"))
						{
							normalizedIdentifier = normalizedIdentifier.Substring(1);
							AdvancedQueryParameter param = advSQL.GetParameter(normalizedIdentifier);
							if (param != null)
							{
								return new Token(param);
							}
						}
						else if (normalizedIdentifier.StartsWith("{")) // might be an entity
						{
							int endIndex = normalizedIdentifier.IndexOf('}');
							// Example: "{Users}.[Name]" gives entity "Users". The text after the
							// first '.' loses its brackets, and "Name" is resolved as an attribute
							// of that entity. With no '.', the entity itself is returned.
							if (endIndex > 0)
							{
								string possibleEntity = normalizedIdentifier.Substring(1, endIndex - 1);
								AbstractEntity ent = advSQL.GetEntity(possibleEntity, true);
								if (ent != null)
								{
									endIndex = normalizedIdentifier.IndexOf('.');
									if (endIndex > 0)
									{
										normalizedIdentifier = normalizedIdentifier.Substring(endIndex + 1);

										if (normalizedIdentifier.StartsWith("[") && normalizedIdentifier.EndsWith("]"))
										{
											normalizedIdentifier = normalizedIdentifier.Substring(1, normalizedIdentifier.Length - 2);
										}
										AbstractEntityAttribute attr = advSQL.GetEntityAttribute(ent, normalizedIdentifier);
										if (attr != null)
										{
											return new Token(attr);
										}
									}
									else
									{
										return new Token(ent);
									}
								}
							}
						}
						return null;
					}
					default:
						return null;
				}
				if (entry != null)
				{
					return new Token(entry);
				}
			}
			return null;
		}

		public Pair<string, int> GetScopeTreeEntryText(ScopeEntry scope)
		{
			ScopeEntry parentScope = scope.Parent;
			while (parentScope != null)
			{
				// Only a parent with a non-empty name adds a prefix, and that prefix is the
				// parent's own full text. A name starting with '~' is joined without a dot. The
				// loop body returns on its first pass.
				string name = StringUtils.IsEmpty(parentScope.Name) ? string.Empty : GetScopeTreeEntryText(parentScope).First + (scope.Name.StartsWith("~") ? "" : ".");

				Pair<string, int> ret = AddScopeEntryName(scope);
				ret.First = name + ret.First;

				// Shifting the offset by the prefix length keeps the caret inside this entry's own
				// part of the text.
				if (!StringUtils.IsEmpty(name))
				{
					ret.Second += name.Length;
				}
				return ret;
			}

			return AddScopeEntryName(scope);
		}

		private static Pair<string, int> AddScopeEntryName(ScopeEntry entry)
		{
			IFunctionScopeEntry function = entry.FunctionScopeEntry;
			if (function == null)
			{
				return Pair.Create(entry.Name, entry.Name.Length);
			}

			// Optional parameters appear as "name?" with commas between them, while mandatory ones
			// add only the comma. Example: "Max" with optional a and then mandatory b gives
			// ("Max(a?,)", 6). With no parameters it gives ("Max()", 5), which puts the caret
			// after ")".
			string retString = entry.Name + '(';
			bool firstTime = true;
			int curPos = retString.Length;
			foreach (IParameterScopeEntry param in function.Parameters)
			{
				if (!firstTime)
				{
					retString += ',';
				}
				if (!param.IsMandatory)
				{
					retString += param.AsScopeEntry.Name + '?';
				}
				if (firstTime)
				{
					curPos = retString.Length;
					firstTime = false;
				}
			}
			if (firstTime)  // no parameters
			{
				curPos++;

			}
			return Pair.Create(retString + ')', curPos);
		}

		public string GetScopeEntryFolderName(ScopeEntry entry)
		{
			AbstractObject value = entry.OwnerObject;
			if (value != null)
			{
				AbstractModelFolder parentFolder = value.GetParent() as AbstractModelFolder;
				// The loop runs at most once. Entries owned under an actions folder or a reference
				// are filed under "Calls"; all others keep their own folder.
				while (parentFolder != null)
				{
					if (parentFolder.IsAServerActionsFolder || parentFolder.IsAClientActionsFolder)
					{
						return "Calls";
					}
					break;
				}
				if (value.GetParent() is WebReference)
				{
					return "Calls";
				}
				if (value.GetParent() is Reference)
				{
					return "Calls";
				}
			}
			return entry.ScopeTreeFolder;
		}

		public Token GetTokenAtOffset(string text, int caretPosition, AbstractObject objectInEdition, LanguageType languageType)
		{
			int i = caretPosition;
			if (i >= 0)
			{
				int endPosition;
				int startPosition;
				bool caseSensitiveIdentifiers = languageType == LanguageType.AdvancedSQLLanguageType;
				// The parsed identifier begins at the returned endPosition. That is why
				// endPosition seeds startPosition and is subtracted when cutting the prefix.
				string tmpTokenString = ScopeUtils.ParseIdentifier(text, i, out endPosition, caseSensitiveIdentifiers);
				if (!StringUtils.IsEmpty(tmpTokenString))
				{
					var words = ScopeUtils.RemoveBrackets(tmpTokenString).Split('.');
					int wordIndex = 0;
					startPosition = endPosition;
					var word = words[wordIndex];
					int wordLength = word.Length;
					// Walks the dot-separated words until the one whose span reaches the caret,
					// with the +1 counting the dot. Example: "A.B.C" at offset 0 with the caret at
					// 3 stops on "B", which spans 2 to 3.
					while (i > startPosition + wordLength)
					{
						startPosition = startPosition + wordLength + 1;
						wordIndex++;
						word = words[wordIndex];
						wordLength = words[wordIndex].Length;
					}

					var indexOfBracket = word.IndexOf('(');
					if (indexOfBracket != -1)
					{
						word = word.Substring(0, indexOfBracket);
						wordLength = word.Length;
					}

					var wordLeftTrim = wordLength - word.TrimStart().Length;
					var wordRightTrim = wordLength - word.TrimEnd().Length;
					var trimmedStartPosition = startPosition + wordLeftTrim;
					var trimmedEndPosition = (startPosition + wordLength) - wordRightTrim;

					// A caret in the whitespace around the trimmed word gives no token, while the
					// word's end position still counts as inside it.
					if (trimmedStartPosition > i || i > trimmedEndPosition)
					{
						return null;
					}
					// Only the text up to the end of the caret's word is looked up, so the example
					// above resolves "A.B". "()" is appended when that word was a call.
					tmpTokenString = ScopeUtils.NormalizeIdentifier(tmpTokenString.Substring(0, (trimmedEndPosition - endPosition)), caseSensitiveIdentifiers);
					if (indexOfBracket == -1)
					{
						return RequestLookup(tmpTokenString, objectInEdition, languageType);
					}
					return RequestLookup(tmpTokenString + "()", objectInEdition, languageType);
				}
			}
			return null;
		}
	}
}
