/*
 * Read-only result of a version comparison, with the last server version and who uploaded it and
 * when.
 */
namespace BridaNia.Communication;

using System;
using Newtonsoft.Json;


public interface IPublishVersionComparison
{
    VersionComparisonResult Result { get; }

    int LastServerVersion { get; }

    string LastUploadUser { get; }

    DateTime LastUploadDateTime { get; }
}
