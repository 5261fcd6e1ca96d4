/*
 * Declares three small enums numbered from zero. enum_ReadMe stays internal to the assembly, while
 * enum_LocalFile and eUpdateInfo are public.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.Library.DataObjects.MQProxys
{
    enum enum_ReadMe
    {
        Inicio,
        Progresso,
        Finalizado,
        Falha,
        Nenhum
    }


    public enum enum_LocalFile
    {
        Exe,
        Temp
    }


    public enum eUpdateInfo
    {
        Server,
        Client
    }
}
