/*
 * Builds profiler data, serialises and deserialises it, and checks that counters add up and
 * survive the trip. It also checks that Deserialize refuses a stream that names a type outside the
 * profiler classes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BridaNia.RuntimeCommon.Tests;

public class ProfilerDataTests
{
    [Fact]
    public void ProfilerDataSurvivesSerializationAndMergesCounters()
    {
        var data = new ProfilerPastData();
        var espace = new EspaceProfilerData();
        var element = new ElementProfilerData();
        // One call records 2 executions and 100 ms. Adding the element twice to "action1" gives 4
        // executions and 200 ms, as the copy shows.
        element.IncreaseData(2, 100, 0, 1, 0);
        espace.IncreaseData("action1", element);
        espace.IncreaseData("action1", element);
        // The first constructor argument is read back as ReadsCount.
        espace.entitiesProfilerData["Customer"] = new EntityProfilerData(3, 1);
        data.currentDayData.espacesProfilerData["Sales"] = espace;

        var copy = ProfilerPastData.Deserialize(data.Serialize());

        var copied = copy.currentDayData.espacesProfilerData["Sales"];
        Assert.Equal(4, copied.elementsProfilerData["action1"].ExecutionCount);
        Assert.Equal(200, copied.elementsProfilerData["action1"].ElapsedMilliseconds);
        Assert.Equal(3, copied.entitiesProfilerData["Customer"].ReadsCount);
        Assert.False(copy.IsEmpty());
        Assert.True(new ProfilerPastData().IsEmpty());
    }

    [System.Serializable]
    private sealed class Intruder { public int X; }

    [Fact]
    public void DeserializeRejectsTypesOutsideTheProfilerClasses()
    {
        var data = new ProfilerPastData();
        data.currentDayData.espacesProfilerData["Sales"] = new EspaceProfilerData();
        var bytes = data.Serialize();
        // A stream naming another type (here a Dictionary of object values) is refused by the binder.
#pragma warning disable SYSLIB0011
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        using var ms = new System.IO.MemoryStream();
        // Serialises a Dictionary of object values that holds a local type, giving a stream that
        // names types the profiler data does not use.
        formatter.Serialize(ms, new Dictionary<string, object> { ["x"] = new Intruder() });
#pragma warning restore SYSLIB0011
        // Deserialize throws SerializationException for that stream but still accepts the
        // profiler's own bytes.
        Assert.Throws<SerializationException>(() => ProfilerPastData.Deserialize(ms.ToArray()));
        Assert.NotNull(ProfilerPastData.Deserialize(bytes));
    }
}
