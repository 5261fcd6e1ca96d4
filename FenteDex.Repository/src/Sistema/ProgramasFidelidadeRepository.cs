using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.ProgramaFidelidade;
using FenteDex.ProgramaFidelidadeHelpers.Abastece99.Consultas;
using FenteDex.ProgramaFidelidadeHelpers.ClubGas.Consultas;
using FenteDex.ProgramaFidelidadeHelpers.ClubPetro.Consultas;
using FenteDex.ProgramaFidelidadeHelpers.PostoAki.Consultas;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.Sistema
{
    using ProgramaFidelidade = FenteDex.BaseModels.Sistema.ProgramaFidelidade;

    /// <summary>
    /// Classe Repository para a entidade <see cref="ProgramaFidelidade "/>
    /// </summary>
    /// <seealso cref="RepositoryBase{ProgramaFidelidade}" />
    public class ProgramasFidelidadeRepository : RepositoryBase<ProgramaFidelidade>
    {
        /// <summary>
        /// Procura o registro pelas chaves setadas e retorna uma BaseModel
        /// </summary>
        /// <param name="empresaid">Identificador da empresa</param>
        /// <param name="keyValues">Lista das chaves.</param>
        /// <returns>
        /// Registro com base na entidade de filtragem
        /// </returns>
        /// <seealso cref="PrimaryKeyValueSet(string, object[])"/>
        public override Object Search(Guid? empresaid, params object[] keyValues)
        {
            // The first key is parsed as the program's row Id, and a key that is not numeric
            // throws. The result is an anonymous projection, not the entity.
            int programaFidelidadeId = int.Parse(keyValues[0].ToString());
            return ModelContext.ProgramasFidelidade.Where(e => e.Id == programaFidelidadeId)
                .Select(e => new
                {
                    e.Id,
                    e.Desativado,
                    e.CodigoValidacao,
                    e.Estabelecimento,
                    e.EmpresaId,
                    e.Key,
                    e.Nome,
                    e.ProgramaId,
                    e.Secret,
                    e.UrlWebService
                }).FirstOrDefault();
        }

        /// <summary>
        /// Carrega o Programa de Fidelidade pelo ProgramaId (Código do Programa através dos TIPOS)
        /// </summary>
        /// <param name="empresaid">Código da Empresa que o Programa de Fidelidade pertence</param>
        /// <param name="programaid">Identificador do Programa</param>
        public ProgramaFidelidade GetByProgramaId(Guid empresaid, int programaid)
        {
            var query = ProgramaFidelidade.GetSqlQuery() +
                        $"WHERE sp.ent01_empresaid = '{empresaid}' " +
                        $"AND sp.sis16_programaid = {programaid} " +
                        "AND sp.sis16_desativado = 0";

            // Returns only an active program. The result is null when none matches.
            return QueryFirstOrDefault<ProgramaFidelidade>(query);
        }

        /// <summary>
        /// Busca a lista de programas de fidelidade que estão configurados
        /// </summary>
        /// <param name="empresaid">Identificador único da empresa</param>
        public IEnumerable<ProgramaFidelidade> GetProgramasAtivos(Guid empresaid)
        {
            var query = ProgramaFidelidade.GetSqlQuery() +
                        $"WHERE sp.ent01_empresaid = '{empresaid}' " +
                        "AND sp.sis16_desativado = 0";

            return Query<ProgramaFidelidade>(query);
        }

        /// <summary>
        /// Retorna uma combo com os programas para serem usados no combo das telas.
        /// </summary>
        /// <param name="empresaid">Identificador da empresa</param>
        /// <returns>Lista com o Id e a Descrição do banco de dados</returns>
        /// <remarks>Caso seja um programa que não esteja configurado para efetuar a validação com o código, 
        /// o mesmo não estará presente na lista.
        /// </remarks>
        public IEnumerable<SimpleCombo<int>> GetComboProgramas(Guid empresaid)
        {
            // Only active programs that have code validation turned on are listed. The combo Id is
            // the program id, not the row Id.
            var query = "SELECT " +
                        "sp.sis16_programaid Id, " +
                        "sp.sis16_nome Descricao " +
                        "FROM dbo.sis16_programasfidadelidade sp " +
                        "WHERE " +
                        $"sp.ent01_empresaid = '{empresaid}' " +
                        "AND sp.sis16_desativado = 0 AND sp.sis16_codigovalidacao = 1";

            return Query<SimpleCombo<int>>(query);
        }

        /// <summary>
        /// Realiza a validação do código informado para o programa selecionado em cada empresa
        /// </summary>
        /// <returns>Modelo com os produtos encontrados e os que não foram</returns>
        public List<ProdutosAD> GetValidacaoCodigo(
            Guid empresaId,
            int programaFidelidadeId,
            string codigoValidacao,
            List<ProdutosAD> produtosFid)
        {
            // If no active program exists for this company and id, programaFidelidade is null and
            // the constructors below throw.
            var programaFidelidade = GetByProgramaId(empresaId, programaFidelidadeId);

            // The switch uses the requested id, and only programs 1 to 3 support code validation.
            // Any other id returns null instead of a list.
            IProgramaFidelidade programaRepo = programaFidelidadeId switch
            {
                //Posto Aki
                1 => new FidelidadePostoAki(programaFidelidade.Key, programaFidelidade.UrlWebService, programaFidelidade.Estabelecimento),
                //Abastece 99
                2 => new FidelidadeAbastece99(programaFidelidade.Key, programaFidelidade.Secret, programaFidelidade.UrlWebService, programaFidelidade.Estabelecimento),
                //Club Gás
                3 => new FidelidadeClubGas(programaFidelidade.UrlWebService, programaFidelidade.Estabelecimento),
                _ => null,
            };
            if (programaRepo == null)
                return null;

            return programaRepo.ValidaCodigo(codigoValidacao, produtosFid);
        }


        /// <summary>
        /// Envia a sincronização para os programas configurados.
        /// </summary>
        public bool SendSincroniza(Guid empresaid, bool combustivel = true, string[] idsprodutos = null)
        {
            using var produtosRepository = new ProdutosRepository();

            var programasHabilitados = GetProgramasAtivos(empresaid);
            // With no active program, the method returns true without loading any products.
            if (!programasHabilitados.Any()) return true;

            var lprod = produtosRepository.GetListaProgramaFidelidade(empresaid, combustivel, idsprodutos);

            foreach (var programa in programasHabilitados)
            {
                IProgramaFidelidade progrepo = programa.ProgramaId switch
                {
                    //Posto Aki
                    1 => new FidelidadePostoAki(programa.Key, programa.UrlWebService, programa.Estabelecimento),
                    2 => new FidelidadeAbastece99(programa.Key, programa.Secret, programa.UrlWebService, programa.Estabelecimento),
                    3 =>
                        // Verifica o valor personalizado do produto e calcula o valor do desconto
                        // para enviar a diferença de valor ao Club, onde ele enviará qual o valor
                        // que ele deve enviar em formato de pontos.
                        new Func<IProgramaFidelidade>(() =>
                        {
                            foreach (var prod in lprod)
                            {
                                // The company id is passed for both of the first two arguments, so
                                // the custom value is looked up with the company standing in for
                                // both roles.
                                var valorPersonalizado = produtosRepository.GetValorPersonalizado(empresaid.ToString(), empresaid.ToString(), prod.ProdutoId);
                                if (valorPersonalizado != null)
                                {
                                    // PORCENTAGEM SOBRE O PRODUTO
                                    if (valorPersonalizado.TipoValor == 1)
                                        prod.ValorAD = prod.ValorUnitario * ((float)valorPersonalizado.Valor / 100f);

                                    // NOVO PREÇO SOBRE O PRODUTO
                                    if (valorPersonalizado.TipoValor == 2)
                                        prod.ValorAD = (float)valorPersonalizado.Valor - prod.ValorUnitario;

                                    // IMPOSTO
                                    if (valorPersonalizado.TipoValor == 3)
                                        prod.ValorAD = (float)valorPersonalizado.Valor;

                                    // VALOR ADICIONAL
                                    if (valorPersonalizado.TipoValor == 4)
                                        prod.ValorAD = (float)valorPersonalizado.ValorVenda - prod.ValorUnitario;
                                }
                                // Rounding runs for every product, not just those with a custom
                                // value, so all ValorAD values go out to two decimals. For
                                // example, 3.14159 becomes 3.14.
                                prod.ValorAD = (float)Math.Round((double)prod.ValorAD, 2);
                            }

                            // CENTRO DE PESSOAS SERÁ A EMPRESA
                            return new FidelidadeClubGas(programa.UrlWebService, programa.EmpresaCodigo);
                        })()
                    ,
                    _ => null,
                };
                // Any ProgramaId other than 1, 2 or 3 maps to null and is skipped without an
                // error.
                progrepo?.Sincroniza(lprod);
            }
            return true;
        }


        /// <summary>
        /// Envia o status do programa de fidelidade a partir do código de validação
        /// </summary>
        /// <param name="empresaid">Identificador da empresa</param>
        /// <param name="codigovalidacao">Código de validação gerado pelo cliente</param>
        public bool SendStateByCodeValidate(Guid empresaid, string codigovalidacao) => 
            !string.IsNullOrEmpty(codigovalidacao) && SendState(empresaid, codigovalidacao, SituacaoDFe.Cancelado);

        /// <summary>
        /// Envia o status do programa de fidelidade a partir do NFE.
        /// </summary>
        /// <param name="idnf">Identificar da nota fiscal</param>
        /// <remarks>
        /// ProgramaValidacao = "Programa_id;Codigo_valida"
        /// Situação:
        ///     1 = Denegada
        ///     2 = Inutilizada
        ///     3 = Cancelada
        ///     4 = Aprovada
        /// </remarks>
        public bool SendStateById(long idnf)
        {
            // Busca empresa, programa, situação das NFe e o XML quando for Cupom.
            var query = "SELECT di.ent01_empresaid EmpresaId, di.dvs01_programafidelidade ProgramaFidelidade, " +
                "dif.dfe01_situacao Situacao, " +
                "(SELECT dp.aux10_id tipo, dp.dvs03_valor valor FROM dbo.dvs03_pagamentos dp WHERE dp.dvs01_id = di.dvs01_id FOR JSON PATH) Pagamentos, " +
                "dpt.dfe10_xml Xml " +
                "FROM dbo.dvs01_informacoes di " +
                "INNER JOIN dbo.dfe01_informacoes dif ON dif.dfe01_id = di.dfe01_id " +
                "INNER JOIN dbo.dfe10_protocolos dpt ON dpt.dfe10_chaveacesso = dif.dfe01_chaveacesso " +
                $"WHERE di.dfe01_id = {idnf} " + 
                "AND (di.dvs01_programafidelidade IS NOT NULL AND di.dvs01_programafidelidade <> '') " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // The query returns JSON only for a note that has a loyalty program set. The Xml
            // column is compressed base64 and is expanded before it is sent.
            var jsonResult = Query<string>(query);
            if (jsonResult != null)
            {
                // The parts of the JSON result are joined first, because the FOR JSON output can
                // come back as several rows. The result is read into a class whose properties match the
                // SELECT column aliases.
                var data = Json.Deserializejson<DadosEstado>(string.Join("", jsonResult));
                return data == null || SendState(data.EmpresaId, data.ProgramaFidelidade, data.Situacao, data.Pagamentos, data.Xml.DecompressFromBase64());
            }
            return false;
        }

        /// <summary>
        /// Retorna a lista de programas suportados atualmente
        /// </summary>
        public List<SimpleCombo<int>> ProgramasDisponiveis
        {
            get
            {
                // Instances are created with empty settings only to read their Id and Nome. Club
                // Petro appears here even though the other methods have no case for it.
                var postoAki = new FidelidadePostoAki(string.Empty, string.Empty, string.Empty);
                var abastece99 = new FidelidadeAbastece99(string.Empty, string.Empty, string.Empty, string.Empty);
                var clubGas = new FidelidadeClubGas(string.Empty, string.Empty);
                var clubPetro = new FidelidadeClubPetro(string.Empty, string.Empty, string.Empty);

                return new List<SimpleCombo<int>>
                {
                    new SimpleCombo<int>{ Id = (int)postoAki.Id, Descricao = postoAki.Nome },
                    new SimpleCombo<int>{ Id = (int)abastece99.Id, Descricao = abastece99.Nome },
                    new SimpleCombo<int>{ Id = (int)clubGas.Id, Descricao = clubGas.Nome },
                    new SimpleCombo<int>{ Id = (int)clubPetro.Id, Descricao = clubPetro.Nome },
                };
            }
        }

        private class DadosEstado
        {
            public Guid EmpresaId { get; set; }
            public string ProgramaFidelidade { get; set; }
            public SituacaoDFe Situacao { get; set; }
            public List<Pagamentos> Pagamentos { get; set; }
            public string Xml { get; set; }
        }

        private bool SendState(
            Guid empresaid,
            string sprogramafidelidade,
            SituacaoDFe situacao,
            List<Pagamentos> pgtos = null,
            string sXml = "")
        {
            try
            {
                // An empty program string is treated as nothing to send, and the method returns
                // true.
                if (!string.IsNullOrEmpty(sprogramafidelidade))
                {
                    // The stored value has the form "programaId;codigo". program[1] is read
                    // further down, so a value with no ';' throws, and the catch turns that into
                    // false.
                    var program = sprogramafidelidade.Split(";");

                    var programaId = int.Parse(program[0]);

                    var programaFidelidade = GetByProgramaId(empresaid, programaId);

                    // Only programs 1 and 2 are notified. Any other program yields null, and the
                    // call is skipped while the method still returns true.
                    IProgramaFidelidade programaRepo = programaFidelidade.ProgramaId switch
                    {
                        //Posto Aki
                        1 => new FidelidadePostoAki(programaFidelidade.Key, programaFidelidade.UrlWebService, programaFidelidade.Estabelecimento),
                        2 => new FidelidadeAbastece99(programaFidelidade.Key, programaFidelidade.Secret, programaFidelidade.UrlWebService, programaFidelidade.Estabelecimento),
                        _ => null,
                    };
                    string qrcode = null;
                    if (!string.IsNullOrEmpty(sXml))
                    {
                        var nfe = XmlHelper.UnSerializer<nfeProc>(sXml);
                        // For model 65 the QR code is sent, and for any other model the key lookup
                        // URL is sent. If the XML cannot be read, qrcode stays null.
                        qrcode = nfe?.NFe?.infNFe?.ide?.mod != "65"
                            ? nfe?.NFe?.infNFeSupl?.urlChave
                            : nfe?.NFe?.infNFeSupl?.qrCode;
                    }
                    // A cancellation goes through Cancela, and every other situation is reported
                    // as a sale.
                    if (situacao == SituacaoDFe.Cancelado)
                        programaRepo?.Cancela(program[1], qrcode);
                    else
                        programaRepo?.Venda(program[1], situacao <= 0, qrcode, pgtos);
                }
                return true;
            }
            catch (Exception erp)
            {
                Logger.Error(erp);
                return false;
            }
        }

    }
}
