// Stands for ESRI's ESRI.ArcGIS.Carto: a map of feature layers with its extent and selection, and
// identify (the features of a layer at a geometry). Layers are not drawn; refreshing only tells the
// host that the view changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase { esriViewGeography = 2, esriViewGeoSelection = 4 }

    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    /// <summary>The interface id is the one maps are asked for when their feature layers are wanted.</summary>
    [Guid("E156D7E5-22AF-11D3-9F99-00C04F6BC78E")]
    public interface IGeoFeatureLayer : IFeatureLayer { }

    public interface IIdentify
    {
        /// <summary>The objects found at the geometry, or null when there are none.</summary>
        IArray Identify(IGeometry pGeom);
    }

    public interface IIdentifyObj
    {
        void Flash(IScreenDisplay pDisplay);
    }

    public interface IRowIdentifyObject
    {
        IRow Row { get; }
    }

    public interface IEnumLayer
    {
        ILayer Next();
        void Reset();
    }

    public interface IMap
    {
        string Name { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int Index);
        void AddLayer(ILayer Layer);
        void DeleteLayer(ILayer Layer);
        /// <summary>
        /// Layers implementing the interface whose id is the UID's value (all layers for null); a map
        /// without layers has none to enumerate (COMException).
        /// </summary>
        IEnumLayer get_Layers(UID uid, bool recursive);
        void ClearSelection();
        void SelectFeature(ILayer Layer, IFeature Feature);
        int SelectionCount { get; }
    }

    public interface IActiveView
    {
        IScreenDisplay ScreenDisplay { get; }
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }

    public delegate void IActiveViewEvents_ItemAddedEventHandler(object Item);
    public delegate void IActiveViewEvents_ItemDeletedEventHandler(object Item);

    /// <summary>The view's events: a layer added to or deleted from the map.</summary>
    public interface IActiveViewEvents_Event
    {
        event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
    }

    public class MapClass : IMap, IActiveView, IActiveViewEvents_Event
    {
        private readonly List<ILayer> _layers = new List<ILayer>();

        public string Name { get; set; } = "Layers";
        public int LayerCount => _layers.Count;
        public ILayer get_Layer(int Index) => _layers[Index];
        public event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        public event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;

        public void AddLayer(ILayer Layer)
        {
            _layers.Add(Layer);
            ItemAdded?.Invoke(Layer);
        }

        public void DeleteLayer(ILayer Layer)
        {
            if (_layers.Remove(Layer)) ItemDeleted?.Invoke(Layer);
        }

        public IEnumLayer get_Layers(UID uid, bool recursive)
        {
            if (_layers.Count == 0) throw new COMException("The map has no layers.", unchecked((int)0x80004005));
            Guid? iid = uid?.Value == null ? (Guid?)null : new Guid(uid.Value.ToString());
            return new EnumLayer(_layers.Where(l => iid == null || l.GetType().GetInterfaces().Any(i => i.GUID == iid.Value)).ToList());
        }

        public void ClearSelection()
        {
            foreach (var l in _layers.OfType<FeatureLayerClass>()) l.Selection.Clear();
        }

        /// <summary>Adds the feature to the layer's selection; a missing feature selects nothing.</summary>
        public void SelectFeature(ILayer Layer, IFeature Feature)
        {
            if (Feature != null && Layer is FeatureLayerClass fl) fl.Selection.Add(FeatureLayerClass.Oid(Feature));
        }

        public int SelectionCount => _layers.OfType<FeatureLayerClass>().Sum(l => l.Selection.Count);

        public IScreenDisplay ScreenDisplay { get; } = new ScreenDisplayClass();

        public IEnvelope Extent
        {
            get => ScreenDisplay.DisplayTransformation.VisibleBounds;
            set => ScreenDisplay.DisplayTransformation.VisibleBounds = value;
        }

        public IEnvelope FullExtent
        {
            get
            {
                var e = new EnvelopeClass();
                foreach (var l in _layers.OfType<FeatureLayerClass>()) e.Union(l.Extent);
                return e;
            }
        }

        /// <summary>Raised when the view is redrawn (whole or in part): the host shows extent and selection.</summary>
        public event EventHandler Refreshed;

        public void Refresh() => Refreshed?.Invoke(this, EventArgs.Empty);
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) => Refreshed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A feature class shown in the map; identify finds its features meeting a geometry.</summary>
    public class FeatureLayerClass : IGeoFeatureLayer, IIdentify
    {
        /// <summary>Object ids of the selected features.</summary>
        public readonly HashSet<int> Selection = new HashSet<int>();

        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public IFeatureClass FeatureClass { get; set; }

        private IEnumerable<IFeature> Features()
        {
            ICursor c = ((ITable)FeatureClass).Search(null, false);
            IRow r;
            while ((r = c.NextRow()) != null) yield return (IFeature)r;
        }

        public IEnvelope Extent
        {
            get
            {
                var e = new EnvelopeClass();
                if (FeatureClass != null) foreach (var f in Features()) e.Union(f.Extent);
                return e;
            }
        }

        public IArray Identify(IGeometry pGeom)
        {
            if (FeatureClass == null || !(pGeom is ShapeGeometry g)) return null;
            var found = new ArrayClass();
            foreach (var f in Features())
                if (f.Shape is ShapeGeometry s && ShapeGeometry.Meet(g.Shape, s.Shape)) found.Add(new FeatureIdentifyObj(f));
            return found.Count == 0 ? null : found;
        }

        internal static int Oid(IFeature f) => Convert.ToInt32(f.get_Value(f.Fields.FindField(((ITable)f.Class).OIDFieldName)));
    }

    internal class FeatureIdentifyObj : IIdentifyObj, IRowIdentifyObject
    {
        public FeatureIdentifyObj(IFeature feature) { Row = feature; }
        public IRow Row { get; }
        /// <summary>Flashing draws the feature for a moment; nothing is drawn here.</summary>
        public void Flash(IScreenDisplay pDisplay) { }
    }

    internal class EnumLayer : IEnumLayer
    {
        private readonly List<ILayer> _items;
        private int _next;

        public EnumLayer(List<ILayer> items) { _items = items; }
        public ILayer Next() => _next < _items.Count ? _items[_next++] : null;
        public void Reset() => _next = 0;
    }
}
