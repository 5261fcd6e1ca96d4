namespace FenteDex.BaseModels.Logs
{
    /// <summary>
    /// Total de assinaturas de ações (sis02_actionsign) enviado ao serviço de logs.
    /// </summary>
    public class ActionSignModel
    {
        public int Assinaturas { get; set; }
    }
}
