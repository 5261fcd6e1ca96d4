/*
 * Serves the menu and permission data of system resources, which are rows of sis01_recursos linked
 * into a tree by RecursoId, using Entity Framework for entity access and Dapper for hand-built
 * SQL. Per-user and per-profile grants are stored as compressed comma-separated Guid lists.
 * GetRecursosUsuario and GetRecursosPerfil decode those lists, and the query methods combine them
 * with admin and root checks to mark each resource allowed, denied, active or favourite. Flat
 * query results are turned into nested trees by recursive helpers that match each row's RecursoId
 * to its parent's Id. AtualizarRecursos replaces the whole resource table with a list downloaded
 * from a remote service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using Dapper;
using Newtonsoft.Json;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Sistema
{
    public class RecursosRepository : RepositoryCommom
    {
        public RecursosRepository() : base(null)
        {
        }
        /// <summary>
        /// Adds the ancestors that a filtered query left out, so that every row can hang under its
        /// parent when the tree is built. Each pass loads from the context the parents that are
        /// referenced but not present and appends copies of their fields. It recurses while
        /// references are still missing and the last pass found something. For example, if C points
        /// to B, which is absent, pass one loads B; if B points to A, also absent, pass two loads
        /// A. Ancestors added this way do not go through the caller's SQL filters.
        /// </summary>
        private List<Recurso> GetMissedResources(List<Recurso> recursos, string localeid)
        {
            var parentIds = recursos.Where(x => x.RecursoId.HasValue && !recursos.Any(y => y.Id == x.RecursoId)).Select(x => x.RecursoId).ToList();

            var missedParentResource = ModelContext.Recursos.Where(x => parentIds.Contains(x.Id)).ToList();
            recursos.AddRange(missedParentResource.Select(x => new Recurso {
                Icone = x.Icone,
                Id = x.Id,
                Ordem = x.Ordem,
                RecursoId = x.RecursoId,
                Tipo = x.Tipo,
                Titulo = x.Titulo,
                Url = x.Url,
            }));

            // Recomputed after the append, because newly added parents may themselves point to
            // parents that are not in the list.
            parentIds = recursos.Where(x => x.RecursoId.HasValue && !recursos.Any(y => y.Id == x.RecursoId)).Select(x => x.RecursoId).ToList();
            if (parentIds.Any() && missedParentResource.Any())
                recursos = GetMissedResources(recursos, localeid);

            return recursos;
        }
        /// <summary>
        /// Builds a tree from a flat list by taking the rows whose RecursoId equals the given
        /// parent, with null meaning roots, and recursing into each one. It mutates and returns the
        /// same RecursoList objects, and it keeps the input order within each level.
        /// </summary>
        private List<RecursoList> GetRecursoLists(IEnumerable<RecursoList> recursos, Guid? recursoId = null)
        {
            var lista = new List<RecursoList>();

            foreach (var recurso in recursos.Where(x => x.RecursoId == recursoId))
            {
                var obj = GetRecursoLists(recursos, recurso.Id);
                if (obj.Count > 0)
                {
                    recurso.Recursos = obj;
                    var countAtivo = recurso.Recursos.Count(x => x.Ativo);
                    var countAtivoPerfil = recurso.Recursos.Count(x => x.AtivoPerfil);

                    // && binds tighter than ||, so a node is indeterminate when some but not all
                    // children are active, or when any child is itself indeterminate. For example,
                    // 2 active children out of 3 gives countAtivo 2, which is not 3, so the node
                    // is indeterminate; 0 out of 3 or 3 out of 3 is not, unless a grandchild makes
                    // a child indeterminate.
                    recurso.Indeterminate = countAtivo > 0 && countAtivo != recurso.Recursos.Count || recurso.Recursos.Any(x => x.Indeterminate);
                    recurso.IndeterminatePerfil = countAtivoPerfil > 0 && countAtivoPerfil != recurso.Recursos.Count || recurso.Recursos.Any(x => x.IndeterminatePerfil);
                }
                lista.Add(recurso);
            }
            return lista;
        }
        /// <summary>
        /// The recursive CTE starts from the rows flagged somenteholding = 1 and walks upward
        /// through RecursoId to every ancestor. DISTINCT collapses ancestors that are reached from
        /// several rows, and every row comes back with Ativo 0. The flat result is then nested from
        /// the roots.
        /// </summary>
        private List<RecursoList> GetRecursosListHolding()
        {
            var sql = @"WITH RecursosPais AS (
	            SELECT 
		            0 Ativo
		            ,sr.sis01_id Id
		            ,sr.sis01_ordem Ordem
		            ,sr.sis01_recursoid RecursoId
		            ,sr.sis01_titulo Titulo
		            ,sr.sis01_somenteholding Holding
	            FROM sis01_recursos sr
	            WHERE sr.sis01_somenteholding = 1

	            UNION ALL

	            SELECT 
		            0 Ativo
		            ,sr.sis01_id Id
		            ,sr.sis01_ordem Ordem
		            ,sr.sis01_recursoid RecursoId
		            ,sr.sis01_titulo Titulo
		            ,sr.sis01_somenteholding Holding
	            FROM sis01_recursos sr
	            INNER JOIN RecursosPais rp 
	            ON sr.sis01_id = rp.RecursoId
            )
            SELECT DISTINCT
	            RecursosPais.Ativo
	            ,RecursosPais.Id
	            ,RecursosPais.Ordem
	            ,RecursosPais.RecursoId
	            ,RecursosPais.Titulo
	            ,RecursosPais.Holding
            FROM RecursosPais
            ORDER BY Ordem;
            ";
            var recursos = Query<RecursoList>(sql).ToList();

            return MontarHierarquiaRecursos(todosRecursos: recursos);
        }
        private List<RecursoList> MontarHierarquiaRecursos(List<RecursoList> todosRecursos, Guid? recursoPaiId = null)
        {
            return todosRecursos.Where(r => r.RecursoId == recursoPaiId).Select(r => new RecursoList
            {
                Ativo     = r.Ativo,
                Id        = r.Id,
                RecursoId = r.RecursoId,
                Titulo    = r.Titulo,
                Holding   = r.Holding,
                Recursos  = MontarHierarquiaRecursos(todosRecursos, r.Id) // Recursão para filhos
            }).ToList();
        }
        /// <summary>
        /// Returns true when the user's resource list must be enforced, that is, when the user is
        /// not RootId, has no secondary login and holds no admin profile in this company. The two
        /// out values are also used by callers on their own. Throws when the user id does not
        /// exist.
        /// </summary>
        private bool LimitarAosRecursosAtivos(Guid empresaid, Guid usuarioid, out bool isadmin, out bool permiteloginsecundario)
        {
            var usuario = ModelContext.Usuarios.FirstOrDefault(x => x.Id == usuarioid)
                ?? throw new InvalidOperationException(string.Format("Não foi possível encontrar os dados do usuário com ID informado! ID ({0})", usuarioid));
            isadmin = usuario.Perfis.Any(x => x.EmpresaId == empresaid && x.Perfil.Admin);
            permiteloginsecundario = usuario.PermiteLoginSecundario;

            return usuarioid != RootId && !permiteloginsecundario && !isadmin;
        }
        /// <summary>
        /// Assigns each resource's children in place and returns only the top-level nodes. A
        /// resource appears in the result only if its whole chain of ancestors is present in the
        /// input.
        /// </summary>
        private List<Recurso> OrganizeResourcesHierarchically(IEnumerable<Recurso> recursos, Guid? RecursoId = null)
        {
            var result = new List<Recurso>();

            foreach (var recurso in recursos.Where(x => x.RecursoId == RecursoId))
            {
                recurso.Recursos = OrganizeResourcesHierarchically(recursos, recurso.Id);
                result.Add(recurso);
            }
            return result;
        }
        /// <summary>
        /// Inserts all given resources in one SaveChanges inside a transaction. Any exception rolls
        /// everything back and is reported only as false.
        /// </summary>
        public bool AdicionarRecursosConfiguracao(List<Recurso> recursos)
        {
            using (var dbMastertransaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (var recurso in recursos)
                        ModelContext.Recursos.Add(recurso);

                    ModelContext.SaveChanges();
                    dbMastertransaction.Commit();
                    return true;
                }
                catch (Exception e)
                {
                    dbMastertransaction.Rollback();
                    return false;
                }
            }
        }
        /// <summary>
        /// Downloads the full resource list, sending the app version, the development flag and the
        /// holding entity id as headers. An empty body leaves the table untouched and still returns
        /// true, while an empty JSON list throws.
        /// </summary>
        public bool AtualizarRecursos(string versaoapp)
        {
            var webClient = new WebClient();
            var uri = "https://resources.example/api/v1/resources/get";

            //Versão em Desenvolvimento
            var emDesenvolvimento = false;

            //Pesquisar Entidade do Tipo Holding
            Guid? holdingid;
            // The holding is the entity whose type link is "HLD"; without one the update stops
            // here.
            holdingid = ModelContext.REL01_ENT01XTIP01.FirstOrDefault(r => r.TipoId == "HLD")?.EntidadeId
                ?? throw new Exception("Holding não localizada!");

            webClient.Headers.Clear();
            webClient.Headers.Add("EmDesenvolvimento", emDesenvolvimento ? "true" : "false");
            webClient.Headers.Add("VersaoApp", versaoapp);
            if (holdingid != null) webClient.Headers.Add("HoldingId", holdingid.ToString());

            var data = webClient.DownloadData(uri);
            var response = System.Text.Encoding.UTF8.GetString(data);

            if (!string.IsNullOrEmpty(response))
            {
                var recursos = JsonConvert.DeserializeObject<List<Recurso>>(response);
                if (recursos.Any())
                {
                    using (var dbMastertransaction = ModelContext.Database.BeginTransaction())
                    {
                        try
                        {
                            // Delete-all and bulk insert share the transaction, so a failed insert
                            // restores the previous rows instead of leaving the table empty. The
                            // error is rethrown with its full message chain.
                            ModelContext.ExecuteSqlCommand("DELETE FROM sis01_recursos", CommandType.Text, null);
                            ModelContext.BulkInsert(recursos);
                            dbMastertransaction.Commit();
                        }
                        catch (Exception e)
                        {
                            dbMastertransaction.Rollback();
                            throw new Exception(e.FullMessageException());
                        }
                    }
                }
                else
                    throw new Exception("Recursos não localizados");
            }

            return true;
        }
        /// <summary>
        /// Returns the actions of one resource, meaning its tipo 1 children, each marked Allowed
        /// for this user, or returns null when the resource has none.
        /// </summary>
        public RecursoInfo GetRecursoInfo(Guid empresaid, Guid usuarioid, Guid recursoid)
        {
            List<Guid> temporaryMasterDbResources, recursosFavoritos, recursosNegados;
            temporaryMasterDbResources = GetRecursosUsuario(empresaid, usuarioid, out recursosFavoritos, out recursosNegados);

            LimitarAosRecursosAtivos(empresaid, usuarioid, out var isAdmin, out var allowSecondaryLogin);

            // AllowSecondaryLogin is 1 for actions that permit secondary login, and otherwise
            // mirrors the user's own PermiteLoginSecundario flag.
            var sql = "SELECT DISTINCT sr.sis01_id AcaoId,0 Allowed" +
                      string.Format(",CASE WHEN sr.sis01_permiteloginsecundario = 0 THEN {0} ELSE 1 END  AllowSecondaryLogin", allowSecondaryLogin ? 1 : 0) +
                      ", sr.sis01_icone IconCss, sr.sis01_titulo Title, sr.sis01_url Url , sr.sis01_reportpath ReportPath ,sr.sis01_ordem Ordem " +
                      "FROM sis01_recursos sr " +
                      "WHERE sr.sis01_tipo = 1 " +
                      string.Format("AND sr.sis01_recursoid = '{0}' ", recursoid);

            // In DTK mode "S", rows flagged in sis01_dtkmodesdenied are left out. GetRecursos
            // applies the same filter.
            if (SystemInfo?.DTK_Modo == "S")
                sql += "AND (sr.sis01_dtkmodesdenied IS NULL OR sr.sis01_dtkmodesdenied = 0) ";

            var acoes = Query<RecursoInfoAcao>(sql);
            if (acoes.Any())
            {
                // Admin, root or an explicit grant allows an action, but a denial always wins,
                // even over admin or root.
                foreach (var acao in acoes)
                    acao.Allowed = (isAdmin || usuarioid == RootId || temporaryMasterDbResources.Contains(acao.AcaoId)) &&
                                    !recursosNegados.Contains(acao.AcaoId);

                return new RecursoInfo
                {
                    Acoes       = acoes.OrderBy(x => x.Ordem),
                    EmpresaId   = empresaid,
                    Id          = recursoid,
                    ReportPath  = acoes.FirstOrDefault().ReportPath,
                    UsuarioId   = usuarioid,
                };
            }

            return null;
        }
        /// <summary>
        /// Returns the tree of resources of the given tipo that this user may see, with favourites
        /// flagged. The SQL is built by appending one filter per condition.
        /// </summary>
        public List<Recurso> GetRecursos(string empresaid, string usuarioid, string localeid, string tipo,
            bool electron, bool holding, bool postocombustivel)
        {
            var isRoot = RootId == Guid.Parse(usuarioid);

      #region Recursos Holding (REL01_ENT01XTIP01)
      // Overwrites the holding argument: the flag is true only when the company is linked to type
      // "HLD", and false when no row matches.
      holding = QueryFirstOrDefault<bool>("SELECT 1 FROM rel01_ent01xtip01 WHERE ent01_id = @empresaid AND tip01_id = 'HLD' ", new { empresaid });
      #endregion

            // Root may pass an unparsable empresaid; the company id then stays Guid.Empty.
            var empresaId = Guid.Empty;
            if (!isRoot && !Guid.TryParse(empresaid, out empresaId))
                throw new InvalidCastException("Código de identificação da empresa inválido! (" + empresaid + ")");

            if (!Guid.TryParse(usuarioid, out var usuarioId))
                throw new InvalidCastException("Código de identificação do usuário inválido! (" + usuarioid + ")"); ;

            var recursosFavoritos = new List<Guid>();
            var temporaryMasterDbResources = GetRecursosUsuario(empresaId, usuarioId, out recursosFavoritos,
                out List<Guid> recursosNegados);

            var sql = "SELECT sr.sis01_icone Icone, sr.sis01_id Id, sr.sis01_ordem Ordem, sr.sis01_recursoid RecursoId, " +
                      "sr.sis01_tipo Tipo, sr.sis01_titulo Titulo, sr.sis01_url Url , sr.sis01_reportpath ReportPath " +
                      "FROM sis01_recursos sr " +
                      "WHERE " +
                      String.Format("sr.sis01_somenteholding = {0} ", holding ? 1 : 0);

            if (SystemInfo?.DTK_Modo == "S")
                sql += "AND (sr.sis01_dtkmodesdenied IS NULL OR sr.sis01_dtkmodesdenied = 0) ";

            if (!isRoot && LimitarAosRecursosAtivos(empresaId, usuarioId, out var isAdmin, out var allowSecondaryLogin))
            {
                // The base query already contains WHERE, so the AND branch is taken. It keeps only
                // the user's granted ids, where an empty grant list becomes IN (NULL) and matches
                // nothing, and removes the denied ids.
                sql += !sql.Contains("WHERE") ? " WHERE " : " AND sr.sis01_id IN (" + (temporaryMasterDbResources.Any() ? string.Join(",", temporaryMasterDbResources.Select(x => string.Format("'{0}'", x))) : "NULL") + ") " +
                 (recursosNegados.Any() ? "AND sr.sis01_id NOT IN (" + string.Join(",", recursosNegados.Select(x => string.Format("'{0}'", x))) + ")" : "") +
                      "  ";
            }

            if (!electron)
            {
                sql += !sql.Contains("WHERE") ? " WHERE " : " AND ";
                sql += "sr.sis01_somenteelectron = 0 ";
            }
            if (!postocombustivel)
            {
                sql += !sql.Contains("WHERE") ? " WHERE " : " AND ";
                sql += "sr.sis01_somentepostocombustivel = 0 ";
            }

            if (!isRoot)
            {
                sql += !sql.Contains("WHERE") ? " WHERE " : " AND ";
                sql += " sr.sis01_somenteroot = '0' ";
            }

            sql += "ORDER BY sr.sis01_ordem";

            var recursos = Query<Recurso>(sql).ToList();
            // Parents are restored before favourites and the tipo filter are applied. The tree is
            // then built from resources of that tipo only, sorted by Ordem.
            recursos = GetMissedResources(recursos, localeid);
            recursos.Where(x => recursosFavoritos.Contains(x.Id)).ForEach(x => x.Favorito = true);
            recursos = OrganizeResourcesHierarchically(recursos.Where(x => x.Tipo == tipo).OrderBy(x => x.Ordem));

            return recursos;
        }
        /// <summary>
        /// Builds the checkbox tree used to edit the grants of a profile, with tipo "P" and id a
        /// profile id, or of a user, with tipo "U" and id a user id. Ativo marks what is granted,
        /// and AtivoPerfil marks what the profile gives.
        /// </summary>
        public List<RecursoList> GetRecursosList(Guid empresaid, string tipo, Guid id, string localeid, Guid perfilid, bool holding = false)
        {
            // Invalid input yields an empty list instead of an exception. The tipo test is a
            // substring check on "P;U".
            if (empresaid == Guid.Empty || id == Guid.Empty || string.IsNullOrEmpty(tipo) || !"P;U".Contains(tipo))
                return new List<RecursoList>();

            var favoritos = new List<Guid>();
            var perfilRecursos = new List<Guid>();
            var recursos = new List<Guid>();
            var recursosNegados = new List<Guid>();
            var temAlgum = false;
            Perfil perfil = null;

       var sql = "SELECT 0 Ativo ,1 AtivoPerfil ,Id,0 Indeterminate ,0 IndeterminatePerfil ,Holding ,isParent ,Ordem ,RecursoId ,Titulo ,NULL PerfilId " +
                      "FROM View_List_Recursos vlr WHERE " + String.Format("Holding = {0} ", holding ? 1 : 0)+ " ORDER BY Ordem";

            switch (tipo)
            {
                // For a profile, perfilRecursos stays empty, so AtivoPerfil is true only when the
                // profile is admin.
                case "P":
                    perfil = ModelContext.Perfis.FirstOrDefault(x => x.Id == id);
                    recursos = GetRecursosPerfil(perfil, holding);
                    break;
                case "U":
                    var usuario = ModelContext.Usuarios.FirstOrDefault(x => x.Id == id)
                        ?? throw new Exception(string.Format("Não foi possível obter as informações do usuario.({0})", id));
                    // Uses the user's link to this profile in this company. If there is none, the
                    // profile is loaded directly and temAlgum forces the profile's grants to
                    // replace the user's own.
                    perfil = usuario.Perfis.FirstOrDefault(x => x.EmpresaId == empresaid && x.PerfilId == perfilid)?.Perfil;
                    if (perfil == null)
                    {
                        // caso o usuario não tenha um relacionamento com o perfil informado e tenha o login secundario habilitado
                        temAlgum = true;
                        perfil = ModelContext.Perfis.FirstOrDefault(x => x.Id == perfilid);
                    }

                    if (perfil == null)
                        throw new Exception(string.Format("Não foi possível obter as informações do perfil.({0})", perfilid));

                    perfilRecursos = GetRecursosPerfil(perfil, holding);

                    recursos = GetRecursosUsuario(empresaid, usuario.Id, out favoritos, out recursosNegados);
                    // A user with no grants of their own falls back to the profile's grants.
                    if (!recursos.Any() || temAlgum)
                        recursos = perfilRecursos;

                    break;
            }

            var lista = Query<RecursoList>(sql);
            foreach (var recurso in lista)
            {
                recurso.Ativo = recursos.Contains(recurso.Id) && !recursosNegados.Contains(recurso.Id);
                recurso.AtivoPerfil = perfil.Admin || perfilRecursos.Contains(recurso.Id);
                // Indeterminate is still the 0 from the query at this point, because
                // GetRecursoLists computes it afterwards, so this state follows Ativo.
                recurso.CheckboxState = recurso.Indeterminate ? "indeterminate" : (recurso.Ativo ? "check" : "uncheck");
                recurso.Favorito = favoritos.Contains(recurso.Id);
                recurso.PerfilId = perfilid.ToString();
            }

            var listaRecursos = GetRecursoLists(lista);

            // When holding is requested and the view returns no rows, the list falls back to the
            // tree of holding-only resources and their ancestors.
            if (listaRecursos.Count == 0 & holding)
                return GetRecursosListHolding();

            return listaRecursos;
        }
        /// <summary>
        /// An admin profile gets every resource id that matches the holding flag. Any other profile
        /// gets its stored list, which is decompressed from Base64 and split on commas; for example
        /// "a,b" gives two Guids. A missing or empty value gives an empty list, and a malformed
        /// entry makes Guid.Parse throw.
        /// </summary>
        public List<Guid> GetRecursosPerfil(Perfil perfil, bool holding = false)
        {
            var sql = "";
            if (perfil.Admin)
            {
                sql = "SELECT sr.sis01_id FROM sis01_recursos sr WHERE " +
                          String.Format("sr.sis01_somenteholding = {0} ", (holding ? 1 : 0));
                return Query<Guid>(sql).ToList();
            }

            sql = "SELECT rsxr.rel10_recursos FROM rel10_seg01xrecursos rsxr WHERE " +
                      String.Format(" rsxr.seg01_id = '{0}'", perfil.Id);
            var compressedValue = QueryFirstOrDefault<string>(sql);

            if (!string.IsNullOrEmpty(compressedValue))
                return compressedValue.DecompressFromBase64().Split(",").Select(x => Guid.Parse(x)).ToList();

            return new List<Guid>();
        }
        /// <summary>
        /// Reads the single grant row for this company and user, which holds three compressed
        /// lists: granted, favourite and denied. The out lists are never null. Favourites and
        /// denials are filled even when the granted list is empty, and the result is empty when
        /// there is no row.
        /// </summary>
        public List<Guid> GetRecursosUsuario(Guid empresaid, Guid usuarioid, out List<Guid> recursosfavoritos, out List<Guid> recursosnegados)
        {
            recursosfavoritos = new List<Guid>();
            recursosnegados = new List<Guid>();

            var sql = "SELECT rsxxr.ent01_empresaid EmpresaId, rsxxr.seg02_id UsuarioId, rsxxr.rel12_recursos Recursos, " +
                           "rsxxr.rel12_recursosfavoritos RecursosFavoritos, rsxxr.rel12_recursosNegados RecursosNegados " +
                           "FROM rel12_seg02xent01xrecursos rsxxr WHERE " +
                           String.Format("ent01_empresaid = '{0}' ", empresaid) +
                           String.Format("AND rsxxr.seg02_id  = '{0}'", usuarioid);
            var item = QueryFirstOrDefault<REL12_ENT01XSEG02XRecursos>(sql);
            if (item != null)
            {
                var stringValue = item.RecursosFavoritos.DecompressFromBase64();
                if (!string.IsNullOrEmpty(stringValue))
                    recursosfavoritos = stringValue.Split(",").Select(x => Guid.Parse(x)).ToList();

                stringValue = item.RecursosNegados.DecompressFromBase64();
                if (!string.IsNullOrEmpty(stringValue))
                    recursosnegados = stringValue.Split(",").Select(x => Guid.Parse(x)).ToList();

                stringValue = item.Recursos.DecompressFromBase64();
                if (!string.IsNullOrEmpty(stringValue))
                    return stringValue.Split(",").Select(x => Guid.Parse(x)).ToList();
            }

            return new List<Guid>();
        }
        public string GetReportPath(string value)
        {
            // Matches URLs that end with the value, and returns the report path of the first match
            // or null.
            var sql = "SELECT sr.sis01_reportpath FROM dbo.sis01_recursos sr WHERE sr.sis01_url LIKE '%' + @value;";
            return QueryFirstOrDefault<string>(sql, new { value });
        }
        /// <summary>
        /// Checks access by exact URL and throws when no resource has that URL. Root or an explicit
        /// grant allows the resource, unless it is denied. Admin status is not consulted here,
        /// unlike in GetRecursoInfo.
        /// </summary>
        public bool RecursoPermitido(Guid empresaId, Guid usuarioId, string recursoUrl)
        {
            var sql = "SELECT rec.sis01_id FROM sis01_recursos rec WHERE rec.sis01_url = @recursoUrl";
            var recursoId = QueryFirstOrDefault<Guid?>(sql, new { recursoUrl })
                ?? throw new Exception("Recurso não localizado");

            if (recursoId != Guid.Empty)
            {
                var temporaryMasterDbResources = GetRecursosUsuario(empresaId, usuarioId, out var recursosFavoritos,
                    out var recursosNegados);

                return (usuarioId == RootId || temporaryMasterDbResources.Contains(recursoId)) && !recursosNegados.Contains(recursoId);
            }

            return false;
        }
    }
}
