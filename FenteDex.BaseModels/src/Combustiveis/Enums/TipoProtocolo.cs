using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Enums
{
    /// <summary>
    /// Built from three-letter string codes rather than integers, unlike Nivel and Permissao.
    /// </summary>
    public class TipoProtocolo : Enumeration
    {
        #region LISTA DE ENUMERAÇÕES

        public static TipoProtocolo Abastecimento = new TipoProtocolo("ABS", "Abastecimento");
        public static TipoProtocolo Tanque = new TipoProtocolo("TNQ", "Tanque");

        #endregion

        #region CONSTRUTORES

        public TipoProtocolo() { }

        public TipoProtocolo(string codigo, string name) : base(codigo, name) { }

        #endregion

        #region MÉTODOS ESTÁTICOS

        /// <summary>
        /// Retorna Caso a String de acordo com suas Enumerations
        /// </summary>
        /// <param name="field">Nome da Coluna no Banco</param>
        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoProtocolo>(field);
        }

        /// <summary>
        /// Retorna uma lista com todas as enumerations
        /// </summary>
        public static List<SimpleCombo<int>> GetAll()
        {
            // Fills Codigo from Code and leaves Id unset, because these entries carry codes
            // instead of numeric values.
            return GetAll<TipoProtocolo>().Select(x => new SimpleCombo<int>()
            {
                Codigo = x.Code,
                Descricao = x.Name

            }).ToList();
        }
        #endregion
    }
}
