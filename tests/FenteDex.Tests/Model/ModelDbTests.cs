using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenteDex.Tests
{
    public class ModelDbTests
    {
        /// <summary>
        /// The EF6 model of ModelDb as its context builds it (its OnModelCreating and its DbSets),
        /// for SQL Server and without a database.
        /// </summary>
        private static DbModel BuildModel()
        {
            // The context first: it sets its DbConfiguration, which DbModelBuilder would otherwise fix to the default.
            var context = new ModelDb();
            var builder = new DbModelBuilder();
            typeof(ModelDb).GetMethod("OnModelCreating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(context, new object[] { builder });
            foreach (var set in typeof(ModelDb).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
                builder.RegisterEntityType(set.PropertyType.GetGenericArguments()[0]);

            return builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
        }

        private static Dictionary<string, string[]> Tables(DbModel model)
        {
            return model.StoreModel.Container.EntitySets.ToDictionary(x => x.Table, x => x.ElementType.Properties.Select(p => p.Name).ToArray());
        }

        [Fact]
        public void Model_CompilesWithEveryTableMapped()
        {
            var model = BuildModel();
            model.Compile();
            using (var writer = XmlWriter.Create(new System.IO.StringWriter()))
                EdmxWriter.WriteEdmx(model, writer);

            // An entity without its configuration would get a table named after the class.
            var unmapped = Tables(model).Keys.Where(t => !Regex.IsMatch(t, @"^[a-z]{3}\d{2}_")).ToList();
            Assert.Empty(unmapped);
        }

        [Fact]
        public void Model_HasTheColumnsTheEntitiesSqlReads()
        {
            var tables = Tables(BuildModel());

            foreach (var (sql, alias, table) in new[]
            {
                (ContaCorrenteParametro.GetSqlQuery(), "fcp", "fin12_contascorrentes-parametros"),
                (CaixaVendaTotalEvento.GetSqlQuery(false), "fcte", "fin13_caixas-totais-eventos"),
            })
            {
                var columns = Regex.Matches(sql, alias + @"\.(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct();
                Assert.Empty(columns.Except(tables[table], StringComparer.OrdinalIgnoreCase));
            }
        }

        [Fact]
        public void Model_TwoCompaniesCloseTheSameDate()
        {
            using (var context = BuildModel().Compile().CreateObjectContext<System.Data.Entity.Core.Objects.ObjectContext>(new SqlConnection()))
            {
                var bloqueadas = context.CreateObjectSet<MovimentacaoPCBloqueada>();
                bloqueadas.Attach(new MovimentacaoPCBloqueada { DataMovimento = new DateTime(2024, 5, 10), EmpresaId = Guid.NewGuid() });
                bloqueadas.Attach(new MovimentacaoPCBloqueada { DataMovimento = new DateTime(2024, 5, 10), EmpresaId = Guid.NewGuid() });
                Assert.Equal(2, context.ObjectStateManager.GetObjectStateEntries(System.Data.Entity.EntityState.Unchanged).Count());
            }
        }

        [Fact]
        public void Model_VehicleModelKeepsItsMakerInTheMakerKeyColumn()
        {
            var fk = BuildModel().StoreModel.AssociationTypes.Single(a => a.Constraint.FromRole.GetEntityType().Name == "FabricanteVeiculo" && a.Constraint.ToRole.GetEntityType().Name == "ModeloVeiculo").Constraint;
            Assert.Equal(fk.FromProperties.Single().Name, fk.ToProperties.Single().Name);
        }
    }
}
