/*
 * Manages fuel monitors, pump (bomba) and tank (tanque) devices read from the database, and runs
 * one Hangfire job per monitor that polls its device and stores what it reads. StartMonitors loads
 * the active monitors and builds each device link through the communication and protocol
 * factories. It then adds each monitor to a static list and enqueues its job; StopMonitors
 * requests a stop, disposes and clears the lists, and Restart runs both in that order. A pump job
 * runs schedules, dispense reading, lane status, the PP timeout and card prices, then requeues
 * itself; a tank job runs schedules, deliveries and inventory, sleeps 30 seconds and requeues. The
 * Identificador methods and AddAbastecimentosFromStr look up a running monitor in the static
 * lists, so they depend on StartMonitors having run.
 */
using Dapper;
using Hangfire;
using Hangfire.Server;
using Newtonsoft.Json;
using NLog;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Extensions;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.Extensions;
using FenteDex.Library.Hangfire;
using Evnobex.FuelMonitor.Api.Helpers;
using Evnobex.FuelMonitor.Api.Hub;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using Evnobex.FuelMonitor.Helper;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Enumeradores;
using Evnobex.FuelMonitor.Repository.Base;

namespace Evnobex.FuelMonitor.Repository;

public class MonitoresRepository : RepositoryBase<MonitorCombustivel>
{
    #region Variaveis

    /// <summary>
    /// Static so that every repository instance and every Hangfire job sees the same set of running
    /// monitors. StartMonitors fills these lists, and StopMonitors empties them.
    /// </summary>
    private static readonly List<IMonitorBomba> _bombas = [];
    private static readonly List<IMonitorTanque> _tanques = [];

    /// <summary>
    /// Static, so every Hangfire job sees it, and kept per tank monitor. It throttles the delivery
    /// scan in CheckDescarregamento to one run every 300 seconds for each monitor.
    /// </summary>
    private static readonly ConcurrentDictionary<Guid, DateTime> _dtSearchDelivery = new();
    /// <summary>
    /// These repositories live as long as this instance and serve every call made on it; the check
    /// methods that run once per pass create and dispose their own repositories instead, so each
    /// pass opens fresh ones.
    /// </summary>
    private readonly AbastecimentosRepository _absRepos = new();
    private readonly AbastecimentosIgnoradosRepository _absIgnoradosRepos = new();
    private readonly AgendamentoRepository _agendaRepos = new();
    private readonly BicosRepository _bicosRepos = new();
    private readonly TanquesRepository _tanquesRepos = new();
    private readonly PrecoPersonalizadoRepository _precoPersonalizadoRepository = new();

    #endregion Variaveis

    /// <summary>
    /// The logger is named after the runtime type, so a subclass logs under its own name.
    /// </summary>
    public MonitoresRepository() => Logger = LogManager.GetLogger(GetType().FullName!);

    #region Ovveride

    public override object AddOrUpdate(MonitorCombustivel entity)
    {
        // Saves the entity keyed by its "Id" property before restarting, so StartMonitors reads
        // the new row from the database.
        base.AddOrUpdate(entity, "Id");
        // Restart stops and disposes every running monitor, pump and tank alike, then rebuilds
        // them from the database, so any save re-enqueues all monitor jobs, not only this one.
        Restart();
        return entity.Id != Guid.NewGuid() ? GetMonitorData(entity.Id) : null!;
    }

    public override MonitorCombustivel SearchTyped(Guid? empresaid, params object?[] keyValues)
    {
        // Only the first key is read, and its text must parse as a Guid or the method returns
        // null; an empty keyValues array or a null first key throws before the parse. The parsed
        // Guid, not the raw key text, is what goes into the SQL.
        if (!Guid.TryParse(keyValues[0]!.ToString(), out var monitorid))
            return null!;

        // The column aliases are the MonitorCombustivel property names the row is mapped onto;
        // ProtocoloId and TipoComunicacao feed the protocol and link factories in StartMonitors,
        // and Endereco and Porta feed the link itself.
        var textSql = @"SELECT fm.fmr02_id Id
                      , fm.fmr02_adotardatahorapc AdotarDataHoraPC
                      , fm.fmr02_bufferativo Desativado
                      , fm.fmr02_codigo Codigo
                      , fm.fmr02_desativado Desativado
                      , fm.fmr02_descricao Descricao
                      , fm.fmr02_endereco Endereco
                      , fm.fmr02_permiteidentificadorsemfuncionario PermiteIdentificadorSemFuncionario
                      , fm.fmr02_porta Porta
                      , fm.fmr01_id ProtocoloId
                      , fm.fmr02_tipocomunicacao TipoComunicacao
                      , fm.fmr02_tipo Tipo
                   FROM fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) 
                  WHERE " +
                 $"fm.fmr02_id = '{monitorid}'";

