using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Representa um evento registrado pelo operador no decorrer do expediente.
    /// </summary>
    public class CaixaLogEvento : EntityProxyBase
    {
        /// <summary>
        /// ID sequencial do evento.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// ID do log do caixa que ocorreu este evento.
        /// </summary>
        public int CaixaLogId { get; set; }

        /// <summary>
        /// Data e hora do evento.
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Descrição histórica do evento. Ex., nas abertura grava a descrição "Abertura", etc... 
        /// </summary>
        public string Historico { get; set; }

        /// <summary>
        /// Indica se selecionou na grid para excluir.
        /// </summary>
        public bool Selecionado { get; set; }

        /// <summary>
        /// ID do tipo do evento.
        /// </summary>
        public string TipoId { get; set; }

        /// <summary>
        /// Tipo do evento.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// ID da origem que originou esse evento. Ex., número da venda se origem for pista, na propriedade ContatoId.
        /// </summary>
        public string OrigemId { get; set; }

        /// <summary>
        /// ID do usuário que realizou o evento.
        /// </summary>
        public Guid UsuarioId { get; set; }

        /// <summary>
        /// Nome do usuário que realizou o evento.
        /// </summary>
        public string Usuario { get; set; }
    }
}
