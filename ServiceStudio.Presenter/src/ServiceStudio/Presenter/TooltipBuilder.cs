using System.Text.RegularExpressions;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class is used to extract rich syntax blocks and its values from other tooltips that are embedded into a string format
/// </summary>
public class TooltipBuilder
{
    /// <summary>
    /// The delimiter to split strings containing syntax blocks and regular text
    /// </summary>
    private const char TooltipDelimiter = '±';

    /// <summary>
    /// This function will try to find syntax blocks inside the legacyTooltip
    /// If the legacyTooltip doesn't have syntax blocks, then the whole legacyTooltip will be set as a string value
    /// </summary>
    /// <param name="legacyTooltip">The legacy tooltip containing containing the syntax blocks</param>
    
    public static ViewTooltipBlock[] ExtractSyntaxBlocksFromTooltip(string legacyTooltip)
    {
        // Each match is one embedded block in the form "type|value"; its inner text is kept and
        // the whole match is replaced by the delimiter.
        var legacyTooltipSyntaxMatches = Regex.Matches(legacyTooltip, "\b(.*?)\b", RegexOptions.Singleline);
        var legacyTooltipSyntaxMatchesValue = new List<string>();

        foreach (Match match in legacyTooltipSyntaxMatches)
        {
            if (!match.Success)
                continue;
            legacyTooltipSyntaxMatchesValue.Add(match.Groups[1].Value);
            // Replace swaps every occurrence of the matched text, so a block that repeats yields
            // more delimiters than recorded matches.
            legacyTooltip = legacyTooltip.Replace(match.Groups[0].Value, TooltipDelimiter.ToString());
        }

        // Splitting on the delimiter gives the plain text around the blocks; with no blocks the
        // whole tooltip becomes a single text piece.
        return CreateViewTooltipBlocks(legacyTooltip.Split(TooltipDelimiter), legacyTooltipSyntaxMatchesValue.ToArray());
    }

    private static ViewTooltipBlockType ParseTooltipBlockType(string blockType)
    {
        // Unknown type names fall back to a plain value block instead of failing.
        return Enum.TryParse(blockType, out ViewTooltipBlockType result) ? result : ViewTooltipBlockType.Value;
    }

    private static ViewTooltipBlock[] CreateViewTooltipBlocks(string[] strings, string[] legacyTooltipSyntaxMatchesValue)
    {
        var allStringsInTooltip = strings.ToList();
        var numMatches = legacyTooltipSyntaxMatchesValue.Length;
        // Text pieces must be exactly one more than blocks so that they interleave; any other
        // count returns an empty array.
        if (allStringsInTooltip.Count - 1 != numMatches)
            return [];

        var notationalTooltipBlock = new List<ViewTooltipBlock>();

        for (var i = 0; i <= allStringsInTooltip.Count - 1; i++)
        {
            var stripped = allStringsInTooltip[i];
            {
                var viewTooltipBlock = new ViewTooltipBlock { type = ViewTooltipBlockType.Value, value = stripped };
                notationalTooltipBlock.Add(viewTooltipBlock);
            }

            // Pieces and blocks alternate, text first, so "a±b±c" with two blocks gives text,
            // block, text, block, text.
            if (i <= legacyTooltipSyntaxMatchesValue.Length - 1)
            {
                // Splitting into at most two parts keeps any further '|' inside the value; a block
                // with no '|' leaves only one part and throws here.
                var result = legacyTooltipSyntaxMatchesValue[i].Split(new[] { '|' }, 2);
                var type = result[0];
                stripped = result[1];
                var tooltipBlockType = ParseTooltipBlockType(type);
                var viewTooltipBlock = new ViewTooltipBlock { type = tooltipBlockType, value = AdjustLegacySyntax(stripped) };
                notationalTooltipBlock.Add(viewTooltipBlock);
            }
        }

        return notationalTooltipBlock.ToArray();
    }

    private static string AdjustLegacySyntax(string legacySyntax)
    {
        return StringUtils.UnescapeXml(legacySyntax);
    }
}
