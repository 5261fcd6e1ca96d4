/*
 * Holds the connection details for a database to synchronize with. It has the same fields as
 * Importacao, but adds a CNPJ and has no program code.
 */
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Sistema.Importacao
{
    public class SincronizacaoDados : EntityProxyBase
    {

        public string Id { get; set; }

        public string Empresa { get; set; }

        public string Servidor { get; set; }

        public string CNPJ { get; set; }

        /// <summary>
        /// The port is kept as text here, as it is in Importacao.
        /// </summary>
        public string Porta { get; set; }

        public string Usuario { get; set; }

        public string Senha { get; set; }

        public string BancoDados { get; set; }

    }
}
