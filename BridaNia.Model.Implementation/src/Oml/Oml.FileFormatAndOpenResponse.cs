using System;

namespace BridaNia.Model.Implementation.Oml {

    public sealed partial class Oml : IDisposable {

        #region Delegates

        /// <summary>
        /// Callback given a stored file's name and its GUID; the returned bool is the filter
        /// decision for that file.
        /// </summary>
        public delegate bool FileFilter(string filename, Guid guid);

        #endregion

        /// <summary>
        /// Storage formats a model file can be read from.
        /// </summary>
        private enum FileFormat { NewZip, OldZip, OldXml }

        #region Enum declarations

        /// <summary>
        /// Specifies the TemporaryData Storage Strategy used
        /// for Cache Active files tracking
        /// </summary>
        public enum FileStorageStrategy
        {
            InMemory,
            Temp,
            ApplicationData
        }

        #endregion

        /// <summary>
        /// Result of checking whether a model file may be opened.
        /// </summary>
        public enum OmlOpenResponse
        {
            Allowed,
            NotAllowed,
            // The names the callers use (Oml.EncodeOmlOpenResponse, ServiceStudio.Presenter AggregatorPresenter.ESpaceCoordinator.cs):
            // the same two answers; the text goes through ToString/Enum.Parse, which reads either.
            OML_OPEN_SUCCESS = Allowed,
            NotAuthorized = NotAllowed
        }
    }
}
