/*
 * Fully releases a COM object's runtime wrapper, looping until its reference count reaches zero;
 * null is ignored.
 */
using System.Runtime.InteropServices;

namespace RALRARIX.RALRARIXSystem {
    public class TCOMOperations {
        private TCOMOperations() { }
        public static void ReleaseCOMObject(object o) {
            if (o != null && Marshal.IsComObject(o))
                while (Marshal.ReleaseComObject(o) > 0);
        }
    }

}
