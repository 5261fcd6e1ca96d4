/*
 * Two list row shapes in one namespace: EstoqueList mirrors the Estoque settings with the company
 * shown by name, and EstoqueDetalheList gives capacity and current stock for each volume.
 */
using FenteDex.Library.BaseObjects;
using System;


namespace FenteDex.BaseModels.Estoques.Lists
{
    public class EstoqueList : ListBase
    {
        public string Id { get; set; }
        public string Codigo { get; set; }
        public bool Combustivel { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string Empresa { get; set; }
        public Guid EmpresaId { get; set; }
        public bool PadraoEntrada { get; set; }
        public bool PadraoSaida { get; set; }
    }
}


namespace FenteDex.BaseModels.Estoques.Lists
{
    public class EstoqueDetalheList : ListBase
    {
        public string Id { get; set; }
        /// <summary>
        /// Capacidade and EstoqueAtual are double and VolumeId a string, unlike the decimal and
        /// Guid fields on EstoqueVolume.
        /// </summary>
        public double Capacidade { get; set; }
        public double EstoqueAtual { get; set; }
        public string Numero { get; set; }
        public string Tanque { get; set; }
        public string VolumeId { get; set; }
    }
}
