/*
 * Links a PDV to a RedeTEF by int keys, with three path strings and a bit-map string, and supplies
 * SQL reading those six columns from dbo.rel06_cad05xaux13.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL06_CAD05xAUX13 : EntityBase
    {
        public int PdvId { get; set; }
        public int RedeTefId { get; set; }
        public string Caminho_GerenciadorPadrao { get; set; }
        public string Caminho_Req { get; set; }
        public string Caminho_Resp { get; set; }
        public string TipoCartoes_MapaBit { get; set; }

        public virtual PDV Pdv { get; set; }
        public virtual RedeTEF RedeTef { get; set; }

        public static string GetSqlQuery()
        {
            // Aliases each column to its property name with no join or filter. Every table row is
            // returned, and no columns are selected for the Pdv or RedeTef objects.
            return $@"SELECT rc.cad05_id PdvId, rc.aux13_id RedeTefId, rc.rel06_gerenciadorpadrao Caminho_GerenciadorPadrao, rc.rel06_req Caminho_Req, rc.rel06_resp Caminho_Resp, rc.tip16_ids_mapabit TipoCartoes_MapaBit FROM dbo.rel06_cad05xaux13 rc ";
        }
    }
}
