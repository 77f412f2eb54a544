/*
 * Starts the feature provider on a temporary resources folder whose override file sets one toggle
 * to false. It waits for the load event, then checks that the toggle reads false and that the
 * cache file written on disk is encrypted.
 */
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Common.Tests;

public class FeaturesProviderTests
{
    [Fact]
    public async Task The_override_file_wins_and_the_loaded_toggles_are_cached_encrypted()
    {
        var resources = Directory.CreateTempSubdirectory("features").FullName;
        File.WriteAllText(Path.Combine(resources, FeaturesProviderConfiguration.OverrideFilename),
            $"<Features><Feature key=\"{FeaturesValues.EnableHangsDetectionKey}\" kind=\"bool\">false</Feature></Features>");
        // The encryption keys live in the same temporary folder, so the run uses keys of its own.
        EncryptionService.SetInstance(() => EncryptionServiceFactory.GetEncryptionService(Path.Combine(resources, "keys"), ProductIdentifier.ServiceStudio), null);
        var loaded = new TaskCompletionSource();
        // Subscribed before Initialize so a quick load is not missed; TrySetResult tolerates the
        // event being raised again.
        FeaturesProvider.InitializeAndLoad += () => loaded.TrySetResult();
        var errors = new List<Exception>();

        var configuration = new FeaturesProviderConfiguration(resources, null);
        FeaturesProvider.Initialize(configuration, errors.Add);
        // WaitAsync throws a TimeoutException after thirty seconds instead of hanging.
        await loaded.Task.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Empty(errors);
        Assert.False(FeaturesProvider.Values.EnableHangsDetection);
        var cache = File.ReadAllText(configuration.CacheFile);
        // The raw cache must not show the toggle's key in plain text, but its decrypted form must.
        Assert.DoesNotContain(FeaturesValues.EnableHangsDetectionKey, cache);
        Assert.Contains(FeaturesValues.EnableHangsDetectionKey, EncryptionService.Decrypt(cache));
    }
}
