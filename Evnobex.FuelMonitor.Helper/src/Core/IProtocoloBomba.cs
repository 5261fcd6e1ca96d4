/*
 * Pump protocol contract that exposes each command as a read-only property. Most are typed as
 * ComandoBase; the three fueling and identifier reads are ComandoAbs, and LerEncerrante and
 * LerPrecoPorLitro are ComandoLeituraTotais. Alongside them sit reply helpers that check and
 * handle a reply against the expected command, pick out busy nozzles and map an operating mode to
 * its string.
 */
using Evnobex.FuelMonitor.Helper.Comandos;

namespace Evnobex.FuelMonitor.Helper.Core;
public interface IProtocoloBomba
{
    string CaracterErro { get; }
    string Delimitador { get; }
    Char NuloOuVazioChar { get; }
    ComandoBase AlteraPrecoPorLitro { get; }
    ComandoBase AlteraPrecoPorLitroPorNivel { get; }
    ComandoBase DefinirHora { get; }
    ComandoBase DefinirModo { get; }
    ComandoBase DefinirPreset { get; }
    ComandoBase IdentFidAdd { get; }
    ComandoBase IdentFidCheck { get; }
    ComandoBase IdentFidClear { get; }
    ComandoBase IdentFidFindPosition { get; }
    ComandoAbs IdentFidLer { get; }
    ComandoBase IdentFidLerProximo { get; }
    ComandoBase IdentFidListaNegraAdd { get; }
    ComandoBase IdentFidListaNegraClear { get; }
    ComandoBase IdentFidRemove { get; }
    ComandoAbs LerAbastecimento { get; }
    ComandoAbs LerAbastecimentoEstendido { get; }
    ComandoLeituraTotais LerEncerrante { get; }
    ComandoLeituraTotais LerPrecoPorLitro { get; }
    ComandoBase RemoveAbastecimento { get; }
    ComandoBase StatusAutomacao { get; }
    ComandoBase StatusBicos { get; }
    ComandoBase StatusPista { get; }
    ComandoBase TestConnection { get; }
    void TrataRetorno(string resposta, string RxRetorno);
    /// <summary>
    /// The fueling data is passed by ref, so an implementation can change the caller's value in
    /// place.
    /// </summary>
    void TrataVirgulaAbs(ref DataObjects.AbastecimentoData valor);
    string BicosEmAbastecimento(string resposta, bool IsBicosEmEspera = false);
    string GetModo(Enums.ModoOperacaoEnum mode);
    Boolean ValidaRetorno(string resposta, string retornoCmd);
}
