/*
 * Returns the available crash metadata files as a list.
 */
using System.Collections.Generic;

namespace ServiceStudio.Presenter.Crash
{
    public interface ICrashMetadataService
    {
        IList<CrashMetadataFile> GetCrashMetadataFiles();
    }
}
