#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
#if NETFRAMEWORK
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Infrastructure;
#else
using Microsoft.EntityFrameworkCore;
using DbEntityEntry = Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry;
#endif
using System.Linq;
using System.Reflection;

using NLog;

using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Interfaces;
using FenteDex.Library.Extensions;

#endregion

namespace FenteDex.EFLibrary.Helpers.Tracker
{
  public class EntityTracker : IDisposable
  {
    #region Constants

    private const int MaxDepthLevel = 4;

    #endregion

    #region PropertyDirection enum

    public enum PropertyDirection
    {
      From,
      To
    }

    #endregion

    #region Variables

    private int _currentDepthLevel;
    private ModelDbBase _localcontext;
    private Logger _logger;
    private ModelDbBase _serverContext;

    #endregion

    #region Properties

    public List<EntityBase> AddedEntries { get; set; } = new List<EntityBase>();

    public List<EntityBase> AddedRelationsEntries { get; set; } = new List<EntityBase>();

    public List<EntityBase> ChangedEntries { get; set; } = new List<EntityBase>();

    public List<EntityBase> DeletedEntries { get; set; } = new List<EntityBase>();

    public List<EntityChange> EntitiesChanged { get; private set; } = new List<EntityChange>();

    public Logger Logger
    {
      get
      {
        if (_logger == null)
          _logger = LogManager.GetLogger(GetType().FullName);
        return _logger;
      }
    }

    public List<EntityBase> UnchangedEntries { get; set; } = new List<EntityBase>();

    #endregion

    #region Constructors

    public EntityTracker(ModelDbBase localcontext, ModelDbBase servercontext)
    {
      _serverContext = servercontext;
#if NETFRAMEWORK
      // Entities found on the server are proxies. The server pass in UpdateEntriesTrack therefore
      // does not skip proxy types.
      _serverContext.Configuration.ProxyCreationEnabled = true;
#endif
      _localcontext = localcontext;
    }

    #endregion

