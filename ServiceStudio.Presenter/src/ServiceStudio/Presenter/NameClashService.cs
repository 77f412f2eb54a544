using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ServiceStudio.Presenter;

/// <summary>
/// Checks if a certain name exists, and returns a similar name that is based on the name given
/// The returned name is also stored, so we dont repeat name for further calls
/// </summary>
public class NameClashService
{
    private HashSet<string> elements = new HashSet<string>();
    private int maxsize;

    public NameClashService(int maxsize)
    {
        this.maxsize = maxsize;
    }

    public void SetElements(HashSet<string> newElements)
    {
        elements.Clear();
        elements.UnionWith(newElements);
    }

    public string Nameclash(string name)
    {
        // The name is cut to maxsize first, so the stored name never exceeds maxsize even when no
        // clash occurs.
        var basename = name[..Math.Min(maxsize, name.Length)];
        name = basename;
        if (elements.Contains(name))
        {
            // Name was already there
            name = basename[..Math.Min(maxsize - 1, name.Length)] + "_";
            while (elements.Contains(name))
            {
                // Splits off the trailing digits and the non-letter before them, so "abc_1" yields
                // "abc_" and 1.
                name = SplitIntNameFromString(name, out var numberFromOriginalName);
                // Digit count of the next number, e.g. 9 + 1 = 10 gives 2, so two characters are
                // trimmed from the base to make room.
                var numberSuffixSize = (int)Math.Floor(Math.Log10(numberFromOriginalName + 1) + 1);
                name = name[..Math.Min(maxsize - numberSuffixSize, name.Length)] + (numberFromOriginalName + 1);
            }
        }
        // Every returned name is recorded, so a later call with the same input gets a different
        // name.
        elements.Add(name);
        return name;
    }

    private string SplitIntNameFromString(string name, out int number)
    {
        // Splits at a non-letter that is followed only by non-digits and then the trailing digit
        // run, leaving the digits as the last piece.
        var searchKeyWords = Regex.Split(name, @"[^a-zA-Z](?=\D*\d+$)");
        if (!int.TryParse(searchKeyWords[^1], out number))
            return name;
        // LastIndexOf finds the last place those digits occur, which is the trailing run.
        int splitIndex = name.LastIndexOf(searchKeyWords[^1]);
        return name[..splitIndex];
    }
}
