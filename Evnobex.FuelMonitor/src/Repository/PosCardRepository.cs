/*
 * Links fuel dispenses to point-of-sale card terminals. It marks dispenses as sold, adds a pending
 * dispense to a terminal's sale buffer as a new line item, and renders a fixed-width text report
 * of open dispenses for one employee. Each method opens its own AbastecimentosRepository and
 * disposes it when done. The buffer method reserves a dispense with the PRE marker and the
 * terminal id. The update method sets the VND marker with a link id.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Helper;
using Evnobex.FuelMonitor.Repository.Base;
using FenteDex.Library;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Enumerators;
using FenteDex.Library.Extensions;

namespace Evnobex.FuelMonitor.Repository;

/// <summary>
/// Repositório de acesso ao recurso do POSCard
/// </summary>
public class PosCardRepository : RepositoryCommom
{
    /// <summary>
    /// IdsAbs is a comma-separated id list, and each entry is marked VND with idVinculo. Nothing is
    /// written when either argument is null or empty, yet the result is true in every case.
    /// Example: "5,7" with link L makes two calls, one for id 5 and one for id 7.
    /// </summary>
    public bool IsAtualizaAbastecimento(string IdsAbs, string idVinculo)
    {
        if (!string.IsNullOrEmpty(IdsAbs))
            using (AbastecimentosRepository _rep = new AbastecimentosRepository())
                foreach (string item in IdsAbs?.Split(","))
                    if (!string.IsNullOrEmpty(idVinculo))
                        _rep.SetUsoAbastecimento(item, "VND", idVinculo);
        return true;
    }
    /// <summary>
    /// Returns the same buffer object with one more sale line. The new item number is the highest
    /// existing Codigo_Item plus one, or 1 when the list is empty. Example: items 1, 2 and 4 give
    /// 5.
    /// </summary>
    public PosCardData Obtem_BufferDeMovAbastecimento(string idterminal, PosCardData entradas, long idabastecimento)
    {
        int _itempdv = 0;

        if (entradas.Armaz_Vendas.Count != 0)
        {
            // Reading Value throws if any existing item has a null Codigo_Item.
            _itempdv = entradas.Armaz_Vendas.Max(m => m.Codigo_Item.Value);
        }

        _itempdv++;

        using (AbastecimentosRepository _rep = new AbastecimentosRepository())
        {
            AbastecimentoList abs = _rep.GetAbastecimentoPendente(idabastecimento);

            // A non-null TipoUso means the dispense is already reserved or sold, so a second
            // terminal is refused with a message naming the value and the nozzle.
            if (abs.TipoUso != null)
                throw new InvalidOperationException($"Abastecimento de R$ {abs.ValorTotal.ToDecimal().FormatValueDFe()} do bico {abs.BicoNumero} já foi selecionado por outro terminal!!!");

            // The reservation is written before the line is built, so the check above treats this
            // dispense as taken on any later request.
            _rep.SetUsoAbastecimento(idabastecimento.ToString(), "PRE", idterminal);
            // The total is rounded to two decimals before it is copied into Valor_Venda; for
            // example, 150.456 becomes 150.46.
            abs.ValorTotal  = Math.Round(abs.ValorTotal, 2);
            // The nozzle number goes into Codigo_Produto, and the product id goes into Codigo and
            // IDProduto. LeituraDoEncerrante repeats the final meter reading. Tipo C, unit LT and
            // zero discount and surcharge are fixed values.
            entradas.Armaz_Vendas.Add(
                    new ProxyVendas()
                    {
                        Codigo = abs.ProdutoId,
                        Codigo_Produto = abs.BicoNumero,
                        IDProduto = abs.ProdutoId.ToString(),
                        Codigo_Cliente = string.Empty,
                        Valor_Desconto = 0,
                        Valor_Acrescimo = 0,
                        Tipo = "C",
                        Codigo_Item = _itempdv,
                        IdAbastecimento = abs.Id.ToLong(),
                        Qtde = (double)abs.Quantidade,
                        Descricao = abs.BicoDescricao,
                        Valor_Venda = (double)abs.ValorTotal,
                        Unidade = "LT",
                        Valor_Unitario = abs.ValorUnitario.ToDecimal(),
                        IDIdentFID = abs.IdentFid1,
                        IDIdentFID_Cliente = abs.IdentFid2,
                        strAbastecimento = abs.StrFull,
                        DataHoraMovimento = abs.DataMovimento.ToString("yyyy-MM-dd HH:mm:ss"),
                        EncerranteInicial = (double)abs.EncerranteInicial,
                        EncerranteFinal = (double)abs.EncerranteFinal,
                        LeituraDoEncerrante = (double)abs.EncerranteFinal,
                        Valor_Unitario_Original = abs.ValorUnitarioOriginal.ToDecimal()
                    }
                );
        }
        return entradas;
    }
    /// <summary>
    /// Lists open dispenses (TipoUso null) whose first identification card belongs to
    /// idfuncionario, grouped by nozzle number, product description and employee name and ordered
    /// by nozzle number. Each line is padded and centered to tamanholinha characters. A non-GUID
    /// employee id throws FormatException. An empty result throws InvalidOperationException instead
    /// of returning an empty report.
    /// </summary>
    public string Relatorio_Pos_AbastecimentosEmAberto(string idterminal, string idfuncionario, int tamanholinha)
    {
        StringBuilder _strb = new StringBuilder();
        Guid _id = Guid.Parse(idfuncionario);
        using (AbastecimentosRepository _rep = new AbastecimentosRepository())
        {
            //Abastecimentos em aberto agrupado POR bico, produto e funcionario
            var lstabspen = (from a in _rep.Get(a => a.TipoUso == null)
                             join b in ModelContext.Bicos on new { a.BicoCodigo, a.MonitorId } equals new { BicoCodigo = b.CodigoMonitor, b.MonitorId }
                             join c in ModelContext.CartoesIdentFid on a.IdentFid1 equals c.Id
                             where c.FuncionarioId == _id
                             group new { a, b, c } by new { b.Numero, b.Descricao, c.FuncionarioNome } into g
                             select new
                             {
                                 Bomba = g.Key.Numero,
                                 ProdutoNome = g.Key.Descricao,
                                 FuncionarioNome = g.Key.FuncionarioNome,
                                 QtdeAbs = g.Count(),
                                 Qtde = g.Sum(a => a.a.Quantidade),
                                 Valor = g.Sum(a => a.a.ValorTotal)
                             }).OrderBy(o => o.Bomba).ToList();
            //Verifica se há registro para exibição
            if (lstabspen.Any())
            {
                //Exibindo registro
                foreach (var item in lstabspen)
                {
                    // A blank line of full width opens each group block.
                    _strb.AppendLine(new string(' ', tamanholinha));
                    _strb.AppendLine(@$"Bico: {item.Bomba}".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    _strb.AppendLine(item.ProdutoNome.FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    _strb.AppendLine(@$"Qtde Abastecimentos: {item.QtdeAbs}".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    _strb.AppendLine($"Quantidade (Lt): {item.Qtde.FormatQtdDFe()}".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                    _strb.AppendLine($"Valor Total (R$): {item.Valor.FormatValueDFe()}".FormatFix(tamanholinha, true, AlignmentEnum.Center));
                }
                // A trailing blank line closes the report after the last block.
                _strb.AppendLine(new string(' ', tamanholinha));
            }
            //Se não há registros emite em negativo o erro do mesmo
            else
                throw new InvalidOperationException("Não há registros para esse Relatório!");

            return _strb.ToString();
        }
    }
}
