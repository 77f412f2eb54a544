namespace ServiceStudio.Model {
    /// <summary>
    /// Help ids of the Table Records widget kind (WebWidgets.Designer.cs), in the ranges the other
    /// record widgets' kinds use: property help ids 4021 (Edit Record), 4022 (Show Record), 4023 (List
    /// Records); widget help ids 17081 (Edit Record), 17082 (Show Record), 17084 (List Records).
    /// </summary>
    public static class HelpInfo {
        public static class Help {
            public const int TableRecords = 17083; // chosen: the tree holds no value for this
        }

        public static class WidgetNames {
            public static class TableRecords {
                public const int HelpId = 4024; // chosen: the tree holds no value for this
            }
        }
    }
}
