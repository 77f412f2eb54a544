/*
 * Keeps folder names unique per tree folder of an eSpace: a folder is compared only with the
 * eSpace's other folders under the same ESpaceTreeFolder, and Resources folders also reserve fonts
 * and css.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing {

    /// <summary>
    /// Verifies names of conceptual layers  
    /// - Forms
    /// - Entities
    /// - Structures
    /// - Blocks
    /// - Actions (Methods, Actions, ClientActions)
    /// </summary>
    /// <date>2011.09.10</date>
    /// <process>Global Flow</process>
	public sealed class ModelFolderHandler : AutoRegistryNameClashHandler< ModelFolderHandler, ModelFolder, ESpace  > {

        /// <summary>
        /// Reserved only for folders whose tree folder display name is exactly Resources.
        /// </summary>
        public static readonly String[] InvalidResourceFoldersNames = { "fonts", "css" };

        public override IEnumerable<String> GetNamesToNameClash(ModelFolder clashAgainst, ESpace parent) {
            // The query is deferred and reads parent.Folders when the caller enumerates it.
            var retVal = from f in parent.Folders where f != clashAgainst && f.ESpaceTreeFolder == clashAgainst.ESpaceTreeFolder select f.Name;
            // The comparison is ordinal and case-sensitive; Union removes duplicates, e.g. sibling
            // Resources folders Images and css give Images, css, fonts.
            if (DisplayNames.DisplayName(clashAgainst.ESpaceTreeFolder) == "Resources")
                retVal = retVal.Union(InvalidResourceFoldersNames);
            return retVal;
        }

    }
}
