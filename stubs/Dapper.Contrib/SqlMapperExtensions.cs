// Stand-in for the Dapper.Contrib package: Insert, Update, Get, Delete and DeleteAll on top of Dapper.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    /// <summary>
    /// Builds each statement by reflection over the entity type, caching table names per type;
    /// Dapper's Execute runs a list argument once per element.
    /// </summary>
    public static class SqlMapperExtensions
    {
        private static readonly ConcurrentDictionary<Type, string> TableNames = new ConcurrentDictionary<Type, string>();

        /// <summary>
        /// Inserts one entity, or every element of a list; returns the new rowid for one entity, the rows written for a list.
        /// </summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var type = ElementType(typeof(T), out bool isList);
            var implicitKey = ImplicitKey(type);
            var columns = WritableProperties(type).Where(p => p != implicitKey).Select(p => p.Name).ToList();
            string sql = string.Format("insert into {0} ({1}) values ({2})", GetTableName(type),
                string.Join(", ", columns.Select(c => "\"" + c + "\"")), string.Join(", ", columns.Select(c => "@" + c)));
            if (isList)
            {
                var list = ((IEnumerable)entityToInsert).Cast<object>().ToList();
                return list.Count == 0 ? 0 : connection.Execute(sql, list, transaction, commandTimeout);
            }
            connection.Execute(sql, entityToInsert, transaction, commandTimeout);
            // Returns the rowid only. Dapper.Contrib's SQLite insert also writes the new id into
            // the entity's key property, but here the entity keeps its old Id.
            return connection.ExecuteScalar<long>("select last_insert_rowid()", null, transaction, commandTimeout);
        }

        /// <summary>
        /// Updates every written column by the key; true when a row changed.
        /// </summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var type = ElementType(typeof(T), out bool isList);
            var key = KeyProperty(type);
            var columns = WritableProperties(type).Where(p => p != key).Select(p => "\"" + p.Name + "\" = @" + p.Name);
            string sql = string.Format("update {0} set {1} where \"{2}\" = @{2}", GetTableName(type), string.Join(", ", columns), key.Name);
            if (isList)
            {
                var list = ((IEnumerable)entityToUpdate).Cast<object>().ToList();
                return list.Count > 0 && connection.Execute(sql, list, transaction, commandTimeout) > 0;
            }
            return connection.Execute(sql, entityToUpdate, transaction, commandTimeout) > 0;
        }

        /// <summary>
        /// The row whose key is id, or null.
        /// </summary>
        public static T Get<T>(this IDbConnection connection, dynamic id, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var type = typeof(T);
            string sql = string.Format("select * from {0} where \"{1}\" = @id", GetTableName(type), KeyProperty(type).Name);
            var parameters = new DynamicParameters();
            parameters.Add("@id", (object)id);
            return connection.QueryFirstOrDefault<T>(sql, parameters, transaction, commandTimeout);
        }

        /// <summary>
        /// Deletes the row of the entity's key.
        /// </summary>
        public static bool Delete<T>(this IDbConnection connection, T entityToDelete, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var type = ElementType(typeof(T), out bool isList);
            var key = KeyProperty(type);
            string sql = string.Format("delete from {0} where \"{1}\" = @{1}", GetTableName(type), key.Name);
            object param = isList ? ((IEnumerable)entityToDelete).Cast<object>().ToList() : (object)entityToDelete;
            // A null entity goes straight to Execute here, while Dapper.Contrib throws
            // ArgumentException for it first.
            return connection.Execute(sql, param, transaction, commandTimeout) > 0;
        }

        /// <summary>
        /// Deletes every row of the table.
        /// </summary>
        public static bool DeleteAll<T>(this IDbConnection connection, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var type = ElementType(typeof(T), out _);
            return connection.Execute("delete from " + GetTableName(type), null, transaction, commandTimeout) > 0;
        }

        private static Type ElementType(Type type, out bool isList)
        {
            isList = false;
            if (type.IsArray)
            {
                isList = true;
                return type.GetElementType();
            }
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable != null && type != typeof(string))
            {
                isList = true;
                return enumerable.GetGenericArguments()[0];
            }
            return type;
        }

        private static string GetTableName(Type type)
        {
            return TableNames.GetOrAdd(type, t =>
            {
                var table = t.GetCustomAttributes(typeof(TableAttribute), false).Cast<TableAttribute>().FirstOrDefault();
                return table != null ? table.Name : t.Name + "s";
            });
        }

        private static List<PropertyInfo> WritableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Where(p =>
                {
                    var write = p.GetCustomAttributes(typeof(WriteAttribute), true).Cast<WriteAttribute>().FirstOrDefault();
                    return write == null || write.Write;
                })
                .ToList();
        }

        /// <summary>
        /// A property named Id without [ExplicitKey] is a key the database makes: it is not inserted.
        /// </summary>
        private static PropertyInfo ImplicitKey(Type type)
        {
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Any [ExplicitKey] on the type makes Id an ordinary column that is inserted.
            // Dapper.Contrib leaves Id out of inserts unless Id itself carries [ExplicitKey].
            return properties.Any(p => p.GetCustomAttributes(typeof(ExplicitKeyAttribute), true).Any())
                ? null
                : properties.FirstOrDefault(p => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase));
        }

        private static PropertyInfo KeyProperty(Type type)
        {
            var key = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.GetCustomAttributes(typeof(ExplicitKeyAttribute), true).Any()) ?? ImplicitKey(type);
            if (key == null)
            {
                throw new DataException(type.Name + " has no [ExplicitKey] or Id property");
            }
            return key;
        }
    }
}
