/*
 * Message for moving an update file in chunks, with the chunk and file positions and sizes as
 * longs, an MD5File string and two eUpdateInfo values.
 */
#region Using Directives

using System;
using FenteDex.Library.DataObjects.MQProxys;

#endregion

namespace FenteDex.BaseModels.MessageQueue.Proxys
{
    public class UpdateData
    {
        #region Properties

        public string ClientId { get; set; }
        public string ChunkData { get; set; }
        public long ChunkPosition { get; set; }
        public long ChunkMax { get; set; }
        public long idAttach { get; set; }
        public string CommandLine { get; set; }
        /// <summary>
        /// The eUpdateInfo property shares its type's name, which C# allows, and eDirection uses
        /// the same type.
        /// </summary>
        public eUpdateInfo eUpdateInfo { get; set; }
        public eUpdateInfo eDirection { get; set; }
        public long FilePosition { get; set; }
        public long FileMax { get; set; }
        public string MD5File { get; set; }
        public string NameFile { get; set; }
        public string ServidorId { get; set; }
        /// <summary>
        /// ProdutoId here is a Guid, so it is not the int Id of Produto.
        /// </summary>
        public Guid ProdutoId { get; set; }
        public Guid UpdateId { get; set; }
        public string Version { get; set; }

        #endregion
    }
}
