/*
 * Turns expression text into an ExpressionElement tree. SSExpressionParser returns XML that is
 * either an Error element or a tree of elements. An Error element becomes ExpressionErrorData,
 * with its position and length adjusted to cover the offending token and clamped into the text. A
 * tree is fed through Reader into the element-loading calls. Reader maps the parser's attribute
 * names onto the model's property metadata, falling back to older attribute names when needed.
 */
using System;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Verify;
using ServiceStudio.Expressions.ExpressionElements;
using System.Xml.Linq;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.ExpressionParser;
using BridaNia.Model.Implementation.Oml;

namespace ServiceStudio.Expressions
{
	public static class ExpressionParser
	{
		const int OutputMaxLength = 150000;
		const int MaxExpressionSize = 50000;

		private static XElement Parse(string text, out string whitespaceAtTheEnd)
		{
			return SSExpressionParser.Parse(text, out whitespaceAtTheEnd);
		}

		/// <summary>
		/// The parser writes its attribute names in camel case (value, operator, mesgId, ...), and the
		/// name of an identifier, a feature or a function as the element's value.
		/// </summary>
		private static string GetParserAttribute(XElement element, string name)
		{
			// The lookup order is the exact name, then the name with its first letter lowered, for
			// example "MesgId" to "mesgId". For Value only, it then tries the name, feature and
			// function attributes. The name must be non-empty because name[0] is read.
			return element.GetAttribute(name) ?? element.GetAttribute(char.ToLowerInvariant(name[0]) + name.Substring(1))
				?? (name == ExpressionProperties.Value.Name ? element.GetAttribute("name") ?? element.GetAttribute("feature") ?? element.GetAttribute("function") : null);
		}

		public static XElement TryGetParsedXml(string text, out string whitespaceAtTheEnd)
		{
			// Null text becomes empty, and the "&#10;" entity is turned into a newline before
			// parsing.
			text = ObjectUtils.DefaultIfNull(text, string.Empty);
			text = text.Replace("&#10;", "\n");
			return Parse(text, out whitespaceAtTheEnd);
		}

