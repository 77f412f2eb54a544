/*
 * Checks the database value and label that GetDatabaseValue and GetLabel give for
 * ReferenceElementKind values, with and without the "Reference" prefix.
 */
using BridaNia.MetaModel.Enumerations;

namespace BridaNia.MetaModel.Tests;

public class ReferenceElementKindTests
{
    [Fact]
    public void PrefixIsStrippedAndANameWithoutItIsKeptWhole()
    {
        // Unknown, the default kind, is shorter than the "Reference" prefix.
        Assert.Equal("Unknown", ReferenceElementKind.Unknown.GetDatabaseValue());
        Assert.Equal("Unknown", ReferenceElementKind.Unknown.GetLabel());
        Assert.Equal("Action", ReferenceElementKind.ReferenceAction.GetDatabaseValue());
        // The label drops the prefix and also puts a space between the words of the rest:
        // ReferenceClientAction gives "Client Action".
        Assert.Equal("Client Action", ReferenceElementKind.ReferenceClientAction.GetLabel());
    }
}
