// Stands for ESRI's ESRI.ArcGIS.esriSystem: licence initialisation (always refused here), property sets, names, UIDs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// Licence checks whose answers ignore the product code, a case-insensitive store of named
    /// values with batch lookup, and UID holders; the two enums give the product codes and statuses
    /// those checks take and return.
    /// </summary>
    public enum esriLicenseProductCode { esriLicenseProductCodeBasic, esriLicenseProductCodeStandard, esriLicenseProductCodeAdvanced }

    public enum esriLicenseStatus { esriLicenseAvailable, esriLicenseNotLicensed, esriLicenseUnavailable, esriLicenseFailure, esriLicenseCheckedOut }

    public interface IAoInitialize
    {
        esriLicenseStatus IsProductCodeAvailable(esriLicenseProductCode productCode);
        esriLicenseStatus Initialize(esriLicenseProductCode productCode);
    }

    /// <summary>Licence checkout: there is no licence here, so every product is refused.</summary>
    public class AoInitializeClass : IAoInitialize
    {
        public esriLicenseStatus IsProductCodeAvailable(esriLicenseProductCode productCode) => esriLicenseStatus.esriLicenseNotLicensed;
        public esriLicenseStatus Initialize(esriLicenseProductCode productCode) => esriLicenseStatus.esriLicenseNotLicensed;
    }

    public interface IPropertySet
    {
        int Count { get; }
        object GetProperty(string name);
        void GetProperties(object names, out object values);
    }

    /// <summary>Named values, looked up case-insensitively; a missing name gives null.</summary>
    public class PropertySet : IPropertySet
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void SetProperty(string name, object value) => _values[name] = value;
        public int Count => _values.Count;
        public object GetProperty(string name) => _values.TryGetValue(name, out var v) ? v : null;

        public void GetProperties(object names, out object values)
        {
            values = ((IEnumerable<string>)names).Select(GetProperty).ToArray();
        }
    }

    public interface IName
    {
        object Open();
    }

    public interface IUID
    {
        object Value { get; set; }
    }

    public class UID : IUID
    {
        public object Value { get; set; }
    }

    public class UIDClass : UID { }
}
