/*
 * List row for a job entry: long id, creation and execution times, origin id, state and its
 * reason, transaction id and type, each a field-backed get/set with no checks.
 */
namespace FenteDex.BaseModels.Sistema.Lists
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class HangFireJobList : ListBase
    {
        private long _id;
        public long Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        private DateTime _dataCriacao;
        public DateTime DataCriacao
        {
            get { return this._dataCriacao; }
            set { this._dataCriacao = value; }
        }
        /// <summary>
        /// Nullable, so a row with no execution time reads as null; DataCriacao above is not
        /// nullable and defaults to DateTime.MinValue.
        /// </summary>
        private DateTime? _dataExecucao;
        public DateTime? DataExecucao
        {
            get { return this._dataExecucao; }
            set { this._dataExecucao = value; }
        }
        private string _origemId;
        public string OrigemId
        {
            get { return this._origemId; }
            set { this._origemId = value; }
        }
        private string _stateReason;
        public string StateReason
        {
            get { return this._stateReason; }
            set { this._stateReason = value; }
        }
        /// <summary>
        /// State and StateReason are free strings; no set of allowed states is enforced and nothing
        /// ties the reason to the state.
        /// </summary>
        private string _state;
        public string State
        {
            get { return this._state; }
            set { this._state = value; }
        }
        private string _transacaoId;
        public string TransacaoId
        {
            get { return this._transacaoId; }
            set { this._transacaoId = value; }
        }
        private string _tipo;
        public string Tipo
        {
            get { return this._tipo; }
            set { this._tipo = value; }
        }
    }
}
