using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Lists;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.DocumentosFiscais
{
    #region InutilizacoesNumerosDFsRepository
    public class InutilizacoesNumerosDFsRepository : RepositoryBase<DFInutilizacaoDeNumero>
    {
        public InutilizacoesNumerosDFsRepository() : base(null)
        {
        }

        public override object AddOrUpdate(DFInutilizacaoDeNumero entity)
        {
            return base.AddOrUpdate(entity);
        }
        
        /// <summary>
        /// Grava as inutilizações e retorna true, ou false caso
        /// não haja números informados.
        /// </summary>
        public bool GeraInutilizacoes(DFInutilizacaoDeNumero dFInutilizacao)
        {
            if (dFInutilizacao == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(dFInutilizacao.Numeros))
            {
                return false;
            }

            foreach (var item in dFInutilizacao.Numeros.Split(';'))
            {
                // Each ';'-separated item is a single number or a "start-end" pair. Int.Parse
                // throws FormatException on an empty or non-numeric piece, such as one left by a
                // trailing ';', and nothing is saved then.
                var step1 = item.Split('-').Select(i => int.Parse(i)).ToList();
                var list = new List<int>();
                int inicio = step1.Min(), fim = step1.Max();
                // The stored ranges of the same company, model and series that meet the item are
                // read once.
                var gravadas = ModelContext.DFInutilizacoes
                            .Where(i => i.NumeroInicial <= fim
                                     && i.NumeroFinal >= inicio
                                     && i.Modelo == dFInutilizacao.Modelo
                                     && i.Serie == dFInutilizacao.Serie
                                     && i.EmpresaId == dFInutilizacao.EmpresaId)
                            .ToList();
                for (var numbers = inicio; numbers <= fim; numbers++)
                {
                    // Every number from the lower to the higher end of the item is checked, and one
                    // that already falls inside a stored range is dropped. For example, with 10
                    // already voided, "10-20" becomes 11-20.
                    if (!gravadas.Any(i => i.NumeroInicial <= numbers && i.NumeroFinal >= numbers))
                    {
                        list.Add(numbers);
                    }
                }
                // Each run of consecutive numbers that survived the check becomes its own range, so
                // a stored range inside the item splits it in two. When every number of the item is
                // already covered, no row is added for it. The method still returns true.
                foreach (var faixa in list.Select((n, i) => new { n, i }).GroupBy(x => x.n - x.i))
                {
                    ModelContext.DFInutilizacoes.Add(new DFInutilizacaoDeNumero()
                    {
                        EmpresaId = dFInutilizacao.EmpresaId,
                        Justificativa = dFInutilizacao.Justificativa,
                        Modelo = dFInutilizacao.Modelo,
                        NumeroFinal = faixa.Last().n,
                        NumeroInicial = faixa.First().n,
                        Serie = dFInutilizacao.Serie
                    });
                }
            }
            ((DbContext)ModelContext).SaveChanges();
            return true;
        }
        
        public List<DFInutilizacaoDeNumero> GetInutilizacoes()
        {
            // Pending rows have no protocol and no conflict message. FinalizarFaixaOriginalComErro
            // sets both, which takes the row out of this list.
            var query = $@"{DFInutilizacaoDeNumero.GetSqlQuery()} WHERE di.dfe11_protocolo IS NULL AND ISNULL(di.dfe11_mensagemretorno, '') NOT LIKE '%CONFLITO%' FOR JSON PATH;";
            // The query ends in FOR JSON PATH, so the rows come back as one JSON text that is
            // deserialized into the list.
            return JsonQuery<List<DFInutilizacaoDeNumero>>(query);
        }

        public List<DFInutilizacaoDeNumero> GetInutilizacoesPorEmpresa(Guid empresaId)
        {
            // Consulta para buscar as inutilizações pertencentes à empresa informada.
            // Retorno forçado em formato JSON.
            var query = 
                $@"{DFInutilizacaoDeNumero.GetSqlQuery()} WHERE " +
                $"di.ent01_empresaid = '{empresaId}' " +
                "ORDER BY di.dfe11_dataprocessamento DESC FOR JSON PATH;";
            return JsonQuery<List<DFInutilizacaoDeNumero>>(query);
        }

        public IEnumerable<InutilizacaoNumeroList> GetInutilizacoesByEmpresaId(string empresaid)
        {
            var query = $"SELECT " +
                $"Id,Autorizada,Modelo,Serie," +
                $"Faixa,DataProcessamento,Protocolo,Situacao " +
                $"FROM dbo.view_df_inutilizacoesdenumeros " +
                $"WHERE EmpresaId = '{empresaid?.Replace("'", "''")}'";
            return Query<InutilizacaoNumeroList>(query, null);
        }

        /// <summary>
        /// Método utilizado para filtrar as Inutilizações de números.
        /// Executa uma Query que retorna a view com as Inutilizações de números
        /// filtrando pelo parâmetro. 
        /// </summary>
        /// <param name="options">Query options</param>
        /// <returns>ODataSource com o resultado da query</returns>
        public ODataSource<InutilizacaoNumeroList> ODataList(
            string empresaid, ODataQueryOptions<InutilizacaoNumeroList> options)
        {
            var query = $"SELECT " +
                $"Id,Modelo,Serie," +
                $"Faixa,DataProcessamento,Situacao " +
                $"FROM View_DF_InutilizacoesDeNumeros " +
                $"WHERE EmpresaId = '{empresaid?.Replace("'", "''")}'";
            return ToODataSource<InutilizacaoNumeroList>(query, options);
        }

        /// <summary>
        /// Método que tem como finalidade voltar inutilações
        /// que tenham ocorrido algum erro ao processar.
        /// </summary>
        public bool ReativarInutilizacao(int id)
        {
            // Clears protocol, message and processing date so the row no longer looks processed.
            // The method always returns true, whatever the number of rows affected.
            var query = @"UPDATE 
                                dbo.dfe11_inutilizacoesdenumeros 
                           SET 
                                dfe11_protocolo = NULL, 
                                dfe11_mensagemretorno = NULL,
                                dfe11_dataprocessamento = NULL
                           WHERE 
                                dfe11_id = @id";
            ExecuteSqlCommand(query, new SqlParameter("@id", id));
            return true;
        }
     
        /// <summary>
        /// Traz a faixa da inutilização original para o status REJEITADO
        /// quando detectado um conflito.
        /// </summary>
        public void FinalizarFaixaOriginalComErro(int dfe11_id, string mensagemErro)
        {
            var query = $@"
                              UPDATE 
                                    dbo.dfe11_inutilizacoesdenumeros 
                              SET 
                                    dfe11_protocolo = 'REJEITADO', -- SAIR DA FILA (Protocolo não é mais NULL)
                                    dfe11_mensagemretorno = @msg,
                                    dfe11_dataprocessamento = GETDATE()
                              WHERE 
                                    dfe11_id = @id";

            // The "CONFLITO: " prefix is what GetInutilizacoes matches on to exclude the row. Keep
            // the prefix and that filter in step.
            ExecuteSqlCommand(query,
                new SqlParameter("@msg", "CONFLITO: " + mensagemErro),
                new SqlParameter("@id", dfe11_id));
        }

        /// <summary>
        /// Grava a inutilização como sucesso individualmente.
        /// </summary>
        public void RegistrarSucessoIndividual(DFInutilizacaoDeNumero item, string protocolo, string xmlBase64)
        {
            var query = $@"
                              INSERT INTO dbo.dfe11_inutilizacoesdenumeros 
                              (
                                  dfe11_dataprocessamento, 
                                  ent01_empresaid, 
                                  dfe11_justificativa, 
                                  dfe11_modelo, 
                                  dfe11_numeroinicial, 
                                  dfe11_numerofinal, 
                                  dfe11_protocolo, 
                                  dfe11_mensagemretorno, 
                                  dfe11_serie, 
                                  dfe11_xml
                              )
                              VALUES 
                              (
                                  @data, 
                                  @empresaId, 
                                  @just, 
                                  @mod, 
                                  @nIni, 
                                  @nFin, 
                                  @prot, 
                                  @msg, 
                                  @serie, 
                                  @xml
                              )";

            // This inserts a new row rather than updating an existing range. The company comes
            // from EmpresaInfo, so that must be loaded.
            // Without a protocol the row stays pending, so GetInutilizacoes sends it again.
            ExecuteSqlCommand(query,
                new SqlParameter("@data", DateTime.Now),
                new SqlParameter("@empresaId", item.EmpresaInfo.Id),
                new SqlParameter("@just", item.Justificativa.RemoveSpecialChars().Trim()),
                new SqlParameter("@mod", item.Modelo),
                new SqlParameter("@nIni", item.NumeroInicial),
                new SqlParameter("@nFin", item.NumeroFinal),
                new SqlParameter("@prot", protocolo ?? (object)DBNull.Value),
                new SqlParameter("@msg", protocolo == null ? (object)DBNull.Value : "102 - Inutilizado (Processamento Individual)"),
                new SqlParameter("@serie", item.Serie),
                new SqlParameter("@xml", xmlBase64 ?? (object)DBNull.Value)
            );
        }

        public RetornoInutilizacoes UpdateInutilizacao(DFInutilizacaoDeNumero inutilizacao)
        {
            // The returned object copies the processing fields after the entity has been saved.
            AddOrUpdate(inutilizacao);
            return new RetornoInutilizacoes()
            {
                DataProcessamento = inutilizacao.DataProcessamento,
                MensagemRetorno = inutilizacao.MensagemRetorno,
                Protocolo = inutilizacao.Protocolo
            };
        }
    }
    #endregion
}
