// Stands for ESRI's ESRI.ArcGIS.ADF ComReleaser: the stand-in's objects are managed, so releasing frees nothing.
using System;

namespace ESRI.ArcGIS.ADF
{
    public class ComReleaser : IDisposable
    {
        public static void ReleaseCOMObject(object o) { }

        public void ManageLifetime(object o) { }

        public void Dispose() { }
    }
}
