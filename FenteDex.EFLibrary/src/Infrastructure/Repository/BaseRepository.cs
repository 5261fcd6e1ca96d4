using System;
using System.Linq;
using FenteDex.Library.Extensions;
using System.Collections.Generic;
using FenteDex.Library.Interfaces;
using FenteDex.Library.BaseObjects;
using FenteDex.EFLibrary.BaseObjects;
using System.Linq.Expressions;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
#if NETFRAMEWORK
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
#else
using Microsoft.EntityFrameworkCore;
#endif
using System.Reflection;
using System.Linq.Dynamic.Core;
using FenteDex.Library;
using FenteDex.Library.Converters;

namespace FenteDex.EFLibrary.Infrastructure.Repository
{
    /// <summary>
    /// Generic repository over one entity set; the context comes from the base class and is shared
    /// by all operations here.
    /// </summary>
    public abstract class BaseRepository<TEntity, TContext> : CommomRepository<TContext>, IRepositoryBase<TEntity>
        where TEntity : EntityBase
        where TContext : ModelDbBase, new()
    {
        public BaseRepository(TContext modelcontext = default)
            : base(modelcontext)
        { }

        #region[Virtual]

        /// <summary>
        /// Metodo que processa o payload
        /// </summary>
        protected virtual bool DtkVerifyPayload (ref TEntity payload)
        {
            return true;
        } 

        #endregion

        /// <summary>
        /// DbSet da entidade no contexto
        /// </summary>
        protected DbSet<TEntity> DbSet => ModelContext.Set<TEntity>();

        /// <summary>
        /// Pairs of objects currently being compared by IsObjectEqual further up the call chain
        /// </summary>
        private readonly List<KeyValuePair<object, object>> _comparing = new List<KeyValuePair<object, object>>();

        /// <summary>
        /// Método responsável por comparar se uma lista e a outra são iguais
        /// </summary>
        public bool IsListEquals<T>(IEnumerable<T> firstlist, IEnumerable<T> secondlist)
        {
            // Lists of different length can never match, so this avoids the per-item key lookups.
            if (firstlist.Count() != secondlist.Count())
            {
                return false;
            }

            // Each item is matched in the second list by its primary key values rather than by
            // position, so order does not matter.
            foreach (T item in firstlist)
            {
                Type entitytype = item.GetType();
                ModelContext.GetEntityMembers(entitytype);

                var keys = ModelContext.GetPKNames(entitytype);
                // Assumes the items derive from EntityBase; the key values line up by index with
                // the key names above.
                var keyvalues = Tracker.GetPKValues(item as EntityBase);

                List<Condition> conditions = new List<Condition>();

                for (int i = 0; i < keys.Length; i++)
                {
                    conditions.Add(new Condition()
                    {
                        FieldName = keys[i],
                        Value = keyvalues[i],
                        Operator = Operator.Equal
                    });
                }

                var predicate = conditions.MakePredicate<T>();

                // Only the first match by key is compared, so duplicate keys in the second list
                // are not detected.
                var firstObject = secondlist.FirstOrDefault(predicate);

                //Verifica se encontrou o objeto, se não foi encontrado não são objetos iguais
                if (firstObject == null)
                    return false;

                if (!IsObjectEqual(item, firstObject))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifica se os objetos são iguais
        /// </summary>
        public bool IsObjectEqual<T>(T first, T second)
        {
            // Two nulls are also reported as not equal.
            if (first == null || second == null)
                return false;

            // A second object of a derived type is accepted, but not one of a base type.
            if (!first.GetType().IsAssignableFrom(second.GetType()))
                return false;

            // A pair already being compared further up the call chain is assumed equal here.
            if (_comparing.Any(p => ReferenceEquals(p.Key, first) && ReferenceEquals(p.Value, second)))
                return true;

            _comparing.Add(new KeyValuePair<object, object>(first, second));

            //Reflete as propriedades
            PropertyInfo[] properties = first.GetProperties();

            try
            {
            //Percorre as propriedades, verificando se o valor de cada propriedade é igual.
            foreach (PropertyInfo item in properties)
            {

                // Properties that are null on either side are skipped, so a null against a value
                // is treated as equal.
                if (item.GetValue(first) != null && second.GetPropertyValue(item.Name) != null)
                {

                    //Criamos um tratamento especial caso a propriedade seja uma entidade
                    //Isso é necessário, pois as aplicações não sobreescrevem o metodo .Equals
                    if (typeof(IEntityBase).IsAssignableFrom(item.PropertyType))
                    {
                        if (!GenericHelper.InvokeGenericMethod<bool>(
                            this,
                            nameof(IsObjectEqual),
                            new Type[] { item.GetValue(first).GetType() },
                            new object[] { item.GetValue(first), second.GetPropertyValue(item.Name) }))
                            return false;

                        continue;
                    }


                    //Também criamos uma verificação caso a propriedade contenha uma lista de entidades
                    if (typeof(IEnumerable<EntityBase>).IsAssignableFrom(item.PropertyType))
                    {
                        if (!GenericHelper.InvokeGenericMethod<bool>(
                                                                            this,
                                                                            nameof(IsListEquals),
                                                                            item.GetValue(first).GetType().GenericTypeArguments,
                                                                            new object[] { item.GetValue(first), second.GetPropertyValue(item.Name) }))
                            return false;

                        continue;
                    }

                    //Caso um dos objetos tenha o valor null, e o outro não não são iguais
                    if ((item.GetValue(first) != null && second.GetPropertyValue(item.Name) == null) ||
                        (item.GetValue(first) == null && second.GetPropertyValue(item.Name) != null))
                        return false;

                    //Compara os valores da propriedade entre os objetos
                    if (!item.GetValue(first).Equals(second.GetPropertyValue(item.Name)))
                    {
                        return false;
                    }
                }
            }
            }
            finally
            {
                _comparing.RemoveAt(_comparing.Count - 1);
            }

            return true;
        }

        /// <summary>
        /// Chama o ModelContext para realizar o ADD, caso não encontre registro existente ou realiza o UPDATE caso encontre o registro
        /// </summary>
        public virtual object AddOrUpdate(TEntity entity)
        {
            // Passes null for the second argument of the base AddOrUpdate.
            return base.AddOrUpdate(entity, null);
        }

        /// <summary>
        /// Retorna true or false baseado nos parametros da lista
        /// </summary>
        /// <param name="predicate">Condição de pesquisa</param>
        /// <returns>Booleano referente a existência da informação</returns>
        public virtual bool Any(Func<TEntity, bool> predicate)
        {
            try
            {
                // The delegate form makes Any run in memory after the whole table is read.
                return DbSet.Any(predicate);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Realiza o Any em outra tabela
        /// </summary>
        public virtual bool CheckValueExists<T>(string query, params object[] args) where T : EntityBase
        {
            // The query is a System.Linq.Dynamic.Core string, so it is translated to SQL.
            return ModelContext.Set<T>().Any(query, args);
        }

        /// <summary>
        /// Deleta um registro baseado em seu id
        /// </summary>
        public virtual bool Delete(string id)
        {
            try
            {
                // If no record has this id, nothing is removed and false is returned.
                var value = Find(id);

                if (value == null)
                    return false;

                DbSet.Remove(value);

                return ModelContext.SaveChanges() > 0;
            }
#if NETFRAMEWORK
            catch (DbEntityValidationException ex)
            {
                // Validation errors from every entity are joined one per line into a single
                // message.
                IEnumerable<string> erros = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);

                throw new Exception(string.Join("\n", erros));
            }
#endif
            catch (DbUpdateException ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Recebe o payload e realiza o processamento necessario
        /// </summary>
        public virtual TEntity DtkHandlePayload(string payload)
        {
            string PayloadContent = string.Empty;

            try
            {
                // Null or empty payloads yield null without touching the database.
                if (string.IsNullOrEmpty(payload))
                {
                    return default;
                }

                // The payload is expected as compressed data in Base64 holding the entity's JSON.
                PayloadContent = payload.DecompressFromBase64();

                var entity = PayloadContent.Deserializejson<TEntity>();

                if (DtkVerifyPayload(ref entity))
                    AddOrUpdate(entity);

                return entity;
            }
            catch (Exception ex)
            {
                // The decompressed JSON is logged to help diagnose failures; it stays empty if
                // decompression itself failed.
                Logger.Error(ex, $"Erro ao processar payload, segue do tipo [{typeof(TEntity).Name}], json:\n {PayloadContent}");
                throw;
            }
        }

        /// <summary>
        /// Busca o registro baseado nas chaves primárias e retorna suas informações
        /// </summary>
        /// <param name="keyValues">Valores das chaves primárias</param>
        public virtual TEntity Find(params object[] keyValues)
        {
            // Key names come from the model in declared order; keyValues must follow that same
            // order.
            var keys = ModelContext.GetPKNames(typeof(TEntity));

            for (int i = 0; i < keyValues.Length; i++)
            {
                var keyType = typeof(TEntity).GetProperty(keys[i]).PropertyType;
                // Converts each value, such as an id string, to the key property's type so
                // DbSet.Find can match it.
                keyValues[i] = keyValues[i].ParseValue(keyType);
            }

            return DbSet.Find(keyValues);
        }

        /// <summary>
        /// Buscar registro em tabela unica usando argumentos como delegate
        /// </summary>
        /// <param name="predicate">Condição de pesquisa</param>
        /// <returns>Retorna o registro da tabela buscado</returns>
        public virtual TEntity FirstOrDefault(Func<TEntity, bool> predicate)
        {
            try
            {
                // The delegate filter runs in memory over the whole table; the predicate is
                // applied twice.
                return DbSet.Where(predicate).ToList().FirstOrDefault(predicate);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Buscar todos os registros da tabela
        /// </summary>
        /// <returns>Retorn todos os registros da tabela como enumerativo </returns>
        public virtual IEnumerable<TEntity> GetAll()
        {
            try
            {
                // Enumeration is deferred, so errors from the query surface at the caller, not
                // inside this try block.
                return DbSet.AsEnumerable();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Busca baseado em uma string
        /// </summary>
        public virtual IEnumerable<TEntity> Get(string predicate, params object[] args)
        {
            try
            {
                // The string predicate is parsed by System.Linq.Dynamic.Core; parse errors are
                // caught here, but query errors are deferred.
                return DbSet.Where(predicate, args).AsEnumerable();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Buscar registro em tabela unica usando argumentos como delegate
        /// </summary>
        /// <param name="predicate">Condição de pesquisa</param>
        /// <returns>Retorna o registro da tabela buscado</returns>
        public virtual IEnumerable<TEntity> Get(Func<TEntity, bool> predicate)
        {
            try
            {
                // The delegate form loads all rows and filters in memory when enumerated.
                return DbSet.Where(predicate).AsEnumerable();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Refaz a entidade buscando valor atual direto do banco
        /// </summary>
        public virtual TEntity RefresEntry(TEntity entity)
        {
            // Overwrites unsaved changes on the entity with the current database values.
            ModelContext.Entry(entity).Reload();
            return entity;
        }

        /// <summary>
        /// Busca por uma entidade por chaves primárias
        /// </summary>
        public virtual object Search(Guid? empresaid, params object[] keyValues)
        {
            // empresaid is ignored; the search uses only the primary key values.
            return Find(keyValues);
        }

        /// <summary>
        /// Busca por uma entidade por chaves primárias
        /// </summary>
        public virtual TEntity SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            return Find(keyValues);
        }
    }
}
