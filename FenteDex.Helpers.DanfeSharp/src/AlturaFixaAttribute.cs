/*
 * Marker attribute with no data; code can only test whether it is present.
 */
using System;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    class AlturaFixaAttribute : Attribute { public AlturaFixaAttribute() : base() {} }
}
