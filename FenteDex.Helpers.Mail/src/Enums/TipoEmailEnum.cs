/*
 * Enum whose Description attributes label the two email sending types.
 */
using System.ComponentModel;

namespace FenteDex.Helpers.Mail.Enums
{
    public enum TipoEmailEnum
    {
        [Description("Classic")]
        Classic = 0,

        [Description("Chilkat")]
        ChilKat = 1
    }
}
