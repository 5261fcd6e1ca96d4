/*
 * Chat contact entry: user id and name, last conversation date as text, and flags for new message,
 * online, selected and system.
 */
namespace FenteDex.BaseModels.Seguranca.Proxy
{
    public partial class UsuarioChat
    {
        public string Id { get; set; }

        public string DataUltimaConversa { get; set; }

        public bool NovaMensagem { get; set; }

        public bool Online { get; set; }

        public string Resumo { get; set; }

        public bool Selecionado { get; set; }

        public bool Sistema { get; set; }

        public string Usuario { get; set; }
    }
}
