// Stand-in for the OFXHelper package, not the real thing: the statement read from an OFX file.
using System;
using System.Collections.Generic;

namespace OFXHelper.Core
{
    public class Extract
    {
        public BankAccount BankAccount { get; set; }
        public DateTime InitialDate { get; set; }
        public DateTime FinalDate { get; set; }
        public double FinalBalance { get; set; }
        public IList<Transaction> Transactions { get; } = new List<Transaction>();
        public IEnumerable<string> ImportingErrors { get; set; }
    }

    public class BankAccount
    {
        public Bank Bank { get; set; }
        public string AgencyCode { get; set; }
        public string AccountCode { get; set; }
    }

    public class Bank
    {
        public int Code { get; set; }
        public string Name { get; set; }
    }

    public class Transaction
    {
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public double TransactionValue { get; set; }
        public string Description { get; set; }
        public string Checknum { get; set; }
        public string Type { get; set; }
    }
}
