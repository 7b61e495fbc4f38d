/*
 * Groups a list of PropertyInfo with a list of index objects, both created empty so callers can
 * append immediately.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Services.Helpers {
    public class PathProperties {
        public PathProperties() {
            Info = new List<PropertyInfo>();
            PropertyIndex = new List<object>();
        }

        public IList<PropertyInfo> Info { get; set; }
        public IList<object> PropertyIndex { get; set; }
    }
}
