/*
 * States of waiting for a fiscal document; EmEspera, at zero, is the default.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    public enum enum_WaitDfe
    {
        EmEspera = 0,
        EncontrouErro = 1,
        Autorizada = 2,
        ContingenciaOff = 3,
        RemovidoOperacao = 4,
        DirecionadoPrintClient = 5
    }
}
