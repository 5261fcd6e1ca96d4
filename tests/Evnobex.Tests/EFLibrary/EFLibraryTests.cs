using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.EFLibrary.BaseObjects;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Evnobex.Tests
{
    public class EFLibraryTests
    {
        /// <summary>
        /// Every pedido belongs to empresa 1 and its items carry the same EmpresaId and PedidoId,
        /// so they fit the foreign key.
        /// </summary>
        private static EFLibPedido Pedido(int id, string descricao, params (int item, decimal quantidade)[] itens) => new EFLibPedido
        {
            EmpresaId = 1,
            Id = id,
            Descricao = descricao,
            Itens = itens.Select(i => new EFLibPedidoItem { EmpresaId = 1, PedidoId = id, Item = i.item, Quantidade = i.quantidade }).ToList()
        };

        [Fact]
        public void MakePredicate_ConverteOsValoresParaOTipoDaChaveEExigeTodas()
        {
            // EmpresaId comes as a string and Id as a long; both must be converted to int for the
            // predicate to match.
            var predicate = new List<Condition>
            {
                new Condition { FieldName = "EmpresaId", Value = "1", Operator = Operator.Equal },
                new Condition { FieldName = "Id", Value = 7L, Operator = Operator.Equal }
            }.MakePredicate<EFLibPedido>();

            Assert.True(predicate(Pedido(7, "a")));
            Assert.False(predicate(Pedido(8, "a")));
            // Id 7 matches but EmpresaId 2 does not, so the conditions must all hold.
            Assert.False(predicate(new EFLibPedido { EmpresaId = 2, Id = 7 }));
        }

        [Fact]
        public void Chaves_E_Membros_VemDoModelo_NaOrdemDaChave()
        {
            using var db = new EFLibDb();

            Assert.Equal(new[] { "EmpresaId", "PedidoId", "Item" }, db.GetPKNames(typeof(EFLibPedidoItem)));
            Assert.Equal(new[] { "EmpresaId", "Id" }, db.GetPKNames(typeof(EFLibPedido)));

            var membros = db.GetEntityMembers(typeof(EFLibPedido));
            Assert.Contains("Descricao", membros);
            Assert.Contains("Cliente", membros);
            Assert.Contains("Itens", membros);

            // A type outside the model gives null, not an empty list.
            Assert.Null(db.GetPKNames(typeof(EFLibraryTests)));
        }

        [Fact]
        public void IsListEquals_CasaPelasChaves_EComparaAsListasFilhas()
        {
            using var repo = new EFLibPedidosRepository();

            var primeira = new List<EFLibPedido> { Pedido(1, "a", (1, 2m), (2, 3m)), Pedido(2, "b") };
            // Pedidos and items are both in another order: records are paired by key, not by
            // position.
            var mesmaEmOutraOrdem = new List<EFLibPedido> { Pedido(2, "b"), Pedido(1, "a", (2, 3m), (1, 2m)) };
            var itemAlterado = new List<EFLibPedido> { Pedido(1, "a", (1, 2m), (2, 4m)), Pedido(2, "b") };
            var outraChave = new List<EFLibPedido> { Pedido(1, "a", (1, 2m), (2, 3m)), Pedido(3, "b") };

            Assert.True(repo.IsListEquals(primeira, mesmaEmOutraOrdem));
            Assert.False(repo.IsListEquals(primeira, itemAlterado));
            Assert.False(repo.IsListEquals(primeira, outraChave));
            // One list shorter than the other is never equal.
            Assert.False(repo.IsListEquals(primeira, primeira.Take(1)));
        }

        [Fact]
        public void IsObjectEqual_IgnoraPropriedadeNulaEmUmDosLados()
        {
            using var repo = new EFLibPedidosRepository();

            // Descricao null on one side is skipped; two null objects still count as different.
            Assert.True(repo.IsObjectEqual(Pedido(1, null), Pedido(1, "a")));
            Assert.False(repo.IsObjectEqual(Pedido(1, "b"), Pedido(1, "a")));
            Assert.False(repo.IsObjectEqual<EFLibPedido>(null, null));
        }

        /// <summary>
        /// AddOrUpdate grava pelo rastreador: inclui o pedido com itens e, na atualização, registra o campo
        /// alterado, altera o item mudado, inclui o novo e exclui o que saiu.
        /// </summary>
        [Fact]
        public void AddOrUpdate_IncluiAlteraEExcluiOsItens()
        {
            // Ids 100 and 200 keep these tests apart in the shared in-memory store. AddOrUpdate
            // returns the key values in key order: 1, 100.
            using (var repo = new EFLibPedidosRepository())
                Assert.Equal(new object[] { 1, 100 }, repo.AddOrUpdate(Pedido(100, "novo", (1, 1m), (2, 2m))));

            using (var repo = new EFLibPedidosRepository())
            {
                // Through CommomRepository and given "Id", AddOrUpdate returns that key's value
                // alone.
                Assert.Equal(100, ((FenteDex.EFLibrary.Infrastructure.Repository.CommomRepository<EFLibDb>)repo).AddOrUpdate(Pedido(100, "alterado", (1, 5m), (3, 1m)), "Id"));
                Assert.Contains(repo.EntitiesChanged, c => c.Field == "Descricao" && (string)c.OldValue == "novo");
            }

            // A new context reads what the repositories saved, through the shared store.
            using var db = new EFLibDb();
            var pedido = db.Set<EFLibPedido>().Include(x => x.Itens).Single(x => x.Id == 100);
            Assert.Equal("alterado", pedido.Descricao);
            // Item 1 changed to 5, item 3 added and item 2 removed.
            Assert.Equal(new[] { (1, 5m), (3, 1m) }, pedido.Itens.OrderBy(i => i.Item).Select(i => (i.Item, i.Quantidade)));
        }

        /// <summary>
        /// A action get do controller base lê as chaves do header Ids (separadas por vírgula) e busca o registro.
        /// </summary>
        [Fact]
        public void ControllerGet_BuscaPelasChavesDoHeaderIds()
        {
            using (var repo = new EFLibPedidosRepository())
                repo.AddOrUpdate(Pedido(200, "pelo header"));

            var http = new DefaultHttpContext();
            using var controller = new EFLibPedidosController(new HttpContextAccessor { HttpContext = http }) { ControllerContext = new ControllerContext { HttpContext = http } };

            // Without the Ids header, Get answers 500.
            var erro = Assert.IsType<ObjectResult>(controller.Get());
            Assert.Equal(500, erro.StatusCode);

            // Key values in key order: EmpresaId 1, Id 200.
            http.Request.Headers["Ids"] = "1,200";
            var ok = Assert.IsType<OkObjectResult>(controller.Get());
            Assert.Equal("pelo header", ((EFLibPedido)ok.Value).Descricao);
        }
    }
}
