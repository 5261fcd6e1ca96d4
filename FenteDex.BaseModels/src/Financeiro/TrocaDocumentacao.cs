/*
 * Carries a document exchange for a cash register (CaixaId) and company, with the informed
 * Quantidade and TotalInformado and the list of documents added. Nothing here checks that the list
 * matches the count or the total.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TrocaDocumentacao : EntityBase
    {
        public string CaixaId { get; set; }
        public Guid EmpresaId { get; set; }
        public int Quantidade { get; set; }
        public decimal TotalInformado { get; set; }
        public string TransacaoId { get; set; }
        public List<TrocaDocumentacaoItem> DocumentosAdicionados { get; set; }
    }
}
