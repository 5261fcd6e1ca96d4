/*
 * Names the kinds of system service, each with Description text equal to its member name. Update
 * has no explicit value, so it takes 10, one past Whatsapp = 9; a member added between them would
 * take 10 and shift Update to 11.
 */
namespace FenteDex.BaseModels.Sistema.Enums
{
    #region Usings
    using System.ComponentModel;
    #endregion
    public enum TipoServico
    {
        [Description("FenteDex")]
        FenteDex = 0,
        [Description("TrustShip")]
        TrustShip = 1,
        [Description("MQ")]
        MQ = 2,
        [Description("Monitor")]
        Monitor = 3,
        [Description("DTK")]
        DTK = 4,
        [Description("Sped")]
        Sped = 5,
        [Description("Dashboard")]
        Dashboard = 6,
        [Description("Cloud")]
        Cloud = 7,
        [Description("Reports")]
        Reports = 8,
        [Description("Whatsapp")]
        Whatsapp = 9,
        [Description("Update")]
        Update
    }
}
