using System.Collections.Generic;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Estrutura base para registros/info OData.
    /// </summary>
    /// <typeparam name="TList">Tipo de ListBase.</typeparam>
    public class ODataSource<TList> where TList : ListBase
    {
        /// <summary>
        /// Quantidade total de registro encontrados, sendo válido sem passar pelo Take.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Registros de acordo com Filtros.
        /// </summary>
        public IEnumerable<TList> Items { get; set; } = new List<TList>();
    }
}
