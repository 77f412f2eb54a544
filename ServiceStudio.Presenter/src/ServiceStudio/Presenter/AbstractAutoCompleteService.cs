/*
 * Builds autocomplete suggestions for an expression editor. GetCompletionData asks
 * GetCompletionItemsAt which identifier precedes the cursor, then packs the matching items with a
 * default icon. Subclasses supply the language and the lookup from identifier to items, while this
 * class only decides which text to look up. JavaScript passes the parsed identifier through
 * unchanged. Other languages normalize it, strip a trailing dot and try shorter dotted prefixes
 * until one yields items, and SQL also keeps the enclosing braces or brackets.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStudio.Presenter
{
  public abstract class AbstractAutoCompleteService : IAutoCompleteService
  {
    readonly protected AbstractObject objectInEdition;
    readonly protected Func<Icon, object, ViewIcon> viewIconConverter;

    protected AbstractAutoCompleteService(AbstractObject objectInEdition, Func<Icon, object, ViewIcon> viewIconConverter)
    {
      this.objectInEdition = objectInEdition;
      this.viewIconConverter = viewIconConverter;
    }

    protected abstract LanguageType LanguageType { get; }
    protected abstract IEnumerable<LanguageCompletionItem> GetCompletionItemsForIdentifier(string identifier, bool endsWithFunctionCall);

    /// <inheritdoc />
    public LanguageCompletionData GetCompletionData(string text, int selectionStart)
    {
      IEnumerable<LanguageCompletionItem> items = GetCompletionItemsAt(text, selectionStart, out string identifier);
      // The items are materialized with ToArray, so the returned data does not re-run the query.
      // The icon falls back to Icon.Empty when DefaultIconPath is empty.
      return new LanguageCompletionData
      {
        items = items.ToArray(),
        identifier = identifier,
        defaultIcon = (DefaultIconPath.IsEmpty() ? Icon.Empty : DefaultIconPath.ToIcon()).ConvertToViewIcon(),
      };
    }

    /// <summary>
    /// Path for the expression autocomplete icon, displayed for all cases that's not covered in GetCompletionItemsForIdentifier.
    /// If null or empty, it will show an empty icon.
    /// Expected extension. svg for cross-platform or ico for Windows only
    /// </summary>
    protected virtual string DefaultIconPath { get { return null; } }

    internal IEnumerable<LanguageCompletionItem> GetCompletionItemsAt(string sTxt, int cursorIdx, out string identifier)
    {
      // Only text before the cursor is parsed, so cursorIdx must lie between 0 and sTxt.Length or
      // Substring throws.
      string plainText = sTxt.Substring(0, cursorIdx); // text with nothing considered (no implicit function call definition)
      bool isSqlLanguage = LanguageType == View.LanguageType.SQL;
      bool endsWithFunctionCall = false;

      string position = Scope.ScopeUtils.ParseIdentifier(plainText, cursorIdx, out int idStartPos, isSqlLanguage);

      // An identifier directly after a dot is discarded, and completion then proceeds as if
      // nothing had been typed.
      if ((position != null) && (idStartPos > 0) && (plainText[idStartPos - 1] == '.'))
      {
        position = null;
      }

      int idEndPos = position.IsEmpty() ? cursorIdx : (idStartPos + position.Length);
      string oldPosition = position;

      if (LanguageType != View.LanguageType.JavaScript)
      {
        bool hasToken;
        if (!position.IsEmpty())
        {
          position = Scope.ScopeUtils.NormalizeIdentifier(position, isSqlLanguage);
          // A trailing dot, as in "Entity.", means members of the part before the dot are wanted.
          hasToken = position[position.Length - 1] == '.';

          if (hasToken)
          {
            // In SQL the dot only counts as a separator when a closing brace or bracket precedes
            // it, as in "{Table}.". Otherwise position keeps the dot.
            if (!isSqlLanguage || ((idEndPos > 1) && plainText[idEndPos - 2].IsOneOf(new char[] { '}', ']' })))
            {
              position = position.Substring(0, position.Length - 1);
              int ix = oldPosition.LastIndexOf('.');
              if (ix != oldPosition.Length - 1 && char.IsWhiteSpace(plainText[idStartPos + ix + 1]))
              {
                idEndPos = idStartPos + ix + 1;
              }
              idStartPos += ix + 1;
            }
          }
          else if (!char.IsWhiteSpace(plainText[idEndPos - 1]))
          {
            int lastOcurrency = oldPosition.LastIndexOf('.');
            // Prefixes are tried from longest to shortest. For "A.B.Na", "A.B" is looked up first
            // and then "A", and the first prefix with items is returned.
            while (lastOcurrency >= 0)
            {
              position = oldPosition.Substring(0, lastOcurrency);
              position = Scope.ScopeUtils.NormalizeIdentifier(position, isSqlLanguage);
              hasToken = true;

              int posStartTemp = idStartPos;
              idStartPos += lastOcurrency + 1;
              // Skips whitespace after the dot, so the range starts at the partial member name.
              for (; ((idStartPos < plainText.Length) && char.IsWhiteSpace(plainText[idStartPos])); idStartPos++);

              if (isSqlLanguage && (idEndPos > 0))
              {
                char c = plainText[idEndPos - 1];
                if (c.IsOneOf(new char[] { '}', ']' }))
                {
                  idEndPos--;
                  position = c + position;
                }
                if (idStartPos < plainText.Length)
                {
                  c = plainText[idStartPos];
                  if ((c.IsOneOf(new char[] { '{', '@' }) && position.IsEmpty()) || (c == '['))
                  {
                    idStartPos++;
                    position = position + c;
                  }
                }
              }
              IEnumerable<LanguageCompletionItem> items = GetCompletionItemsForIdentifier(position, endsWithFunctionCall);
              if (!items.IsEmpty())
              {
                identifier = position;
                return items;
              }

              // Restores the start and ends the range at the current dot before trying the next
              // dot to the left.
              idStartPos = posStartTemp;
              hasToken = false;
              idEndPos = (idStartPos + lastOcurrency);
              lastOcurrency = oldPosition.LastIndexOf('.', lastOcurrency - 1);
              continue;
            }

            // No prefix matched, or there was no dot. The full text is reparsed to detect an
            // identifier ending in "(", which marks a function call.
            if (lastOcurrency == -1)
            {
              string sIdentifier = Scope.ScopeUtils.ParseIdentifier(sTxt, cursorIdx, out idStartPos, isSqlLanguage);
              endsWithFunctionCall = sIdentifier?.EndsWith("(") ?? false;
              if (endsWithFunctionCall)
              {
                idEndPos = idStartPos + sIdentifier.IndexOf('(');
                position = sIdentifier;
              }
            }
            else if ((lastOcurrency < cursorIdx) && (lastOcurrency < idStartPos))
            {
              idEndPos = cursorIdx;
            }
          }
          else
          {
            // The identifier ends in whitespace, so nothing is being typed and the range collapses
            // to the cursor.
            position = null;
            idStartPos = cursorIdx;
            idEndPos = cursorIdx;
          }
        }
        else
        {
          hasToken = false;
        }

        // With no identifier, text whose last brace or bracket is followed only by word characters
        // or dots, as in "x = {Cust", yields no items.
        if (position.IsEmpty() && xRegexEmptyCanvasArgs.IsMatch(sTxt.Substring(0, cursorIdx)))
        {
          identifier = position;
          return Enumerable.Empty<LanguageCompletionItem>();
        }

        // Without a trailing-dot token, any identifier is dropped, so the lookup below receives
        // null.
        if (!hasToken)
        {
          if (!position.IsEmpty())
          {
            position = null;
          }
        }

        // In SQL a closing } or ] at the end is prepended to position. An opening [ at the start
        // is appended, and so is { or @ when position is empty, so "{" alone is looked up for
        // "{Customer".
        if (isSqlLanguage && (idEndPos > 0))
        {
          char c = plainText[idEndPos - 1];
          if (c.IsOneOf(new char[] { '}', ']' }))
          {
            idEndPos--;
            position = c + position;
          }
          if (idStartPos < plainText.Length)
          {
            c = plainText[idStartPos];
            if ((c.IsOneOf(new char[] { '{', '@' }) && position.IsEmpty()) || (c == '['))
            {
              idStartPos++;
              position = position + c;
            }
          }
        }
      }

      identifier = position;
      return GetCompletionItemsForIdentifier(position, endsWithFunctionCall);
    }

    /// <summary>
    /// Matches when a { or [ is followed only by letters, digits, underscores or dots up to the end
    /// of the text.
    /// </summary>
    readonly static Regex xRegexEmptyCanvasArgs = new Regex(@".*(?:\{|\[)[\w.]*$", RegexOptions.Compiled);
  }
}