        return base.QueryFirstOrDefault<MonitorCombustivel>(textSql)!;
    }

    /// <summary>
    /// Leaves the static monitor lists to StopMonitors, since the running jobs of every other
    /// instance of this repository still read them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        _absIgnoradosRepos.Dispose();
        _absRepos.Dispose();
        _agendaRepos.Dispose();
        _bicosRepos.Dispose();
        _precoPersonalizadoRepository.Dispose();
        base.Dispose(disposing);
    }

    #endregion Ovveride

    #region Privates

    /// <summary>
    /// Linear search of the static pump list by MonitorId; it returns null before StartMonitors has
    /// added the monitor or after StopMonitors has cleared the list, so callers must handle a null
    /// result.
    /// </summary>
    private IMonitorBomba? GetMonitor_Bomba(Guid monitorid)
    {
        return _bombas.FirstOrDefault(x => x.MonitorId == monitorid);
    }

    /// <summary>
    /// Same lookup over the tank list; CheckInventario and MonitorJobsTnq treat a null result as a
    /// monitor that is not running.
    /// </summary>
    private IMonitorTanque? GetMonitor_Tanque(Guid monitorid)
    {
        return _tanques.FirstOrDefault(x => x.MonitorId == monitorid);
    }

    /// <summary>
    /// Derives a nozzle price from a base price according to pptipovalor. Type 1 adds ppvalor
    /// percent and rounds to casasdecimais: base 5.00, ppvalor -2 and 2 places give 5.00 + 5.00 ×
    /// -0.02 = 4.90. Type 3 adds ppvalor without rounding: 5.00 + 0.10 = 5.10. Types 2 and 4 return
    /// ppvalor itself. Any other type returns the base price unchanged.
    /// </summary>
    private decimal GetVPP(int pptipovalor, decimal ppvalor, int casasdecimais, decimal precovenda)
    {
        var valorRetorno = precovenda;
        switch (pptipovalor)
        {
            case 1: // Percentual
                valorRetorno = Math.Round((precovenda + (precovenda * (ppvalor / 100))), casasdecimais);
                break;

            case 3: // Acrescimo em Centavos
                valorRetorno = precovenda + ppvalor;
                break;

            case 2: // Atualizar Inteiro
            case 4: // Atualizar Frações
                valorRetorno = ppvalor;
                break;
        }

        return valorRetorno;
    }

    /// <summary>
    /// Works in two modes. With strfull null it reads dispenses from the pump device and steps the
    /// device past each one it handles; with strfull set it parses only that string, as
    /// HandleAbsIgnorados does for stored ignored dispenses. Each saved dispense also ends a PP
    /// activation on its nozzle and rechecks the card that made it.
    /// </summary>
    private void CheckAbastecimentos(IMonitorBomba monitor, string? strfull = null)
    {
        using var repoAbastecimentos = new AbastecimentosRepository();
        using var repoIgnorados = new AbastecimentosIgnoradosRepository();
        using var repoBicos = new BicosRepository();
        try
        {
            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                monitor.Running = false;
                return;
            }

            Logger.Info($"Buscando abastecimentos do monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");

            // At most three dispenses are taken per call, so a backlog on the device drains three
            // at a time across job runs; setting repeat to 3 ends the loop after the current pass.
            for (var repeat = 0; repeat < 3; repeat++)
            {
                // A given string is handled in a single pass, since it is parsed rather than read
                // from the device.
                if (!string.IsNullOrEmpty(strfull))
                    repeat = 3;

                var abastecimento = string.IsNullOrEmpty(strfull) ? monitor.CheckAbastecimento() : monitor.GetAbastecimentoFromStr(strfull);
                // A null result ends the loop without stepping the device.
                if (abastecimento is null)
                {
                    repeat = 3;
                    continue;
                }

                // The nozzle is found by this monitor and the nozzle code in the dispense; its
                // level-0 price and PP flag are used below.
                var bico = repoBicos.GetBico(monitor.MonitorId, abastecimento.BicoCodigo);
                // A dispense with no matching nozzle, or with a total of zero or less, is stored
                // as ignored. The loop then moves the device to the next dispense, so the bad one
                // is not read again. A given string is already stored, and is not on the device.
                if (bico is null || abastecimento.ValorTotal <= 0)
                {
                    var ignorar = new AbastecimentoIgnorado { StrFull = abastecimento.StrFull };
                    if (bico is null) ignorar.Motivo = "Dados do bico não encontrados!\n";
                    if (abastecimento.ValorTotal <= 0)
                        ignorar.Motivo += "Valor total do abastecimento menor ou igual a zero!";
                    if (string.IsNullOrEmpty(ignorar.Motivo))
                        ignorar.Motivo = "Motivo desconhecido!";

                    if (!string.IsNullOrEmpty(strfull)) continue;
                    repoIgnorados.AddOrUpdate(ignorar);
                    monitor.MoveProximoAbastecimento();
                    continue;
                }

                // Reaching this point means the nozzle exists and the total is positive; for a
                // stored ignored string its record is removed by that string, while in device mode
                // strfull is null here.
                repoIgnorados.DeleteByStr(strfull);
                abastecimento.MonitorId = monitor.MonitorId;
                // The nozzle's level-0 price is kept as the original unit price;
                // HandleVPPAbastecimento later restores or recomputes the charged price from this
                // value.
                abastecimento.ValorUnitarioOriginal = bico.ValorLitro_Nivel0;
                // Dispenses read while the buffer is on are marked "BFR"; HandleBuffer clears that
                // mark from this monitor's dispenses when the buffer is switched off.
                if (monitor.BufferAtivo)
                    abastecimento.TipoUso = "BFR";
                if (abastecimento.ValorTotal <= 0)
                    abastecimento.TipoUso = "INV";

                var result = repoAbastecimentos.AddOrUpdate(abastecimento);
                Logger.Info(
                    $"Abastecimento encontrado: {monitor.MonitorId}\nDados:{JsonConvert.SerializeObject(abastecimento)}!\n(Job: {monitor.JobId})");
                // Only moves the device past this dispense when it was read from the device and the
                // save returned a result. Otherwise the same dispense is read again on the next pass.
                if (result is not null && string.IsNullOrEmpty(strfull))
                    monitor.MoveProximoAbastecimento();

                // A dispense on a nozzle with the PP flag ends its activation phase: PPAtivacao is
                // cleared and PPTimeOut set to now, so CheckTimeOutPP restores the level-0 price
                // once more than 20 seconds have passed.
                if (bico.PPAtivo)
                {
                    bico.PPAtivacao = null;
                    bico.PPTimeOut = DateTime.Now;
                    repoBicos.AddOrUpdate(bico);
                    Logger.Info($"Bico {bico.Numero} com flag de PP ativado\nIniciando timeout pós-abastecimento!\n(Job: {monitor.JobId})");
                }

                // Card check on IdentFid1 after each dispense. Over the permitted count, the card
                // is removed from device memory by id with an empty position; otherwise a card the
                // database shows as deactivated is read back and re-added through
                // IdentificadorAdd. Both paths then update the card's schedule record. These two
                // repositories are disposed at the end of each loop pass.
                using var repoAbs = new AbastecimentosRepository();
                using var repoCartoes = new CartaoIdentFidRepository();
                if (!repoAbs.VerificarQuantidadeAbastecimentosPermitidas(abastecimento.IdentFid1))
                {
                    IdentificadorDel(abastecimento.MonitorId, string.Empty, abastecimento.IdentFid1);
                    repoCartoes.UpdateIdentifidAgendamento(abastecimento.MonitorId, abastecimento.IdentFid1);
                    Logger.Info($"Cartão {abastecimento.IdentFid1} desativado. ULTRAPASSOU LIMITE DE ABASTECIMENTOS PERMITIDOS!\n(Job: {monitor.JobId})");
                }
                else if (repoCartoes.VerificarCartaoDesativado(abastecimento.IdentFid1))
                {
                    var identificador = repoCartoes.GetDadosCartao(abastecimento.IdentFid1);
                    IdentificadorAdd(abastecimento.MonitorId, identificador);
                    repoCartoes.UpdateIdentifidAgendamento(abastecimento.MonitorId, abastecimento.IdentFid1);
                    Logger.Info($"Cartão {abastecimento.IdentFid1} reativado!\n(Job: {monitor.JobId})");
                }
            }
        }
        catch (Exception ex)
        {
            // An exception ends the loop; dispenses the device was not stepped past are read again
            // on the next run.
            Logger.Error($"CheckAbastecimentos({monitor.MonitorId})\n(Job: {monitor.JobId})", ex);
        }
        finally
        {
            repoAbastecimentos.Dispose();
            repoIgnorados.Dispose();
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Only the three pump commands are taken from the open schedules; tank commands go through
    /// CheckAgendamentosTnq. A schedule with no Parametro is logged and not saved, so it is met
    /// again on later runs.
    /// </summary>
    private void CheckAgendamentosAbs(IMonitorBomba monitor)
    {
        Logger.Info($"Buscando agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
        // Where is lazy, so Any, Count and the foreach each run the command filter again over the
        // result GetAgendamentosAbertos returned.
        var agendamentos = _agendaRepos.GetAgendamentosAbertos(monitor.MonitorId)?.Where(a =>
            new[] { "IDF_ADD", "SET_VPL", "SET_VPP" }.Contains(a.Comando));
        if (agendamentos is not null && agendamentos.Any())
        {
            Logger.Info($"{agendamentos.Count()} agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
            foreach (var agendamento in agendamentos)
            {
                if (string.IsNullOrEmpty(agendamento.Parametro))
                {
                    Logger.Warn("Agendamento sem parâmetros de execução");
                    continue;
                }

                // SetVPLAgendamento and SetVPPAgendamento catch their own exceptions, but
                // SetIdentificador does not, so a bad parameter string there ends the whole pass
                // in MonitorJobsAbs before dispenses are read.
                switch (agendamento.Comando)
                {
                    case "IDF_ADD": SetIdentificador(monitor, agendamento); break;
                    case "SET_VPL": SetVPLAgendamento(monitor, agendamento); break;
                    case "SET_VPP": SetVPPAgendamento(monitor, agendamento); break;
                }
            }
        }
        else
            Logger.Info($"Nenhum agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
    }

    /// <summary>
    /// Applies card-based prices. The device reading has the form "codes|card" with codes separated
    /// by ";": "01;02|C9" gives bicos "'01','02'" for the SQL list and cardid "C9". For each nozzle
    /// row GetPPBicos returns, GetVPP computes the new price and the device gets it with the row's
    /// decimals and level. The database flag is then set with the current time, the activation
    /// moment CheckTimeOutPP measures from.
    /// </summary>
    private void CheckPrecoPersonalizado(IMonitorBomba monitor)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                monitor.Running = false;
                return;
            }

            Logger.Info($"Buscando cartões de identificação de PP no monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
            var strbicoscartao = monitor.IdentificadorLeitura();
            // A reading without "|" means no card was read, and nothing changes.
            if (strbicoscartao.Split("|").Length > 1)
            {
                var bicos = string.Join(',', strbicoscartao.Split("|")[0].Split(";").Select(x => "'" + x + "'"));
                var cardid = strbicoscartao.Split("|")[1];

                Logger.Info($"Cartão de identificação lido pelo monitor:{monitor.MonitorId} - Cartão: {cardid} - Bico(s):{bicos}\n(Job: {monitor.JobId})");
                var bicoPersonalizado = repoBicos.GetPPBicos(monitor.MonitorId, bicos, cardid);
                if (bicoPersonalizado is not null)
                {
                    Logger.Info($"Preço personalizado encontrado!\nMonitor:{monitor.MonitorId}\nIdentificador:{cardid}\nBicos:{bicos}\n(Job: {monitor.JobId})");
                    // A failure on one nozzle stops the remaining nozzles of this card, but it is
                    // logged here, so the outer handler and the job go on.
                    try
                    {
                        foreach (var bico in bicoPersonalizado)
                        {
                            var novopreco = GetVPP(bico.TipoValor, bico.Valor, bico.CasasDecimais, bico.PrecoVenda);
                            Logger.Info($"Alterando preço personalizado:\n" +
                                        $"Bico:{bico.BicoCodigo}\n" +
                                        $"Casas Decimais: {bico.CasasDecimais}\n" +
                                        $"Valor Original: {bico.PrecoVenda}\n" +
                                        $"Valor Personalizado - Tipo: {bico.TipoValor} - Valor: {bico.Valor} - Novo Preço: {novopreco}");

                            monitor.SetPrecoVenda(bico.BicoCodigo, novopreco, bico.CasasDecimais, bico.Nivel);
                            repoBicos.SetFlagPrecoPersonalizado(monitor.MonitorId, bico.BicoCodigo, true, DateTime.Now);
                        }

                        Logger.Info($"Preço personalizado aplicado!\nMonitor:{monitor.MonitorId}\nIdentificador:{cardid}\nBicos:{bicos}\n(Job: {monitor.JobId})");
                    }
                    catch (Exception ex) { Logger.Error(ex); }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"CheckPrecoPersonalizado({monitor.MonitorId})");
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Restores the level-0 price on nozzles whose PP flag is set once their current phase has
    /// lasted more than 20 seconds.
    /// </summary>
    private void CheckTimeOutPP(IMonitorBomba monitor)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor! {monitor.MonitorId}");
                monitor.Running = false;
                return;
            }

            Logger.Info($"Buscando bicos com PP ativo, monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
            var bicos = repoBicos.GetBicos(monitor.MonitorId, "fmr04_ppativo = 1");
            foreach (var bico in bicos)
            {
                Logger.Info($"Bico {bico} com PP ativo, monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                // Seconds since the phase began. With an activation time and no timeout it counts
                // from activation; with a timeout and no activation it counts from the timeout,
                // which a dispense or a lane status of -1 records. Any other combination gives 21,
                // so the price is restored at once. Activated 15 seconds ago gives 15 and waits;
                // 25 seconds ago gives 25 and restores.
                var timeout = bico.PPAtivacao is not null && bico.PPTimeOut is null
                    ? DateTime.Now.Subtract((DateTime)bico.PPAtivacao).TotalSeconds
                    : bico.PPAtivacao is null && bico.PPTimeOut is not null
                        ? DateTime.Now.Subtract((DateTime)bico.PPTimeOut).TotalSeconds
                        : 21;

                if (timeout > 20)
                {
                    Logger.Info($"Bico {bico} com PP ativo, timeout excedido! " +
                                $"Retornando preço original:{bico.ValorLitro_Nivel0:#.##0,000}\n" +
                                $"Monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                    try
                    {
                        // The flag is cleared only after the device call returns, so a failed call
                        // leaves the flag set and the restore is tried again on the next run.
                        monitor.SetPrecoVenda(bico.CodigoMonitor, bico.ValorLitro_Nivel0, bico.EscalaValorUnitario);
                        Logger.Info($"Bico {bico} com PP ativo, desativando flag!\n" +
                                    $"Monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                        repoBicos.SetFlagPrecoPersonalizado(bico.MonitorId, bico.CodigoMonitor, false, null);
                    }
                    catch (Exception ex) { Logger.Error(ex); }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"CheckTimeOutPP({monitor.MonitorId})", ex);
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Refreshes the status and sales figures of each enabled nozzle from the device and the
    /// database, and saves each one.
    /// </summary>
    private void CheckStatusPista(IMonitorBomba monitor)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor! {monitor.MonitorId}");
                monitor.Running = false;
                return;
            }

            Logger.Info($"Verificando o status da pista do monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
            var bicos = repoBicos.GetBicos(monitor.MonitorId, "fmr04_desativado = 0");
            // With no enabled nozzles the device is not queried at all.
            if (!bicos.Any()) return;

            var statusBicos = monitor.StatusPista(string.Empty, false);
            foreach (var bico in bicos)
            {
                // A nozzle gets -1 when its code is in what StatusPista returns, else 0; the four
                // sales figures come back from GetBicoInfoVenda as one tuple.
                bico.Status = statusBicos.Contains(bico.CodigoMonitor) ? -1 : 0;
                (bico.UltimaQuantidade,
                    bico.UltimoValor,
                    bico.TotalQuantidade,
                    bico.TotalValor) = repoBicos.GetBicoInfoVenda(monitor.MonitorId, bico.CodigoMonitor);

                // A -1 status on a PP nozzle moves it to the timeout phase, just as a dispense
                // does in CheckAbastecimentos.
                if (bico.Status == -1 && bico.PPAtivo)
                {
                    bico.PPAtivacao = null;
                    bico.PPTimeOut = DateTime.Now;
                }

                repoBicos.AddOrUpdate(bico);
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"CheckStatusPista({monitor.MonitorId})", ex); Logger.Error(ex);
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Parametro holds seven "|"-separated fields: card id, deactivated flag as "true" or "false",
    /// employee Guid, employee name, level, permission and open-dispense count as a 16-bit integer.
    /// Fewer fields, a non-Guid or a bad number throw, and nothing here catches them. The
    /// schedule's own status and attempt count are not changed here.
    /// </summary>
    private void SetIdentificador(IMonitorBomba monitor, Agendamento agendamento)
    {
        var parametros = agendamento.Parametro!.Split(["|"], StringSplitOptions.None);
        var identificador = new IdentficadorSyncCartaoData
        {
            CartaoId = parametros[0],
            Desativado = Convert.ToBoolean(parametros[1]),
            FuncionarioId = Guid.Parse(parametros[2]),
            FuncionarioNome = parametros[3],
            Nivel = parametros[4],
            Permissao = parametros[5],
            PosicaoMemoria = string.Empty,
            QtdeAbastecimentoAberto = Convert.ToInt16(parametros[6])
        };

        IdentificadorAdd(agendamento.MonitorId, identificador);
        using var repoCartoes = new CartaoIdentFidRepository();
        repoCartoes.UpdateIdentifidAgendamento(agendamento.MonitorId, identificador.CartaoId);
    }

    /// <summary>
    /// Applies a scheduled per-litre price: the first "|" field of Parametro is the nozzle code and
    /// agendamento.Valor is the price.
    /// </summary>
    private void SetVPLAgendamento(IMonitorBomba monitor, Agendamento agendamento)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            var statusBicos = monitor.StatusBicos();
            // A null status result returns without saving, so the schedule is left as it was for
            // the next run.
            if (statusBicos is null) return;

            var bicoCodigo = agendamento.Parametro!.Split(["|"], StringSplitOptions.None)[0];
            // An empty status set means the device reported no statuses; the else branch then
            // applies the price without any status check.
            if (statusBicos.Any())
            {
                var status = statusBicos.FirstOrDefault(x => x.Key == bicoCodigo);
                // A nozzle missing from the status set yields the default pair with a null Value,
                // so nothing is done or saved.
                if (!string.IsNullOrEmpty(status.Value))
                {
                    var bico = repoBicos.GetBico(monitor.MonitorId, bicoCodigo);
                    // Statuses are matched as a substring of "B;L;E;P", so a Value of "L" passes
                    // and one of "X" does not. On a match the device gets the price with the
                    // nozzle's scale, the schedule gets Status 1 with the old price in its answer,
                    // and the level-0 price is stored; otherwise Status 0 records the blocking
                    // status and the attempt count rises.
                    if ("B;L;E;P".Contains(status.Value))
                    {
                        monitor.SetPrecoVenda(bicoCodigo, agendamento.Valor, bico.EscalaValorUnitario);
                        agendamento.DataExecucao = DateTime.Now;
                        agendamento.Resposta = $"Preço de venda alterado com sucesso!\nVPL Anterior: {bico.ValorLitro_Nivel0:#,##0.00}";
                        agendamento.Status = 1;
                        agendamento.Tentativas++;
                        repoBicos.UpdatePrecoLitro(agendamento.MonitorId, bicoCodigo, agendamento.Valor, 0);
                    }
                    else
                    {
                        agendamento.Resposta =
                            "Bico com status que impossibilita a alteração de preço.(" + status.Value + ")";
                        agendamento.Status = 0;
                        agendamento.Tentativas++;
                    }

                    _agendaRepos.AddOrUpdate(agendamento);
                }
            }
            else
            {
                var bico = repoBicos.GetBico(monitor.MonitorId, bicoCodigo);
                monitor.SetPrecoVenda(bicoCodigo, agendamento.Valor, bico.EscalaValorUnitario);
                agendamento.DataExecucao = DateTime.Now;
                agendamento.Resposta = $"Preço de venda alterado com sucesso!\nVPL Anterior: {bico.ValorLitro_Nivel0:#,##0.00}";
                agendamento.Status = 1;
                agendamento.Tentativas++;
                repoBicos.UpdatePrecoLitro(agendamento.MonitorId, bicoCodigo, agendamento.Valor, 0);
                _agendaRepos.AddOrUpdate(agendamento);
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"SetVPLAgendamento({monitor}, {agendamento})", ex);
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Runs in two phases. First the price is stored through SetPrecoAgendamento: a non-empty
    /// result gives Status 1, an empty one Status 0 and an exception -1, and the schedule is saved
    /// in every case. Then, if the device reports a status for the nozzle, the status rule of
    /// SetVPLAgendamento sends agendamento.Valor to the device and overwrites the answer and
    /// status, so one run can raise Tentativas twice.
    /// </summary>
    private void SetVPPAgendamento(IMonitorBomba monitor, Agendamento agendamento)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            #region Em tese pode ser alterado em qualquer momento, pois fica em memoria de pista

            try
            {
                var resultado = _precoPersonalizadoRepository.SetPrecoAgendamento(agendamento);
                if (!string.IsNullOrEmpty(resultado))
                {
                    agendamento.DataExecucao = DateTime.Now;
                    agendamento.Resposta = "Preço personalizado gravado com sucesso!\nRetorno: " + resultado;
                    agendamento.Status = 1;
                    agendamento.Tentativas++;
                }
                else
                {
                    agendamento.Resposta = "Não foi possível gravar o preço personalizado";
                    agendamento.Status = 0;
                    agendamento.Tentativas++;
                }
            }
            catch (Exception ex)
            {
                agendamento.Resposta = "Não foi possível gravar o preço personalizado!\nRetorno: " + ex.FullMessageException();
                agendamento.Status = -1;
                agendamento.Tentativas++;
                Logger.Error(ex);
            }

            _agendaRepos.AddOrUpdate(agendamento);

            #endregion Em tese pode ser alterado em qualquer momento, pois fica em memoria de pista

            #region Status

            var statusBicos = monitor.StatusBicos();
            // A null status result returns here with phase one already saved.
            if (statusBicos is null) return;

            // The status is looked up by the whole Parametro, while the nozzle code below is its
            // first "|" field, so this phase runs only when Parametro is a bare nozzle code.
            var status = statusBicos.FirstOrDefault(x => x.Key == agendamento.Parametro);
            if (!string.IsNullOrEmpty(status.Value))
            {
                var bicoCodigo = agendamento.Parametro!.Split(["|"], StringSplitOptions.None)[0];
                var bico = repoBicos.GetBico(monitor.MonitorId, bicoCodigo);
                if ("B;L;E;P".Contains(status.Value))
                {
                    monitor.SetPrecoVenda(bicoCodigo, agendamento.Valor, bico.EscalaValorUnitario);
                    agendamento.DataExecucao = DateTime.Now;
                    agendamento.Resposta = $"Preço de venda alterado com sucesso!\nVPL Anterior: {bico.ValorLitro_Nivel0:#,##0.00}";
                    agendamento.Status = 1;
                    agendamento.Tentativas++;
                    repoBicos.UpdatePrecoLitro(agendamento.MonitorId, bicoCodigo, agendamento.Valor, 0);
                }
                else
                {
                    agendamento.Resposta =
                        "Bico com status que impossibilita a alteração de preço.(" + status.Value + ")";
                    agendamento.Status = 0;
                    agendamento.Tentativas++;
                }

                _agendaRepos.AddOrUpdate(agendamento);
            }

            #endregion Status
        }
        catch (Exception ex)
        {
            Logger.Error($"SetVPPAgendamento({monitor}, {agendamento})", ex);
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Tank counterpart of CheckAgendamentosAbs: only "SET_LTR" schedules are taken, each handled
    /// by SetINVAgendamento, and those with an empty Parametro are skipped unsaved.
    /// </summary>
    private void CheckAgendamentosTnq(IMonitorTanque monitor)
    {
        Logger.Info($"Buscando agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");

        var agendamentos = _agendaRepos.GetAgendamentosAbertos(monitor.MonitorId)?.Where(a =>
            new[] { "SET_LTR" }.Contains(a.Comando));
        if (agendamentos is not null && agendamentos.Any())
        {
            Logger.Info($"{agendamentos.Count()} agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
            foreach (var agendamento in agendamentos)
            {
                if (string.IsNullOrEmpty(agendamento.Parametro))
                {
                    Logger.Warn("Agendamento sem parâmetros de execução");
                    continue;
                }

                switch (agendamento.Comando)
                {
                    case "SET_LTR": SetINVAgendamento(monitor, agendamento); break;
                }
            }
        }
        else
            Logger.Info($"Nenhum agendamentos para o monitor: {monitor.MonitorId}!\n(Job: {monitor.JobId})");
    }

    /// <summary>
    /// Runs in two parts: a delivery scan of the device, at most once per 300 seconds per monitor,
    /// then an upload of stored deliveries, which runs on every call.
    /// </summary>
    private void CheckDescarregamento(IMonitorTanque monitor)
    {
        using var repoDescargas = new DescargasRepository();
        try
        {
            // A monitor with no stored time gets DateTime.MinValue, so its first call scans;
            // StartMonitors also backdates the time so that a new monitor scans at once.
            if (DateTime.Now.Subtract(_dtSearchDelivery.GetValueOrDefault(monitor.MonitorId)).TotalSeconds > 300)
            {
                // Set when a scan starts, so a failed scan also waits 300 seconds before the next
                // one.
                _dtSearchDelivery[monitor.MonitorId] = DateTime.Now;
                var tanques = _tanquesRepos.GetTanques(monitor.MonitorId, "fmr08_desativado = 0");
                foreach (var tanque in tanques)
                {
                    // Tanks whose CodigoMonitor is not numeric are skipped; the others are padded
                    // to two digits, so "7" asks the device for vessel "07" and "12" stays "12".
                    if (!tanque.CodigoMonitor!.IsNumeric()) continue;
                    var vasilha = int.Parse(tanque.CodigoMonitor!).ToString("00");
                    var descargas = monitor.CheckDescargas(vasilha);
                    if (descargas is null || !descargas.Any()) continue;

                    foreach (var descarga in descargas)
                    {
                        descarga.TanqueId = tanque.Id;
                        repoDescargas.AddOrUpdate(descarga);
                    }
                }
            }

            // Deliveries with no sync date are sent ten per call, so a backlog of 25 takes three
            // calls. The sent ids are stamped as synced only when the hub reports success;
            // otherwise the same rows are sent again on the next call.
            var descargaBanco = repoDescargas.GetDescargas("fmr09_datasync IS NULL");
            var listaEnvio = descargaBanco?.Select(a => new DescarregamentoProxy
            {
                Id = a.Id,
                StringDescarga = a.StrFull!,
                Altura_Produto_Fim = a.AlturaFinal,
                Altura_Produto_Inicio = a.AlturaInicial,
                DataHora_Captura = a.DataMovimento,
                DataHora_Fim = a.DataFinal,
                DataHora_Inicio = a.DataInicial,
                Temperatura_Fim = a.TemperaturaFinal,
                Temperatura_Inicio = a.TemperaturaInicial,
                Volume_20C_Fim = a.Volume20cFinal,
                Volume_20C_Inicio = a.Volume20cInicial,
                Volume_Agua_Fim = a.VolumeAguaFinal,
                Volume_Agua_Inicio = a.VolumeAguaInicial,
                Volume_Atual_Fim = a.VolumeFinal,
                Volume_Atual_Inicio = a.VolumeInicial,
                VolumeId = a.TanqueId
            })?.Take(10);

            if (listaEnvio is not null && listaEnvio.Any())
            {
                // Enviar via API
                try
                {
                    var enviado = HubListner.Instance.SetSyncDescargas(listaEnvio);
                    if (enviado)
                    {
                        var descargasEnviadas = listaEnvio.Select(a => a.Id).ToList();
                        if (descargasEnviadas.Count > 0)
                        {
                            repoDescargas.UpdateDataSync(string.Join(",", descargasEnviadas));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Erro ao enviar descarregamentos para API");
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Erro ao checar descarregamentos");
        }
        finally
        {
            repoDescargas.Dispose();
        }
    }

    /// <summary>
    /// Forces an inventory through CheckInventario with isCmd set, so every reading is stored and
    /// sent flagged as requested.
    /// </summary>
    private void SetINVAgendamento(IMonitorTanque monitor, Agendamento agendamento)
    {
        try
        {
            // enviado is true when at least one measurement was read, whether or not the hub
            // accepted the upload.
            var enviado = CheckInventario(monitor.MonitorId, true);
            if (enviado)
            {
                agendamento.DataExecucao = DateTime.Now;
                agendamento.Resposta = "Inventario gerado com sucesso! " + (enviado ? string.Empty : " Pendente envio a API por conta do MQ!") + "\n";
                agendamento.Status = 1;
            }
            else
            {
                // On failure, while Tentativas read before the increment is below 3, the schedule
                // keeps Status 0 with no run date; the failure seen at 3 sets Status 1 with a run
                // date, as on success. Attempts counted 0, 1 and 2 therefore retry, and the fourth
                // failed attempt ends it. An exception sets Status 0 whatever the count.
                agendamento.Resposta = "Inventario não gerado!";
                agendamento.Status = agendamento.Tentativas >= 3 ? 1 : 0;
                agendamento.DataExecucao = agendamento.Tentativas < 3 ? null : DateTime.Now;
            }

            agendamento.Tentativas++;
        }
        catch (Exception ex)
        {
            agendamento.Resposta = "Inventario não gerado, com erro: " + ex.Message + "!";
            agendamento.Status = 0;
            agendamento.Tentativas++;
        }

        // The schedule is saved in every case: success, failure or exception.
        _agendaRepos.AddOrUpdate(agendamento);
    }

    #endregion Privates

    #region Publics

    /// <summary>
    /// Records one dispense given as a raw string. Returns true only when it was recorded, and false
    /// when the monitor is not running or the string does not parse or save.
    /// </summary>
    public bool AddAbastecimentosFromStr(Guid monitorid, string abastecimento)
    {
        // Unlike CheckAbastecimentos, this path does no ignored-record handling, zero-total check,
        // device stepping, PP timeout or card check; it parses, tags and saves. An unknown
        // monitorid gives a null monitor, which fails inside the inner try and returns false.
        using var repoBicos = new BicosRepository();
        try
        {
            // With no pump monitor started at all, the throw lands in the outer catch and false is
            // returned.
            if (!_bombas.Any())
                throw new Exception("Monitor(es) ainda não iniciados!");
            var monitor = GetMonitor_Bomba(monitorid);
            try
            {
                var data = monitor.GetAbastecimentoFromStr(abastecimento);
                var bico = repoBicos.GetBico(monitor.MonitorId, data.BicoCodigo) ?? throw new Exception($"Dados do bico não encontrados!\n(Job: {monitor.JobId})");
                data.MonitorId = monitor.MonitorId;
                data.ValorUnitarioOriginal = bico.ValorLitro_Nivel0;
                if (monitor.BufferAtivo)
                    data.TipoUso = "BFR";

                _absRepos.AddOrUpdate(data);
                Logger.Info($"Abastecimento inserido da string: {abastecimento}\nDados:{JsonConvert.SerializeObject(data)}!");
            }
            catch (Exception ex) { Logger.Error(ex); return false; }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"Erro ao adicionar abastecimentos do monitor {monitorid}!");
            return false;
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Returns a dynamic row used by StartMonitors and AddOrUpdate. Its Id is the protocol's
    /// fmr01_id, MonitorTipo is the protocol type that chooses pump or tank, and MonitorDescricao
    /// reads like "Pump A (Proto - host:4001)". The inner join gives no row for a monitor without a
    /// protocol, and StartMonitors then fails on that monitor alone.
    /// </summary>
    public object GetMonitorData(Guid monitorid)
    {
        var textSql = @"SELECT fm.fmr01_id Id
                      , fm.fmr02_desativado
                      , fm.fmr02_descricao + ' (' + fp.fmr01_nome + ' - ' + fm.fmr02_endereco + ':' + CAST(fm.fmr02_porta AS VARCHAR(10)) + ')' MonitorDescricao 
                      , fp.fmr01_tipo MonitorTipo
                   FROM fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) 
                  INNER JOIN fmr.fmr01_protocolosmonitorcombustivel fp WITH(NOLOCK) ON fp.fmr01_id = fm.fmr01_id
                  WHERE " +
                      $"fm.fmr02_id = '{monitorid}'";
        return QueryFirstOrDefault<object>(textSql)!;
    }

    /// <summary>
    /// The database flag is written first, even when the monitor is not running, in which case
    /// false is returned with the flag already changed. For a running monitor, BufferAtivo changes
    /// in memory and CheckAbastecimentos reads it on the next dispense. Switching off also clears
    /// "BFR" from this monitor's stored dispenses; switching on leaves existing rows alone.
    /// </summary>
    public bool HandleBuffer(Guid monitorid, bool value)
    {
        var textSql = $"UPDATE fmr.fmr02_monitorescombustivel SET fmr02_bufferativo = {(value ? "1" : "0")} WHERE {$"fmr02_id = '{monitorid}'"}";
        ExecuteSqlCommand(textSql);

        var monitor = GetMonitor_Bomba(monitorid);
        if (monitor == null) return false;

        monitor.BufferAtivo = value;
        if (!value)
        {
            textSql = $"UPDATE fmr.fmr03_abastecimentos SET fmr03_tipouso = NULL WHERE {$"fmr02_id = '{monitorid}' "}" +
                      "AND fmr03_tipouso = 'BFR'";

            ExecuteSqlCommand(textSql);
        }

        return true;
    }

    /// <summary>
    /// Replays each stored ignored dispense string through CheckAbastecimentos in string mode,
    /// where DeleteByStr removes its ignored record once the nozzle and total checks pass. With no
    /// strings it returns true even for a monitor that is not running; with strings and no monitor
    /// it returns false at the first one.
    /// </summary>
    public bool HandleAbsIgnorados(Guid monitorid)
    {
        using var repoAbsIgnorados = new AbastecimentosIgnoradosRepository();
        var monitor = GetMonitor_Bomba(monitorid);
        var list = repoAbsIgnorados.GetStrings();
        foreach (var item in list)
        {
            if (monitor is null) return false;
            try
            {
                CheckAbastecimentos(monitor, item);
                Logger.Info($"Abastecimento ignorado ({item}) gravado com sucesso!\nMonitor: {monitorid}");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Falha ao verificar abastecimento ignorado ({item})!\nMonitor: {monitorid}");
            }
        }
        return true;
    }

    /// <summary>
    /// Rewrites the price of a pending dispense. "R" puts back ValorUnitarioOriginal; "V" prices it
    /// through GetVPP from the card's data for the dispense's product. Example: original 5.00, type
    /// 1, value -2 and 2 places give 4.90, and a quantity of 20 gives a total of 98.00. "V" with no
    /// card data, or any other acao, keeps the stored prices, yet the card column is still written.
    /// </summary>
    public bool HandleVPPAbastecimento(Guid monitorid, long abastecimentoid, string acao, string? identificador)
    {
        using var repoAbastecimentos = new AbastecimentosRepository();
        using var ppRepo = new PrecoPersonalizadoRepository();
        var abs = repoAbastecimentos.GetAbastecimentoPendente(abastecimentoid);
        var casasdecimais = 2;
        switch (acao)
        {
            case "R": //REMOVER IDENTIFICADOR
                abs.ValorUnitario = abs.ValorUnitarioOriginal;
                abs.ValorTotal = abs.Quantidade * abs.ValorUnitario;
                break;

            case "V": //ATUALIZAR VALOR
                var dados = ppRepo.GetVPPData(identificador!, abs.ProdutoId);
                if (dados is not null)
                {
                    casasdecimais = dados.CasasDecimais;
                    abs.ValorUnitario = (double)GetVPP(dados.TipoValor, dados.Valor, casasdecimais, (decimal)abs.ValorUnitarioOriginal);
                    abs.ValorTotal = abs.Quantidade * abs.ValorUnitario;
                }

                break;
        }

        var parametros = new DynamicParameters();
        parametros.Add("identfid2", string.IsNullOrEmpty(identificador) ? null : identificador, DbType.String);
        // The unit price is written with 2 places and the total with casasdecimais, which stays 2
        // unless card data set it; identfid2 goes in as a parameter and is null when the
        // identifier is empty.
        var textSql = $"UPDATE fmr.fmr03_abastecimentos " +
                      $"SET fmr03_valorunitario = {((decimal)abs.ValorUnitario).FormatValueDFe(2)}, " +
                      $"fmr03_valortotal = {((decimal)abs.ValorTotal).FormatValueDFe(casasdecimais)}, " +
                      "fmr03_identfid2 = @identfid2 " +
                      $"WHERE fmr03_id = {abs.Id}" + ";";
        if (!string.IsNullOrEmpty(textSql))
            ExecuteSqlCommand(textSql, CommandType.Text, parametros);
        return true;
    }

    /// <summary>
    /// The cross join repeats the system table's activation id on each monitor row as Nome, which
    /// StartMonitors parses as a Guid for the monitor factories. Each row of that table yields one
    /// copy of each monitor. By default, deactivated monitors are left out.
    /// </summary>
    public IEnumerable<SimpleCombo<Guid>> GetMonitores(bool somenteativos = true)
    {
        var textSql = "SELECT fm.fmr02_id Id" +
            "         , fm.fmr02_codigo Codigo" +
            "         , CAST(s0.sis00_ativacaoid AS VARCHAR(MAX)) Nome" +
            "         , fm.fmr02_descricao + ' (' + fp.fmr01_nome + ' - ' + fm.fmr02_endereco + ':' + CAST(fm.fmr02_porta AS VARCHAR(10)) + ')' Descricao" +
            "         FROM fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) " +
            "         LEFT JOIN fmr.fmr01_protocolosmonitorcombustivel fp WITH(NOLOCK) ON fp.fmr01_id = fm.fmr01_id" +
            "         CROSS JOIN fmr.sis00_informacoesdosistema s0 WITH(NOLOCK) ";
        if (somenteativos) textSql += "WHERE fm.fmr02_desativado = 0;";
        return base.Query<SimpleCombo<Guid>>(textSql);
    }

    /// <summary>
    /// Pads the query result to at least two digits: 0 becomes "01", 7 becomes "07", and 123 stays
    /// "123".
    /// </summary>
    public string GetNextCode()
    {
        var textSql = ModelContext.GetSelect("NextCode_Monitores");
        var max = base.QueryFirstOrDefault<int>(textSql);
        if (max == 0) max++;
        return max.ToString("00");
    }

    /// <summary>
    /// Lists every protocol, with no filter.
    /// </summary>
    public IEnumerable<SimpleCombo<int>> GetProtocolos()
    {
        var textSql = "SELECT fp.fmr01_id Id" +
                   "         , fp.fmr01_tipo Codigo" +
                   "         , fp.fmr01_nome Nome" +
                   "         FROM fmr.fmr01_protocolosmonitorcombustivel fp WITH(NOLOCK) ";
        return base.Query<SimpleCombo<int>>(textSql);
    }

    /// <summary>
    /// Writes a card to the pump device and stores it. A deactivated card is not sent to the
    /// device, so it is stored with a null memory position and null is returned; an active card is
    /// stored with whatever position the device returns. Throws when the monitor is not running.
    /// </summary>
    public string IdentificadorAdd(Guid monitorid, IdentficadorSyncCartaoData data)
    {
        var monitor = GetMonitor_Bomba(monitorid);
        if (monitor is null)
            throw new Exception($"Monitor não encontrado! [{monitorid}]");
        string posicao = null!;
        if (!data.Desativado)
            posicao = monitor.IdentificadorAdd(data.Permissao, data.Nivel, data.CartaoId);
        using var ctx = new CartaoIdentFidRepository();
        ctx.AddOrUpdate(
            new CartaoIdentFid
            {
                Id = data.CartaoId,
                Desativado = data.Desativado,
                FuncionarioId = data.FuncionarioId,
                FuncionarioNome = data.FuncionarioNome,
                Nivel = data.Nivel,
                Permissao = data.Permissao,
                PosicaoMemoria = posicao,
                QtdeAbastecimentoAberto = data.QtdeAbastecimentoAberto
            });
        if (!string.IsNullOrEmpty(posicao))
            Logger.Info($"Cartão (${data.CartaoId}) gravado com sucesso!\nMonitor: {monitorid} - posição: {posicao}");
        else
        if (data.Desativado)
            Logger.Info($"Cartão (${data.CartaoId}) não pode ser adicionado pois está desativado!\nMonitor: {monitorid}");
        else
            Logger.Warn($"Não possível gravar o cartão (${data.CartaoId})!\nMonitor: {monitorid}");
        return posicao;
    }

    /// <summary>
    /// The device memory is cleared first, then every row of the card table is deleted, with no
    /// monitor filter and whether or not the device reported success; the device result is what is
    /// returned.
    /// </summary>
    public bool IdentificadorClear(Guid monitorid)
    {
        var monitor = GetMonitor_Bomba(monitorid);
        if (monitor is null)
            throw new Exception($"Monitor não encontrado! [{monitorid}]");
        var result = monitor.IdentificadorClear();
        ExecuteSqlCommand("DELETE FROM fmr.fmr07_cartoesidentfid");
        if (result)
            Logger.Info($"Memória de identificadores limpa com sucesso!\nMonitor: {monitorid}");
        else
            Logger.Warn($"Não possível limpar a memória de identificadores!\nMonitor: {monitorid}");
        return result;
    }

    /// <summary>
    /// The position and id pass straight to the device; CheckAbastecimentos passes an empty
    /// position with the card id.
    /// </summary>
    public bool IdentificadorDel(Guid monitorid, string? posicao, string id)
    {
        var monitor = GetMonitor_Bomba(monitorid) ?? throw new Exception($"Monitor não encontrado! [{monitorid}]");
        return monitor.IdentificadorDel(posicao, id);
    }

    /// <summary>
    /// Returns the raw card reading, in the "codes|card" form that CheckPrecoPersonalizado parses.
    /// </summary>
    public string IdentificadorLeitura(Guid monitorid)
    {
        var monitor = GetMonitor_Bomba(monitorid) ?? throw new Exception($"Monitor não encontrado! [{monitorid}]");

        return monitor.IdentificadorLeitura();
    }

    /// <summary>
    /// A null argument gives null back, and so does any error, which is logged.
    /// </summary>
    public MonitorInfo GetStatusPista(MonitorInfo? monitor)
    {
        using var repoBicos = new BicosRepository();
        try
        {
            if (monitor is not null)
                monitor = repoBicos.GetStatusBicos(monitor);
            return monitor;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Erro ao obter status da pista");
            return null;
        }
        finally
        {
            repoBicos.Dispose();
        }
    }

    /// <summary>
    /// Reads current measurements from each enabled tank with a numeric code, padded to two digits
    /// as in CheckDescarregamento. Each measurement is tagged with its tank and sets the tank's
    /// Estoque to its volume before the tank is saved, so with several readings the last one stays.
    /// Returns null when the tank monitor is not running, and the readings gathered so far when an
    /// error stops the loop.
    /// </summary>
    public List<Medicao> CheckInventario(Guid monitorid)
    {
        var retorno = new List<Medicao>();
        try
        {
            var monitor = GetMonitor_Tanque(monitorid);
            if (monitor is null)
            {
                Logger.Warn($"Monitor não encontrado (GetInventarioAtual)! {monitorid}");
                return null;
            }

            var tanques = _tanquesRepos.GetTanques(monitorid, "fmr08_desativado = 0");
            foreach (var tanque in tanques)
            {
                if (!tanque.CodigoMonitor!.IsNumeric()) continue;
                var vasilha = int.Parse(tanque.CodigoMonitor!).ToString("00");
                var medicoes = monitor.CheckMedicoes(vasilha);
                if (medicoes is null || !medicoes.Any()) continue;

                foreach (var medicao in medicoes)
                {
                    medicao.TanqueId = tanque.Id;
                    tanque.Estoque = medicao.Volume;
                    _tanquesRepos.AddOrUpdate(tanque);
                }

                retorno.AddRange(medicoes);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Erro ao checar medicoes");
        }
        return retorno;
    }

    /// <summary>
    /// Stores at most one measurement per tank per hour, unless isCmd is set, which always stores
    /// and marks it as a first reading. Then sends up to 10 unsynced measurements to the hub.
    /// Returns false when the tank monitor is not running or gave no measurement.
    /// </summary>
    public bool CheckInventario(Guid monitorid, bool isCmd)
    {
        using var repoMedicoes = new MedicoesRepository();
        try
        {
            var medicoes = CheckInventario(monitorid);
            if (medicoes is not null && medicoes.Any())
            {
                foreach (var item in medicoes)
                {
                    // One stored reading per tank per clock hour: with a reading at 14:05 stored,
                    // one at 14:35 on the same date is skipped while one at 15:00 is stored. isCmd
                    // skips the check.
                    if (!repoMedicoes.Any(a => a.TanqueId == item.TanqueId
                                               && a.DataMovimento.Date == item.DataMovimento.Date
                                               && a.DataMovimento.Hour == item.DataMovimento.Hour) || isCmd)
                    {
                        // PrimeiraLeitura is sent to the hub as IsRequeridoPdv, marking readings
                        // that a schedule asked for.
                        item.PrimeiraLeitura = isCmd;
                        repoMedicoes.AddOrUpdate(item);
                    }
                }
            }

            var medicoesbanco = repoMedicoes.GetMedicoes("fmr10_datasync IS NULL");
            var listaEnvio = medicoesbanco?.Select(a => new MedicaoProxy
            {
                Id = (int)a.Id,
                StringMedicao = a.StrFull!,
                Altura_Agua = a.AlturaAgua,
                Altura_Produto = a.AlturaProduto,
                DataHora_Movimento = a.DataMovimento,
                IsRequeridoPdv = a.PrimeiraLeitura,
                Temperatura = a.Temperatura,
                Volume_20C = a.Volume20c,
                Volume_Agua = a.VolumeAgua,
                Volume_Atual = a.Volume,
                Volume_Complementar = a.VolumeComplementar,
                VolumeId = a.TanqueId
            })?.Take(10);

            // Same upload rule as for deliveries: ten unsynced readings per call, stamped as
            // synced only when the hub reports success.
            if (listaEnvio is not null && listaEnvio.Any())
            {
                // Enviar via API
                try
                {
                    var enviado = HubListner.Instance.SetSyncMedicoes(listaEnvio);
                    if (enviado)
                    {
                        var medicoesEnviadas = listaEnvio.Select(a => a.Id).ToList();
                        if (medicoesEnviadas.Count > 0)
                        {
                            repoMedicoes.UpdateDataSync(string.Join(",", medicoesEnviadas));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Erro ao enviar descarregamentos para API");
                }
            }

            // The result reflects only whether readings were taken, not whether the upload
            // succeeded.
            return medicoes is not null && medicoes.Any();
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Erro ao checar medicoes");
        }
        return false;
    }

    /// <summary>
    /// One Hangfire job per pump monitor loops by requeueing itself; Hangfire supplies the
    /// PerformContext at run time, since StartMonitors enqueues it with null. The Running flag
    /// makes a run that finds the monitor busy end at once, and a stop request or a monitor removed
    /// by StopMonitors ends the loop. Each check step catches its own errors except the schedule
    /// step.
    /// </summary>
    [JobManager("FMR_JBS_ABS")]
    public void MonitorJobsAbs(Guid monitorid, PerformContext context)
    {
        if (!_bombas.Any())
        {
            Logger.Warn("Monitor(es) ainda não iniciados!" +
                  $"\n(Job: {context.BackgroundJob.Id})");
            return;
        }

        var monitor = GetMonitor_Bomba(monitorid);
        try
        {
            if (monitor is null)
            {
                Logger.Warn($"Monitor não encontrado! {monitorid}");
                return;
            }

            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                monitor.Running = false;
                return;
            }

            if (monitor.Running)
            {
                Logger.Info($"Monitor {monitorid} já está em execução!" +
                      $"\n{monitor.JobId}");
                return;
            }

            Logger.Info($"Executando job:{context.BackgroundJob.Id} monitor: {monitorid}!");
            // The job id is kept on the monitor so the log lines of the check methods name the job
            // that ran them.
            monitor.JobId = context.BackgroundJob.Id;
            monitor.Running = true;

            CheckAgendamentosAbs(monitor);
            CheckAbastecimentos(monitor);
            CheckStatusPista(monitor);
            CheckTimeOutPP(monitor);
            CheckPrecoPersonalizado(monitor);
        }
        catch (Exception ex) { Logger.Error(ex, "Erro executar JOB "); }
        // The early returns inside the try skip this, so a job that finds the monitor missing,
        // stopping or already running ends without touching Running or requeueing.
        try
        {
            monitor.Running = false;
            BackgroundJob.Requeue(context.BackgroundJob.Id);
        }
        catch (Exception ex) { Logger.Error(ex, "Erro ao reagendar JOB"); }
    }

    /// <summary>
    /// Tank counterpart of MonitorJobsAbs, with the same guards. A pass runs schedules, deliveries
    /// and the hour-limited inventory, then sleeps 30 seconds inside the job before requeueing,
    /// which paces tank polling; the pump job has no such pause.
    /// </summary>
    [JobManager("FMR_JBS_TNQ")]
    public void MonitorJobsTnq(Guid monitorid, PerformContext context)
    {
        if (!_tanques.Any())
        {
            Logger.Warn("Monitor(es) ainda não iniciados!" +
                  $"\n(Job: {context.BackgroundJob.Id})");
            return;
        }

        var monitor = GetMonitor_Tanque(monitorid);
        try
        {
            if (monitor is null)
            {
                Logger.Warn($"Monitor não encontrado! {monitorid}");
                return;
            }

            if (monitor.StopRequested)
            {
                Logger.Warn($"Solicitado a parada do monitor {monitor.MonitorId}!\n(Job: {monitor.JobId})");
                monitor.Running = false;
                return;
            }

            if (monitor.Running)
            {
                Logger.Info($"Monitor {monitorid} já está em execução!" +
                      $"\n{monitor.JobId}");
                return;
            }

            Logger.Info($"Executando job:{context.BackgroundJob.Id} monitor: {monitorid}!");
            monitor.JobId = context.BackgroundJob.Id;
            monitor.Running = true;

            CheckAgendamentosTnq(monitor);
            CheckDescarregamento(monitor);
            CheckInventario(monitor.MonitorId, false);

            Thread.Sleep(TimeSpan.FromSeconds(30));
        }
        catch (Exception ex) { Logger.Error(ex, "Erro executar JOB "); }

        // Cleared before the requeue, as in the pump job, so the next run never finds the monitor
        // still running and ends without requeueing.
        monitor.Running = false;
        try { BackgroundJob.Requeue(context.BackgroundJob.Id); }
        catch (Exception ex) { Logger.Error(ex, "Erro ao reagendar JOB"); }
    }

    /// <summary>
    /// For each active monitor not yet in a list, loads its row, builds the device link from
    /// TipoComunicacao with address and port, and picks pump or tank by the protocol type. It then
    /// builds the monitor from its protocol id, adds it to the static list and enqueues its job.
    /// Because listed monitors are skipped, a call without StopMonitors only adds new ones. Errors
    /// are caught per monitor, so one bad row does not stop the others.
    /// </summary>
    [JobManager("FMR_STR")]
    public void StartMonitors(bool isRestart = false)
    {
        ConsoleLogger.LogHeader("INICIANDO MONITORES DE COMBUSTÍVEL");
        ConsoleLogger.LogStartup(isRestart ? "Reiniciando monitores..." : "Iniciando monitores pela primeira vez...");

        //Obter monitores
        Logger.Info("Obtendo a lista de monitores");
        ConsoleLogger.LogInfo("Consultando monitores cadastrados no banco de dados...");
        var monitores = GetMonitores();
        Logger.Info($"Lista de monitor(es) obtida, foram encontrados {monitores.Count()} monitor(es)!");
        ConsoleLogger.LogSuccess($"Foram encontrados {monitores.Count()} monitore(s) ativos");
        ConsoleLogger.LogSeparator();

        //Varrendo monitores
        foreach (var item in monitores)
        {
            try
            {
                //Criar comunicação de acordo com o protocolo
                dynamic monitorData = GetMonitorData(item.Id);
                if (monitorData.MonitorTipo == "ABS" && _bombas.Any(x => x.MonitorId == item.Id))
                {
                    ConsoleLogger.LogWarning($"Monitor ABS {item.Id} já está em execução. Pulando...");
                    Console.Write("Nada faz!");
                }
                else if (monitorData.MonitorTipo == "TNQ" && _tanques.Any(x => x.MonitorId == item.Id))
                {
                    ConsoleLogger.LogWarning($"Monitor TNQ {item.Id} já está em execução. Pulando...");
                    Console.Write("Nada faz!");
                }
                else
                {
                    Logger.Info($"Inicializando o monitor {item.Id}!");
                    ConsoleLogger.LogInfo($"Inicializando: {item.Descricao}");

                    // SearchTyped loads the full configuration row; a missing row throws into the
                    // per-monitor catch.
                    var monitorInfo = SearchTyped(null, item.Id);
                    if (monitorInfo is null)
                        throw new Exception($"Monitor com o ID: {item.Id} não encontrado!");

                    var instMonitor = monitorInfo;
                    var protocoloInst = TipoComunicacao.FromCode(instMonitor.TipoComunicacao!);
                    var monitorcomm = protocoloInst.Factory(instMonitor.Endereco, instMonitor.Porta);

                    ConsoleLogger.LogInfo($"  → Tipo: {monitorData.MonitorTipo} | Endereço: {instMonitor.Endereco}:{instMonitor.Porta}");

                    switch (monitorData.MonitorTipo)
                    {
                        case "ABS":
                            var monitordata = MonitorsBomba.FromProtocol((int)instMonitor.ProtocoloId);
                            // Nome carries the activation id from GetMonitores; an empty one
                            // becomes Guid.Empty, and a non-Guid value throws into the per-monitor
                            // catch.
                            var monitor = monitordata.Factory(item.Id, string.IsNullOrEmpty(item.Nome) ? Guid.Empty : Guid.Parse(item.Nome), monitorcomm)!;
                            _bombas.Add(monitor);
                            // The job is enqueued with a null context; Hangfire stores item.Id
                            // with the job when it is enqueued.
                            var jobidAbs = BackgroundJob.Enqueue(() => MonitorJobsAbs(item.Id, null));
                            ConsoleLogger.LogMonitor($"Monitor de ABASTECIMENTO iniciado com sucesso", item.Id);
                            ConsoleLogger.LogJob("Job criado", jobidAbs);
                            break;

                        case "TNQ":
                            var monitorTanqueTipo = MonitorsTanque.FromProtocol((int)instMonitor.ProtocoloId);
                            var monitorTanque = monitorTanqueTipo.Factory(item.Id, string.IsNullOrEmpty(item.Nome) ? Guid.Empty : Guid.Parse(item.Nome), monitorcomm)!;
                            _tanques.Add(monitorTanque);
                            // Backdating by 300 seconds makes the first tank pass scan for
                            // deliveries at once.
                            _dtSearchDelivery[item.Id] = DateTime.Now.AddSeconds(-300);
                            var jobidTnq = BackgroundJob.Enqueue(() => MonitorJobsTnq(item.Id, null));
                            ConsoleLogger.LogMonitor($"Monitor de TANQUE iniciado com sucesso", item.Id);
                            ConsoleLogger.LogJob("Job criado", jobidTnq);
                            break;

                        default:
                            Logger.Warn($"Tipo de monitor desconhecido! ({monitorData.MonitorTipo})");
                            ConsoleLogger.LogWarning($"Tipo de monitor desconhecido: {monitorData.MonitorTipo}");
                            break;
                    }

                    ConsoleLogger.LogSeparator();
                }
            }
            catch (Exception ex)
            {
                ConsoleLogger.LogError($"Erro ao inicializar monitor {item.Id}: {ex.Message}");
                Logger.Error(ex, $"Erro ao inicializar monitor {item.Id}");
            }
        }

        // Counts every listed monitor, including those added by earlier starts.
        var totalMonitores = _bombas.Count + _tanques.Count;
        ConsoleLogger.LogHeader($"TOTAL: {totalMonitores} MONITORE(S) INICIADO(S)");
        ConsoleLogger.LogSuccess($"→ {_bombas.Count} monitor(es) de ABASTECIMENTO");
        ConsoleLogger.LogSuccess($"→ {_tanques.Count} monitor(es) de TANQUE");
        ConsoleLogger.LogSeparator('=');
    }

    /// <summary>
    /// Writes the deactivated flag and restarts everything; a deactivated monitor is then left out
    /// by GetMonitores and gets no new monitor or job.
    /// </summary>
    public void HandleMonitorStatus(MonitorCombustivel entity)
    {
        ExecuteSqlCommand("UPDATE fmr.fmr02_monitorescombustivel SET " +
                          $"fmr02_desativado = {(entity.Desativado ? 1 : 0)} " +
                          $"WHERE {$"fmr02_id = '{entity.Id}'"}");
        Restart();
    }

    /// <summary>
    /// Stop has to come first: StartMonitors skips monitors already listed, so without clearing the
    /// lists no changed configuration would be loaded again. isRestart only changes the startup log
    /// text.
    /// </summary>
    public void Restart()
    {
        StopMonitors();
        StartMonitors(true);
    }

    public void StopMonitors()
    {
        // Every monitor gets a stop request, which waits for a running one, and is disposed, so its
        // device link is closed. The old jobs see the stop request or the missing monitor, and end.
        var monitores = _bombas;
        // monitores is the same list object as _bombas, not a copy; it is cleared only after the
        // loop ends.
        foreach (var item in monitores)
        {
            item.RequestStop();
            item.Dispose();
        }

        _bombas.Clear();

        var monitoresTanque = _tanques;
        foreach (var item in monitoresTanque)
        {
            item.RequestStop();
            item.Dispose();
        }

        _tanques.Clear();
    }

    #endregion Publics
}
