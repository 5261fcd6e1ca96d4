/*
 * Row for a commission-campaign list, with validity dates, company, disable flags, the two
 * retroactive-rate options and a Selecionado mark.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class CampanhaComissionamentoList : ListBase
    {
        public int Id { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public bool Desativado { get; set; }
        public bool DesativarCondicoes { get; set; }
        public Guid EmpresaId { get; set; }
        public string Nome { get; set; }
        public bool RetroagirMaiorTaxaComissao { get; set; }
        public bool RetroagirVendasAnteriorPrimeiraMeta { get; set; }
        public bool Selecionado { get; set; }
    }
}
