/*
 * Manages profiles and the resources each profile may use. A profile's resource ids are stored as
 * a single comma-joined string, compressed to Base64, in one rel10_seg01xrecursos row per profile.
 * SaveRecursosAtivos replaces that row inside a transaction, and GetRecursoPerfil reverses the
 * encoding to load the matching resources. Delete removes that row before the profile itself.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.Combos;
using FenteDex.BaseModels.Seguranca.Lists;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Seguranca
{
    public class PerfisRepository : RepositoryBase<Perfil>
    {
        private object GetRecursoPerfil(Guid perfilid)
        {
            var cmdText = string.Concat(
                "SELECT * FROM rel10_seg01xrecursos WHERE ",
                $@"seg01_id = '{perfilid}'"
            );

            // Dapper maps the first column of the first row to a string and gives null when no row
            // exists, which leads to the null return below.
            var recursos = QueryFirstOrDefault<string>(cmdText);
            if (!string.IsNullOrEmpty(recursos))
            {
                // Reverses SaveRecursosAtivos: decompress, split on commas, then parse each piece
                // as a Guid; a piece that is not a Guid makes Guid.Parse throw once the sequence
                // is enumerated.
                var recursosLista = recursos.DecompressFromBase64().Split(",").Select(x => Guid.Parse(x));

                var query = ModelContext.Recursos
                    .Where(x => recursosLista.Contains(x.Id))
                    .Select(x => new
                    {
                        x.CorIconeStack,
                        x.Icone,
                        x.IconeStack,
                        x.Id,
                        x.Ordem,
                        x.RecursoId,
                        x.Tipo,
                        x.Titulo,
                        x.Url,
                    });

                // The projection is returned unexecuted, so the database is queried only when the
                // caller enumerates it.
                return query;
            }

            return null;
        }
            

        public List<PerfilCombo> GetComboPerfisAtivos()
        {
            var query = Get(x => !x.Desativado);

            // Gives null rather than an empty list when no profile is active; the filter is
            // evaluated once for Any and again for the projection.
            return query.Any() ?
                query.Select(e => new PerfilCombo
                {
                    Id = e.Id.ToString(),
                    Nome = e.Nome
                }).ToList() : null;
        }

        public override object AddOrUpdate(Perfil entity)
        {
            // New profiles get their key here, so the base call never receives an empty Id.
            if (entity.Id == Guid.Empty)
                entity.Id = Guid.NewGuid();

            return base.AddOrUpdate(entity);
        }

        public override bool Delete(string id)
        {
            using (var dbTrans = ModelContext.Database.BeginTransaction())
            {
                // This fixed id is refused before any lookup, and the comparison ignores case so
                // any casing of the same Guid text is caught.
                if (string.Equals("A73F37DF-A0A2-4507-BC20-A326A99F0281", id, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("Não é possível excluir o perfil ADMINISTRATOR!");

                var perfil = Find(id);
                if (perfil.Usuarios.Any())
                    throw new InvalidOperationException($@"Não é possível excluir o perfil {perfil.Nome.ToUpper()}! Existem usuários relacionados a ele");

                var parameters = new DynamicParameters();
                parameters.Add("id", id);

                var cmdText = string.Concat(
                    "DELETE FROM rel10_seg01xrecursos WHERE ",
                    "seg01_id = @id "
                );

                // The relation row is deleted before the profile, and only Commit keeps both
                // deletes; an exception leaves the using block and discards them.
                ExecuteSqlCommand(cmdText, CommandType.Text, parameters);
                var response = base.Delete(id);
                dbTrans.Commit();

                return response;
            }
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is read; text that is not a Guid gives null instead of throwing.
            if (Guid.TryParse(keyValues[0].ToString(), out Guid perfilId))
            {
                return ModelContext.Perfis
                    .Where(x => x.Id == perfilId)
                    .Select(x => new
                    {
                        x.Admin,
                        x.Desativado,
                        x.Id,
                        x.Nome,
                    })
                    .FirstOrDefault();
            }

            return null;
        }

        public bool SaveRecursosAtivos(RecursosAtivos recursosAtivos)
        {
            using (var dbTrans = ModelContext.Database.BeginTransaction())
            {
                var perfil = ModelContext.Perfis.FirstOrDefault(x => x.Id == recursosAtivos.Id);
                if (perfil == null)
                    throw new Exception($@"O perfil informado não existe! Id ({recursosAtivos.Id}");

                var cmdText = string.Concat(
                    "DELETE FROM rel10_seg01xrecursos WHERE ",
                    $@"seg01_id = '{recursosAtivos.Id}' "
                );

                ExecuteSqlCommand(cmdText);

                // Example: resources g1 and g2 become "g1,g2", which is compressed and stored as
                // one value that GetRecursoPerfil splits on the same comma.
                var recursos = string.Join(",", recursosAtivos.Recursos);

                cmdText = string.Concat(
                    "INSERT INTO rel10_seg01xrecursos (seg01_id, rel10_recursos) ",
                    $@"VALUES ('{recursosAtivos.Id}'",
                    ",'", recursos.CompressToBase64(), "')"
                );

                ExecuteSqlCommand(cmdText);
                dbTrans.Commit();
            }

            return true;
        }
    }
}
