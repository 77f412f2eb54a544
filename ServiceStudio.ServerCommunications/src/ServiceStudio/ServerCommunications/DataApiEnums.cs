namespace ServiceStudio.ServerCommunications {
    public enum InstallationKind {
        Production,
        Development,
        NonProduction,
        Management,
        DisasterRecovery,
        // chosen: the tree holds no value for this
        Cloud,
        Developer,
        OSCloud,
        SaaS,
        ServiceCenterOneClick
    }

    /// <summary>
    /// Numbering starts at 1, so default(HistoryCompareResult) matches no member.
    /// </summary>
    public enum HistoryCompareResult {
        PassedHistoryIsNewer = 1,
        ServerHistoryIsNewer = 2,
        HistoriesAreSame = 3,
        HistoriesConflict = 4
    }

    /// <summary>
    /// Numbering starts at 3, so a default of 0 matches no member.
    /// </summary>
    public enum OperationType {
        Browse = 3,
        Change = 4,
        // chosen: the tree holds no value for this
        Upload = 5,
        OmlCommit = 6
    }
}
