/*
 * Builds plain-text reports for a POS terminal. The first method gathers the sales an employee has
 * in the open cash session and groups their payments by form and card type. It writes one block
 * per group between the shared header and footer and returns it as Texto with an empty Imagem. The
 * second method lays out a PIX receipt with '|' as its line separator. It turns those separators
 * into real lines only when IsPrintClient is false, then wraps the result in the same header and
 * footer.
 */
using System;
using System.Text;
using System.Linq;

using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.DocumentosVendas;

namespace FenteDex.Repository.DocumentosVendas
{
    public partial class PosCardRepository : RepositoryCommom
    {
        public object Relatorio_Pos_CaixaFormasPagamento(string idterminal, string idfuncionario, int tamanholinha)
        {
            using (var datarepfunc = new FenteDex.Repository.Entidades.FuncionariosRepository())
            {
                using (var datarepdv = new DocumentosVendasRepository())
                {
                    var texto = new StringBuilder();
                    var idempresa = Obtem_IdEmpresa(idterminal);

                    //Obtem Vendas do Funcionario Vendedor
                    var lstvendas = datarepdv.GetVendasCaixaAbertoByFuncionario(idempresa.ToString(), idfuncionario, -1);
                    // Payments are grouped on the financial document name plus the card type, with
                    // an empty string standing in when DocumentoFinanceiroInfo or CartaoTipo is
                    // null. So card payments of different types become separate rows, while other
                    // forms get a single row each. Each row carries the payment count and the sum
                    // of Valor, and the rows are ordered by form name.
                    var listpagamentos = this.GetObjectComplex(lstvendas?.Select(a => a.Pagamentos)).GroupBy(g => new { g.DocumentoFinanceiroNome, Complemento = g.DocumentoFinanceiroInfo?.CartaoTipo != null ? g.DocumentoFinanceiroInfo?.CartaoTipo : string.Empty })
                        .Select(s => new { FormaPgto = s.Key.DocumentoFinanceiroNome, s.Key.Complemento, QtdeFormas = s.Count(), Valor = s.Sum(a => a.Valor) }).OrderBy(o => o.FormaPgto).ToList();

                    // The employee is looked up by the company resolved from the terminal. Its
                    // Codigo and Nome go into the title line.
                    var funcionario = datarepfunc.SearchTyped(idempresa, idfuncionario.ToGuid());

                    // With no payments the method throws instead of returning an empty report.
                    // Callers must therefore handle the exception to show the "no records" case.
                    if (listpagamentos.Any())
                    {
                        texto.AppendLine(new string('-', tamanholinha));
                        texto.AppendLine("Consulta Funcionário Caixa Forma Pgto".FormatFix(tamanholinha, true, FenteDex.Library.Enumerators.AlignmentEnum.Center));
                        texto.AppendLine(string.Format("{0} - {1}", funcionario.Codigo, funcionario.Nome).FormatFix(tamanholinha, true, FenteDex.Library.Enumerators.AlignmentEnum.Center));
                        texto.AppendLine(new string('-', tamanholinha));

                        texto.Append(this.Relatorio_Pos_Cabecalho(idterminal, tamanholinha));
                        foreach (var pagamento in listpagamentos)
                        {
                            texto.AppendLine(new string(' ', tamanholinha));
                            texto.AppendLine(string.Format("Forma Pgto: {0}", pagamento.FormaPgto).FormatFix(tamanholinha, true));
                            // Only forms whose name starts with "Cart" get the bracketed card-type
                            // line. For other forms the Complemento is the empty string from the
                            // grouping key.
                            if (pagamento.FormaPgto.StartsWith("Cart"))
                            {
                                texto.AppendLine(string.Format("[ {0} ]", pagamento.Complemento).FormatFix(tamanholinha, true));
                            }
                            texto.AppendLine(string.Format("Quantidade Vezes: {0}", pagamento.QtdeFormas).FormatFix(tamanholinha, true));
                            texto.AppendLine(string.Format("Valor Total (R$): {0}", pagamento.Valor.FormatValueMoney()).FormatFix(tamanholinha, true));
                        }
                        texto.AppendLine(new string(' ', tamanholinha));
                        texto.Append(this.Relatorio_Pos_Rodape(tamanholinha));
                    }
                    else
                    {
                        throw new InvalidOperationException("Não há registros para esse Relatório!");
                    }

                    return new
                    {
                        Texto = texto.ToString(),
                        Imagem = string.Empty,
                    };
                }
            }
        }

