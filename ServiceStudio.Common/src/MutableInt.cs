namespace ServiceStudio.Common {
    //You can wrap an int:   MutableInt mi = new MutableInt(5);
    public class MutableInt {
        /// <summary>
        /// A reference wrapper, so a lambda or callee can update a shared int.
        /// </summary>
        public int Value;
        public MutableInt(int value) { Value = value; }
    }
}
