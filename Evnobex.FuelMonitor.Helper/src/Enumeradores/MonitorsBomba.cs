/*
 * Defines the set of pump monitor kinds as Enumeration instances, each with a numeric value and a
 * display name, and maps each kind to the monitor class that handles it. Callers look a kind up by
 * value with FromProtocol, then call Factory with ids and a transport to get an IMonitorBomba.
 */
using NLog;
using FenteDex.Library.BaseObjects;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Monitor;

namespace Evnobex.FuelMonitor.Helper.Enumeradores;

public class MonitorsBomba : Enumeration
{
    #region << Constructors >>

    public MonitorsBomba() => Logger = LogManager.GetLogger(GetType().FullName);

    public MonitorsBomba(int value, string name) : base(value, name) =>
        Logger = LogManager.GetLogger(GetType().FullName);

    #endregion

    #region << Public Fields >>

    /// <summary>
    /// FromProtocol matches against these values, 1 and 3, so each value must stay unique.
    /// </summary>
    public static readonly MonitorsBomba HorusTec = new HorusTecMonitorType();
    public static readonly MonitorsBomba CBC06 = new CBC06MonitorType();

    #endregion

    #region << Protected Fields >>

    protected Logger Logger;

    #endregion

    #region << Public Methods >>

    /// <summary>
    /// Single throws InvalidOperationException when no kind, or more than one, has the value.
    /// </summary>
    public static MonitorsBomba FromProtocol(int value) => GetAll<MonitorsBomba>().Single(r => r.Value == value);

    public static List<SimpleCombo<int>> GetAll() => GetAll<MonitorsBomba>()
        .Select(x => new SimpleCombo<int>
        {
            Id = x.Value,
            Descricao = x.Name
        }).ToList();

    /// <summary>
    /// The base throws NotSupportedException; the nested kinds override it to build their monitor.
    /// </summary>
    public virtual IMonitorBomba Factory(Guid id, Guid idSystem, IComunicacao comunicacao) =>
        throw new NotSupportedException();

    #endregion

    #region << Public Properties >>

    public bool StopRequested { get; set; }

    #endregion

    #region << Nested classes >>

    /// <summary>
    /// Private, so code outside reaches these kinds only through the static fields.
    /// </summary>
    private class HorusTecMonitorType : MonitorsBomba
    {
        public HorusTecMonitorType() : base(1, "HORUSTEC")
        {
        }

        public override IMonitorBomba Factory(Guid id, Guid idSystem, IComunicacao comunicacao) =>
            new MonitorHorusTec(id, idSystem, comunicacao);
    }
    private class CBC06MonitorType : MonitorsBomba
    {
        public CBC06MonitorType() : base(3, "CBC 06")
        {
        }

        public override IMonitorBomba Factory(Guid id, Guid idSystem, IComunicacao comunicacao) =>
            new MonitorCBC06(id, idSystem, comunicacao);
    }

    #endregion
}
