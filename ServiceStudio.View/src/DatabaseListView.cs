using System;
using System.Runtime.CompilerServices;


using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    /// <summary>
    /// Event raised when the user selects a DB 
    /// </summary>
    /// <param name="selectedDatabase">Database selected</param>
    public delegate void DatabaseListViewSelectedDatabaseChangedEventHandler(string selectedDatabase);

    /// <summary>
    /// Delegate for getting the database list information
    /// </summary>
    /// <returns>Database list</returns>
    public delegate DatabaseList DatabaseListViewGetDatabaseListInformationEventHandler();
}
