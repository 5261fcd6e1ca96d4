/*
 * Places a dashboard component for one company and user at a column and row position, holding the
 * string and Guid keys beside the related DashboardComponente, Entidade and Usuario objects.
 */
using System;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL07_SIS12xENT01xSEG02 : EntityBase
    {
        public string DashboardComponenteId { get; set; }
        public Guid EmpresaId { get; set; }
        public Guid UsuarioId { get; set; }
        public int Coluna { get; set; }
        public int Linha { get; set; }

        public virtual DashboardComponente DashboardComponente { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Usuario Usuario { get; set; }
    }
}
