/*
 * Declares a view that exposes a logo, IntPosData, a FiservData proxy and a settable
 * InterromperLoop flag, plus parameterless operations returning bool and a void Progresso.
 */
using FenteDex.Helpers.TEF.DataObjects;

namespace FenteDex.Helpers.Tef.Interfaces
{
    public interface IView
    {
        System.Drawing.Bitmap Logo { get; }
        IntPosData IntPos { get; }
        FenteDex.Helpers.Tef.DataObjects.FiservData.Proxy_Tef Tef { get; }
        bool InterromperLoop { get; set; }

        bool Administrativo();
        bool Cancelar();
        bool Cancelar_NaoConfirmado();
        bool Criar();
        bool Confirma();
        bool Consulta();
        bool Initialize();
        void Progresso();
    }
}
