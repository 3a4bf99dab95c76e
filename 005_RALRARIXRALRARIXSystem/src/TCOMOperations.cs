using System.Runtime.InteropServices;

namespace RALRARIX.RALRARIXSystem {
    public class TCOMOperations {
        private TCOMOperations() { }
        public static void ReleaseCOMObject(object o) {
            if (o != null)
                while (Marshal.ReleaseComObject(o) > 0);
        }
    }

}
