/*
 * A customer row for list views: the shared EntidadeListBase columns plus Limite and
 * SaldoDisponivel as doubles and the Cheque, ClienteEspecial and Requisicao flags.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class ClienteList : EntidadeListBase
    {
        public ClienteList()
        { }

        public bool Cheque { get; set; }
        public bool ClienteEspecial { get; set; }
        public double Limite { get; set; }
        public bool Requisicao { get; set; }
        public double SaldoDisponivel { get; set; }
    }
}
