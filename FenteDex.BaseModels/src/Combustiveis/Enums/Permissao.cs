/*
 * Defines six card permissions as Enumeration instances with integer values 1 to 6, plus the same
 * string lookup, SQL CASE builder and combo list as Nivel. The descriptions are typed twice, once
 * in the fields and once in the switch, so both places must be kept in step.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Enums
{
    public class Permissao : Enumeration
    {
        #region LISTA DE ENUMERAÇÕES

        public static Permissao Reservado = new Permissao(1, "Reservado");
        /// <summary>
        /// Value 2's text is "Libera Bombas" while the field named LiberaBombas (value 4) has the
        /// combined text, so choose an entry by its value and text rather than by the similarity of
        /// the field names.
        /// </summary>
        public static Permissao LiberarBombas = new Permissao(2, "Libera Bombas");
        public static Permissao RespeitaTurnos = new Permissao(3, "Respeita Turnos");
        public static Permissao LiberaBombas = new Permissao(4, "Libera Bombas / Respeita Turnos");
        public static Permissao LigaMaquinaLavar = new Permissao(5, "Liga Máquina de Lavar");
        public static Permissao LiberarBombasLigaMaquina = new Permissao(6, "Libera Bombas / Liga Máquina de Lavar");

        #endregion

        #region CONSTRUTORES

        public Permissao() { }

        public Permissao(int value, string name) : base(value, name) { }

        #endregion

        #region MÉTODOS ESTÁTICOS

        /// <summary>
        /// Converte o enum em string para seu respectivo valor
        /// </summary>
        /// <param name="id">Valor do ID que será retornado a descrição</param>
        public static string ToCaseWhen(string id)
        {
            // Only "1" to "6" are recognized; any other text, including null or padded digits,
            // returns an empty string.
            switch (id)
            {
                case "1": return "Reservado";
                case "2": return "Libera Bombas";
                case "3": return "Respeita Turnos";
                case "4": return "Libera Bombas / Respeita Turnos";
                case "5": return "Liga Máquina de Lavar";
                case "6": return "Libera Bombas / Liga Máquina de Lavar";
            }

            return string.Empty;
        }        

        /// <summary>
        /// Retorna Caso a String de acordo com suas Enumerations
        /// </summary>
        /// <param name="field">Nome da Coluna no Banco</param>
        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<Permissao>(field);
        }

        public static List<SimpleCombo<string>> GetAll()
        {
            // Value becomes a string Id, for example 5 becomes "5", matching the keys ToCaseWhen
            // accepts.
            return GetAll<Permissao>().Select(x => new SimpleCombo<string>()
            {
                Id = x.Value.ToString(),
                Descricao = x.Name

            }).ToList();
        }
        #endregion
    }
}
