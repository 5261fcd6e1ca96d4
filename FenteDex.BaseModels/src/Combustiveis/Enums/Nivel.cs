/*
 * Defines the fifteen card levels as Enumeration instances with integer values 1 to 15 and display
 * names. ToCaseWhen maps an id string to its description with a hand-written switch, ToSqlCaseWhen
 * hands a column name to the base class's generic builder, and GetAll turns the instances into
 * combo rows. The switch repeats the same texts as the static fields, so a name or value changed
 * in one place must also be changed in the other, or the two lookups will disagree.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Enums
{
    public class Nivel : Enumeration
    {
        #region LISTA DE ENUMERAÇÕES

        /// <summary>
        /// The instances are public static fields that are not readonly, so any code can reassign
        /// them.
        /// </summary>
        public static Nivel TagVeiculo = new Nivel(1, "TAG Veículo");
        public static Nivel TagMaquinaLavar = new Nivel(2, "TAG Máquina de Lavar");
        public static Nivel Reservado = new Nivel(3, "Reservado");
        public static Nivel ClienteNivel1 = new Nivel(4, "Cliente Nível 1");
        public static Nivel ClienteNivel2 = new Nivel(5, "Cliente Nível 2");
        public static Nivel ClienteNivel3 = new Nivel(6, "Cliente Nível 3");
        public static Nivel FuncionarioNivel1 = new Nivel(7, "Funcionário Nível 1");
        public static Nivel FuncionarioNivel2 = new Nivel(8, "Funcionário Nível 2");
        public static Nivel FuncionarioNivel3 = new Nivel(9, "Funcionário Nível 3");
        public static Nivel FuncionarioNivel4 = new Nivel(10, "Funcionário Nível 4");
        public static Nivel FuncionarioNivel5 = new Nivel(11, "Funcionário Nível 5");
        public static Nivel FuncionarioNivel6 = new Nivel(12, "Funcionário Nível 6");
        public static Nivel GerenteNivel1 = new Nivel(13, "Gerente Nível 1");
        public static Nivel GerenteNivel2 = new Nivel(14, "Gerente Nível 2");
        public static Nivel ControleTotal = new Nivel(15, "Controle Total");

        #endregion

        #region CONSTRUTORES

        /// <summary>
        /// The parameterless constructor leaves value and name to the base class defaults.
        /// </summary>
        public Nivel() { }

        public Nivel(int value, string name) : base(value, name) { }

        #endregion

        #region MÉTODOS ESTÁTICOS

        /// <summary>
        /// Converte o enum em string para seu respectivo valor
        /// </summary>
        /// <param name="id">Valor do ID que será retornado a descrição</param>
        public static string ToCaseWhen(string id)
        {
            // Matches the exact decimal text only: "7" gives "Funcionário Nível 1", but "07", "
            // 7", "16" or null match no case and return an empty string.
            switch (id)
            {
                case "1":  return "TAG Veículo";
                case "2":  return "TAG Máquina de Lavar";
                case "3":  return "Reservado";
                case "4":  return "Cliente Nível 1";
                case "5":  return "Cliente Nível 2";
                case "6":  return "Cliente Nível 3";
                case "7":  return "Funcionário Nível 1";
                case "8":  return "Funcionário Nível 2";
                case "9":  return "Funcionário Nível 3";
                case "10": return "Funcionário Nível 4";
                case "11": return "Funcionário Nível 5";
                case "12": return "Funcionário Nível 6";
                case "13": return "Gerente Nível 1";
                case "14": return "Gerente Nível 2";
                case "15": return "Controle Total";
            }

            return string.Empty;
        }        

        /// <summary>
        /// Retorna Caso a String de acordo com suas Enumerations
        /// </summary>
        /// <param name="field">Nome da Coluna no Banco</param>
        public static string ToSqlCaseWhen(string field)
        {
            // The CASE text comes from the base class's generic ToSqlCaseWhen, not from the switch
            // above.
            return ToSqlCaseWhen<Nivel>(field);
        }

        public static List<SimpleCombo<string>> GetAll()
        {
            // Turns each instance's integer Value into a string Id, so 13 becomes "13", the same
            // form ToCaseWhen accepts.
            return GetAll<Nivel>().Select(x => new SimpleCombo<string>()
            {
                Id = x.Value.ToString(),
                Descricao = x.Name

            }).ToList();
        }   
        #endregion
    }
}
