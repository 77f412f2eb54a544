/*
 * One thread in a stack dump: its id, WaitingFor ids and stack lines.
 */
namespace ServiceStudio.ProcessWatcher.Types {
    public class ThreadInfo {

        public int Id {
            get; set;
        }
        public int[] WaitingFor {
            get; set;
        }
        public string[] Stack {
            get; set;
        }
    }
}
