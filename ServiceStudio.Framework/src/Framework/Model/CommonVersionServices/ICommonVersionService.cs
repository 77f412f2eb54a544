/*
 * Declares a service mapping local and foreign IVersion lists to Guids, the type of GeneralHash,
 * on versions that are XML-serializable and carry a checked modified date.
 */
using System.Collections.Generic;

namespace ServiceStudio.Framework.Model.CommonVersionServices
{
    using System;
    using ServiceStudio.Serialization;

    public interface ICommonVersionService
    {
        IEnumerable<Guid> GetCommonVersions(IList<IVersion> localVersions, IList<IVersion> foreignVersions);
    }

    public interface IVersion : IXmlSerializable
    {
        Guid GeneralHash { get; }

        DateTime ModifiedDate { get; }
        bool IsModifiedDateValid { get; }
    }
}
