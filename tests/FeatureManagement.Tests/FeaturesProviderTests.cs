/*
 * Tests the features provider over its sources: an in-memory set, a remote source that posts to
 * the feature-toggle service through an HttpClient, and an XML file source. Remote values override
 * in-memory ones in LoadedValues, a failing source is reported through ExceptionOccurred while the
 * others still load, and file contents must match the version the source was given. The HTTP
 * handler below answers in-process, so no request reaches a network.
 */
using System.Net;
using FeatureManagement;
using FeatureManagement.Communication;
using FeatureManagement.Sources;
using Newtonsoft.Json.Linq;

namespace FeatureManagement.Tests;

public class FeaturesProviderTests
{
    // Answers the feature-toggle POST on this machine, recording what was sent.
    private sealed class ToggleServiceHandler(HttpStatusCode status, string reply) : HttpMessageHandler
    {
        public string Body { get; private set; }
        public Uri Uri { get; private set; }

        /// <summary>
        /// Records the URI and body before replying, so the assertions can inspect the request
        /// after Load returns.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            await Task.Delay(100, token); // replies later, as a real server does
            Uri = request.RequestUri;
            Body = await request.Content.ReadAsStringAsync(token);
            return new HttpResponseMessage(status) { Content = new StringContent(reply) };
        }
    }

    private static FeatureToggleSet Set(params IFeatureToggle[] toggles) => new FeatureToggleSet(toggles);

    [Fact]
    public void RemoteTogglesOverrideStableOnesAndOverridesAreTemporary()
    {
        // The reply sets both stable toggles, adds theme, which no stable source has, and an
        // unknown key that matches no declared feature.
        var handler = new ToggleServiceHandler(HttpStatusCode.OK, """{"dark":true,"limit":7,"theme":"blue","unknown":1}""");
        var sources = new IFeaturesSource[]
        {
            new InMemorySource(Set(new FeatureToggle<bool>("dark", false), new FeatureToggle<int>("limit", 3))),
            new RemoteSource(new FeatureToggleService(new HttpClient(handler)), "user-1",
                () => new Dictionary<string, string> { ["Version"] = "11.0" }),
        };
        // dark uses the Feature constructor's default, which the assertions below show is sticky;
        // limit and theme are non-sticky, so their remote values reach Values.
        var features = new[] { new Feature("dark"), new Feature("limit", isSticky: false), new Feature("theme", isSticky: false) };
        var provider = new FeaturesProvider<FeatureToggleSet>(sources, features);
        var errors = new List<Exception>();
        provider.ExceptionOccurred += errors.Add;

        provider.Load();

        Assert.Empty(errors);
        var body = JObject.Parse(handler.Body);
        // The HttpClient has no BaseAddress, so the service builds the full URI itself; the test
        // fixes only its path.
        Assert.Equal("/featuretoggle/v4/features", handler.Uri.AbsolutePath);
        Assert.Equal("user-1", (string)body["userKey"]);
        Assert.Equal("11.0", (string)body["context"]["Version"]);
        // The test never supplies project or environment, so the remote source or service fills
        // these in by itself.
        Assert.Equal("default", (string)body["project"]);
        Assert.Equal("production", (string)body["environment"]);

        // The remote load is asynchronous: sticky toggles keep the value they had before it,
        // non-sticky ones take the remote value; unknown keys are dropped.
        Assert.True(provider.LoadedValues.GetValue<bool>("dark"));
        Assert.False(provider.Values.GetValue<bool>("dark"));
        Assert.Equal(7, provider.Values.GetValue<int>("limit"));
        Assert.Equal("blue", provider.Values.GetValue<string>("theme"));
        Assert.False(provider.LoadedValues.FeatureToggles.ContainsKey("unknown"));

        // TemporarilyChangeValue returns a disposable; leaving the using block puts limit back to
        // 7.
        using (provider.TemporarilyChangeValue("limit", 99))
            Assert.Equal(99, provider.Values.GetValue<int>("limit"));
        Assert.Equal(7, provider.Values.GetValue<int>("limit"));
    }

    [Fact]
    public void FailingRemoteSourceIsReportedAndOtherSourcesStillLoad()
    {
        var handler = new ToggleServiceHandler(HttpStatusCode.InternalServerError, "");
        var provider = new FeaturesProvider<FeatureToggleSet>(new IFeaturesSource[]
        {
            new InMemorySource(Set(new FeatureToggle<bool>("dark", true))),
            new RemoteSource(new FeatureToggleService(new HttpClient(handler)), "user-1", () => null),
        });
        var errors = new List<Exception>();
        provider.ExceptionOccurred += errors.Add;

        provider.Load();

        // The 500 reply surfaces as an HttpRequestException through ExceptionOccurred, and the
        // in-memory toggle still loads.
        Assert.IsType<HttpRequestException>(Assert.Single(errors));
        Assert.True(provider.LoadedValues.GetValue<bool>("dark"));
        // A context function that returns null is sent as an empty JSON object.
        Assert.Equal("{}", JObject.Parse(handler.Body)["context"].ToString());
    }

    [Fact]
    public void FileSourceRoundTripsKindsAndDropsAnotherVersion()
    {
        var path = Path.Combine(Path.GetTempPath(), $"features-{Guid.NewGuid():N}.xml");
        try
        {
            // The writer is created with readOnly false and version 2, with one toggle of each
            // kind, bool, int and string, to check the XML round trip.
            new FileSource(path, readOnly: false, version: "2").Save(Set(
                new FeatureToggle<bool>("dark", true), new FeatureToggle<int>("limit", 5), new FeatureToggle<string>("theme", "blue")));

            var provider = new FeaturesProvider<FeatureToggleSet>(new[] { new FileSource(path, version: "2") });
            provider.Load();
            Assert.True(provider.Values.GetValue<bool>("dark"));
            Assert.Equal(5, provider.Values.GetValue<int>("limit"));
            Assert.Equal("blue", provider.Values.GetValue<string>("theme"));

            var otherVersion = new FileSource(path, version: "3");
            // A file saved under version 2 and read with version 3 loads as an empty set, not as
            // an error.
            otherVersion.Load().Wait();
            Assert.Empty(otherVersion.Data.FeatureToggles);

            File.WriteAllText(path, "<Features><bad");
            // Record.Exception only catches what the call itself throws, and the returned task is
            // discarded, so a malformed file must make Load throw InvalidDataException
            // synchronously.
            Assert.IsType<InvalidDataException>(Record.Exception(() => { _ = new FileSource(path).Load(); }));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void FileSourceLoadsAFileThatIsHeldOpenElsewhere()
    {
        var path = Path.Combine(Path.GetTempPath(), $"features-{Guid.NewGuid():N}.xml");
        try
        {
            new FileSource(path, readOnly: false, version: "2").Save(Set(new FeatureToggle<bool>("dark", true)));
            // The handle stays open through Load; on Windows, opening the file again succeeds only
            // if the source's share mode allows the read access this handle already has.
            using var heldByAnotherReader = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            var provider = new FeaturesProvider<FeatureToggleSet>(new[] { new FileSource(path, version: "2") });
            var errors = new List<Exception>();
            provider.ExceptionOccurred += errors.Add;
            provider.Load();

            Assert.Empty(errors);
            Assert.True(provider.Values.GetValue<bool>("dark"));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
