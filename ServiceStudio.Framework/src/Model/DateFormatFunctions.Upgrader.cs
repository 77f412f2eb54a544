/*
 * Rewrites legacy date-formatting calls by building a named "format" argument from the old
 * function name and its date and time separator arguments. BuildFormatArgument picks the pattern,
 * escapes the separators through EscapeArgumentExpression, and joins the pieces with a concat
 * helper that folds adjacent plain literals into one. The shared hasTranslations flag turns off
 * both folding and compile-time escaping. With stringOccurrences and the counting helpers,
 * SetTranslations clones the parent's text resources or changes their translation behaviour to
 * match the literals of the new expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{

		private static partial class Upgrader
		{
			private static partial class DateFormatFunctions
			{
				/// <summary>
				/// Read by concat and EscapeArgumentExpression: when true, literals are never
				/// folded together and separators skip compile-time escaping, taking the
				/// client-side or Regex_Replace paths instead.
				/// </summary>
				private static bool hasTranslations;
				/// <summary>
				/// Counts keyed by resource hash string; SetTranslations skips any resource whose
				/// hash has no entry here.
				/// </summary>
				private static Dictionary<string, int> stringOccurrences;
				/// <summary>
				/// Example: FormatShortDate with a "-" literal separator and no translations folds
				/// to the single literal "yyyy-MM-dd" when the literals carry no surrounding
				/// formatting. The DateTime variants recurse for the date and time parts and join
				/// them with a space, so FormatFullDateTime with "-" and ":" gives "dd-MMMM-yyyy
				/// HH:mm:ss".
				/// </summary>
				private static ArgumentExpression BuildFormatArgument(ParsedExpression owner, string originalFunctionName,
					ArgumentWithValueExpression dateSeparator, ArgumentWithValueExpression timeSeparator)
				{
					ExpressionElement format = null;
					BinaryOperator plus = BinaryOperator.Plus;

					// joins two elements, merging plain text literals into a single literal when possible
					Func<ExpressionElement, ExpressionElement, ExpressionElement> concat = (left, right) =>
					{
						TextLiteral leftText = left as TextLiteral;
						TextLiteral rightText = right as TextLiteral;
						// Folding happens only between two literals with blank formatting on both
						// sides and no translations; otherwise a Plus operation keeps both
						// operands, so an escaped separator that kept non-blank formatting stays
						// separate.
						if (leftText != null && rightText != null && !hasTranslations
							&& IsBlank(leftText.FormattingBefore) && IsBlank(leftText.FormattingAfter)
							&& IsBlank(rightText.FormattingBefore) && IsBlank(rightText.FormattingAfter))
						{
							return new TextLiteral(owner, leftText.Value + rightText.Value);
						}
						return new BinaryOperation(owner, plus, left, right);
					};

					ExpressionElement escapedDateSeparator = dateSeparator == null ? null : EscapeArgumentExpression(owner, dateSeparator);
					ExpressionElement escapedTimeSeparator = timeSeparator == null ? null : EscapeArgumentExpression(owner, timeSeparator);

					switch (originalFunctionName)
					{
						case "MonthName":
							format = new TextLiteral(owner, "MMMM");
							break;
						case "FormatYearMonthDate":
							format = concat(concat(new TextLiteral(owner, "MMMM"), escapedDateSeparator),
								new TextLiteral(owner, "yyyy"));
							break;
						case "FormatShortDate":
							format = concat(concat(concat(concat(new TextLiteral(owner, "yyyy"), escapedDateSeparator),
								new TextLiteral(owner, "MM")), escapedDateSeparator), new TextLiteral(owner, "dd"));
							break;
						case "FormatFullDate":
							format = concat(concat(concat(concat(new TextLiteral(owner, "dd"), escapedDateSeparator),
								new TextLiteral(owner, "MMMM")), escapedDateSeparator), new TextLiteral(owner, "yyyy"));
							break;
						case "FormatMonthDayDate":
							format = concat(concat(new TextLiteral(owner, "dd"), escapedDateSeparator),
								new TextLiteral(owner, "MMMM"));
							break;
						case "FormatFullDateTime":
						{
							ArgumentExpression datePart = BuildFormatArgument(owner, "FormatFullDate", dateSeparator, timeSeparator);
							ArgumentExpression timePart = BuildFormatArgument(owner, "FormatTime", dateSeparator, timeSeparator);
							format = concat(concat(datePart.ArgumentExpressionElement, new TextLiteral(owner, " ")),
								timePart.ArgumentExpressionElement);
							break;
						}
						case "FormatShortDateTime":
						{
							ArgumentExpression datePart = BuildFormatArgument(owner, "FormatShortDate", dateSeparator, timeSeparator);
							ArgumentExpression timePart = BuildFormatArgument(owner, "FormatTime", dateSeparator, timeSeparator);
							format = concat(concat(datePart.ArgumentExpressionElement, new TextLiteral(owner, " ")),
								timePart.ArgumentExpressionElement);
							break;
						}
						case "FormatTime":
							format = concat(concat(concat(concat(new TextLiteral(owner, "HH"), escapedTimeSeparator),
								new TextLiteral(owner, "mm")), escapedTimeSeparator), new TextLiteral(owner, "ss"));
							break;
					}

					return new ArgumentWithValueExpression(owner, format, new ExpressionElementReferenceByName("format"), null);
				}

				private static bool IsBlank(string formatting)
				{
					return formatting == null || formatting.Trim().Length == 0;
				}

				private static ExpressionElement EscapeArgumentExpression(ParsedExpression owner, ArgumentWithValueExpression arg)
				{
					TextLiteral literal = arg.ArgumentExpressionElement as TextLiteral;
					string escapedMatch = "\\$0";

					// Without translations, a literal separator is escaped now by putting a
					// backslash before each format character ($0 is the whole match). For example,
					// ":" stays ":" and "h." becomes "\h.". An empty literal is returned as is.
					if (literal != null && !hasTranslations)
					{
						if (string.IsNullOrEmpty(literal.Value))
							return literal;

						// Matches a backslash or any of d, h, H, m, M, s, t, y, z, f, F, the .NET
						// custom date and time specifiers, so they print literally.
						Regex formatCharacters = new Regex("[\\\\dhHmMstyzfF]");
						string escapedValue = formatCharacters.Replace(literal.Value, escapedMatch);
						TextLiteral escapedLiteral = new TextLiteral(owner, escapedValue);
						escapedLiteral.SetFormatting(literal.FormattingBefore, literal.FormattingAfter);
						return escapedLiteral;
					}

					if (owner.IsInsideClientSide)
						return arg.ArgumentExpressionElement;

					// Outside the eSpace holding the runtime definitions, a Regex_Replace call
					// with pattern "." escapes every character of the separator at run time, not
					// just format characters; inside it the separator is returned unchanged.
					if (!BridaNia.RuntimeCommon.Constants.IsEspaceContainingRuntimeDefinitions(owner.OwnerESpace.Key))
					{
						CreateReferenceToRuntimeRegexReplace(owner.OwnerESpace);
						return new CallFunction(owner, new ExpressionElementReferenceByName("Regex_Replace"), null,
							new ArgumentExpression[]
							{
								new ArgumentWithValueExpression(owner, arg.ArgumentExpressionElement,
									new ExpressionElementReferenceByName("Text"), null),
								new ArgumentWithValueExpression(owner, new TextLiteral(owner, "."),
									new ExpressionElementReferenceByName("Pattern"), null),
								new ArgumentWithValueExpression(owner, new TextLiteral(owner, escapedMatch),
									new ExpressionElementReferenceByName("Replace"), null)
							});
					}

					return arg.ArgumentExpressionElement;
				}

				private static void CreateReferenceToRuntimeRegexReplace(ESpace eSpace)
				{
					eSpace.GetIntelliWarpProvider().AddActionReference(LegacyIntelliWarpTemplateItem.Regex_Replace);

					Reference textExtensionReference = eSpace.References
						.SingleOrDefault(r => r.ReferenceKey == BridaNia.RuntimeCommon.Constants.TextExtensionKey);

					if (textExtensionReference != null)
					{
						ReferenceAction regexReplaceAction = textExtensionReference.ReferenceActions
							.SingleOrDefault(r => r.OriginalKey == ObjectKey.Parse("zrRTVQCS14DzfTqoNxim4Q"));
					}
				}

				private static void SetTranslations(ParsedExpression newExp)
				{
					AbstractObject parent = newExp.GetParent();
					TextResources textResources = parent.TextResources;
					if (textResources == null)
						return;

					// The array snapshot lets the loop add cloned resources to the same collection
					// while enumerating.
					foreach (TextResource resource in textResources.Resources.ToArray())
					{
						string[] nameParts = resource.Name.Split('.');
						if (nameParts.Length < 2)
							continue;

						// The second dot-separated part is taken as the literal hash, in the same
						// string form GetResourceHashCode(...).ToString() yields below.
						string hash = nameParts.ElementAt(1);
						int occurrences;
						if (!stringOccurrences.TryGetValue(hash, out occurrences))
							continue;

						// A hash seen once gets one clone per matching literal in the new
						// expression, numbered from 1. For example, "X.123" with two matches
						// yields "X.123.1" and "X.123.2", and "X.123.4" has its trailing number
						// replaced, giving the same names. Names already present are not added
						// again.
						if (occurrences == 1)
						{
							int count = CountStringOccurrences(newExp, hash);
							for (int index = 1; index <= count; index++)
							{
								Regex indexSuffix = new Regex("\\.\\d+$");
								string newName = nameParts.Length > 2 ? indexSuffix.Replace(resource.Name, "." + index) : resource.Name + "." + index;
								TextResource copy = resource.Clone();
								copy.Name = newName;
								if (parent.TextResources.GetTextResource(newName) == null)
									parent.TextResources.AddTextResource(copy);
							}
						}
						else
						{
							// Hashes with any other count keep a single resource, which gets the
							// default translation behaviour.
							parent.TextResources.CreateOrUpdateTranslationBehavior(resource.Name, default(TranslationBehavior));
						}
					}
				}

				private static int CountStringOccurrences(ParsedExpression exp, string hashToSearch)
				{
					return GetAllStringOccurrences(exp, hashToSearch).Count();
				}

				private static IEnumerable<TextLiteral> GetAllStringOccurrences(ParsedExpression exp)
				{
					return exp.ExpressionElements.OfType<TextLiteral>();
				}

				private static IEnumerable<TextLiteral> GetAllStringOccurrences(ParsedExpression exp, string hashToSearch)
				{
					return exp.ExpressionElements.OfType<TextLiteral>()
						.Where(literal => BridaNia.Model.Implementation.Localization.GetResourceHashCode(literal.Value).ToString() == hashToSearch);
				}

				/// <summary>
				/// Example: literals "a", "b", "a" give the hash of "a" mapped to 2 and the hash of
				/// "b" mapped to 1; a new hash starts from 0 via TryGetValue.
				/// </summary>
				private static Dictionary<string, int> CountAllStrings(ParsedExpression exp)
				{
					Dictionary<string, int> countsByHash = new Dictionary<string, int>();
					foreach (TextLiteral literal in GetAllStringOccurrences(exp))
					{
						string hash = BridaNia.Model.Implementation.Localization.GetResourceHashCode(literal.Value).ToString();
						int count = 0;
						countsByHash.TryGetValue(hash, out count);
						count++;
						countsByHash[hash] = count;
					}
					return countsByHash;
				}
			}
		}
	}
}
