using System;
using System.Collections.Generic;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.Library.BaseObjects;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Evnobex.Tests
{
    /// <summary>
    /// Modelo pequeno para as regras do FenteDex.EFLibrary: pedido com chave composta, cliente (referência) e itens (coleção).
    /// Os contextos usam o provider em memória do EF Core: nenhum servidor de banco é acessado.
    /// </summary>
    public class EFLibCliente : EntityBase
    {
        public Guid Id { get; set; }
        public string Nome { get; set; }
    }

    public class EFLibPedido : EntityBase
    {
        public int EmpresaId { get; set; }
        public int Id { get; set; }
        public string Descricao { get; set; }
        public Guid? ClienteId { get; set; }
        public EFLibCliente Cliente { get; set; }
        public List<EFLibPedidoItem> Itens { get; set; } = new List<EFLibPedidoItem>();
    }

    public class EFLibPedidoItem : EntityBase
    {
        public int EmpresaId { get; set; }
        public int PedidoId { get; set; }
        public int Item { get; set; }
        public decimal Quantidade { get; set; }
    }

    public class EFLibDb : ModelDbBase
    {
        public EFLibDb() : base(new ServiceCollection().BuildServiceProvider())
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Every EFLibDb opens the same named in-memory store, so data saved through one
            // instance is read by the next, for the whole test run.
            optionsBuilder.UseInMemoryDatabase("EFLibrary");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<EFLibCliente>().HasKey(x => x.Id);
            // The key is declared EmpresaId then Id; GetPKNames returns it in this order and the
            // tests pass key values in it.
            modelBuilder.Entity<EFLibPedido>().HasKey(x => new { x.EmpresaId, x.Id });
            modelBuilder.Entity<EFLibPedido>().HasOne(x => x.Cliente).WithMany().HasForeignKey(x => x.ClienteId);
            // The foreign key lists the pedido key in the same order; items have no navigation
            // back to their pedido.
            modelBuilder.Entity<EFLibPedido>().HasMany(x => x.Itens).WithOne().HasForeignKey(x => new { x.EmpresaId, x.PedidoId });
            modelBuilder.Entity<EFLibPedidoItem>().HasKey(x => new { x.EmpresaId, x.PedidoId, x.Item });
        }
    }

    public class EFLibPedidosRepository : BaseRepository<EFLibPedido, EFLibDb>
    {
        /// <summary>
        /// Each repository makes its own EFLibDb; repositories share data only through the named
        /// in-memory store.
        /// </summary>
        public EFLibPedidosRepository() : base(new EFLibDb())
        {
        }
    }

    public class EFLibPedidosController : ControllerBase<EFLibPedido, EFLibPedidosRepository>
    {
        public EFLibPedidosController(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, new EFLibPedidosRepository())
        {
        }
    }
}
