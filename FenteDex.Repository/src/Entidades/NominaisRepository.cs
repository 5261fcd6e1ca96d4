/*
 * Registers a nominal customer under type code "NML" only when no entity already has its code. The
 * code is stripped of special characters, trimmed and looked up. When it is absent, a new entity
 * is built with a type link to the given parent and an optional principal address, then saved
 * through AddOrUpdate. Existing entities are never updated.
 */
using System;

using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFModel;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Entidades
{
    public class NominaisRepository : EntidadeRepositoryBase<NominalList>
    {
        #region Construtores

        public NominaisRepository()
            : base("NML")
        {
        }

        public NominaisRepository(ModelDb modelcontext = null)
            : base("NML", modelcontext)
        {
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Errors never reach the caller. Any exception, such as Guid.Parse rejecting parentid, is
        /// logged and swallowed, and an invalid nominal also just returns.
        /// </summary>
        public void Handle(Nominal nominal, string parentid)
        {
            try
            {
                if (!nominal.IsValid()) { return; }

                // The normalized code is used both for the lookup and as the stored Codigo, so
                // later lookups compare the same form.
                var codigo = nominal.Codigo.RemoveSpecialChars().Trim();

                var entidade = FindByCodigo(codigo);

                if (entidade == null)
                {
                    var entidadeId = Guid.NewGuid();

                    // The id is generated up front because the type link and the address must
                    // carry it before the save. DataCadastro uses local time, and the registering
                    // user comes from UserId.
                    entidade = new Entidade
                    {
                        Codigo = codigo,
                        DataCadastro = DateTime.Now,
                        Id = entidadeId,
                        Nome = nominal.Nome,
                        TiposEntidade = new System.Collections.Generic.List<REL01_ENT01XTIP01>
                        {
                            new REL01_ENT01XTIP01
                            {
                                EntidadeId = entidadeId,
                                EntidadeParentId = Guid.Parse(parentid),
                                TipoId = _typeId
                            }
                        },
                        UsuarioCadastroId = UserId.Value
                    };

                    // The address is copied field by field and marked Principal only when present
                    // and valid. Otherwise the entity is saved with no address list.
                    if (nominal.Endereco != null && nominal.Endereco.IsValid())
                    {
                        entidade.Enderecos = new System.Collections.Generic.List<Endereco>
                        {
                            new Endereco
                            {
                                Bairro = nominal.Endereco.Bairro,
                                Cep = nominal.Endereco.Cep,
                                CidadeId = nominal.Endereco.CidadeId,
                                Complemento = nominal.Endereco.Complemento,
                                Logradouro = nominal.Endereco.Logradouro,
                                Numero = nominal.Endereco.Numero,
                                EntidadeId = entidadeId,
                                InscricaoEstadual = nominal.Endereco.InscricaoEstadual,
                                InscricaoMunicipal = nominal.Endereco.InscricaoMunicipal,
                                Lote = nominal.Endereco.Lote,
                                Quadra = nominal.Endereco.Quadra,
                                Principal = true
                            }
                        };
                    }

                    AddOrUpdate(entidade);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Erro ao tentar gravar cliente nominal (MNL)", ex);
            }
        }
        #endregion
    }
}
