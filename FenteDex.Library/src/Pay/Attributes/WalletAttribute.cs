/*
 * Attribute for a class or struct that names a ServicesEnum service. The longer constructor also
 * sets a VerbsEnum value, a scope and a prametersUrl string. With the one-argument constructor,
 * verb keeps its default zero value and both strings stay null.
 */
using System;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Attributes
{

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]

    public class WalletAttribute : System.Attribute
    {

        public ServicesEnum servico;
        public FenteDex.Library.Enumerations.VerbsEnum verb;
        public string scope;
        public string prametersUrl;

        public WalletAttribute(ServicesEnum servico)
        {
            this.servico = servico;
        }

        public WalletAttribute(ServicesEnum servico, FenteDex.Library.Enumerations.VerbsEnum verb, string scope, string prametersUrl)
        {
            this.servico = servico;
            this.verb = verb;
            this.scope = scope;
            this.prametersUrl = prametersUrl;
        }

    }
}
