/*
 * Describes one client machine: host name, private and public address, a security string and a
 * one-character type. GetSqlQuery supplies the SQL that reads these rows from dbo.sis03_clients,
 * with each column aliased to the matching property name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class Client : EntityBase
    {
        public Int32? PDVId { get; set; }

        [Key]
        public String Id { get; set; }

        [StringLength(8, ErrorMessage = "O campo DtkStamp deve ter no máximo 8 caracteres.")]
        public String DtkStamp { get; set; }

        [StringLength(128, ErrorMessage = "O campo HostName deve ter no máximo 128 caracteres.")]
        public String HostName { get; set; }

        [StringLength(64, ErrorMessage = "O campo PrivateIP deve ter no máximo 64 caracteres.")]
        public String PrivateIP { get; set; }

        [StringLength(64, ErrorMessage = "O campo PublicIP deve ter no máximo 64 caracteres.")]
        public String PublicIP { get; set; }

        [StringLength(850, ErrorMessage = "O campo SecurityString deve ter no máximo 850 caracteres.")]
        public String SecurityString { get; set; }

        [StringLength(1, ErrorMessage = "O campo Tipo deve ter no máximo 1 caracteres.")]
        public String Tipo { get; set; }

        /// <summary>
        /// The query selects only Id, HostName, PrivateIP, PublicIP, SecurityString and Tipo, so
        /// PDVId and DtkStamp keep their defaults on rows read through it. The trailing space lets
        /// a caller append a WHERE clause directly.
        /// </summary>
        public static String GetSqlQuery()
        {
            return "SELECT sc.sis03_id Id, sc.sis03_hostname HostName, sc.sis03_privateip PrivateIP, sc.sis03_publicip PublicIP , sc.sis03_securitystring SecurityString, sc.sis03_tipo Tipo FROM dbo.sis03_clients sc ";
        }
    }
}
