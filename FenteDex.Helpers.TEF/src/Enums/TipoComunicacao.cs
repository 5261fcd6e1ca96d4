/*
 * Models the four ways of talking to a TEF provider as instances of an Enumeration subclass with
 * values 1 to 4. Each private subclass overrides Factory to build the matching ITef object from
 * the request folder, response folder, program path and proxy settings. Only the Dial
 * file-exchange type sets CapacidadeAutomacao; the others inherit null.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Helpers.Tef;
using static FenteDex.Helpers.Tef.DataObjects.FiservData;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Helpers.TEF.Enums
{
    public class TipoComunicacao : Enumeration
    {
        /// <summary>
        /// MultiplusCard and Fiserv are both named "DLL", so only Value tells them apart.
        /// </summary>
        public static readonly TipoComunicacao MultiplusCard = new MultiplusCardType();
        public static readonly TipoComunicacao Fiserv = new FiservType();
        public static readonly TipoComunicacao TrocaArquivosDedicado = new TrocaArquivosDedicadoType();
        public static readonly TipoComunicacao TrocaArquivosDial = new TrocaArquivosDialType();

        public TipoComunicacao() : base() { }

        public TipoComunicacao(int value, string name) : base(value, name) { }

        public static TipoComunicacao FromValue(int value)
        {
            // Single throws when no instance, or more than one, has the given value.
            return GetAll<TipoComunicacao>().Single(r => r.Value == value);
        }
        private class MultiplusCardType : TipoComunicacao
        {
            public MultiplusCardType() : base(2, "DLL")
            {
            }
            public override ITef Factory(string reqpath, string resppath, string gpapp, Proxy_Setting setting)
            {
                // Ignores all four arguments.
                return new MultiplusCardDll();
            }
        }
        private class FiservType : TipoComunicacao
        {
            public FiservType() : base(3, "DLL")
            {
            }
            public override ITef Factory(string reqpath, string resppath, string gpapp, Proxy_Setting setting)
            {
                return new FiservDll(setting);
            }
        }
        private class TrocaArquivosDedicadoType : TipoComunicacao
        {
            public TrocaArquivosDedicadoType() : base(1, "Troca de Arquivos (Dedicado)")
            {
            }

            public override ITef Factory(string reqpath, string resppath, string gpapp, Proxy_Setting setting)
            {
                // Dedicated and Dial file exchange build the same TrocaArquivos object; they
                // differ only in CapacidadeAutomacao.
                return new TrocaArquivos(reqpath,resppath,gpapp, setting);
            }
        }
        private class TrocaArquivosDialType : TipoComunicacao
        {
            public TrocaArquivosDialType() : base(4, "Troca de Arquivos (Dial)")
            {
            }

            public override ITef Factory(string reqpath, string resppath, string gpapp, Proxy_Setting setting)
            {
                return new TrocaArquivos(reqpath, resppath, gpapp, setting);
            }

            public override string CapacidadeAutomacao { get { return "3"; } }
        }

        public static List<SimpleCombo<int>> GetAll()
        {
            // Lists each instance as an Id/Descricao pair, taking Id from Value and Descricao from
            // Name.
            return GetAll<TipoComunicacao>().Select(x => new SimpleCombo<int>() { Id = x.Value, Descricao = x.Name }).ToList();
        }

        /// <summary>
        /// Get-only with no initializer, so it is null unless a subclass overrides it.
        /// </summary>
        public virtual string CapacidadeAutomacao { get; }
        public virtual ITef Factory(string reqpath,string resppath, string gpapp, Proxy_Setting setting)
        {
            // Reached only for instances made with the public constructors, since every predefined
            // subclass overrides Factory.
            throw new System.NotSupportedException();
        }
    }
}
