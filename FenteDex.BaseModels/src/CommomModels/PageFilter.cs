using System;

namespace FenteDex.BaseModels.CommomModels
{
    /// <summary>
    /// Filtro de página dos mantenedores (Sistema.CommomController.GetAllPageSync).
    /// </summary>
    public class PageFilter
    {
        public Guid EmpresaId { get; set; }
    }
}
