/*
 * Holds a transaction outcome as plain properties: card, network, NSU, authorization, messages,
 * installments and amounts, with the amount under Valor rather than ValorTransacionado. It has no
 * behaviour and no Clone.
 */
using System;

namespace FenteDex.Helpers.TEF.DataObjects
{
    public class TefDataResponse
    {
        public string Administradora { get; set; }

        public string Aut { get; set; }

        public string CartaoTipo { get; set; }

        public DateTime? DataHora { get; set; }

        public string IdControle { get; set; }

        public string MessageUser { get; set; }

        public string MessageError { get; set; }

        public string NomeCartao { get; set; }

        public string Nsu { get; set; }

        public int Parcelas { get; set; }

        public string Rede { get; set; }

        public string Retorno { get; set; }

        public int TamanhoLinha { get; set; }

        public double Valor { get; set; }

        public double ValorDesconto { get; set; }
    }
}
