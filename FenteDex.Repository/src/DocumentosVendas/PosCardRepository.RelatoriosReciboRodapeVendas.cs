/*
 * Builds fixed-width text reports for a point-of-sale terminal: a promissory-note receipt for one
 * sale, a shared footer block, and a per-employee sales summary grouped by product. Both report
 * methods resolve the company from the terminal id and load data through short-lived repositories
 * that the using blocks dispose. They append lines padded or aligned to tamanholinha through
 * FormatFix and return an anonymous object whose Text_Final holds the text and whose File_Blob is
 * empty. The header comes from Relatorio_Pos_Cabecalho, and both reports end with the block from
 * Relatorio_Pos_Rodape.
 */
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library;
using FenteDex.Library.Enumerators;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using System;
using System.Linq;
using System.Text;

namespace FenteDex.Repository.DocumentosVendas
{
    public partial class PosCardRepository : RepositoryCommom
    {
        #region Modelo 03

        /// <summary>
        /// Builds the promissory-note receipt for the sale identified by codigocv. It prints the
        /// header, the amount, any additions, discounts and change, the item table, the declaration
        /// text, a signature block and the customer's details, then the footer.
        /// </summary>
        public object Relatorio_Pos_Recibo_Requisicao(string idterminal, int codigocv, int tamanholinha)
        {
            var result = new StringBuilder();