    #region Methods

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposing) return;
      AddedEntries = null;
      AddedRelationsEntries = null;
      ChangedEntries = null;
      DeletedEntries = null;
      EntitiesChanged = null;
      UnchangedEntries = null;
      // The server context is saved and disposed here, while the local context is left to its
      // owner.
      _serverContext.SaveChanges();
      _serverContext.Dispose();
    }

    /// <summary>
    /// Returns the items of firstlist whose key values match no item of secondlist. When secondlist
    /// is null, all of firstlist is returned.
    /// </summary>
    private List<EntityBase> CompareEntitiesList(
                                                 IEnumerable<EntityBase> firstlist, IEnumerable<EntityBase> secondlist
                                                )
    {
      var toadd = new List<EntityBase>();
      foreach (var item in firstlist)
      {
        var added = false;
        var firstpks = GetPKValues(item);
        if (secondlist != null)
          foreach (var reg in secondlist)
          {
            var secondpks = GetPKValues(reg);
            if (!firstpks.IsEqual(secondpks)) continue;
            added = true;
            break;
          }
        if (!added)
          toadd.Add(item);
      }
      return toadd;
    }

    private object GetDbEntry(Type dbset, object[] keyvalues)
    {
      var dbentry = _serverContext.Find(dbset, keyvalues);
#if !NETFRAMEWORK
      // EF Core has no lazy-loading proxies here, so the related entities the comparison reads are
      // loaded now.
      if (dbentry != null)
        foreach (var navigation in _serverContext.Entry(dbentry).Navigations)
          navigation.Load();
#endif
      return dbentry;
    }

    private string[] GetEntityMembers(EntityBase entity) => _serverContext.GetEntityMembers(entity.GetType());

    /// <summary>
    /// Key names with no matching property are skipped, so the result can hold fewer values than
    /// keynames.
    /// </summary>
    private IEnumerable<object> GetKeyValues(EntityBase entity, string[] keynames)
    {
      foreach (var key in keynames)
      {
        var prop = entity.GetProperty(key);
        if (prop == null) continue;
        yield return entity.GetPropertyValue(key);
      }
    }

    private void HandleContextEntries(DbContext context, bool ignoredynamicproxies = true)
    {
      foreach (var entry in context.ChangeTracker.Entries())
      {
        // With the default flag, proxy entities keep whatever state they already have.
        if (entry.Entity != null && ignoredynamicproxies && entry.Entity.GetType().FullName.Contains("DynamicProxies")) continue;
        EntityState newstate;
        // The checks run in order, so an entity in several lists counts as Added first, then
        // Modified, then Deleted.
        if (AddedEntries.Contains(entry.Entity))
          newstate = EntityState.Added;
        else if (ChangedEntries.Contains(entry.Entity))
          newstate = EntityState.Modified;
        else if (DeletedEntries.Contains(entry.Entity))
          newstate = EntityState.Deleted;
        else newstate = EntityState.Unchanged;
        TryChangeState(entry, newstate);
      }
#if NETFRAMEWORK
      // ChangeTracker.Entries lists only entity entries, so relationship entries are reached
      // through the ObjectStateManager, taking only those in the Added state.
      var ctx = ((IObjectContextAdapter)context).ObjectContext;
      ObjectStateManager manager = ctx.ObjectStateManager;
      var entries = manager.GetObjectStateEntries(EntityState.Added);
      foreach (var entry in entries.Where(r => !r.IsRelationship))
      {
        EntityState newstate;
        if (AddedEntries.Contains(entry.Entity))
          newstate = EntityState.Added;
        else if (ChangedEntries.Contains(entry.Entity))
          newstate = EntityState.Modified;
        else if (DeletedEntries.Contains(entry.Entity))
          newstate = EntityState.Deleted;
        else newstate = EntityState.Unchanged;
        TryChangeState(entry, newstate);
      }
      foreach (var entry in entries.Where(r => r.IsRelationship))
      {
        // A relationship entry holds the keys of its two ends as its first two current values.
        var ent1 = (EntityKey)entry.CurrentValues[0];
        var ent2 = (EntityKey)entry.CurrentValues[1];
        var e = manager.GetObjectStateEntry(ent1);
        var e2 = manager.GetObjectStateEntry(ent2);
        if (entry.State != EntityState.Added) continue;
        // An added relation stays Added if either end is a newly related child. It becomes
        // Unchanged only when neither end is Added; otherwise it is left as it is.
        if (AddedRelationsEntries.Contains(e.Entity) || AddedRelationsEntries.Contains(e2.Entity))
          TryChangeState(entry, EntityState.Added);
        else if (e.State != EntityState.Added && e2.State != EntityState.Added)
          TryChangeState(entry, EntityState.Unchanged);
      }
#endif
    }

    private void TryChangeState(DbEntityEntry entry, EntityState state)
    {
      try
      {
        if (entry.State != state)
          entry.State = state;
      }
      catch (Exception ex)
      {
        // A duplicate-key conflict, matched by message text, detaches the entry instead of
        // failing. Every error is logged and none is rethrown.
        if (ex.Message.Contains("same primary key"))
          entry.State = EntityState.Detached;
        Logger.Error(ex);
      }
    }

#if NETFRAMEWORK
    private void TryChangeState(ObjectStateEntry entry, EntityState state)
    {
      try
      {
        if (entry.State != state)
          entry.ChangeState(state);
      }
      catch (Exception ex)
      {
        if (ex.Message.Contains("same primary key"))
          entry.ChangeState(EntityState.Detached);
        Logger.Error(ex);
      }
    }
