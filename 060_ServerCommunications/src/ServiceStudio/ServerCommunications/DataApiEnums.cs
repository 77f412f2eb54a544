namespace ServiceStudio.ServerCommunications {
    public enum InstallationKind {
        Production,
        Development,
        NonProduction,
        Management,
        DisasterRecovery
    }

    public enum HistoryCompareResult {
        PassedHistoryIsNewer = 1,
        ServerHistoryIsNewer = 2,
        HistoriesAreSame = 3,
        HistoriesConflict = 4
    }

    public enum OperationType {
        Browse = 3,
        Change = 4
    }
}
