/*
 * Links a document type to an entity type by their string keys and holds the related TPDocumento
 * and TPEntidade objects.
 */
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL04_TIP01xTIP02 : EntityBase
    {
        public string TipoDocumentoId { get; set; }
        public string TipoEntidadeId { get; set; }

        public virtual TPDocumento TipoDocumento { get; set; }
        public virtual TPEntidade TipoEntidade { get; set; }
    }
}
