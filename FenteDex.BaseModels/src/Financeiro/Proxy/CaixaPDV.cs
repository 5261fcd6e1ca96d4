using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Combustiveis.Proxy;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Caixa PDV aberto por um operador, com a flag de fechamento cego e os bicos que pertencem ao
    /// terminal.
    /// </summary>
    public class CaixaPDV : EntityProxyBase
    {
        /// <summary>
        /// Id do caixa pdv vindo da tabela de "CaixaPdv" no sql server
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Data e hora da abertura do caixa pdv
        /// </summary>
        public DateTime DataHoraAbertura { get; set; }

        /// <summary>
        /// Flag de fechamento cego no caixa pdv
        /// </summary>
        public bool FechamentoCego { get; set; }

        /// <summary>
        /// Id da conta corrente do operador que irá operar o caixa pdv
        /// </summary>
        public int OperadorContaCorrenteId { get; set; }

        /// <summary>
        /// Mesmo OperadorContaCorrenteId porém só que agora tipo string
        /// </summary>
        public string OperadorCodigo { get; set; }

        /// <summary>
        /// Id do funcionario do qual está realizando a abertura do caixa pdv
        /// </summary>
        public Guid OperadorId { get; set; }

        /// <summary>
        /// Matricula do operador/funcionario que está operando o PDV
        /// </summary>
        public string OperadorMatricula { get; set; }

        /// <summary>
        /// Nome do operador que está operando o PDV
        /// </summary>
        public string OperadorNome { get; set; }

        /// <summary>
        /// Número do terminal
        /// </summary>
        public int PDVId { get; set; }

        /// <summary>
        /// Referencia dos bicos pertencentes ao PDV
        /// </summary>
        public IEnumerable<BicoPDV> Bicos { get; set; }
    }
}
