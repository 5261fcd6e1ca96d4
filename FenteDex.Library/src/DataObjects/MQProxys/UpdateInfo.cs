using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys
{
    /// <summary>
    /// Atualização disponível para o cliente (hasnewupdate).
    /// </summary>
    public class NewUpdateInfo
    {
        public Guid ProductId { get; set; }
        public Guid UpdateId { get; set; }
        public string VersaoExe { get; set; }
    }

    /// <summary>
    /// Dados de uma atualização e seus anexos (getupdate).
    /// </summary>
    public class UpdateInfo
    {
        public List<UpdateAttachment> UpdateAttachments { get; set; }
    }

    public class UpdateAttachment
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public string Md5 { get; set; }
        public string Parameters { get; set; }
        /// <summary>Tamanho do arquivo em bytes.</summary>
        public long Size { get; set; }
        /// <summary>Quantidade de chuncks.</summary>
        public long SizeChunck { get; set; }
    }

    /// <summary>
    /// Parte de um anexo (getupdatechunck).
    /// </summary>
    public class AttachChunck
    {
        public byte[] Data { get; set; }
        public long PosicaoChunck { get; set; }
        public long Position { get; set; }
    }

    /// <summary>
    /// Info_Instalador.json: o que já foi baixado para um produto.
    /// </summary>
    public class UpdateInfoVersion
    {
        public string CaminhoExe { get; set; }
        public string CaminhoJson { get; set; }
        public Guid IdProduto { get; set; }
        public Guid IdUpdate { get; set; }
        public string ModuloPermission { get; set; }
        public string VersaoDownload { get; set; }
        public string VersaoExe { get; set; }
    }

    /// <summary>
    /// Informações do sistema e seus módulos enviadas ao servidor de atualizações.
    /// </summary>
    public class SystemInfo
    {
        public string Clientid { get; set; }
        public int Build { get; set; }
        public int ClientCrt { get; set; }
        public bool IsConveniencia { get; set; }
        public string ProductId { get; set; }
        public List<ModuleInfo> Modules { get; set; }
    }

    public class ModuleInfo
    {
        public string Name { get; set; }
        public string MachineName { get; set; }
        public string Products { get; set; }
        public string GuidProduct { get; set; }
        public string Version { get; set; }
        public bool IsDisabled { get; set; }
        public string FileSettingBase64 { get; set; }
    }
}
