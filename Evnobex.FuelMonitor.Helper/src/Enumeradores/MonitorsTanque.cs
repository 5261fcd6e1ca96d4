/*
 * Lists the tank monitor kinds; the one defined, VeederRoot with value 2, builds a
 * MonitorVeederRoot from the given ids and transport. FromProtocol finds a kind by value, and
 * GetAll turns the kinds into combo entries holding value and name.
 */
using NLog;
using FenteDex.Library.BaseObjects;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Monitor;

namespace Evnobex.FuelMonitor.Helper.Enumeradores;

public class MonitorsTanque : Enumeration
{
    protected Logger Logger;

    #region << Constructors >>

    public MonitorsTanque() => Logger = LogManager.GetLogger(GetType().FullName);

    public MonitorsTanque(int value, string name) : base(value, name) =>
        Logger = LogManager.GetLogger(GetType().FullName);

    #endregion

    #region << Public Fields >>

    public static readonly MonitorsTanque VeederRoot = new VeederRootMonitorType();

    #endregion

    #region << Public Methods >>

    /// <summary>
    /// Single throws InvalidOperationException when no kind, or more than one, has the value.
    /// </summary>
    public static MonitorsTanque FromProtocol(int value) => GetAll<MonitorsTanque>().Single(r => r.Value == value);

    public static List<SimpleCombo<int>> GetAll() => GetAll<MonitorsTanque>()
        .Select(x => new SimpleCombo<int>
        {
            Id = x.Value,
            Descricao = x.Name
        }).ToList();

    /// <summary>
    /// A kind without an override throws NotSupportedException here.
    /// </summary>
    public virtual IMonitorTanque Factory(Guid id, Guid idSystem, IComunicacao comunicacao) =>
        throw new NotSupportedException();

    #endregion

    #region << Public Properties >>

    public bool StopRequested { get; set; }

    #endregion

    #region << Nested classes >>

    /// <summary>
    /// Private, so code outside reaches this kind only through the VeederRoot field.
    /// </summary>
    private class VeederRootMonitorType : MonitorsTanque
    {
        public VeederRootMonitorType() : base(2, "VEEDERROOT")
        {
        }

        public override IMonitorTanque Factory(Guid id, Guid idSystem, IComunicacao comunicacao) =>
            new MonitorVeederRoot(id, idSystem, comunicacao);
    }

    #endregion
}
