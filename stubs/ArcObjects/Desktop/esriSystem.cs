// Stands for ESRI's ESRI.ArcGIS.esriSystem as the ArcMap side uses it: arrays of results and map coordinates.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public struct WKSPoint
    {
        public double X;
        public double Y;
    }

    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        void Add(object unk);
    }

    public class ArrayClass : IArray
    {
        private readonly List<object> _items = new List<object>();

        public int Count => _items.Count;
        public object get_Element(int index) => _items[index];
        public void Add(object unk) => _items.Add(unk);
    }
}
