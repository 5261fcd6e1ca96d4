/*
 * Carries one transaction between the caller and FiservDll: the caller sets inputs such as card
 * type, NSU, authorization, amount, date and product lists, and FiservDll.GetData writes the
 * outcome back. It keeps the raw response in oRetorno and overwrites Nsu, Aut, IdControle and
 * NomeCartao from it.
 */
using System;
using System.Collections.Generic;
using FenteDex.Helpers.TEF.Enums;

namespace FenteDex.Helpers.TEF.DataObjects
{
    public class TefData : ICloneable
    {
        public string Administradora { get; set; }
        public string Aut { get; set; }
        public string CartaoTipo { get; set; }
        public string CnpjEmpresa { get; set; }
        public DateTime? DataHora { get; set; }
        public string GerenciadorPadrao { get; set; }
        public string IdControle { get; set; }
        public string IdEmpresa { get; set; }
        public string IdNumeroDocumento { get; set; }
        public string IdParceiro { get; set; }
        public bool IsEnviaDadosProdutos { get; set; }
        public string MessageUser { get; set; }
        public string MessageError { get; set; }
        public string NomeCartao { get; set; }
        public string Nsu { get; set; }
        public IntPosData oRetorno { get; set; }
        public int Parcelas { get; set; }
        /// <summary>
        /// These lists have no initializer, so they are null unless set; Venda passes these
        /// instances, not copies, into the request.
        /// </summary>
        public List<string> ProdDescricao { get; set; }
        public List<string> ProdEAN { get; set; }
        public List<double> ProdQtde { get; set; }
        public List<double> ProdTotalItem { get; set; }
        public string Rede { get; set; }
        public string Retorno { get; set; }
        public int TamanhoLinha { get; set; }
        public TipoComunicacao TipoComunicacao { get; set; }
        public double ValorTransacionado { get; set; }
        public double TotalDaVenda { get; set; }
        public double ValorDesconto { get; set; }

        /// <summary>
        /// Shallow copy: the clone shares oRetorno and the product lists with the original.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
