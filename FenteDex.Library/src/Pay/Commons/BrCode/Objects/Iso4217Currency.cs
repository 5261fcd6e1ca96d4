using System;

namespace FenteDex.Library.Pay.Commons.BrCode.Objects
{
    /// <summary>
    /// Moeda ISO 4217 (campo 53 do BR Code leva o código numérico).
    /// </summary>
    public sealed class Iso4217Currency
    {
        /// <summary>
        /// Built on first access to Value; the private constructor allows no other instances.
        /// </summary>
        public static readonly Lazy<Iso4217Currency> Brazil = new Lazy<Iso4217Currency>(() => new Iso4217Currency("BRL", "986", "Real"));

        private Iso4217Currency(string alphabeticCode, string numericCode, string name)
        {
            AlphabeticCode = alphabeticCode;
            // This numeric code, not "BRL", is what field 53 carries.
            NumericCode = numericCode;
            Name = name;
        }

        public string AlphabeticCode { get; }

        public string NumericCode { get; }

        public string Name { get; }
    }
}
