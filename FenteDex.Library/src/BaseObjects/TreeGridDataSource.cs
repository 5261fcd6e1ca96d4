using System.Collections.Generic;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Estrutura base para registros/info das Trees.
    /// </summary>
    /// <typeparam name="TList">Tipo de ListBase.</typeparam>
    public class TreeGridDataSource<TList> where TList : ListBase
    {
        /// <summary>
        /// Quantidade total de registro encontrados, sendo válido sem passar pelo Take.
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// Registros de acordo com Filtros.
        /// </summary>
        public IEnumerable<TList> result { get; set; } = new List<TList>();
    }
}
