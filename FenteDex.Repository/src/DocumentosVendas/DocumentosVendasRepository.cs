/*
 * Stores and reads sales documents (dvs01_informacoes with their product, payment, change, total
 * and fuel-dispense rows), mixing Entity Framework saves through the inherited ModelContext with
 * raw SQL and SQL Server FOR JSON queries. A sync path lists unstamped sales, serialises each one
 * to JSON and stamps it; on the receiving side DtkVerifyPayload maps foreign ids to local ones
 * before DtkHandlePayload stores the payload and, for cancelled sales, cancels them locally.
 * AddOrUpdate validates and saves a sale inside a database transaction, commits, and only then may
 * call GeraNF, which builds a fiscal document from one sale or from several merged sales and
 * writes its id back onto them. Other members cancel sales, rebuild payments and stock after caixa
 * maintenance, prepare DF-e e-mails, feed OData grids and mark kitchen tickets or receipts as
 * printed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.Lists;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFLibrary.Helpers.Tracker;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Repository.Cadastros;
using FenteDex.Repository.CentralMensagens;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Produtos;
using FenteDex.Repository.Sistema;
using FenteDex.Library.Extensions;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Resolvers;

namespace FenteDex.Repository.DocumentosVendas
{
    /// <summary>
    /// Repository for DVInformacao. Helper repositories built with ModelContext share this
    /// repository's context. UserId, inherited from the base, is read by several methods
    /// (cancellation, events, transactions), so callers must set it before using them.
    /// </summary>
    public class DocumentosVendasRepository : RepositoryBase<DVInformacao>
    {
        public DocumentosVendasRepository() : base() { }

        /// <summary>
        /// Lets a caller pass an existing ModelDb, so that this repository works on the caller's
        /// context and can take part in work already begun on it.
        /// </summary>
        public DocumentosVendasRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL string literal. For
        /// example d'agua becomes d''agua. A null input returns null.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Finds the local fin07 row by code and type. QueryFirstOrDefault&lt;int&gt; yields 0 when
        /// no row matches, and that case is turned into an exception, so callers never receive 0 as
        /// an account id.
        /// </summary>
        private int GetContaCorrenteId(string codigo, string tipo)
        {
            var sql = "SELECT fc.fin07_id FROM fin07_contascorrentes fc WHERE fc.fin07_codigo = @codigo AND fc.fin07_tipo = @tipo;";
            var id = QueryFirstOrDefault<int>(sql, new { codigo, tipo });

            if(id == 0)
            {
                throw new InvalidOperationException($"Conta corrente não encontrada! Código: {codigo} Tipo: {tipo}");
            }

            return id;
        }

        /// <summary>
        /// Builds the full sale query (GetSqlQuery(true)) for one id and asks SQL Server for a
        /// single JSON object without array brackets.
        /// </summary>
        public string DtkGetPendingPayload(string id)
        {
            var sql = $"{DVInformacao.GetSqlQuery(true)} " +
                      "WHERE di.dvs01_id = @id " +
                      "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // SQL Server splits long FOR JSON output across several rows, so the rows are joined
            // back into one string before it is returned.
            var jsons = Query<string>(sql, new { id });

            return jsons is not null ? string.Join("", jsons) : null;
        }

        /// <summary>
        /// Sales still waiting to be sent are those with no dtkstamp and a situacao other than 0.
        /// They come in ascending id order, and each one drops out of this list once DtkStampId
        /// marks it.
        /// </summary>
        public IEnumerable<string> DtkGetPendingPayloadIds()
        {
            var sql = $"SELECT di.dvs01_id FROM dbo.dvs01_informacoes di WHERE di.dvs01_dtkstamp IS NULL AND di.dvs01_situacao <> 0 ORDER BY di.dvs01_id ASC";

            return Query<string>(sql);
        }

        /// <summary>
        /// Writes the current Unix time in seconds into dvs01_dtkstamp. The method returns true
        /// only when a row with that id exists. CancelaVenda clears the stamp again, so a cancelled
        /// sale is picked up and sent once more.
        /// </summary>
        public bool DtkStampId(string id)
        {
            var sql = "UPDATE dbo.dvs01_informacoes SET " +
                      $"dvs01_dtkstamp = '{DateTimeOffset.Now.ToUnixTimeSeconds()}' " +
                      "WHERE dvs01_id = @id;";

            return ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { id })) > 0;
        }

        /// <summary>
        /// Lets the base class handle the payload first and works on the entity it returns. A
        /// payload with Situacao -2, the value CancelaVenda writes, is then cancelled locally as
        /// well.
        /// </summary>
        public override DVInformacao DtkHandlePayload(string payload) 
        {
            var payloadDv = base.DtkHandlePayload(payload);

            if (payloadDv.Situacao == -2)
            {
                // CancelaVenda records UserId as the cancelling user and passes it to the
                // transaction reversal, so the user from the payload must be set before the call.
                UserId = payloadDv.UsuarioCancelamentoId;

                // force = true skips the closed-caixa check. fromdtk = true runs the transaction
                // reversal even if the local row is already marked as cancelled.
                CancelaVenda(payloadDv.Id, true, true);

                // Clears the fiscal product links to this sale's dispense rows before those rows
                // are deleted on the next statement, so no dfe03 row keeps pointing at a deleted
                // dispense.
                this.ExecuteSqlCommand("UPDATE dbo.dfe03_produtos " +
                                       "SET cmb06_id = NULL " +
                                      $"WHERE cmb06_id IN (SELECT ca.cmb06_id FROM dbo.cmb06_abastecimentos ca WHERE ca.dvs01_id = {payloadDv.Id})");

                this.ExecuteSqlCommand($"DELETE FROM dbo.cmb06_abastecimentos WHERE dvs01_id = {payloadDv.Id}");
            }
            
            return payloadDv;
        }

        /// <summary>
        /// Maps ids that come from the sending side onto local ids and fills the parent ids of
        /// child rows. It returns true in every path; a problem shows up as an exception instead.
        /// </summary>
        protected override bool DtkVerifyPayload(ref DVInformacao payload)
        {
            // Later work on this payload runs as the user who made the sale.
            UserId = payload.UsuarioId;

            using (var repo = new PontosDeVendaRepository())
            {
                // The incoming PDV and caixa ids are the sender's ids. DtkGetIdByDtkId turns them
                // into local ids within the same company.
                payload.PDVId = repo.DtkGetIdByDtkId(payload.PDVId.ToString(), payload.EmpresaId);
            }

            using (var repo = new CaixasVendasRepository())
            {
                payload.CaixaId = repo.DtkGetIdByDtkId(payload.CaixaId.ToString(), payload.EmpresaId);
            }

            // A sale cannot be stored without a local caixa, so an unmatched caixa (result 0)
            // rejects the whole payload.
            if (payload.CaixaId is 0)
            {
                throw new InvalidOperationException($"Caixa para a venda {payload.DtkId} não encontrado!");
            }

            var sql = "SELECT di.dvs01_id FROM dvs01_informacoes di WHERE di.dvs01_dtkid = @DtkId";
            // Yields the local id when this DtkId was received before, and 0 when it is new. The
            // value is copied into every child row below.
            payload.Id = QueryFirstOrDefault<long>(sql, new { payload.DtkId });

            foreach (var produto in payload.Produtos)
            {
                produto.InformacaoId = payload.Id;
                if (produto.Abastecimentos != null)
                {
                    foreach (var abastecimento in produto.Abastecimentos)
                    {
                        sql = "SELECT ca.cmb06_id FROM dbo.cmb06_abastecimentos ca WHERE ca.cmb06_strfull = @StrFull";
                        // Dispense rows are matched by their StrFull text. A dispense never seen
                        // before gets Id 0.
                        abastecimento.Id = QueryFirstOrDefault<long>(sql, new { abastecimento.StrFull });

                        abastecimento.DocumentoVendaId = payload.Id;
                        abastecimento.DocumentoVendaItemId = produto.Id;
                        abastecimento.CaixaId = payload.CaixaId;
                    }
                }
            }

            foreach (var pagamento in payload.Pagamentos)
            {
                pagamento.InformacaoId = payload.Id;

                if (pagamento.DocumentoFinanceiroInfo != null)
                {
                    // The caixa is only overwritten when the financial document already had one.
                    // Documents without a caixa keep it null.
                    if (pagamento.DocumentoFinanceiroInfo.CaixaId.HasValue)
                    {
                        pagamento.DocumentoFinanceiroInfo.CaixaId = payload.CaixaId;
                    }

                    sql = "SELECT fd.fin10_id FROM dbo.fin10_documentofinanceiroinfo fd WHERE fd.fin10_dtkid = @DtkId";
                    // Financial document info is matched by its own DtkId, the same way as the
                    // sale; 0 means it is new.
                    pagamento.DocumentoFinanceiroInfo.Id = QueryFirstOrDefault<long>(sql, new { pagamento.DocumentoFinanceiroInfo.DtkId });

                    // A non-zero account id from the sender is replaced by the local account with
                    // the same code and type. GetContaCorrenteId throws when none exists, which
                    // rejects the payload.
                    if (pagamento.DocumentoFinanceiroInfo.ContaCorrenteId.HasValue && pagamento.DocumentoFinanceiroInfo.ContaCorrenteId.Value != default)
                    {
                        pagamento.DocumentoFinanceiroInfo.ContaCorrenteId = GetContaCorrenteId(pagamento.DocumentoFinanceiroInfo.ContaCorrenteCodigo, pagamento.DocumentoFinanceiroInfo.ContaCorrenteTipo);
                    }
                }
                else
                {
                    // Without document info, the foreign key is cleared so the payment does not
                    // point at a financial document row.
                    pagamento.DocumentoFinanceiroInfoId = null;
                }
            }

            // Change rows get the same document-info and account mapping as payments, but their
            // caixa is not rewritten.
            foreach (var troco in payload.Trocos)
            {
                if (troco.DocumentoFinanceiroInfo != null)
                {
                    sql = "SELECT fd.fin10_id FROM dbo.fin10_documentofinanceiroinfo fd WHERE fd.fin10_dtkid = @DtkId";
                    troco.DocumentoFinanceiroInfo.Id = QueryFirstOrDefault<long>(sql, new { troco.DocumentoFinanceiroInfo.DtkId });

                    if (troco.DocumentoFinanceiroInfo.ContaCorrenteId.HasValue && troco.DocumentoFinanceiroInfo.ContaCorrenteId.Value != default)
                    {
                        troco.DocumentoFinanceiroInfo.ContaCorrenteId = GetContaCorrenteId(troco.DocumentoFinanceiroInfo.ContaCorrenteCodigo, troco.DocumentoFinanceiroInfo.ContaCorrenteTipo);
                    }
                }
                else
                {
                    troco.DocumentoFinanceiroInfoId = null;
                }
            }

            payload.Total.InformacaoId = payload.Id;

            return true;
        }

        public override object AddOrUpdate(DVInformacao entity)
        {
            // For transactions other than SAI-CMD and SAI-DVY, a sale needs at least one product
            // and a positive payment sum. For example, payments of 10 and -10 add up to 0 and are
            // rejected. The two listed transactions can be saved with no items or payments.
            if (entity.TransacaoId != "SAI-CMD" && entity.TransacaoId != "SAI-DVY")
            {
                if (!entity.Produtos.Any())
                {
                    throw new Exception("A venda não possui items!");
                }

                if (entity.Pagamentos.Sum(x => x.Valor) <= 0)
                {
                    throw new Exception("A venda não possui pagamentos válidos!");
                }
            }

            // Every database step up to Commit runs in one transaction on ModelContext. The helper
            // repositories below are built on that same context.
            using (var trans = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // Zeroing the recipient and address ids makes them count as new rows, so the
                    // sale stores its own snapshot of the recipient.
                    if (entity.Destinatario?.Id > 0)
                    {
                        entity.Destinatario.Id = 0;
                    }

                    if (entity.Destinatario?.Endereco?.Id > 0)
                    {
                        entity.Destinatario.Endereco.Id = 0;
                    }

                    // Duplicate and totaliser checks only run when at least one product carries
                    // dispense rows.
                    if (entity.Produtos.Any(x => x.Abastecimentos != null))
                    {
                        ValidaAbastecimentosVenda(entity);
                    }

                    using(var repoCartoes = new CartoesRepository(ModelContext))
                    {
                        // Cards referenced by the sale are added or linked before the sale itself
                        // is saved.
                        repoCartoes.AdicionarAssociarThroughDVs(entity);
                    }

                    if (entity.Destinatario != null)
                    {
                        entity.Destinatario.Codigo = entity.Destinatario.Codigo.Sanitize();
                        
                        // km per litre is only computed when there is both a positive odometer
                        // reading and a plate; CalcularKmPorLitro checks these again.
                        if(entity.Destinatario.KM > 0 && !string.IsNullOrEmpty(entity.Destinatario.Placa))
                        {
                            CalcularKmPorLitro(ref entity);
                        }
                    }

                    // Surcharge and discount are rebuilt from the product's negotiations, implicit
                    // ones included. For example, gross 100 with an "A" negotiation of 5 and a "D"
                    // negotiation of 12 gives net 93.
                    foreach (var item in entity.Produtos.Where(x => x.NegociacoesAD != null))
                    {
                        item.ValorAcrescimo = item.NegociacoesAD.Where(x => x.Operacao == "A").Sum(x => x.Valor);
                        item.ValorDesconto = item.NegociacoesAD.Where(x => x.Operacao == "D").Sum(x => x.Valor);

                        item.TotalLiquido = item.TotalBruto + item.ValorAcrescimo - item.ValorDesconto;
                    }
                    base.AddOrUpdate(entity);

                    // Only a sale saved with Situacao -1 updates the seller's last-sale date and
                    // runs HandleTransacao for its transaction. Its changes are saved before the
                    // commit.
                    if (entity.Situacao == -1)
                    {
                        //Atualiza data da última venda do vendedor
                        using (FuncionariosRepository repository = new FuncionariosRepository(ModelContext))
                            repository.SetDataUltimaVenda(entity.VendedorId);

                        using (var trsRepo = new TransacoesRepository(ModelContext))
                        {
                            trsRepo.HandleTransacao(entity.TransacaoId, entity.Id.ToString(), this.UserId.ToString());
                        }

                        ModelContext.SaveChanges();
                    }

                    // The sale is committed here, so fiscal document generation and recipient
                    // registration below run after it and cannot undo the saved sale.
                    trans.Commit();

                    if (entity.DFData is not null)
                    {
                        // Detaches the tracked entities first. Fiscal generation reloads the sale
                        // through SQL and saves a new DFInformacao through a repository that
                        // shares ModelContext.
                        this.Tracker.Detach(ModelContext, true);

                        // Setting the sale id makes GeraNF take the single-sale path. The
                        // resulting fiscal document id, or 0, is stored on the entity that is
                        // returned.
                        entity.DFData.Id = entity.Id;
                        entity.DocumentoFiscalId = GeraNF(entity.DFData);
                    }

                    // The recipient is also registered as a nominal, under the company's holding,
                    // unless DTK_Modo is "S" or the recipient fails IsValid. This uses a separate
                    // repository that runs as the same user.
                    if (entity.Destinatario is not null && SystemInfo.DTK_Modo != "S" && entity.Destinatario.IsValid())
                    {
                        using (var repo = new NominaisRepository())
                        {
                            repo.UserId = this.UserId;

                            var empresaInfo = GetEmpresaInfo(entity.EmpresaId.ToString(), false, false);

                            repo.Handle(entity.Destinatario, empresaInfo.HoldingId);
                        }
                    }

                    return entity;
                }
                catch (DbEntityValidationException e)
                {
                    trans?.Rollback();
                    // Gathers every entity validation message into one exception, one message per
                    // line, after rolling back.
                    var results = e.EntityValidationErrors
                        .SelectMany(x => x.ValidationErrors)
                        .Select(x => x.ErrorMessage);

                    throw new Exception(string.Join("\n", results));
                }
                catch (DbUpdateException e)
                {
                    trans?.Rollback();
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// The first key is parsed as a long sale id, so a non-numeric key throws FormatException.
        /// The empresaid argument plays no part in the query. The sale comes back as a single JSON
        /// object.
        /// </summary>
        public override DVInformacao SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            var id = long.Parse(keyValues[0].ToString());

            var sql = $"{DVInformacao.GetSqlQuery()} " +
                      $"WHERE di.dvs01_id = {id} " +
                      "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<DVInformacao>(sql);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Swaps in the complementary price for every product that has a positive one. For example,
        /// a unit price of 5.499 times 3 gives 16.497, rounded to 16.50, and then net = gross +
        /// surcharge - discount.
        /// </summary>
        private void AplicaVendaComplementar(ref DFInformacao entity)
        {
            using (ProdutosRepository produtosRepository = new ProdutosRepository())
            {
                foreach (var item in entity.Produtos)
                {
                    if (produtosRepository.GetPrecoComplementar(entity.EmpresaId.ToString(), item.ProdutoId.Value) > 0)
                    {
                        item.ValorUnitario = produtosRepository.GetPrecoComplementar(entity.EmpresaId.ToString(), item.ProdutoId.Value);
                        item.TotalBruto = Math.Round(item.ValorUnitario * item.Quantidade, 2);
                        item.TotalLiquido = item.TotalBruto + item.ValorAcrescimo - item.ValorDesconto;
                    }
                }

                // The whole recomputed product total is placed on the first payment, so it matches
                // the new item prices.
                entity.Pagamentos.FirstOrDefault().Valor = entity.Produtos.Sum(x => x.TotalLiquido);
            }
        }

        /// <summary>
        /// Builds and saves an NF-e or NFC-e for a single sale. It returns the new fiscal document
        /// id, or 0 when the sale is not found or the save returns null.
        /// </summary>
        private long GeraDFeVenda(long id, Nominal destinatario, string modelo, string observacoes)
        {
            var documento = SearchTyped(default, id);
            if (documento is null)
            {
                return 0;
            }

            if (destinatario is not null)
            {
                // Ids are reset so the recipient and its address are stored as new rows with the
                // fiscal document.
                if (destinatario?.Id > 0)
                {
                    destinatario.Id = 0;
                }

                // When the caller's recipient has no address, the address stored on the sale is
                // reused.
                if (destinatario?.Endereco is null && documento.Destinatario?.Endereco is not null)
                {
                    destinatario.Endereco = documento.Destinatario.Endereco;
                }

                if (destinatario?.Endereco?.Id > 0)
                {
                    destinatario.Endereco.Id = 0;
                }

                // Driver, plate, odometer and average are added in front of the notes, joined by
                // ";". For example, plate ABC1234 and KM 1500 with notes "x" give "PLACA:
                // ABC1234;KM: 1500 x".
                var additional = new List<string>();
                if (!string.IsNullOrWhiteSpace(destinatario.Motorista))
                {
                    additional.Add($"MOTORISTA: {destinatario.Motorista}");
                }

                if (!string.IsNullOrWhiteSpace(destinatario.Placa))
                {
                    additional.Add($"PLACA: {destinatario.Placa}");
                }

                if (destinatario.KM.HasValue)
                {
                    additional.Add($"KM: {destinatario.KM}");
                }

                if (destinatario.KmPorLitro.HasValue)
                {
                    additional.Add($"MEDIA: {destinatario.KmPorLitro} KM por Litro");
                }

                observacoes = $"{string.Join(";", additional)} {observacoes}";
            }

            // AmbienteSefaz is "2" on a debug system or when the company is set for homologation,
            // and "1" otherwise. The emission time is the sale's movement time.
            var dataInfo = new DFInformacao
            {
                AmbienteSefaz = IsDebugSystem ? "2" : (documento.EmpresaInfo.AmbienteHomologacaoDFe ? "2" : "1"),
                DataHoraEmissao = documento.DataHoraMovimento,
                DestinoOperacao = "1",
                EmpresaId = Guid.Parse(documento.EmpresaInfo.Id),
                EntidadeDF = destinatario,
                Modelo = modelo,
                NaturezaOperacao = "Venda ao consumidor final",
                TimeZoneSefaz = DateTime.Now.ToString("zzz"),
                TipoFinalidade = "1",
                TipoOperacao = "S",
                TransacaoId = "DFE-SAI"
            };

            if (!string.IsNullOrWhiteSpace(observacoes?.Trim()))
            {
                dataInfo.InformacoesContribuinte = observacoes.Sanitize();
            }

            // Model "55" cannot be issued without a recipient. Model "65" is refused when the
            // recipient carries a state registration (IE). Any other model passes both checks.
            switch (dataInfo.Modelo)
            {
                case "55":
                    if (destinatario is null)
                    {
                        throw new Exception("NF-e sem informações do destinatário!");
                    }

                    break;
                case "65":
                    if (!string.IsNullOrEmpty(destinatario?.Endereco?.InscricaoEstadual))
                    {
                        throw new Exception("NFC-e com informação da IE do destinatário");
                    }

                    break;
                default:
                    break;
            }

            // The series comes from the sale's PDV, in the NF-e column for model "55" and the
            // NFC-e column otherwise. An empty result stops generation.
            var sql = $"SELECT cp.{(dataInfo.Modelo == "55" ? "cad05_nfeserie" : "cad05_nfceserie")} " +
                      $"FROM cad05_pdvs cp WHERE cp.cad05_id = {documento.PDVId}";
            dataInfo.Serie = QueryFirstOrDefault<string>(sql);

            if (string.IsNullOrEmpty(dataInfo.Serie))
            {
                throw new Exception($"Dados do PDV relacionado(s) a(s) venda(s) não foram encontrados. PDV({documento.PDVId})");
            }

            foreach (var produto in documento.Produtos)
            {
                // Only negotiations that are neither hidden from the DF-e nor implicit become
                // visible surcharge and discount. Only the first dispense of the product is linked
                // to the line.
                var dFProduto = new DFProduto()
                {
                    AbastecimentoId = produto.Abastecimentos?.FirstOrDefault()?.Id,
                    EscalaQuantidade = produto.EscalaQuantidade,
                    EscalaValorUnitario = produto.EscalaValorUnitario,
                    GerarFinanceiro = true,
                    ProdutoCodigo = produto.ProdutoCodigo,
                    ProdutoDescricao = produto.ProdutoDescricao,
                    ProdutoId = produto.ProdutoId,
                    Quantidade = produto.Quantidade,
                    QuantidadeTributavel = produto.Quantidade,
                    TotalBruto = produto.TotalBruto,
                    TotalLiquido = produto.TotalLiquido,
                    UnidadeId = produto.UnidadeId,
                    ValorAcrescimo = produto.NegociacoesAD.Where(x => !x.OcultoDFe && x.Operacao == "A" && !x.Implicito).Sum(x => x.Valor),
                    ValorDesconto = produto.NegociacoesAD.Where(x => !x.OcultoDFe && x.Operacao == "D" && !x.Implicito).Sum(x => x.Valor),
                    ValorFrete = produto.ValorFrete,
                    ValorUnitario = produto.ValorUnitario,
                    ValorUnitarioOriginal = produto.ValorUnitarioOriginal
                };

                // Hidden or implicit negotiations are folded into the gross total instead. For
                // example, gross 50 with an implicit "A" of 2 and a hidden "D" of 3 becomes 49,
                // and the unit price is taken from the first such negotiation.
                var implicitAd = produto.NegociacoesAD.Where(x => x.OcultoDFe || x.Implicito).ToList(); //buscar todas negociações que estão configuradas como ocultar na nota ou são implicitas
                if (implicitAd.Any())
                {
                    foreach (var negociacaoImplicita in implicitAd)
                    {
                        dFProduto.TotalBruto += negociacaoImplicita.Valor * (negociacaoImplicita.Operacao == "A" ? 1 : -1); //Soma o acréscimo implicito ou remove o desconto implicito do total bruto
                    }
                    
                    dFProduto.ValorUnitario = implicitAd.First().ValorUnitario; //Regra para pegar o valor unitário caso haja alguma negociação implicita
                }

                // Net is rebuilt from the adjusted gross: gross + visible surcharge - visible
                // discount + freight. This replaces the net value copied in the initializer.
                dFProduto.TotalLiquido = dFProduto.TotalBruto;
                dFProduto.TotalLiquido += dFProduto.ValorAcrescimo;
                dFProduto.TotalLiquido -= dFProduto.ValorDesconto;
                dFProduto.TotalLiquido += dFProduto.ValorFrete;

                dataInfo.Produtos.Add(dFProduto);
            }

            // Payments keep their original ids and financial references.
            dataInfo.Pagamentos = documento.Pagamentos.Select(x => new DFPagamento
            {
                Id = x.Id,
                DocumentoFinanceiroId = x.DocumentoFinanceiroId,
                DocumentoFinanceiroInfoId = x.DocumentoFinanceiroInfoId,
                Tipo = x.Tipo,
                Valor = x.Valor
            }).ToList();

            if (dataInfo.EntidadeDF is not null)
            {
                // Recipient code and name are sanitised. A missing street number is written as
                // "SN".
                dataInfo.EntidadeDF.Codigo = dataInfo.EntidadeDF.Codigo.Sanitize();
                dataInfo.EntidadeDF.Nome = dataInfo.EntidadeDF.Nome.Sanitize();

                if (dataInfo.EntidadeDF.Endereco is not null && string.IsNullOrEmpty(dataInfo.EntidadeDF.Endereco.Numero))
                {
                    dataInfo.EntidadeDF.Endereco.Numero = "SN";
                }
            }

            // SAI-CMP sales are repriced after the lines are built and before totals are summed,
            // so the totals reflect the complementary prices.
            if (documento.TransacaoId == "SAI-CMP")
            {
                AplicaVendaComplementar(ref dataInfo);
            }

            // Totals are sums over the fiscal lines. Change falls back to 0 when the sale has no
            // change list.
            dataInfo.Total = new DFTotal()
            {
                TotalOutras = dataInfo.Produtos.Sum(x => x.ValorAcrescimo),
                TotalDesconto = dataInfo.Produtos.Sum(x => x.ValorDesconto),
                TotalDocumento = dataInfo.Produtos.Sum(x => x.TotalLiquido),
                TotalFrete = dataInfo.Produtos.Sum(x => x.ValorFrete),
                TotalProdutos = dataInfo.Produtos.Sum(x => x.TotalBruto),
                TotalSeguro = dataInfo.Produtos.Sum(x => x.ValorSeguro),
                TotalTroco = documento.Trocos?.Sum(x => x.Valor) ?? 0
            };

            // IRRF is worked out after the totals, from each line's gross value.
            AplicaIrrf(ref dataInfo);

            using (var repo = new DocumentosFiscaisRepository(ModelContext))
            {
                // The fiscal document is linked back to the sale only when the save returns a
                // result; otherwise the method returns 0.
                if (repo.AddOrUpdate(dataInfo) is not null)
                {
                    sql = @$"UPDATE dvs01_informacoes " +
                          $"SET dfe01_id = {dataInfo.Id} " +
                          $"WHERE dvs01_id = {id}";

                    ExecuteSqlCommand(sql);

                    return dataInfo.Id;
                }
            }

            return 0;
        }

        /// <summary>
        /// Merges several sales into one fiscal document. It returns the new document id, or 0 when
        /// the id list is empty, no sales are found or the save returns null.
        /// </summary>
        private long GeraDFeVendas(List<long> ids, Nominal destinatario, string modelo, string observacoes)
        {
            if (!ids.Any())
            {
                return 0;
            }

            // Without WITHOUT_ARRAY_WRAPPER the query returns a JSON array, which is read as a
            // list.
            var sql = $"{DVInformacao.GetSqlQuery()} " +
                      $"WHERE di.dvs01_id IN ({string.Join(",", ids)}) " +
                      "FOR JSON PATH;";

            var documentos = JsonQuery<List<DVInformacao>>(sql);
            if (documentos.Any())
            {
                // All sales must have the same issuing company.
                var empresas = documentos.GroupBy(x => x.EmpresaId).Select(x => x.Key.ToString());
                if (empresas.Count() > 1)
                {
                    throw new Exception("Os documentos selecionados não são do mesmo EMITENTE!");
                }

                var empresaid = empresas.FirstOrDefault();

                // Sales with a recipient code are grouped by that code, and more than one distinct
                // code is refused. Sales without a recipient, or with an empty code, do not count
                // towards this check.
                var destinatarios = documentos.Where(x => x.DestinatarioId.HasValue)
                    .Where(x => x.Destinatario.Codigo != null && x.Destinatario.Codigo != "")
                    .GroupBy(x => x.Destinatario.Codigo);

                if (destinatarios.Count() > 1)
                {
                    throw new Exception("Os documentos selecionados não são do mesmo CLIENTE!");
                }

                // Same recipient preparation as the single-sale path, except that no address is
                // borrowed from the sales.
                if (destinatario is not null)
                {
                    if (destinatario?.Id > 0)
                    {
                        destinatario.Id = 0;
                    }

                    if (destinatario?.Endereco?.Id > 0)
                    {
                        destinatario.Endereco.Id = 0;
                    }

                    var additional = new List<string>();
                    if (!string.IsNullOrWhiteSpace(destinatario.Motorista))
                    {
                        additional.Add($"MOTORISTA: {destinatario.Motorista}");
                    }

                    if (!string.IsNullOrWhiteSpace(destinatario.Placa))
                    {
                        additional.Add($"PLACA: {destinatario.Placa}");
                    }

                    if (destinatario.KM.HasValue)
                    {
                        additional.Add($"KM: {destinatario.KM}");
                    }

                    if (destinatario.KmPorLitro.HasValue)
                    {
                        additional.Add($"MEDIA: {destinatario.KmPorLitro} KM por Litro");
                    }

                    observacoes = $"{string.Join(";", additional)} {observacoes}";
                }

                // The issuer data is loaded once for the shared company; when it is missing,
                // generation stops.
                var empresaInfo = GetEmpresaInfo(empresaid, true, false) ?? throw new Exception($"Dados do emitente não puderam ser encontrados. Id({empresaid})");
                // The emission time is the latest movement time among the merged sales.
                var dataHoraBase = documentos.Max(x => x.DataHoraMovimento);
                var dataInfo = new DFInformacao()
                {
                    AmbienteSefaz = IsDebugSystem ? "2" : (empresaInfo.AmbienteHomologacaoDFe ? "2" : "1"),
                    DataHoraEmissao = dataHoraBase,
                    DestinoOperacao = "1",
                    EmpresaId = Guid.Parse(empresaInfo.Id),
                    EntidadeDF = destinatario,
                    Modelo = modelo,
                    NaturezaOperacao = "Venda ao consumidor final",
                    TimeZoneSefaz = DateTime.Now.ToString("zzz"),
                    TipoFinalidade = "1",
                    TipoOperacao = "S",
                    TransacaoId = "DFE-SAI",
                };

                if (!string.IsNullOrWhiteSpace(observacoes?.Trim()))
                {
                    dataInfo.InformacoesContribuinte = observacoes.Sanitize();
                }

                switch (dataInfo.Modelo)
                {
                    case "55":
                        if (destinatario is null)
                        {
                            throw new Exception("NF-e sem informações do destinatário!");
                        }

                        break;
                    case "65":
                        if (!string.IsNullOrEmpty(destinatario?.Endereco?.InscricaoEstadual))
                        {
                            throw new Exception("NFC-e com informação da IE do destinatário");
                        }

                        break;
                    default:
                        break;
                }

                // The series is read from the PDV of the first group only. Sales from other PDVs
                // do not change it.
                var pdvs = documentos.GroupBy(x => x.PDVId);

                sql = $"SELECT cp.{(dataInfo.Modelo == "55" ? "cad05_nfeserie" : "cad05_nfceserie")} " +
                      $"FROM cad05_pdvs cp WHERE cp.cad05_id = {pdvs.FirstOrDefault().Key}";
                dataInfo.Serie = QueryFirstOrDefault<string>(sql);

                if (string.IsNullOrEmpty(dataInfo.Serie))
                {
                    throw new Exception($"Dados do PDV relacionado(s) a(s) venda(s) não foram encontrados. PDV({pdvs.FirstOrDefault().Key})");
                }

                //Inner Join!
                sql = $@"SELECT ca.cmb06_id AbastecimentoId,
		                        pp.prd01_escalaquantidade EscalaQuantidade,
			                    pp.prd01_escalavalorunitario EscalaValorUnitario,
			                    dp.dvs02_produtocodigo ProdutoCodigo,
			                    dp.dvs02_produtodescricao ProdutoDescricao,
			                    dp.prd01_id ProdutoId,
			                    pg.tip04_id ProdutoTipoId,
			                    SUM(ISNULL(ca.cmb06_quantidade, (dp.dvs02_quantidade * dp.dvs02_quantidadeEmbalagem))) Quantidade,
			                    SUM(ISNULL(ca.cmb06_quantidade, (dp.dvs02_quantidade * dp.dvs02_quantidadeEmbalagem))) QuantidadeTributavel,
			                    ISNULL(ca.cmb06_valortotal, dp.dvs02_totalbruto) TotalBruto,
			                    dp.cad01_id UnidadeId,
			                    SUM(dp.dvs02_valorfrete) ValorFrete,
			                    dp.dvs02_valorunitario ValorUnitario,
			                    dp.dvs02_valorunitariooriginal ValorUnitarioOriginal,
			                    0 ValorSeguro
                        FROM dvs02_produtos dp
	                        INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id
                            INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id
	                        LEFT JOIN cmb06_abastecimentos ca ON ca.dvs01_id = dp.dvs01_id AND ca.dvs02_id = dp.dvs02_id
                        WHERE dp.dvs01_id IN ({string.Join(",", ids)})
                        GROUP BY pp.prd01_escalaquantidade, pp.prd01_escalavalorunitario, dp.dvs02_produtocodigo, dp.dvs02_produtodescricao, dp.prd01_id, dp.cad01_id, dp.dvs02_valorunitario, dp.dvs02_valorunitariooriginal, ca.cmb06_id, ca.cmb06_valortotal, dp.dvs02_totalbruto, pg.tip04_id";

                var produtos = new ObservableCollection<DFProduto>(Query<DFProduto>(sql));
                foreach (var item in produtos)
                {
                    // Negotiations are loaded per product across all the selected sales.
                    var negSql = DVNegociacaoAD.GetSqlQueryGroupByProduto(string.Join(",", ids), item.ProdutoId.Value);
                    negSql += " FOR JSON PATH";

                    var negociacoes = JsonQuery<List<DVNegociacaoAD>>(negSql);
                    if (negociacoes is not null && negociacoes.Any())
                    {
                        item.ValorAcrescimo = negociacoes.Where(x => !x.OcultoDFe && x.Operacao == "A" && !x.Implicito).Sum(x => x.Valor);
                        item.ValorDesconto = negociacoes.Where(x => !x.OcultoDFe && x.Operacao == "D" && !x.Implicito).Sum(x => x.Valor);

                        // Negotiations hidden from the DF-e, and visible ones marked implicit, are
                        // folded into the gross total with + for "A" and - for "D".
                        var implicitAd = negociacoes.Where(x => x.OcultoDFe).ToList();
                        var acrescimo = negociacoes.Where(x => !x.OcultoDFe && x.Implicito).ToList();

                        if (implicitAd.Any() || acrescimo.Any())
                        {
                            foreach (var negociacaoImplicita in implicitAd)
                            {
                                item.TotalBruto += negociacaoImplicita.Valor * (negociacaoImplicita.Operacao == "A" ? 1 : -1);
                            }

                            foreach (var adc in acrescimo)
                            {
                                item.TotalBruto += adc.Valor * (adc.Operacao == "A" ? 1 : -1);
                            }

                            if (implicitAd.Any() || acrescimo.Any())
                            {
                                // The unit price is rederived from the new gross and truncated to
                                // EscalaValorUnitario decimals. For example, gross 100.00 over
                                // quantity 3 with scale 3 gives 33.333.
                                item.ValorUnitario = Math.Truncate((decimal)Math.Pow(10, item.EscalaValorUnitario) * (item.TotalBruto / item.Quantidade)) / (decimal)Math.Pow(10, item.EscalaValorUnitario);
                            }
                        }
                    }

                    if (item.Customizado)
                    {
                        // For customised items, a base of quantity times unit price plus surcharge
                        // minus discount is truncated to 2 decimals. Each "+" or "-" customisation
                        // of that product in any of the sales then adds or subtracts quantity
                        // times unit price. For example, quantity 2 at 10 gives 20; a "+" of 1 at
                        // 3 gives 23, so the unit price becomes 11.5.
                        decimal total = Math.Truncate(new decimal(100) * ((item.Quantidade * item.ValorUnitario) + item.ValorAcrescimo - item.ValorDesconto)) / new decimal(100);

                        var customization =
                            from x in documentos
                            from y in x.Produtos.Where(y => y.ProdutoId == item.ProdutoId && y.Customizacoes.Any())
                            from z in y.Customizacoes
                            select z;

                        foreach (var customizacoes in customization)
                        {
                            decimal valor = customizacoes.Quantidade * customizacoes.ValorUnitario;

                            switch (customizacoes.Operacao)
                            {
                                case "+":
                                    total += valor;
                                    break;
                                case "-":
                                    total -= valor;
                                    break;
                            }
                        }

                        item.ValorUnitario = total / item.Quantidade;
                    }

                    // Net is built up from gross, surcharge, discount, freight, other and
                    // insurance. Every merged line is marked to generate financial entries.
                    item.TotalLiquido += item.TotalBruto;
                    item.TotalLiquido += item.ValorAcrescimo;
                    item.TotalLiquido -= item.ValorDesconto;
                    item.TotalLiquido += item.ValorFrete;
                    item.TotalLiquido += item.ValorOutras;
                    item.TotalLiquido += item.ValorSeguro;

                    item.GerarFinanceiro = true;
                }

                dataInfo.Produtos = produtos.ToList();

                // Payments from all sales are flattened in sale order and renumbered 1, 2, 3 and
                // so on, so ids from different sales cannot clash.
                dataInfo.Pagamentos = documentos.SelectMany(x => x.Pagamentos.ToList())
                    .Select((x, index) => new DFPagamento
                    {
                        Id = index + 1,
                        DocumentoFinanceiroId = x.DocumentoFinanceiroId,
                        DocumentoFinanceiroInfoId = x.DocumentoFinanceiroInfoId,
                        Tipo = x.Tipo,
                        Valor = x.Valor
                    }).ToList();

                if (dataInfo.EntidadeDF is not null)
                {
                    dataInfo.EntidadeDF.Codigo = dataInfo.EntidadeDF.Codigo.Sanitize();
                    dataInfo.EntidadeDF.Nome = dataInfo.EntidadeDF.Nome.Sanitize();
                    
                    if (dataInfo.EntidadeDF.Endereco is not null && string.IsNullOrEmpty(dataInfo.EntidadeDF.Endereco.Numero))
                    {
                        dataInfo.EntidadeDF.Endereco.Numero = "SN";
                    }
                }

                dataInfo.Total = new DFTotal()
                {
                    TotalOutras = dataInfo.Produtos.Sum(x => x.ValorAcrescimo),
                    TotalDesconto = dataInfo.Produtos.Sum(x => x.ValorDesconto),
                    TotalFrete = dataInfo.Produtos.Sum(x => x.ValorFrete),
                    TotalProdutos = dataInfo.Produtos.Sum(x => x.TotalBruto),
                    TotalSeguro = dataInfo.Produtos.Sum(x => x.ValorSeguro),
                    TotalTroco = documentos.Sum(x => x.Total.TotalTroco)
                };

                // The document total is derived from the summed totals. For example, products 100
                // + freight 5 + insurance 0 + other 2 - discount 3 = 104.
                dataInfo.Total.TotalDocumento = dataInfo.Total.TotalProdutos + dataInfo.Total.TotalFrete + dataInfo.Total.TotalSeguro + dataInfo.Total.TotalOutras - dataInfo.Total.TotalDesconto;

                AplicaIrrf(ref dataInfo);

                using (var repo = new DocumentosFiscaisRepository(ModelContext))
                {
                    // On success, every merged sale gets the same dfe01_id.
                    if (repo.AddOrUpdate(dataInfo) is not null)
                    {
                        var vendasIds = string.Join(",", ids);

                        sql = $"UPDATE dvs01_informacoes " +
                              $"SET dfe01_id = {dataInfo.Id} " +
                              $"WHERE dvs01_id IN ({vendasIds})";

                        ExecuteSqlCommand(sql);

                        return dataInfo.Id;
                    }
                } 
            }

            return 0;
        }
        
        /// <summary>
        /// Only applies when the recipient withholds IRRF. TotalBruto is split into a fuel base,
        /// for products with a CodigoANP, and an other base. Products that cannot be found add to
        /// neither base.
        /// </summary>
        private void AplicaIrrf(ref DFInformacao entity)
        {
            if (entity.EntidadeDF?.RecolheIrrf ?? false)
            {
                using (var repo = new EmpresaRepository())
                {
                    var dadosEmitente = repo.Find(entity.EmpresaId) ?? throw new Exception($"Não foi possível encontrar os dados da empresa com o id: {entity.EmpresaId}");
                    decimal baseCalculoComb = 0;
                    decimal baseCalculoOutros = 0;

                    using (var repoProduto = new ProdutosRepository())
                    {
                        foreach (var item in entity.Produtos)
                        {
                            var temp = repoProduto.Find(item.ProdutoId);
                            if (temp != null)
                            {
                                if (temp.CodigoANP != null)
                                {
                                    baseCalculoComb += item.TotalBruto; 
                                }
                                else
                                {
                                    baseCalculoOutros += item.TotalBruto;
                                }
                            }
                        }
                    }

                    // Each rate is a percentage of its base. For example, base 200 at rate 1.2
                    // gives 2.40. A computed value of 0 or less is raised to 0.01, and a rate or
                    // base that is not positive leaves that pair unset.
                    if (dadosEmitente.ParametroFiscal.AliquotaIRRF_DerivComb.GetValueOrDefault() > 0 && baseCalculoComb > 0)
                    {
                        entity.EntidadeDF.AliquotaIRRF_DerivComb = dadosEmitente.ParametroFiscal.AliquotaIRRF_DerivComb.GetValueOrDefault();

                        entity.EntidadeDF.ValorIRRF_DerivComb = baseCalculoComb * (entity.EntidadeDF.AliquotaIRRF_DerivComb / 100);

                        if (entity.EntidadeDF.ValorIRRF_DerivComb <= 0)
                        {
                            entity.EntidadeDF.ValorIRRF_DerivComb = 0.01M;
                        }
                    }

                    if (dadosEmitente.ParametroFiscal.AliquotaIRRF_Outros.GetValueOrDefault() > 0 && baseCalculoOutros > 0)
                    {
                        entity.EntidadeDF.AliquotaIRRF_Outros = dadosEmitente.ParametroFiscal.AliquotaIRRF_Outros.GetValueOrDefault();

                        entity.EntidadeDF.ValorIRRF_Outros = baseCalculoOutros * (entity.EntidadeDF.AliquotaIRRF_Outros / 100);

                        if (entity.EntidadeDF.ValorIRRF_Outros <= 0)
                        {
                            entity.EntidadeDF.ValorIRRF_Outros = 0.01M;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Computes the vehicle's average from the distance since the last stored reading for the
        /// same recipient code and plate, divided by the total dispensed volume. For example,
        /// (15300 - 15000) / 40 = 7.5.
        /// </summary>
        private void CalcularKmPorLitro(ref DVInformacao entity)
        {
            if(entity.Destinatario == null || entity.Produtos == null)
            {
                return;
            }

            var placa = entity.Destinatario.Placa;
            var kmAtual = entity.Destinatario.KM;
            var codigo = entity.Destinatario.Codigo;

            if (kmAtual <= 0 || string.IsNullOrEmpty(placa))
            {
                return;
            }

            var volume = entity.Produtos
                .Where(x => x.Abastecimentos != null)
                .SelectMany(x => x.Abastecimentos)
                .Sum(x => x.Quantidade);

            // Without dispensed volume there is nothing to divide by, so no average is set.
            if(volume <= 0)
            {
                return;
            }

            var sql = @"SELECT 
                                TOP (1) en.ent10_km
                           FROM 
                                ent10_nominais en
                           WHERE 
                                en.ent10_codigo = @codigo
                                AND en.ent10_placa = @placa
                           ORDER BY 
                                en.ent10_id DESC;";

            var lastKm = QueryFirstOrDefault<int?>(sql, new { codigo, placa });

            // No average is set when no earlier reading exists or it is 0.
            if(lastKm.HasValue && lastKm > 0)
            {
                entity.Destinatario.KmPorLitro = Math.Round(Convert.ToDouble((kmAtual - lastKm.Value) / volume), 2);
            }
        }

        /// <summary>
        /// Adds one DVEvento per entity to ModelContext. The caller saves them. Ids continue from
        /// count, and because count is passed by ref the next call carries on numbering. UserId
        /// must have a value.
        /// </summary>
        public void GetEventoVenda(List<FenteDex.Library.BaseObjects.EntityBase> entities, string tipo,
            ref int count, long id, string justificativa)
        {
            foreach (var item in entities)
            {
                var dvEvento = new DVEvento
                {
                    Id = ++count,
                    DataHoraMovimento = DateTime.Now,
                    InformacaoId = id,
                    Justificativa = justificativa,
                    UsuarioId = this.UserId.Value
                };

                // The entity's type name, taken from ToString, picks the history prefix. Other
                // entity types get only the JSON.
                if (item.ToString().Contains("DVPagamento") || item.ToString().Contains("FinanceiroDocumentoInfo"))
                {
                    dvEvento.Historico = $"{tipo} de pagamento na venda -> ";
                }
                else if (item.ToString().Contains("DVProduto"))
                {
                    dvEvento.Historico = $"{tipo} de produto na venda -> ";
                }

                // The JSON leaves out null values and the properties that
                // IgnoreEntityBasePropertiesResolver filters.
                dvEvento.Historico +=
                    Newtonsoft.Json.JsonConvert.SerializeObject(item, Newtonsoft.Json.Formatting.None,
                        new Newtonsoft.Json.JsonSerializerSettings()
                        {
                            ContractResolver = new IgnoreEntityBasePropertiesResolver(),
                            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                        });

                ModelContext.DVEventos.Add(dvEvento);
            }
        }

        /// <summary>
        /// Checks a sale's dispenses before saving. A StrFull already stored under a different
        /// dispense id rejects the sale. Dispenses without an AbastecimentoId get their totaliser
        /// readings filled in.
        /// </summary>
        private void ValidaAbastecimentosVenda(DVInformacao entity)
        {
            // Products with a null dispense list add nothing.
            var abastecimentos = entity.Produtos.SelectMany(x =>
                {
                    var entities = x.Abastecimentos;
                    return entities ?? Enumerable.Empty<Abastecimento>();
                });

            if (!abastecimentos.Any()) 
            {
                return;
            }

            foreach (var abastecimento in abastecimentos)
            {
                var sql = "SELECT ca.dvs01_id FROM cmb06_abastecimentos ca WHERE ca.cmb06_strfull = @StrFull " +
                          $"AND ca.cmb06_id <> {abastecimento.Id}";

                if (Query<string>(sql, new { abastecimento.StrFull }).Any())
                {
                    throw new Exception("A venda possui abastecimento(s) baixado(s) anteriormente!\nContate o suporte!");
                }
            }

            //Confere encerrantes abertos
            foreach (var abastecimento in abastecimentos.Where(a => !a.AbastecimentoId.HasValue))
            {
                // The latest final totaliser reading of the same nozzle becomes the start. For
                // example, a last reading of 1000.5 and 40 litres give start 1000.5 and end
                // 1040.5. When no earlier reading exists (0), the values are left as sent.
                var sql = $"SELECT ISNULL(ca.cmb06_encerrantefinal,0) FROM cmb06_abastecimentos ca WHERE (ca.cmb02_id = '{abastecimento.BicoId}') ORDER BY cmb06_id DESC";
                var lastEncerrante = this.QueryFirstOrDefault<decimal>(sql);
                if (lastEncerrante > 0)
                {
                    abastecimento.EncerranteInicial = lastEncerrante;
                    abastecimento.EncerranteFinal = abastecimento.EncerranteInicial + abastecimento.Quantidade;
                }
            }
        }

        #region FUNCTIONS

        /// <summary>
        /// Cancels a sale inside a transaction and returns true; every refusal is an exception.
        /// force only relaxes the closed-caixa check, while a reconciled caixa always blocks
        /// cancellation.
        /// </summary>
        public bool CancelaVenda(long id, bool force, bool fromdtk = false)
        {
            using (var trans = ModelContext.Database.BeginTransaction())
            {
                // Reads the caixa closed/reconciled flags and whether the sale is already at
                // situacao -2, in one row per sale.
                var sql = $"SELECT " +
                          "di.dvs01_id Id, " +
                          "IIF(fc.fin05_datahoraconciliacao IS NOT NULL, 1, 0) CaixaConciliado, " +
                          "IIF(fc.fin05_datahorafechamento IS NOT NULL, 1, 0) CaixaFechado, " +
                          "di.sis06_id TransacaoId, " +
                          "IIF(di.dvs01_situacao = -2, 1,0) VendaCancelada " +
                          "FROM dvs01_informacoes di " +
                          "LEFT JOIN fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                          $"WHERE di.dvs01_id = {id}";

                var venda = QueryFirstOrDefault<CancelaVendaData>(sql) ?? throw new Exception($"Não foi possível encontrar a venda: {id}");

                if (venda.CaixaFechado && !force)
                {
                    throw new Exception("Não é possível estornar/cancelar venda(s) de caixa(s) FECHADOS!");
                }

                if (venda.CaixaConciliado)
                {
                    throw new Exception("Não é possível estornar/cancelar venda(s) de caixa(s) CONCILIADOS!");
                }

                // The transaction is reversed once. A sale that is already cancelled is skipped
                // unless the call comes from sync (fromdtk).
                if (!venda.VendaCancelada || fromdtk)
                {
                    using (var transRepo = new TransacoesRepository(ModelContext))
                    {
                        transRepo.UserId = this.UserId;
                        transRepo.HandleTransacao(venda.TransacaoId, id.ToString(), UserId.ToString(), true);
                    }
                }
                
                // Clearing dvs01_dtkstamp puts the cancelled sale back into
                // DtkGetPendingPayloadIds so the cancellation is sent again.
                ExecuteSqlCommand($"UPDATE dvs01_informacoes SET dvs01_situacao = -2, dvs01_datacancelamento = GETDATE()" +
                                  $", seg02_usuariocancelamentoid = '{UserId}'" +
                                  $", dvs01_dtkstamp = NULL " +
                                  $"WHERE dvs01_id = @id", new { id });

                trans.Commit();
            }

            return true;
        }

        /// <summary>
        /// Deletes one dispense row by id inside its own transaction. It returns true when no
        /// exception is thrown.
        /// </summary>
        public bool DeleteAfericao(long afericaoId)
        {
            using (var trans = ModelContext.Database.BeginTransaction())
            {
                var sql = @$"DELETE FROM dbo.cmb06_abastecimentos WHERE cmb06_id = {afericaoId}";

                this.ExecuteSqlCommand(sql);

                trans.Commit();
            }

            return true;
        }

        /// <summary>
        /// Sends the DF-e e-mail only when PrepararEmailVenda returns a message. It returns true in
        /// both cases.
        /// </summary>
        public bool EncaminharEmailDFe(Guid empresaId, string vendaId)
        {
            var email = PrepararEmailVenda(empresaId, vendaId);
            if (email is not null)
            {
                email.EmpresaId = empresaId.ToString();
                email.UsuarioId = UserId.HasValue ? UserId.Value.ToString() : "966089e4-98ef-45c3-bed6-f959edf279fe"; //Usuário (Sistema)
                using (var repo = new CentralMensagemRepository())
                {
                    repo.SendMail(email);
                }
            }

            return true;
        }

        /// <summary>
        /// Removes every dispense row linked to the sale. It returns true when no exception is
        /// thrown.
        /// </summary>
        public bool EstornaAbastecimentosVenda(long id)
        {
            var sql = $"DELETE FROM cmb06_abastecimentos WHERE dvs01_id = {id}";

            this.ExecuteSqlCommand(sql);
            
            return true;
        }

        /// <summary>
        /// A positive Id selects the single-sale path, and otherwise a non-empty Ids list selects
        /// the merge path. Without either, 0 is returned and nothing is generated.
        /// </summary>
        public long GeraNF(DFVendaData data)
        {
            if (data.Id > 0)
            {
                return GeraDFeVenda(data.Id, data.Destinatario, data.ModeloDFe, data.Observacoes);
            }
            else if (data.Ids.Any())
            {
                return GeraDFeVendas(data.Ids, data.Destinatario, data.ModeloDFe, data.Observacoes);
            }

            return 0;
        }

        ///<summary>
        ///Método responsável em retorar os dados necessários para encaminhamento do DF-e por email
        ///</summary>
        public (string Email, string Nome, string Contato) GetDadosEncaminhamentoDFe(string vendaId)
        {
						#nullable enable
            // The address comes from the nominal, falling back to the entity's main e-mail. The
            // phone comes from the nominal, falling back to the entity's WhatsApp number. Rows
            // only match when the entity asks for sale notification by e-mail and some address
            // exists.
            var sql = $"SELECT df.dfe01_id, " +
                      $"ISNULL(en.ent10_email, ce.cad04_endereco), " +
                      $"ISNULL(en.ent10_telefone, tl.cad03_numero) " +
                      $"FROM dbo.dvs01_informacoes di " +
                      $"INNER JOIN dbo.dfe01_informacoes df ON df.dfe01_id = di.dfe01_id " +
                      $"INNER JOIN dbo.ent10_nominais en ON en.ent10_id = df.ent10_id " +
                      $"LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = en.ent01_id " +
                      $"LEFT JOIN dbo.cad04_emails ce ON ce.ent01_id = ee.ent01_id AND ce.cad04_principal = 1 " +
                      $"LEFT JOIN dbo.cad03_telefones tl ON tl.ent01_id = ee.ent01_id AND tl.cad03_whatsapp = 1 " +
                      "WHERE di.dvs01_id = @vendaId AND ee.ent01_exigirnotificacaovendanoemail = 1 " +
                      $"AND (en.ent10_email IS NOT NULL OR ce.cad04_endereco IS NOT NULL)";

            var result = QueryFirstOrDefault<(string? Email, string? Nome, string? Contato)>(sql, new { vendaId });
						#nullable disable

            // An all-null tuple means there is nowhere to send. PrepararEmailVenda relies on this
            // to return null.
            if (string.IsNullOrEmpty(result.Email) || string.IsNullOrEmpty(result.Nome))
            {
                return (null, null, null);
            }

            return result;
        }

        public IEnumerable<AbastecimentoVenda> GetDadosMonitorAbastecimentos(long vendaId, string transacaoId)
        {
            // One row per monitor that recorded the sale's dispenses. VinculoInfo is a label such
            // as "TRS: <transaction> - ID: <sale id>".
            var sql = $"SELECT cm.cmb09_id MonitorId, cm.cmb09_enderecoservico MonitorUrl" +
                      $@", CONCAT ('TRS: ' , @transacaoId, ' - ID: ', {vendaId}) VinculoInfo " +
                      $"FROM cmb06_abastecimentos ca " +
                      $"INNER JOIN cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id " +
                      $"WHERE ca.dvs01_id = {vendaId} " +
                      "GROUP BY cm.cmb09_id , cm.cmb09_enderecoservico;"; //Retornando mais de um resultado;

            return Query<AbastecimentoVenda>(sql, new { transacaoId });
        }

        public string GetChaveDFe(long id)
        {
            // An unknown sale returns an empty string, while a sale without a fiscal document
            // throws.
            var venda = ModelContext.DVInformacoes.FirstOrDefault(x => x.Id == id);

            if(venda == null)
            {
                return string.Empty;
            }

            if(venda.DocumentoFiscal == null)
            {
                throw new Exception("Venda não possui DF-e associado!");
            }

            return venda.DocumentoFiscal.ChaveAcesso;
        }

        /// <summary>
        /// Builds the grid query from the filter. Text values are quoted through SqlLiteral, and
        /// ToODataSource then applies the OData options.
        /// </summary>
        public ODataSource<DocumentoVendaList> GetDVByAdvancedFilter(ODataQueryOptions<DocumentoVendaList> options, DVFiltro filtro, string empresaId)
        {
            var sql = "SELECT Id,Bloqueado,ClienteCodigo,ClienteDescricao,Codigo,CodigoPDV,DataMovimento,DFeId,EmpresaId,Fatura,HoraMovimento,Modelo," +
                "Numero,NumeroNF,SaidaABSTeclado,Serie,Situacao,Tipo,TipoOperacao,TotalDocumento,VendedorId,VendedorNome " +
                "FROM View_DV_Gerenciador ";

            if (!string.IsNullOrEmpty(filtro.DocumentoFinanceiroId))
            {
                // The payments join is added only when a financial document filter is used, since
                // only that filter refers to dpg.
                sql += "INNER JOIN dbo.dvs03_pagamentos dpg ON dpg.dvs01_id = Id ";
            }

            sql += $"WHERE EmpresaId = '{SqlLiteral(empresaId)}' ";

            if (!string.IsNullOrEmpty(filtro.DocumentoFinanceiroId))
            {
                sql += $" AND dpg.aux10_id = '{SqlLiteral(filtro.DocumentoFinanceiroId)}' ";
            }

            if (!string.IsNullOrEmpty(filtro.Tipo) && filtro.Tipo != "TD")
            {
                sql += $" AND Tipo = '{SqlLiteral(filtro.Tipo)}' ";
            }

            if (!string.IsNullOrEmpty(filtro.DataInicial) && !string.IsNullOrEmpty(filtro.DataFinal))
            {
                // Both dates are needed. The range covers whole days, from the first time of the
                // start day to the last time of the end day.
                sql += $" AND DataMovimento >= '{Convert.ToDateTime(filtro.DataInicial).SwitchToFirstTimeOfDay():yyyy-MM-dd HH:mm:ss}' " +
                       $" AND DataMovimento <= '{Convert.ToDateTime(filtro.DataFinal).SwitchToLastTimeOfDay():yyyy-MM-dd HH:mm:ss}' ";
            }

            if (!string.IsNullOrEmpty(filtro.ProdutoId))
            {
                // A sale matches when exactly one of its product rows has this product id.
                sql += "AND (SELECT  COUNT(*) FROM dbo.dvs02_produtos dp WHERE dp.dvs01_id = Id AND dp.prd01_id = '" + SqlLiteral(filtro.ProdutoId) + "') = 1 ";
            }

            if (!string.IsNullOrEmpty(filtro.ProdutoNome) && string.IsNullOrEmpty(filtro.ProdutoId))
            {
                // The name filter is only used without a product id. "1" means starts with, "2"
                // contains and "3" ends with; any other value adds no condition.
                switch (filtro.ProdutoFiltro)
                {
                    case "1":
                        sql += " AND EXISTS (SELECT 1 FROM dbo.dvs02_produtos dp WHERE dp.dvs01_id = Id AND dp.dvs02_produtodescricao LIKE '" + SqlLiteral(filtro.ProdutoNome) + "%') ";
                        break;
                    case "2":
                        sql += " AND EXISTS (SELECT 1 FROM dbo.dvs02_produtos dp WHERE dp.dvs01_id = Id AND dp.dvs02_produtodescricao LIKE '%" + SqlLiteral(filtro.ProdutoNome) + "%') ";
                        break;
                    case "3":
                        sql += " AND EXISTS (SELECT 1 FROM dbo.dvs02_produtos dp WHERE dp.dvs01_id = Id AND dp.dvs02_produtodescricao LIKE '%" + SqlLiteral(filtro.ProdutoNome) + "') ";
                        break;
                    default:
                        break;
                }
            }

            if (!string.IsNullOrEmpty(filtro.DocumentoFinanceiroId))
            {
                sql += $" AND dpg.aux10_id LIKE '{SqlLiteral(filtro.DocumentoFinanceiroId)}%' ";
            }
            
            if (filtro.SelecaoProduto.Equals("2") || filtro.SelecaoProduto.Equals("3"))
            {
                // "2" keeps sales with more than one item and "3" sales with exactly one. Other
                // values add nothing.
                sql += " AND (SELECT COUNT(dp.dvs02_id) FROM dbo.dvs02_produtos dp WHERE dp.dvs01_id = Id) " + (filtro.SelecaoProduto.Equals("3") ? "=" : ">") + " 1 ";
            }

            return ToODataSource<DocumentoVendaList>(sql, options);
        }

        public string GetIdsCanceladosVendedor(long caixaid, string vendedorid)
        {
            // Returns one comma-separated string of quoted labels such as 'TRS: <transaction> -
            // ID: <id>' for the seller's cancelled sales in the caixa, or null when there are
            // none.
            return QueryFirstOrDefault<string>("SELECT STRING_AGG (CONCAT ('''', 'TRS: ', di.sis06_id, ' - ID: ', di.dvs01_id, ''''), ',') " +
                                               $"FROM dbo.dvs01_informacoes di " +
                                               $"WHERE di.fin05_id = {caixaid} " +
                                               "AND di.ent01_vendedorid = @vendedorid AND di.dvs01_situacao = -2;", new { vendedorid });
        }

        /// <summary>
        /// Returns the sale's kitchen-ticket items with their quantity still unprinted, or null
        /// when nothing matches. Unless all is set, a sale whose kitchen items are all printed is
        /// left out.
        /// </summary>
        public CozinhaInfo GetItensCozinha(long id, bool all = false)
        {
            IQueryable<DVInformacao> query = ModelContext.DVInformacoes.Where(x => x.Id == id && x.Produtos.Any(y => y.Produto.Grupo.TicketCozinha));

            if (!all)
            {
                // UpdatePrintedItens sets the printed quantity equal to the quantity, which makes
                // this condition false for every item afterwards.
                query = query.Where(x => x.Produtos.Any(y => y.QuantidadeImpresso < y.Quantidade && y.Produto.Grupo.TicketCozinha));
            }

            return query
                .Select(x => new CozinhaInfo()
                {
                    Codigo = x.Codigo,
                    EmpresaNome = x.Empresa.NomeFantasia,
                    EmpresaLogo = x.Empresa.ParametroFiscal.LogoImpressao,
                    Id = x.Id,
                    Produtos = x.Produtos
                        .Where(y => y.Produto.Grupo.TicketCozinha)
                        .Select(y => new CozinhaInfoItem()
                        {
                            Id = y.Id,
                            InformacaoId = y.InformacaoId,
                            ProdutoCodigo = y.ProdutoCodigo,
                            ProdutoDescricao = y.ProdutoDescricao,
                            Quantidade = y.Quantidade - y.QuantidadeImpresso
                        }),
                    Vendedor = x.Vendedor.Nome
                }).FirstOrDefault();
        }

        public IEnumerable<ComandaList> GetListagemComandas(string empresaid, long caixaid, string tipo, int situacao, bool entrega = false, bool viagem = false)
        {
            // Before listing, open SAI-CMD orders of the company (situacao 0, neither delivery nor
            // takeaway) that sit in another caixa are moved into this caixa, so the list below
            // includes them.
            var movimentarVendasDoCaixa = $"UPDATE dbo.dvs01_informacoes SET " +
                                          $"fin05_id = {caixaid} " +
                                          "WHERE dvs01_id IN(SELECT  di.dvs01_id " +
                                          "FROM dbo.dvs01_informacoes di WHERE di.ent01_empresaid = @empresaid " +
                                          $"AND di.fin05_id <> {caixaid} AND di.sis06_id = 'SAI-CMD' " +
                                          $"AND di.dvs01_entrega = 0 AND di.dvs01_viagem = 0 " +
                                          $"AND di.dvs01_situacao = 0);";

            ExecuteSqlCommand(movimentarVendasDoCaixa, CommandType.Text, new DynamicParameters(new { empresaid }));

            var sql = "SELECT di.dvs01_id Id, " +
                      "di.ent01_vendedorid VendedorId, " +
                      "ee.ent01_nome VendedorNome, " +
                      "di.dvs01_codigo Codigo, " +
                      "di.dvs01_datahoramovimento DataHoraMovimento, " +
                      "di.ent01_empresaid EmpresaId, " +
                      "di.dvs01_situacao Situacao, " +
                      "(dt.dvs06_totalprodutos - ISNULL((SELECT SUM(dp.dvs03_valor) FROM dvs03_pagamentos dp WHERE dp.dvs01_id = di.dvs01_id) ,0)) Total, " +
                      "di.sis06_id TransacaoId " +
                      "FROM dvs01_informacoes di " +
                      "INNER JOIN dvs06_totais dt ON dt.dvs01_id = di.dvs01_id " +
                      "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                      "WHERE di.ent01_empresaid = @empresaid " +
                      $"AND di.fin05_id = {caixaid} " +
                      "AND di.sis06_id = @tipo " +
                      $"AND di.dvs01_entrega = {(entrega ? 1 : 0)} " +
                      $"AND di.dvs01_viagem = {(viagem ? 1 : 0)} " +
                      $"AND di.dvs01_situacao = {situacao}";

            return Query<ComandaList>(sql, new { empresaid, tipo });
        }

        /// <summary>
        /// Lists SAI-DVY sales with situacao from 0 to 3, labelled Delivery or Balcão.
        /// ODataParseToSql adds the OData options to the SQL.
        /// </summary>
        public IEnumerable<DocumentoVendaList> GetOpenDeliveries(string empresaid, ODataQueryOptions<DocumentoVendaList> options)
        {
            var sql = "SELECT " +
                    "di.dvs01_id AS Id," +
                    "di.ent01_vendedorid AS VendedorId," +
                    "ee.ent01_nome AS VendedorNome," +
                    "di.dvs01_codigo AS Codigo," +
                    "di.dvs01_datahoramovimento AS DataHoraMovimento," +
                    "di.ent01_empresaid EmpresaId," +
                    "di.dvs01_entrega AS Entrega," +
                    "di.dvs01_situacao AS Situacao," +
                    "CASE WHEN di.dvs01_entrega = 1 THEN 'Delivery' ELSE 'Balcão' END AS Tipo," +
                    "dt.dvs06_totalprodutos AS TotalDocumento," +
                    "di.sis06_id AS TransacaoId," +
                    "di.dvs01_viagem AS Viagem " +
                    "FROM dvs01_informacoes di " +
                    "INNER JOIN dvs06_totais dt ON dt.dvs01_id = di.dvs01_id " +
                    "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                    $"WHERE di.ent01_empresaid = '{SqlLiteral(empresaid)}' " +
                    "AND di.sis06_id = 'SAI-DVY' " +
                    "AND di.dvs01_situacao < 4 " +
                    "AND di.dvs01_situacao >= 0";

            return Query<DocumentoVendaList>(sql.ODataParseToSql(options));
        }

        /// <summary>
        /// Lists open (situacao 0) sales of the given transaction. codigo matches anywhere in the
        /// code, and codigorigem is excluded, when each is given.
        /// </summary>
        public IEnumerable<DocumentoVendaList> GetOpenVendasByCodigo(string empresaid, string tipo, string codigo, string codigorigem = "", bool entrega = false, bool viagem = false)
        {
            var sql = "SELECT " +
                    "di.dvs01_id Id," +
                    "di.ent01_vendedorid VendedorId," +
                    "ee.ent01_nome VendedorNome," +
                    "di.dvs01_codigo Codigo," +
                    "di.dvs01_datahoramovimento DataHoraMovimento," +
                    "di.dvs01_situacao Situacao," +
                    "dt.dvs06_totalprodutos TotalDocumento " +
                    "FROM dvs01_informacoes di " +
                    "INNER JOIN dvs06_totais dt ON dt.dvs01_id = di.dvs01_id " +
                    "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                    "WHERE di.ent01_empresaid = @empresaid " +
                    "AND di.sis06_id = @tipo " +
                    $"AND di.dvs01_entrega = {(entrega ? 1 : 0)} " +
                    $"AND di.dvs01_viagem = {(viagem ? 1 : 0)} " +
                    "AND di.dvs01_situacao = 0 ";

            if (!string.IsNullOrEmpty(codigo))
            {
                sql += "AND di.dvs01_codigo LIKE '%' + @codigo + '%' ";
            }

            if (!string.IsNullOrEmpty(codigorigem))
            {
                sql += "AND di.dvs01_codigo <> @codigorigem ";
            }

            return Query<DocumentoVendaList>(sql, new { empresaid, tipo, codigo, codigorigem });
        }

        /// <summary>
        /// True when the sale has any payment of this document type; with no row, FirstOrDefault
        /// gives false.
        /// </summary>
        public bool GetDocumentoPagamentoExiste(long id, string tipoDocumento)
        {
            var sql = $"SELECT 1 " +
                      $"FROM dvs03_pagamentos dp " +
                      $"WHERE dp.dvs01_id = {id} " +
                      "AND dp.aux10_id = @tipoDocumento";

            return Query<bool>(sql, new { tipoDocumento }).FirstOrDefault();
        }

        public List<PagamentoInfoImpressao> GetPagamentosInfo(long id, int pagamentoid)
        {
            var sql = PagamentoInfoImpressao.GetSqlQuery(id, pagamentoid);

            return JsonQuery<List<PagamentoInfoImpressao>>(sql);
        }

        /// <summary>
        /// Returns 0, not null, when no sale has the code.
        /// </summary>
        public long? GetVendaIdByCodigo(string codigoVenda)
        {
            return ModelContext.DVInformacoes.FirstOrDefault(d => d.Codigo == codigoVenda)?.Id ?? 0;
        }

        /// <summary>
        /// A caixa counts as open when it has an opening time and no closing time.
        /// </summary>
        public List<DVInformacao> GetVendasCaixaAbertoByFuncionario(string empresaid, string funcionarioId, int situacao)
        {
            var sql = $"{DVInformacao.GetSqlQuery()} INNER JOIN fin05_caixas f5 ON di.fin05_id = f5.fin05_id " +
                      $"WHERE (di.ent01_vendedorid = '{SqlLiteral(funcionarioId)}') " +
                      $"AND (di.dvs01_situacao = {situacao}) " +
                      $"AND (f5.ent01_empresaid = '{SqlLiteral(empresaid)}') AND (f5.fin05_datahoraabertura IS NOT NULL) AND (f5.fin05_datahorafechamento IS NULL) FOR JSON PATH;";

            return JsonQuery<List<DVInformacao>>(sql);
        }

        /// <summary>
        /// ids has the form "sale|payment;sale|payment", for example "15|1;15|2". For each pair the
        /// removed-from-caixa flag is set or cleared on the payment, its current-account movements
        /// and its titles. The returned text has one event description per line.
        /// </summary>
        public string HandleNegociacaoCaixaRemoved(string ids, bool remover)
        {
            var eventos = new StringBuilder();

            foreach (var item in ids.Split(";"))
            {
                var data = item.Split("|");

                // Pairs are handled in order, so a malformed entry stops the work after earlier
                // entries were already updated.
                if (data.Length is not 2)
                {
                    throw new IOException($"ID inválido: {item}");
                }

                if (!long.TryParse(data[0], out long vendaid))
                {
                    throw new IOException($"ID de venda inválido: {data[0]}");
                }

                if (!int.TryParse(data[1], out int pagamentoid))
                {
                    throw new IOException($"ID de pagamento inválido: {data[1]}");
                }

                var venda = SearchTyped(default, vendaid) ?? throw new IOException($"Venda com com id: {vendaid} não encontrada!");
                var pagamento = venda.Pagamentos.FirstOrDefault(x => x.Id == pagamentoid) ?? throw new IOException($"Negociação com Venda com com id: {vendaid} não encontrada!");

                ExecuteSqlCommand("UPDATE dbo.dvs03_pagamentos SET " +
                                 $"dvs03_removidocaixa = {(remover ? 1 : 0)} " +
                                 $"WHERE dvs01_id = {vendaid} " +
                                 $"AND dvs03_id = {pagamentoid};");

                // Financial rows are matched by document info, transaction and an origin id built
                // as "<sale id>-<payment id>".
                ExecuteSqlCommand("UPDATE dbo.fin09_movimentacoescc SET " +
                                 $"fin09_removidocaixa = {(remover ? 1 : 0)} " +
                                 $"WHERE fin10_id = {pagamento.DocumentoFinanceiroInfoId} " +
                                 $"AND sis06_id = '{venda.TransacaoId}' " +
                                 $"AND fin09_origemid = '{venda.Id}-{pagamento.Id}'");

                ExecuteSqlCommand("UPDATE dbo.fin03_titulos SET " +
                                 $"fin03_removidocaixa = {(remover ? 1 : 0)} " +
                                 $"WHERE fin10_id = {pagamento.DocumentoFinanceiroInfoId} " +
                                 $"AND sis06_id = '{venda.TransacaoId}' " +
                                 $"AND fin03_origemid = '{venda.Id}-{pagamento.Id}'");

                eventos.AppendLine(pagamento.GetDescricaoEvento(venda.DataHoraMovimento));
            }

            return eventos.ToString();
        }

        public ODataSource<DocumentoVendaList> ODataList(string empresaid, ODataQueryOptions<DocumentoVendaList> options, string operadorId)
        {
            // With an operator, the list is cut to the company's configured count, or to 20 when
            // that setting is 0. It keeps only that seller's sales up to now, newest first.
            var qtdVendasExibidasPdv = 0;
            if (!string.IsNullOrEmpty(operadorId))
            {
                var empresaGuid = Guid.Parse(empresaid);
                qtdVendasExibidasPdv = ModelContext.ParametrosEmpresas
                    .FirstOrDefault(e => e.EmpresaId == empresaGuid)
                    .QuantidadeVendasExibidasPdv;
            }


            var sql = $"SELECT {(!string.IsNullOrEmpty(operadorId) ? $"TOP({(qtdVendasExibidasPdv == 0 ? 20 : qtdVendasExibidasPdv)})" : "")} Id, AlteradoManutencaoCaixa, Bloqueado, ClienteCodigo, ClienteDescricao, ClienteId, Codigo, CodigoPDV, DataMovimento, DFeId, DFeSituacao, " +
                      "EmpresaId, Fatura, HoraMovimento, Modelo, Numero, NumeroNF, NominalId, SaidaABSTeclado, Serie, Situacao, TransacaoId, TipoOperacao, TotalDocumento, VendedorId, VendedorNome, " +
                      $"ViewId " +
                      $"FROM View_DV_Gerenciador " +
                      $"WHERE EmpresaId = '{SqlLiteral(empresaid)}' ";

            if (!string.IsNullOrEmpty(operadorId))
            {
                sql += $" AND DataMovimento <= GETDATE() AND VendedorId = '{SqlLiteral(operadorId)}' ORDER BY DataMovimento DESC ";
            }

            return ToODataSource<DocumentoVendaList>(sql, options);
        }

        /// <summary>
        /// Lists the company's rows whose Situacao in the view is 'A FATURAR'.
        /// </summary>
        public ODataSource<DocumentoVendaList> ODataListAFaturar(string empresaid, ODataQueryOptions<DocumentoVendaList> options)
        {
            var sql = $"SELECT Id, VendedorId, VendedorNome, Codigo, EntidadeDescricao, DataMovimento, EmpresaId, Fatura, HoraMovimento, Situacao, TransacaoId, TotalDocumento " +
                      $"FROM View_DV_Gerenciador " +
                      $"WHERE EmpresaId = '{SqlLiteral(empresaid)}' AND Situacao = 'A FATURAR'";

            return ToODataSource<DocumentoVendaList>(sql, options);
        }

        /// <summary>
        /// Returns null, meaning nothing to send, when the company data is missing or its mail
        /// settings are incomplete. Server type 0 needs an address and password; other types also
        /// need a client id and secret. Null is also returned when the address is invalid or the
        /// sale has no recipient name or e-mail.
        /// </summary>
        public EnviarEmail PrepararEmailVenda(Guid empresaid, string vendaid)
        {
            var empresaInfo = GetEmpresaInfo(empresaid.ToString(), true, false);

            //Valida dados configurados da empresa
            if (empresaInfo is null)
            {
                return null;
            }

            if (empresaInfo.TipoServidorEmail == 0)
            {
                if (string.IsNullOrEmpty(empresaInfo.EmailEndereco) || string.IsNullOrEmpty(empresaInfo.EmailSenha))
                {
                    return null;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(empresaInfo.EmailEndereco) || string.IsNullOrEmpty(empresaInfo.EmailSenha) || string.IsNullOrEmpty(empresaInfo.EmailClientSecret)
                    || string.IsNullOrEmpty(empresaInfo.EmailClientId))
                {
                    return null;
                }
            }

            if (!empresaInfo.EmailEndereco.EmailIsValid())
            {
                return null;
            }

            var dadosEncaminhamento = GetDadosEncaminhamentoDFe(vendaid);
            var nome = dadosEncaminhamento.Nome;
            var email = dadosEncaminhamento.Email;

            if (string.IsNullOrEmpty(nome) || string.IsNullOrEmpty(email))
            {
                return null;
            }

            using (var repo = new CentralMensagemRepository())
            {
                return repo.GerarEnvioDeEmailDfe(empresaInfo, email, nome, "S");
            }
        }

        /// <summary>
        /// Applies caixa maintenance changes to a sale in one transaction: stock is reversed for
        /// changed products, the financial side is reversed for changed payments, the sale is
        /// saved, and then both are applied again. The changes are logged as events.
        /// </summary>
        public bool SaveChangesVenda(VendaCaixaInfo info)
        {
            using (var trans = ModelContext.Database.BeginTransaction())
            {
                using (new CaixasVendasRepository(ModelContext))
                {
                    using (var movimentoRepo = new FinanceiroRepository(ModelContext))
                    {
                        using (var transRepo = new TransacoesRepository(ModelContext))
                        {
                            var venda = SearchTyped(default, info.VendaId);
                            venda.AlteradoManutencaoCaixa = info.AlteradoManutencaoCaixa;

                            string sql;

                            var produtosChanged = false;
                            var pagamentosChanged = false;

                            var transacao = transRepo.GetTransacaoById(info.TransacaoId) ?? throw new Exception("Tipo de transação de origem desconhecida: " + info.TransacaoId);

                            // Changed products first reverse the stock movement of the stored
                            // items, then replace the items and the product total.
                            if (!IsListEquals(info.Produtos, venda.Produtos))
                            {
                                transRepo.HandleTransacaoEstoque(transacao, info.VendaId.ToString(), true, false);
                                ModelContext.SaveChanges();

                                venda.Produtos = info.Produtos;
                                produtosChanged = true;

                                venda.Total.TotalProdutos = venda.Produtos.Sum(x => x.TotalBruto);
                            }

                            if (!IsListEquals(info.Pagamentos, venda.Pagamentos))
                            {
                                // Each stored payment is reversed through its origin id "<sale
                                // id>-<payment id>" before the new payments replace them.
                                sql = $"SELECT di.sis06_id, CONCAT (di.dvs01_id, '-', dp.dvs03_id) " +
                                      $"FROM dvs01_informacoes di " +
                                      $"INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id " +
                                      $"WHERE di.dvs01_id = {info.VendaId}";

                                foreach (var pagamento in Query<(string TransacaoId, string VendaIdPagamentoId)>(sql))
                                {
                                    movimentoRepo.EstornaFinanceiro(pagamento.TransacaoId, pagamento.VendaIdPagamentoId, false);
                                }

                                movimentoRepo.CleanFin10();
                                ModelContext.SaveChanges();

                                venda.Pagamentos = info.Pagamentos;
                                pagamentosChanged = true;
                            }

                            // Implicit negotiations are left out here. For example, products 100 +
                            // freight 0 + surcharge 5 - discount 10 give a document total of 95.
                            var totalAcrescimo = (from j in venda.Produtos
                                                  from y in j.NegociacoesAD.Where(y => !y.Implicito && y.Operacao == "A")
                                                  select y).Sum(x => x.Valor);

                            var totalDesconto = (from j in venda.Produtos
                                                 from y in j.NegociacoesAD.Where(y => !y.Implicito && y.Operacao == "D")
                                                 select y).Sum(x => x.Valor);

                            venda.Total.TotalTroco = info.ValorTroco;
                            venda.Total.TotalDocumento = venda.Total.TotalProdutos;
                            venda.Total.TotalDocumento += venda.Total.TotalFrete + totalAcrescimo - totalDesconto;

                            base.AddOrUpdate(venda);

                            // Financial and stock movements are rebuilt only for the parts that
                            // changed, after the new data is saved.
                            if (pagamentosChanged)
                            {
                                transRepo.HandleTransacaoFinanceira(transacao, info.VendaId.ToString(), false, null, false);
                            }
                            ModelContext.SaveChanges();

                            if (produtosChanged)
                            {
                                transRepo.HandleTransacaoEstoque(transacao, info.VendaId.ToString(), false, false);
                            }
                            ModelContext.SaveChanges();

                            movimentoRepo.CleanFin10();

                            // Event ids continue after the sale's highest existing dvs05_id. The
                            // tracker's added and deleted entries become "Inclusão" and "Exclusão"
                            // events.
                            sql = $@"SELECT ISNULL (MAX (de.dvs05_id), 0) FROM dvs05_eventos de WHERE de.dvs01_id = {info.VendaId};";

                            var count = QueryFirstOrDefault<int>(sql);
                            GetEventoVenda(Tracker.AddedEntries, "Inclusão", ref count, info.VendaId, info.Justificativa);
                            GetEventoVenda(Tracker.DeletedEntries, "Exclusão", ref count, info.VendaId, info.Justificativa);
                            ModelContext.SaveChanges();

                            trans.Commit();
                        }
                    }
                }
            }

            return true;
        }

        public bool UpdatePrintedItens(long id)
        {
            // Sets the printed quantity equal to the quantity for every kitchen-ticket item of the
            // sale, so GetItensCozinha without all no longer returns it.
            var sql = "UPDATE dvs02_produtos " +
                      "SET dvs02_quantidadeimpresso = l.Quantidade " +
                      "FROM (SELECT dp.dvs02_id ItemId, dp.dvs02_quantidade Quantidade " +
                      "FROM dvs02_produtos dp " +
                      "INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id " +
                      "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                      $"WHERE dp.dvs01_id = {id} " +
                      "AND pg.prd03_ticketcozinha = 1) " +
                      "l WHERE " +
                      $"dvs01_id = {id} " +
                      $"AND dvs02_id = l.ItemId;";

            ExecuteSqlCommand(sql);

            return true;
        }

        public bool UpdatePrintedPagamentos(long id, int pagamentoid)
        {
            // Clears the print-receipt flag of one payment once its receipt has been printed.
            var sql = "UPDATE dvs03_pagamentos " +
                      "SET dvs03_imprimerecibo = 0 " +
                      $"WHERE dvs01_id = {id} " +
                      $"AND dvs03_id = {pagamentoid}";

            ExecuteSqlCommand(sql);

            return true;
        }

        public bool UpdateSituacaoDocumentoVenda(DocumentoVendaList documento)
        {
            // Situacao is passed as a parameter; the sale is chosen by documento.Id.
            var sql = $"UPDATE dvs01_informacoes " +
                      "SET dvs01_situacao = @Situacao " +
                      $"WHERE dvs01_id = {documento.Id}";

            ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { documento.Situacao }));

            return true;
        }

        #endregion
    }
}