#endif

    public object[] GetPKValues(EntityBase entity)
    {
      var pks = _serverContext.GetPKNames(entity.GetType());
      return GetKeyValues(entity, pks).ToArray();
    }

    public void Clear()
    {
      AddedEntries.Clear();
      AddedRelationsEntries.Clear();
      ChangedEntries.Clear();
      DeletedEntries.Clear();
      EntitiesChanged.Clear();
      UnchangedEntries.Clear();
    }

    public void Detach(DbContext context, bool all = false)
    {
      if (!all)
      {
        // Groups the tracked entries by type name and joined key values, keeping only groups with
        // more than one entry.
        var list = context.ChangeTracker.Entries()
                          .GroupBy(x => new
                           {
                             Tipo = x.Entity.GetType().Name,
                             PKs = GetPKValues(x.Entity as EntityBase).StringJoin(";")
                           })
                          .Where(g => g.Count() > 1)
                          .Select(x => new
                           {
                             x.Key.Tipo,
                             x.Key.PKs
                           })
                          .ToList();
        if (list.Any())
          foreach (var item in context.ChangeTracker.Entries())
          {
            // Detaches one entry per duplicated group and then drops the group, so a key tracked
            // three times keeps two entries.
            var match = list.FirstOrDefault(
                                            x => x.Tipo == item.Entity.GetType().Name &&
                                                 x.PKs == GetPKValues(item.Entity as EntityBase).StringJoin(";")
                                           );
            if (match == null) continue;
            item.State = EntityState.Detached;
            list.Remove(match);
          }
      }
      else
        foreach (var entry in context.ChangeTracker.Entries())
          if (entry.Entity != null)
            entry.State = EntityState.Detached;
    }

    /// <summary>
    /// The server saves before the local database. Detaching everything afterwards leaves the
    /// server context empty for the next tracking round.
    /// </summary>
    public void SaveChanges()
    {
      _serverContext.SaveChanges();
      _localcontext.SaveChanges();
      _currentDepthLevel = 0;
      Detach(_serverContext, true);
    }

    public void TrackEntry(EntityBase entity, TrackedEntity trackedEntity = null)
    {
      var changes = false;
      if (trackedEntity == null)
        _currentDepthLevel = 0;
      _currentDepthLevel++;
      // The counter rises on every call, even one that returns early, and each recursive caller
      // lowers it afterwards. SaveChanges and each call without a TrackedEntity reset it to zero,
      // so entities nested deeper than MaxDepthLevel calls are never classified.
      if (_currentDepthLevel > MaxDepthLevel) return;
      if (trackedEntity == null)
        trackedEntity = new TrackedEntity(null);
      // The same TrackedEntity is passed to every recursive call, so its refusal stops the walk at
      // this entity.
      if (!trackedEntity.TryToTrack(entity)) return;
      var members = GetEntityMembers(entity);
      var pksvalues = GetPKValues(entity);
      // A null result means the entity has no server copy and is classified as added.
      var dbentry = GetDbEntry(entity.GetType(), pksvalues);
      var properties = (from p in entity.GetProperties() where members.Contains(p.Name) select p);
      foreach (var property in properties)
        if (typeof(IEntityBase).IsAssignableFrom(property.PropertyType))
        {
          if (!(entity.GetPropertyValue(property.Name) is EntityBase subentity)) continue;
          GetPKValues(subentity);
          TrackEntry(subentity, trackedEntity);
          _currentDepthLevel--;
        }
        else if (typeof(IEnumerable<IEntityBase>).IsAssignableFrom(property.PropertyType))
        {
          if (entity.GetPropertyValue(property.Name) == null) continue;
          var subentitieslist = new List<EntityBase>();
          var dbsubentitieslist = new List<EntityBase>();
          subentitieslist = new List<EntityBase>(entity.GetPropertyValue(property.Name) as IEnumerable<EntityBase>);
          if (dbentry != null && dbentry.GetPropertyValue(property.Name) != null)
            dbsubentitieslist = new List<EntityBase>(dbentry.GetPropertyValue(property.Name) as IEnumerable<EntityBase>);
          foreach (var subentity in subentitieslist)
          {
            TrackEntry(subentity, trackedEntity);
            _currentDepthLevel--;
          }
          // Local children with no key match on the server become added relations, and server
          // children with no local match are deleted. For example, local keys {1,2} against server
          // keys {2,3} add 1 and delete 3.
          AddedRelationsEntries.AddRange(CompareEntitiesList(subentitieslist, dbsubentitieslist));
          DeletedEntries.AddRange(CompareEntitiesList(dbsubentitieslist, subentitieslist));
        }
        else
        {
          if (dbentry == null) continue;
          if (property.GetValue(entity) == null && dbentry.GetPropertyValue(property.Name) == null) continue;
          // The null checks come first so that Equals is never called on a null local value.
          if (property.GetValue(entity) != null && dbentry.GetPropertyValue(property.Name) == null ||
              property.GetValue(entity) == null && dbentry.GetPropertyValue(property.Name) != null ||
              !property.GetValue(entity).Equals(dbentry.GetPropertyValue(property.Name)))
          {
            var ec = new EntityChange
            {
              Field = property.Name,
              KeyValues = pksvalues,
              NewValue = property.GetValue(entity),
              OldValue = dbentry.GetPropertyValue(property.Name),
              Table = entity.ToString()
            };
            EntitiesChanged.Add(ec);
            changes = true;
          }
        }
      if (dbentry == null)
        AddedEntries.Add(entity);
      else if (changes)
        ChangedEntries.Add(entity);
      else UnchangedEntries.Add(entity);
    }

    public void UpdateEntriesTrack(EntityBase entity)
    {
      // Adding the root to the local set marks its whole graph Added. The two passes below then
      // set each entry from the tracking lists.
      _localcontext.Add(entity);
      HandleContextEntries(_localcontext);
      HandleContextEntries(_serverContext, false);
    }

    #endregion
  }
}
