// Stands for ESRI's ESRI.ArcGIS.Version runtime binding (RuntimeManager): here the stand-in itself is the runtime.
namespace ESRI.ArcGIS
{
    public enum ProductCode { Desktop }

    public static class RuntimeManager
    {
        /// <summary>The stand-in assemblies are the runtime, so binding always finds it.</summary>
        public static bool Bind(ProductCode product) => true;
    }
}
