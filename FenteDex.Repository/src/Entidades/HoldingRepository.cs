/*
 * Serves entities that carry the holding type. Search loads one holding by id as an anonymous
 * projection with its code, name and every type link with its block and deactivation fields;
 * ODataList passes a fixed SQL listing of non-deactivated holdings to the base OData helper;
 * GetNextCode runs a named query for the next number and formats it as a code.
 */
using Dapper;
using System;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Entidades;

public class HoldingRepository : EntidadeRepositoryBase<HoldingList> {
    public HoldingRepository() : base("HLD") {
    }

    public override object Search(Guid? empresaid, params object[] keyValues) {
        // The first key must be a GUID string: Guid.Parse throws otherwise, and a null key throws
        // before parsing.
        var holdingId = Guid.Parse(keyValues[0].ToString());

        var find = from r in ModelContext.Entidades
                   where r.TiposEntidade.Any(t => t.TipoId == _typeId) && r.Id == holdingId
                   select new {
                       r.Id,
                       r.Codigo,
                       r.Nome,
                       TiposEntidade = from rp in r.TiposEntidade
                                       select new {
                                           rp.TipoId,
                                           rp.EntidadeId,
                                           rp.Bloqueado,
                                           rp.DataBloqueio,
                                           rp.DataDesativacao,
                                           rp.Desativado,
                                           rp.UsuarioBloqueioId,
                                           rp.UsuarioDesativacaoId
                                       }
                   };

        // Yields null when no holding matches the id.
        return find.FirstOrDefault();
    }

    public override ODataSource<HoldingList> ODataList(ODataQueryOptions<HoldingList> options, string empresaid, string auxiliar, string empresaAtivaId) {
        // The join keeps only entities linked to the 'HLD' type whose link is not deactivated.
        var sql =
                $@"SELECT en.ent01_id AS Id,
en.ent01_codigo AS Codigo,
en.ent01_nome AS Nome
FROM ent01_entidades en
INNER JOIN rel01_ent01xtip01 re ON re.ENT01_ID = en.ENT01_ID AND re.TIP01_ID = 'HLD'
WHERE re.rel01_desativado = 0 ";

        return ToODataSource(sql, options);
    }

    public string GetNextCode() {
        var sqlGetNextCode = ModelContext.GetSelect("NextCode_Holding");

        var nextCodeNumber = QueryFirstOrDefault<int>(sqlGetNextCode);

        // A zero result, which is also Dapper's default when no row comes back, becomes 1.
        if (nextCodeNumber == 0)
            nextCodeNumber = nextCodeNumber + 1;

        // Pads to at least two digits, so 1 gives "01" and 123 gives "123".
        return nextCodeNumber.ToString("00");
    }
}
