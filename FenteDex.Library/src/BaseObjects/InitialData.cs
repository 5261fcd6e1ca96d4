/*
 * Data-only container that pairs a table name and a version string with a list of entities of a
 * single EntityBase type.
 */
using System.Collections.Generic;

namespace FenteDex.Library.BaseObjects
{
    public class InitialData<T> where T : EntityBase
    {
        public string Table { get; set; }
        public string Version { get; set; }
        
        public List<T> Data { get; set; }
    }
}