		///<summary>Tries to parse the expression and returns the corresponding error structure.</summary>
		public static ExpressionElement TryParse(string text, out ExpressionErrorData error, Func<ParsedExpression> getOwnerForExpressionElements, IExpressionPropertyDescriptor associatedProperty = null,  bool isLoading = false)
		{
			string whitespaceAtTheEnd = string.Empty;
			XElement parsedXml = TryGetParsedXml(text, out whitespaceAtTheEnd);
			// When the parser returns no XML, the result is null with error also null.
			error = null;
			if(parsedXml == null)
				return null;
			if(parsedXml.Name.LocalName == "Error")
			{
				VerifyMessageId msgId = VerifyMessageId.Parse(GetParserAttribute(parsedXml, ExpressionProperties.MesgId.Name));
				// The position is capped at the text length, and the span initially runs to the
				// end of the text. For example, with text "a + " (length 4) and a position of 9,
				// the position becomes 4 and the length 0. A negative position gives a length of
				// 0.
				int length, position = Math.Min(text.Length, OmlAttrParser.GetInteger(GetParserAttribute(parsedXml, ExpressionProperties.Position.Name)));
				if(position < 0) length = 0;
				else length = text.Length - position;
				string[] messageParameters = StringUtils.SafeSplit(GetParserAttribute(parsedXml, ExpressionProperties.MesgParams.Name), '\t');
				if(msgId == VerifyMessageId.ParserUnexpectedElement)
				{
					if(messageParameters.IsEmpty())
					{
						messageParameters = new string[1];
						// With no parameter, the offending character is taken from the text; a
						// position equal to the text length gives an empty parameter.
						messageParameters[0] = position < text.Length ? text[position].ToString() : string.Empty;
					}
					// Quotes are doubled before the length is taken, so a parameter x"y becomes
					// x""y with a length of 4.
					messageParameters[0] = messageParameters[0].Replace("\"", "\"\"");
					length = messageParameters.First().Length;
				}
				else if(msgId == VerifyMessageId.ParserExpectedElement)
				{
					// For an expected end of line, the span is the last character. Empty text
					// gives a position of -1 here, which the clamps below turn into position 0 and
					// length 0.
					if(messageParameters[1] == "end of line")
					{
						length = 1;
						position = text.Length - 1;
					}
					else
					{
						if(messageParameters[1] == "''")
						{
							// An empty quoted parameter is replaced by the character at the error
							// position, wrapped in single quotes.
							messageParameters[1] = '\'' + text[position].ToString() + '\'';
						}
						messageParameters[1] = messageParameters[1].Replace("\"", "\"\""); //this is NOT useless
						length = messageParameters[1].WithoutSurroundingQuotes().Length;
					}
				}
				
				//this needs to be after the token length correction
				const string quote = "\"";
				if(msgId == VerifyMessageId.ParserUnterminatedStringLiteral)
				{
					// For an unterminated string, the span is moved back one to include the
					// opening quote, so position 5 with length 3 becomes position 4 with length 4.
					if(position != 0)
					{
						position -= 1;
						length += 1;
					}
				}
				else if(msgId == VerifyMessageId.ParserUnexpectedElement)
				{
					if(position != 0)
					{
						// If the token is wrapped in double quotes in the text, the span and the
						// parameter are widened to include them; otherwise only the start moves
						// back one. For example, in text a "b" c with the parameter b at position
						// 3 and length 1, Substring(2, 3) is "b" in quotes, so the result is
						// position 2 and length 3.
						if(position + length < text.Length && text.Substring(position - 1, length + 2) == quote + messageParameters[0] + quote)
						{
							messageParameters[0] = quote + messageParameters[0] + quote;
							position--;
							length += 2;
						}
						else
						{
							position--;
						}
					}
				}
				else if(msgId == VerifyMessageId.ParserExpectedElement && messageParameters[1] != "end of line")
				{
					if(position != 0)
					{
						if(position + length < text.Length && text.Substring(position - 1, length + 2) == quote + messageParameters[1].WithoutSurroundingQuotes() + quote)
						{
							messageParameters[1] = "'" + quote + messageParameters[1].WithoutSurroundingQuotes() + quote + "'";
							position--;
							length += 2;
						}
						else
						{
							position--;

						}
					}

				}
				// The final clamps keep the span inside the text whatever the adjustments above
				// did.
				if(position < 0) position = 0;
				if(length > text.Length - position) length = text.Length - position;
				error = new ExpressionErrorData(msgId, position, length, messageParameters);
				return null;
			}
			else if(associatedProperty != null && associatedProperty.IsTestValueProperty && isLoading && !FrameworkConstants.IsLiteral(parsedXml.Name.LocalName))
			{
				//Don't parse the TestValue properties, because they can be much more than just expressions. This is fine, as they are just used in design-time
				return null;
			}
			else
			{
				// The owner is requested only on the success path. Loading goes in a fixed order:
				// create the element, then its property attributes, then its property elements,
				// then its children.
				ParsedExpression ownerExpression = getOwnerForExpressionElements();
				Reader reader = new Reader(ownerExpression, parsedXml);
				ExpressionElement result = ExpressionElement.CreateElementDuringLoad(ownerExpression, reader);
				result.LoadPropertyAttributes(reader);
				result.LoadPropertyElements(reader);
				result.LoadChildren(reader);
				//whitespace at the end of the expression is not returned by the runtime parser, 
				//so add that information into FormattingAfter of top element.
				result.FormattingAfter += whitespaceAtTheEnd;
				return result;
			}
		}
		
		/// <summary>
		/// This deserializer walks the parser's XML. It returns the default for every reference, so
		/// parsed elements carry no resolved object references.
		/// </summary>
		private sealed class Reader : BaseXElementXmlDeserializer
		{
			public override Type LoadReference<Type>(global::ServiceStudio.Model.Interfaces.IReferer referer, global::BridaNia.MetaModel.IPropertyMetadata referenceProperty)
			{
				return default(Type);
			}

			public Reader(AbstractExpression ownerExpression, XElement parsedXml)
			{
				this.CurrentElement = parsedXml;
				// Error elements are rejected here; TryParse handles them before building a
				// Reader.
				CurrentElement.Name.LocalName.MustNotBeEqualTo("Error");
			}

			protected override string InnerGetAttributeString(global::BridaNia.MetaModel.IPropertyMetadata property)
			{
				// HasName does not come from a parser attribute. It is "Yes" when the argName
				// attribute is non-empty and null otherwise.
				if(property == ExpressionProperties.HasName)
				{
					if(!StringUtils.IsEmpty(GetParserAttribute(CurrentElement, ExpressionProperties.ArgName.Name)))
					{
						return "Yes";
					}

					return null;
				}

				string value = GetParserAttribute(CurrentElement, property.Name);
				if(StringUtils.IsEmpty(value))
				{
					string[] oldPropertyNames;
					// When the current attribute is empty, each older name is tried in turn and
					// the first non-empty value wins. If none is found, the value from the last
					// name tried is returned.
					if(ExpressionProperties.AlternateAttributesNamesFromOldParser.TryGetValue(property.Name, out oldPropertyNames))
					{
						foreach(string oldPropertyName in oldPropertyNames)
						{
							value = base.GetString(new FrameworkPropertyMetadata(oldPropertyName));
							if(!StringUtils.IsEmpty(value))
							{
								break;
							}
						}
					}
				}
				return value;
			}

		}
	}
}