            using (var caixaVdRepository = new CaixasVendasRepository())
            using (var documentoFiscalRepository = new DocumentosFiscaisRepository())
            using (var documentosVendasRepository = new DocumentosVendasRepository())
            {
                // The lookups must run in this order: the company id comes from the terminal, and
                // the sale supplies the ids used to load its fiscal document and its cash
                // register.
                var idempresa = this.Obtem_IdEmpresa(idterminal);
                var docVnd = documentosVendasRepository.SearchTyped(idempresa, codigocv);
                var docFi = documentoFiscalRepository.SearchTyped(idempresa, docVnd.DocumentoFiscalId);
                var caixaAberto = caixaVdRepository.SearchTyped(idempresa, docVnd.CaixaId);

                //Cabeçalho da Empresa
                result.Append(this.Relatorio_Pos_Cabecalho(idterminal, tamanholinha));

                result.AppendLine("NOTA PROMISSORIA".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                result.AppendLine(new string('-', tamanholinha));
                result.AppendLine($"CV...: {codigocv}".FormatFix(tamanholinha));
                result.AppendLine($"Nº NF: {docFi.Numero}".FormatFix(tamanholinha));
                result.AppendLine($"VALOR: {docVnd.Total.TotalDocumento.FormatValueMoney()}".FormatFix(tamanholinha));
                result.AppendLine("REALIZADO POR:".FormatFix(tamanholinha));
                result.AppendLine(docVnd.Destinatario.Nome.FormatFix(tamanholinha, true, AlignmentEnum.Center));

                if (docVnd.Total != null)
                {
                    var acrescimo = docVnd.Produtos.Where(x => x.NegociacoesAD != null).SelectMany(x => x.NegociacoesAD.Where(y => y.Operacao == "A")).Sum(a => a.Valor);
                    if (acrescimo > 0)
                    {
                        result.AppendLine($"HOUVE ACRESCIMO DE : {acrescimo.FormatValueMoney()}".FormatFix(tamanholinha));
                    }

                    var desconto = docVnd.Produtos.Where(x => x.NegociacoesAD != null).SelectMany(x => x.NegociacoesAD.Where(y => y.Operacao == "D")).Sum(a => a.Valor);
                    if (desconto > 0)
                    {
                        result.AppendLine($"HOUVE DESCONTO DE : {desconto.FormatValueMoney()}".FormatFix(tamanholinha));
                    }
                }

                // Change is the sum of all Trocos entries. It prints only when that sum is above
                // zero, so entries that add up to zero print nothing.
                if (docVnd.Trocos.Any())
                {
                    var troco = docVnd.Trocos.Sum(a => a.Valor);
                    if (troco > 0)
                    {
                        result.AppendLine($"HOUVE TROCO DE : {troco.FormatValueMoney()}".FormatFix(tamanholinha));
                    }
                }

                result.AppendLine();
                result.AppendLine("DETALHAMENTO DA VENDA".FormatFix(tamanholinha));
                result.AppendLine(new string('-', tamanholinha));
                result.AppendLine("DESCRICAO ITEM(S)".FormatFix(tamanholinha));
                // The header is 40 characters wide and matches the item row below: 9 + 6 + 11 + 11
                // column widths plus three separating spaces.
                result.AppendLine("QTD.      UN.    VL.UNIT.    VL.TOTAL   ".FormatFix(tamanholinha));
                result.AppendLine(new string('-', tamanholinha));

                foreach (var itemProduto in docVnd.Produtos)
                {
                    result.AppendLine(itemProduto.ProdutoDescricao.ToUpper().FormatFix(tamanholinha));
                    // The line total is computed here as ValorUnitario × Quantidade, not read from
                    // a stored total. For example, 2.5 at 6.00 prints 15.00 in the last
                    // 11-character column.
                    result.AppendLine((string.Format("{0} {1} {2} {3}", itemProduto.Quantidade.FormatValueAmount().FormatFix(9, true), itemProduto.UnidadeId.FormatFix(6, true), itemProduto.ValorUnitario.FormatValueAmount().FormatFix(11, true), (itemProduto.ValorUnitario * itemProduto.Quantidade).FormatValueMoney().FormatFix(11, true))).FormatFix(tamanholinha));
                    result.AppendLine();
                }

                string texto = "Declaro que pagarei esta PROMISSORIA no valor de R$ {0} e vencimento dia {1}. E para que este sirva como documento firmo o mesmo.";
                // The placeholders are substituted with Replace, so the template is never parsed
                // as a format string and its literal braces need no escaping.
                texto = texto.Replace("{0}", docVnd.Total.TotalDocumento.FormatValueMoney());
                // The due date is the latest DataVencimento over all payments, and a payment
                // without DocumentoFinanceiroInfo counts as the sale's DataHoraMovimento. Max
                // needs at least one payment in Pagamentos.
                texto = texto.Replace("{1}", docVnd.Pagamentos.Max(a => a.DocumentoFinanceiroInfo?.DataVencimento ?? docVnd.DataHoraMovimento).ToString("dd/MM/yyyy"));

                // Each pass hands FormatFix the whole remaining text from offset i, and i advances
                // by tamanholinha. The line count is the text length divided by the width, rounded
                // up: 130 characters at width 40 give i = 0, 40, 80 and 120, so four lines.
                for (int i = 0; i < texto.Length; i = i + tamanholinha)
                {
                    result.AppendLine(texto.Substring(i, texto.Length - i).FormatFix(tamanholinha, true, AlignmentEnum.Center));
                }

                result.AppendLine();
                // The place-and-date line is right-aligned, for example "Cidade (UF), 05/03/2024"
                // with the date taken from DataHoraMovimento.
                result.AppendLine(string.Format("{0} ({1}), {2:dd/MM/yyyy}", docVnd.EmpresaInfo.Endereco.Cidade.Nome, docVnd.EmpresaInfo.Endereco.EstadoSigla, docVnd.DataHoraMovimento).FormatFix(tamanholinha, true, AlignmentEnum.Right));

                result.AppendLine();
                result.AppendLine();
                result.AppendLine();

                // The literal marker line is added only when the recipient's entity enables
                // digital signature. A null Entidade falls back to false, so no marker is added.
                if (docVnd.Destinatario.Entidade?.HabilitaAssinaturaDigital ?? false)
                    result.AppendLine("{STEP IMAGE IMPRESS}IMAGE{STEP IMAGE IMPRESS}");

                result.AppendLine(new string('_', tamanholinha).FormatFix(tamanholinha));

                result.AppendLine((docVnd.Destinatario.Nome ?? "").FormatFix(tamanholinha, true, AlignmentEnum.Center));

                // Any code that IsCpf rejects is formatted as a CNPJ. The same choice is repeated
                // for the CPF/CNPJ line further down.
                if (docVnd.Destinatario.Codigo.IsCpf())
                    result.AppendLine(("CPF: " + docVnd.Destinatario.Codigo.ToCPF()).FormatFix(tamanholinha, true, AlignmentEnum.Center));
                else
                    result.AppendLine(("CNPJ: " + docVnd.Destinatario.Codigo.ToCNPJ()).FormatFix(tamanholinha, true, AlignmentEnum.Center));
                result.AppendLine();
                // Null address parts concatenate as empty strings, so the commas stay in place; a
                // missing Complemento gives "Rua A,10,,Centro".
                string enderecoUnico = (docVnd.Destinatario?.Endereco?.Logradouro + "," + docVnd.Destinatario?.Endereco?.Numero + "," + docVnd.Destinatario?.Endereco?.Complemento + "," + docVnd.Destinatario?.Endereco?.Bairro);

                result.AppendLine($"NUMERO DOC: {docFi.Numero}".FormatFix(tamanholinha));
                // Only Modelo "55" prints NFe; every other model value prints NFCe.
                result.AppendLine($"TIPO DOC..: {(docFi.Modelo == "55" ? "NFe" : "NFCe")}".FormatFix(tamanholinha));
                result.AppendLine($"CV........: {codigocv}".FormatFix(tamanholinha));
                result.AppendLine($"TURNO.....: {caixaAberto.Turno}".FormatFix(tamanholinha));
                result.AppendLine($"FUNC......: {(docVnd.VendedorNome ?? "")}".FormatFix(tamanholinha));
                result.AppendLine($"CLIENTE...: {docVnd.Destinatario.Nome}".FormatFix(tamanholinha));
                result.AppendLine($"CPF/CNPJ..: {(docVnd.Destinatario.Codigo.IsCpf() ? docVnd.Destinatario.Codigo.ToCPF() : docVnd.Destinatario.Codigo.ToCNPJ())}".FormatFix(tamanholinha));
                result.AppendLine($"IE........: {docVnd.Destinatario.Endereco?.InscricaoEstadual}".FormatFix(tamanholinha));
                string enderecoLinha = "ENDEREÇO..: " + enderecoUnico;
                for (int i = 0; i < enderecoLinha.Length; i = i + tamanholinha)
                {
                    // Only the first chunk carries the "ENDEREÇO..: " label, which is part of the
                    // text being split, so each line holds tamanholinha characters and the next
                    // chunk starts right where FormatFix cut the previous one.
                    result.AppendLine(enderecoLinha.Substring(i, enderecoLinha.Length - i).FormatFix(tamanholinha));
                }
                result.AppendLine($"CIDADE/UF.: {(docVnd.Destinatario?.Endereco?.Cidade.Nome + "/" + docVnd.Destinatario?.Endereco?.EstadoSigla)}".FormatFix(tamanholinha));
                result.AppendLine($"CEP.......: {docVnd.Destinatario?.Endereco?.Cep}".FormatFix(tamanholinha));
                // Plate, KM and driver are optional lines. Plate and driver need a non-empty
                // string, and KM must be greater than zero.
                if (!string.IsNullOrEmpty(docVnd.Destinatario.Placa))
                {
                    result.AppendLine($"PLACA.....: {docVnd.Destinatario.Placa}".FormatFix(tamanholinha));
                }
                if (docVnd.Destinatario.KM > 0)
                {
                    result.AppendLine($"KM........: {docVnd.Destinatario.KM}".FormatFix(tamanholinha));
                }
                if (!string.IsNullOrEmpty(docVnd.Destinatario.Motorista))
                {
                    result.AppendLine($"MOTORISTA.: {docVnd.Destinatario.Motorista}".FormatFix(tamanholinha));
                }
                result.AppendLine($"TELEFONE..: {docVnd.Destinatario.Telefone}".FormatFix(tamanholinha));

                //Rodapé com o nome da TPPlus
                result.Append(this.Relatorio_Pos_Rodape(tamanholinha));

                // The anonymous shape with Text_Final and File_Blob is the same one
                // Relatorio_Pos_VendasPorProduto returns.
                return new { Text_Final = result.ToString(), File_Blob = string.Empty };
            }
        }

