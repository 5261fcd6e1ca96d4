/*
 * TokenAutorizacaoList is a row shape for listing authorizations, giving authorizer, operator and
 * user both as keys and as names, with the key text, time and origin. OperadorId is nullable, so a
 * row may have no operator.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class TokenAutorizacaoList : ListBase
    {
        public long Id { get; set; }
        public string AutorizadorId { get; set; }
        public string AutorizadorNome { get; set; }
        public string ChaveAutorizacao { get; set; }
        public DateTime DataHora { get; set; }
        public Guid? OperadorId { get; set; }
        public string OperadorNome { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public Guid UsuarioId { get; set; }
        public string UsuarioNome { get; set; }
    }

}
