/*
 * A release-note entry: title, version, status, place, a date split into Ano, Mes, Dia and Hora
 * strings, and a list of note lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema.Proxy
{

    public class NotasVersao : EntityProxyBase
    {

        public String Ano { get; set; }

        public String Dia { get; set; }

        public String Hora { get; set; }

        public String Local { get; set; }

        public String Mes { get; set; }

        /// <summary>
        /// Starts null, so a list must be assigned before notes are added.
        /// </summary>
        public List<string> Notas { get; set; }

        public String Status { get; set; }

        public String Titulo { get; set; }

        public String Versao { get; set; }

    }
}