        /// <summary>
        /// Returns the closing block: a dashed rule, three centered identification lines and five
        /// empty lines that feed paper past the last text.
        /// </summary>
        public string Relatorio_Pos_Rodape(int tamanholinha)
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine(new string('-', tamanholinha));
            result.AppendLine("TPPLUS".FormatFix(tamanholinha, true, AlignmentEnum.Center));
            result.AppendLine("Soft. Gestao de Posto de Combustivel".FormatFix(tamanholinha, true, AlignmentEnum.Center));
            result.AppendLine("www.sistema-posto.example / (00)5555-0100".FormatFix(tamanholinha, true, AlignmentEnum.Center));
            result.AppendLine(string.Empty);
            result.AppendLine(string.Empty);
            result.AppendLine(string.Empty);
            result.AppendLine(string.Empty);
            result.AppendLine(string.Empty);

            return result.ToString();
        }

        #endregion

        /// <summary>
        /// Summarises one employee's sales by product. It throws InvalidOperationException instead
        /// of returning an empty report when no products are found.
        /// </summary>
        public object Relatorio_Pos_VendasPorProduto(string idterminal, string idfuncionario, int tamanholinha)
        {
            using (var funcionariosRepository = new FuncionariosRepository())
            using (var docVndRepository = new DocumentosVendasRepository())
            {
                var result = new StringBuilder();
                var idempresa = this.Obtem_IdEmpresa(idterminal);

                var lstDocVnd = docVndRepository.GetVendasCaixaAbertoByFuncionario(idempresa.ToString(), idfuncionario, -1);

                // The product lists of all loaded sales go through GetObjectComplex as DVProduto
                // items, then they are grouped and ordered by ProdutoCodigo.
                var lstProdutosOuBico = (from x in this.GetObjectComplex<DVProduto>(lstDocVnd?.Select(a => a.Produtos))
                                         group x by new
                                         {
                                             // The group key includes type, description and unit,
                                             // so the same code with a different unit forms its
                                             // own row. Two matching items with quantities 10 and
                                             // 5 and net totals 50 and 25 become one row with Qtde
                                             // 15 and Valor 75.
                                             x.ProdutoCodigo,
                                             TipoProduto = x.Combustivel ? "Combustível" : "Produto",
                                             x.ProdutoDescricao,
                                             Unidade = x.UnidadeId
                                         } into s
                                         select new
                                         {
                                             s.Key.ProdutoCodigo,
                                             s.Key.TipoProduto,
                                             s.Key.ProdutoDescricao,
                                             s.Key.Unidade,
                                             Qtde = s.Sum(a => a.Quantidade),
                                             Valor = s.Sum(a => a.TotalLiquido)
                                         }).OrderBy(o => o.ProdutoCodigo).ToList();

                var funcionario = funcionariosRepository.SearchTyped(idempresa, idfuncionario.ToGuid());

                if (lstProdutosOuBico.Any())
                {
                    result.AppendLine(new string('-', tamanholinha));
                    result.AppendLine("Consulta Funcionário Vendas p/ Produto".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    result.AppendLine($"{funcionario.Codigo} - {funcionario.Nome}".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    result.AppendLine(new string('-', tamanholinha));
                    // Here the company header comes after the title and employee lines, whereas
                    // the receipt starts with it.
                    result.Append(Relatorio_Pos_Cabecalho(idterminal, tamanholinha));

                    foreach (var item in lstProdutosOuBico)
                    {
                        result.AppendLine(new string(' ', tamanholinha));
                        result.AppendLine($"Tipo: {item.TipoProduto}".FormatFix(tamanholinha));
                        // The type is compared as the string set in the grouping. Fuel rows label
                        // the code "Bico", and all other rows label it "Codigo".
                        if (item.TipoProduto == "Produto")
                        {
                            result.AppendLine($"Codigo: {item.ProdutoCodigo}".FormatFix(tamanholinha));
                        }
                        else
                        {
                            result.AppendLine($"Bico: {item.ProdutoCodigo}".FormatFix(tamanholinha));
                        }
                        result.AppendLine(item.ProdutoDescricao.FormatFix(tamanholinha));
                        result.AppendLine($"Quantidade ({item.Unidade}): {item.Qtde.FormatValueAmount()}".FormatFix(tamanholinha));
                        result.AppendLine($"Valor Total (R$): {item.Valor.FormatValueMoney()}".FormatFix(tamanholinha));
                    }
                    result.AppendLine(new string(' ', tamanholinha));
                    result.Append(Relatorio_Pos_Rodape(tamanholinha));
                }
                else
                {
                    throw new InvalidOperationException("Não há registros para esse Relatório!");
                }
                return new { Text_Final = result.ToString(), File_Blob = string.Empty };
            }
        }

        /// <summary>
        /// Thin wrapper that delegates formatting of a CPF or CNPJ string to the ToCNPJorCPF
        /// extension.
        /// </summary>
        internal static string FormataCnpjCpf(string val)
        {
            return val.ToCNPJorCPF();
        }

        /// <summary>
        /// Thin wrapper that delegates phone formatting to the ToPhoneFormat extension.
        /// </summary>
        internal static string FormataTelefone(string val)
        {
            return val.ToPhoneFormat();
        }
    }
}