        public string Relatorio_Pos_CarteiraDigital(string idterminal, FenteDex.Library.Pay.Proxies.ProxyTransacoes objtransacao, string sviacomprovante, int? idpdv)
        {
            var texto = new StringBuilder();

            if (objtransacao != null)
            {
                // Centers "PIX" inside a row of asterisks. For TamanhoLinha 41: (41-3)/2 = 19, and
                // 19*2+3 = 41 matches, so 19 stars go on each side. For 40: (40-3)/2 = 18, and
                // 18*2+3 = 39 does not match, so the count drops to 17 and the row is 37
                // characters.
                int qtdecol = (objtransacao.TamanhoLinha - "PIX".Length) / 2;

                if ((qtdecol * 2) + "PIX".Length != objtransacao.TamanhoLinha)
                    qtdecol--;

                texto.Append(new string('*', objtransacao.TamanhoLinha) + "|");
                texto.Append(new string('*', qtdecol) + "PIX" + new string('*', qtdecol) + "|");
                texto.Append(new string('*', objtransacao.TamanhoLinha) + "|");

                // A double '|' leaves an empty segment after splitting, which becomes a blank line
                // under the operator name.
                if (string.IsNullOrEmpty(sviacomprovante))
                {
                    texto.Append(objtransacao.OperadoraCompleta.ToUpper() + "||");
                }
                else
                {
                    texto.Append(objtransacao.OperadoraCompleta.ToUpper() + " - [" + sviacomprovante.ToUpper() + "]||");
                }

                if (objtransacao.IsCancelado)
                {
                    texto.Append("CANCELADO||");
                }

                // Both timestamps use a fixed dd/MM/yyyy HH:mm:ss pattern.
                texto.Append(string.Format("DATA BANCO..: {0:dd/MM/yyyy HH:mm:ss}|", objtransacao.DataHora));
                texto.Append(string.Format("DATA MOV....: {0:dd/MM/yyyy HH:mm:ss}|", objtransacao.DataHoraMov));
                texto.Append("VALOR.......: " + objtransacao.ValorLiquido.FormatValue() + "|");
                // The PDV number prefixes the terminal id only when one was supplied.
                texto.Append("PDV.........: " + (idpdv.HasValue ? string.Format("{0} - ", idpdv) : string.Empty) + idterminal + "|");

                // Optional fields are written only when they hold text, so their lines vanish
                // entirely when absent.
                if (!string.IsNullOrEmpty(objtransacao.NSU))
                {
                    texto.Append("NSU.........: " + objtransacao.NSU + "|");
                }
                if (!string.IsNullOrEmpty(objtransacao.IDTransacao))
                {
                    texto.Append("ID Transacao: " + objtransacao.IDTransacao + "|");
                }
                if (!string.IsNullOrEmpty(objtransacao.Documento))
                {
                    texto.Append("CPF/CNPJ....: " + objtransacao.Documento.ToCNPJorCPF() + "|");
                }
                if (!string.IsNullOrEmpty(objtransacao.Pagador))
                {
                    texto.Append("NOME........: " + objtransacao.Pagador + "|");
                }
                if (!string.IsNullOrEmpty(objtransacao.InformacaoAdicional))
                {
                    texto.Append("DESCRICAO...: " + objtransacao.InformacaoAdicional + "|");
                }
                // When IsPrintClient is true, the '|' separators are left in the text returned.
                // Otherwise each segment is rebuilt as its own line.
                if (!objtransacao.IsPrintClient)
                {
                    var texto_ = new StringBuilder();
                    foreach (var i in texto.ToString().Split('|'))
                    {
                        if (string.IsNullOrEmpty(i))
                        {
                            texto_.AppendLine();
                        }
                        else
                        {
                            // For a non-empty segment, each pass starts at the next multiple of
                            // TamanhoLinha. It hands the rest of the segment from that point to
                            // FormatFix with the line width.
                            for (int j = 0; j < i.Length; j += objtransacao.TamanhoLinha)
                            {
                                texto_.AppendLine(string.Format("{0}", i.Substring(j, i.Length - j)).FormatFix(objtransacao.TamanhoLinha));
                            }
                        }
                    }
                    texto = texto_;
                }
            }

            // Without a transaction an empty string is returned, and no header or footer is added.
            if (objtransacao == null)
                return texto.ToString();

            return
                this.Relatorio_Pos_Cabecalho(idterminal, objtransacao.TamanhoLinha) +
                string.Format("{0}", texto) +
                this.Relatorio_Pos_Rodape(objtransacao.TamanhoLinha);
        }

    }
}
