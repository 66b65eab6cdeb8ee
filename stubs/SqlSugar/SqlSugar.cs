// Stand-in for the SqlSugar ORM, which NuGet does not serve here. It holds only the members that
// Biz.Process calls and hands the real work on to linq2db over SQLite.
using LinqToDB;
using LinqToDB.Async;
using LinqToDB.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SqlSugar
{
    public class SugarTable : TableAttribute
    {
        public string TableDescription { get; set; }
    }

    public class SugarColumn : ColumnAttribute
    {
        public string ColumnDescription { get; set; }
        public bool IsNullable { get => CanBeNull; set => CanBeNull = value; }
        public bool IsOnlyIgnoreInsert { get => SkipOnInsert; set => SkipOnInsert = value; }
        public bool IsOnlyIgnoreUpdate { get => SkipOnUpdate; set => SkipOnUpdate = value; }
        /// <summary>
        /// This stub only stores these two flags and never reads them. In SqlSugar, they make
        /// inserts and updates write the database server's current time into the column.
        /// </summary>
        public bool InsertServerTime { get; set; }
        public bool UpdateServerTime { get; set; }
    }

    public enum OrderByType { Asc, Desc }

    public class SqlSugarClient
    {
        private readonly DataContext _db;

        public SqlSugarClient(string connectionString)
        {
            _db = new DataContext(new DataOptions().UseSQLite(connectionString));
        }

        public SugarQueryable<T> Queryable<T>() where T : class => new SugarQueryable<T>(_db, _db.GetTable<T>());

        public SugarInsertable<T> Insertable<T>(T entity) => new SugarInsertable<T>(_db, entity);

        public SugarUpdateable<T> Updateable<T>() where T : class => new SugarUpdateable<T>(_db);
    }

    public class SugarQueryable<T> where T : class
    {
        private readonly IDataContext _db;
        private readonly IQueryable<T> _query;

        internal SugarQueryable(IDataContext db, IQueryable<T> query)
        {
            _db = db;
            _query = query;
        }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> predicate) => new SugarQueryable<T>(_db, _query.Where(predicate));

        public SugarQueryable<T> OrderBy<TKey>(Expression<Func<T, TKey>> key, OrderByType type = OrderByType.Asc)
            => new SugarQueryable<T>(_db, type == OrderByType.Desc ? _query.OrderByDescending(key) : _query.OrderBy(key));

        public Task<List<T>> ToListAsync() => _query.ToListAsync();

        public Task<T> FirstAsync() => _query.FirstOrDefaultAsync();

        // The row whose primary key equals id; id is sent as a parameter.
        public Task<T> InSingleAsync(object id)
        {
            var key = _db.MappingSchema.GetEntityDescriptor(typeof(T)).Columns.First(c => c.IsPrimaryKey);
            Expression<Func<object>> value = () => id;
            var x = Expression.Parameter(typeof(T), "x");
            var equals = Expression.Equal(Expression.MakeMemberAccess(x, key.MemberInfo), Expression.Convert(value.Body, key.MemberType));
            return _query.FirstOrDefaultAsync(Expression.Lambda<Func<T, bool>>(equals, x));
        }
    }

    public class SugarInsertable<T>
    {
        private readonly IDataContext _db;
        private readonly T _entity;

        internal SugarInsertable(IDataContext db, T entity)
        {
            _db = db;
            _entity = entity;
        }

        public Task<int> ExecuteReturnIdentityAsync() => _db.InsertWithInt32IdentityAsync(_entity);
    }

    public class SugarUpdateable<T> where T : class
    {
        private readonly IDataContext _db;
        private Expression<Func<T, T>> _columns;
        private Expression<Func<T, bool>> _where;

        internal SugarUpdateable(IDataContext db)
        {
            _db = db;
        }

        // Only the columns that the setter names are written, with the values it gives.
        public SugarUpdateable<T> SetColumns(Expression<Func<T, T>> columns)
        {
            _columns = columns;
            return this;
        }

        public SugarUpdateable<T> Where(Expression<Func<T, bool>> predicate)
        {
            // Each call here replaces the earlier condition, whereas SqlSugar combines repeated
            // Where calls.
            _where = predicate;
            return this;
        }

        public Task<int> ExecuteCommandAsync() => _db.GetTable<T>().UpdateAsync(_where, _columns);
    }
}
