/*
 * Carries a company's configuration as a single object: code, legal and trade names, the holding
 * it belongs to, a business activity id, an active flag and a flag for automatic cash open and
 * close. Its e-mails, addresses, phones and Recurso entries are held as lists. It holds data only
 * and defines no behavior.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
    public class EmpresaConfiguracao : EntityBase
    {
        public Guid Id { get; set; }
        public bool AberFechAutoCaixaTesouraria { get; set; }
        public bool Ativado { get; set; }
        public string Codigo { get; set; }
        public List<Email> Emails { get; set; }
        public List<Endereco> Enderecos { get; set; }
        public Guid HoldingId { get; set; }
        public string HoldingNome { get; set; }
        public string Nome { get; set; }
        public string NomeFantasia { get; set; }
        public int RamoAtividadeId { get; set; }
        public List<Recurso> Recursos { get; set; }
        public List<Telefone> Telefones { get; set; }
    }
}
